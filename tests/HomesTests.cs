/*
 * Tests the My Homes map and the bedroom designer by building their scenes by hand and dropping
 * items through Scene.Drop. The map tests check the first-visit choice, that each drop or bin is
 * recorded in the profile item lists, and that saved items are rebuilt on a later visit. The
 * designer tests check palette layout, surface colouring, adding and binning items, and that a
 * fresh designer restores the saved room. Room finds the container that all placed items go into.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class HomesTests
{
	/// <summary>
	/// The item grid holds one cloneable sofa whose sprite is 50×40. Dropped copies are built from
	/// itemPrefab, and avatars are built from familyMemberPrefab.
	/// </summary>
	static MyHomesSceneManager Homes()
	{
		MyHomesSceneManager m = Scene.Add<MyHomesSceneManager>("MyHomes");
		m.map1 = Scene.Go("Map1"); m.map2 = Scene.Go("Map2"); m.map3 = Scene.Go("Map3");
		foreach (GameObject map in new[] { m.map1, m.map2, m.map3 }) map.SetActive(false);
		m.choicePanel = Scene.Go("Choice");
		m.pickerPanel = Scene.Go("Picker");
		m.avatarGrid = Scene.Add<UIGrid>("Avatars", m.pickerPanel).transform;
		m.itemsGrid = Scene.Go("Items", m.pickerPanel).transform;
		m.itemSprites = new List<Sprite> { Scene.Sprite("sofa", 50, 40) };
		MyHomesDragAndDropItem sofa = Scene.Add<MyHomesDragAndDropItem>("sofa", m.itemsGrid.gameObject);
		sofa.gameObject.AddComponent<UI2DSprite>().sprite2D = m.itemSprites[0];
		sofa.gameObject.AddComponent<BoxCollider2D>();
		sofa.cloneOnDrag = true;
		m.itemPrefab = Host.Prefab("Item");
		m.itemPrefab.AddComponent<MyHomesDragAndDropItem>();
		m.itemPrefab.AddComponent<UI2DSprite>();
		m.itemPrefab.AddComponent<BoxCollider2D>();
		m.familyMemberPrefab = Scene.AvatarPrefab();
		m.familyMemberPrefab.AddComponent<MyHomesDragAndDropItem>().avatarDresser = m.familyMemberPrefab.GetComponent<EldeRex.Avatar.AvatarDresser>();
		m.familyMemberPrefab.AddComponent<BoxCollider2D>();
		Scene.Add<UILabel>("Label", m.familyMemberPrefab);
		m.talktimeButton = Scene.Go("TalkTime");
		m.camButton = Scene.Go("Camera");
		// The room container sits at world (100, 0), so saved positions are local to it. A drop at
		// (150, 20) is saved as (50, 20).
		Scene.Go("DroppedItemsContainer").transform.position = new Vector3(100, 0);
		Scene.Go("bin");
		Scene.Tutorial("homes", m.gameObject, false).stepMessages = new List<string> { "", "", "EndTutorial" };
		return m;
	}

	static Transform Room { get { return GameObject.Find("DroppedItemsContainer").transform; } }

	[Fact]
	public void First_visit_chooses_the_homes_and_every_drop_is_saved()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			Scene.AvatarFile("Avatars", "default.txt", "Anna");
			string mum = Scene.AvatarFile("Avatars", "mum.txt", "Mum");
			MyHomesSceneManager m = Homes();
			Tutorial tutorial = Tutorial.GetTutorialFromId("homes");
			s.Frames(1);
			Assert.True(m.choicePanel.activeSelf && tutorial.gameObject.activeSelf);
			Assert.False(m.pickerPanel.activeSelf || m.talktimeButton.activeSelf || m.camButton.activeSelf);

			// Choosing two homes shows map2, saves the choice and moves the tutorial to its second
			// message. The avatar grid lists Anna and Mum from their files.
			m.ChooseTwoHome();
			s.Frames(2);
			Assert.True(m.map2.activeSelf && !m.choicePanel.activeSelf);
			Assert.Equal(2, User.NumHomes);
			Assert.True(User.ChosenHomes);
			Assert.Equal(StringStore.Instance.GetStrings("homes")[1], tutorial.messageLabel.text);
			Assert.Equal(2, m.avatarGrid.childCount);

			Scene.Drop(m.itemsGrid.GetChild(0), "DroppedItemsContainer", new Vector3(150, 20));
			Assert.True(m.pickerPanel.activeSelf);
			s.Frames(2);
			List<string> names = new List<string>();
			foreach (UILabel label in m.avatarGrid.GetComponentsInChildren<UILabel>()) names.Add(label.text);
			names.Sort();
			Assert.Equal(new[] { "Anna", "Mum" }, names);
			Assert.Equal("Item", User.GetMyHomesItemType(0));
			Assert.Equal("sofa", User.GetMyHomesItemName(0));
			Assert.Equal(new Vector3(50, 20), User.GetMyHomesItemPos(0));
			Transform mumItem = System.Array.Find(m.avatarGrid.GetComponentsInChildren<UILabel>(), l => l.text == "Mum").transform.parent;
			// Dropping an avatar records its type as Avatar and the path of its file.
			Scene.Drop(mumItem, "DroppedItemsContainer", new Vector3(130, 10));
			Assert.Equal("Avatar", User.GetMyHomesItemType(1));
			Assert.Equal(mum, User.GetMyHomesAvatarFile(1));
			Assert.False(s.encouragement.gameObject.activeSelf);
			// Binning an item shows encouragement but adds nothing, so the room keeps two items.
			Scene.Drop(m.itemsGrid.GetChild(0), "bin", Vector3.zero);
			Assert.True(s.encouragement.gameObject.activeSelf);
			s.Frames(1);
			Assert.Equal(2, Room.childCount);
			Assert.Equal(2, User.NumMyHomesItems);
			// Moving a placed item rewrites its own entry, index 0, instead of adding one.
			// Position (160, 60) is saved as (60, 60).
			Scene.Drop(Room.GetChild(0), "DroppedItemsContainer", new Vector3(160, 60));
			Assert.Equal(new Vector3(60, 60), User.GetMyHomesItemPos(0));

			// After 3.1 s the tutorial is on its fourth message, and the talk-time and camera
			// buttons appear.
			s.Run(3.1f);
			Assert.Equal(StringStore.Instance.GetStrings("homes")[3], tutorial.messageLabel.text);
			Assert.True(m.talktimeButton.activeSelf && m.camButton.activeSelf);
			m.HandleTalkTime();
			Assert.Equal("Back to My Homes", Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
			m.GoToMyRoom();
			Assert.True(s.RunUntilLevel("RoomDesigner"));
		}
	}

	[Fact]
	public void Later_visit_puts_saved_items_back_and_start_again_clears_them()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			Scene.AvatarFile("Avatars", "default.txt", "Anna");
			string mum = Scene.AvatarFile("Avatars", "mum.txt", "Mum");
			User.ChosenHomes = true;
			User.NumHomes = 3;
			User.NumMyHomesItems = 3;
			User.SetMyHomesItemType(0, "Item");
			User.SetMyHomesItemName(0, "sofa");
			User.SetMyHomesItemPos(new Vector3(10, 20), 0);
			User.SetMyHomesItemType(1, "Avatar");
			User.SetMyHomesAvatarFile(1, mum);
			User.SetMyHomesItemPos(new Vector3(30, 40), 1);
			User.SetMyHomesItemType(2, "Avatar");
			// The third saved avatar points at a file that does not exist.
			User.SetMyHomesAvatarFile(2, Path.Combine(User.PersistentDataFolder, "Avatars", "gone.txt"));
			MyHomesSceneManager m = Homes();
			s.Frames(2);
			// A saved count of three homes shows map3 and skips the choice. The missing avatar is
			// left out, so the room rebuilds two items. Mum is already in the room, so only Anna
			// is left in the picker.
			Assert.True(m.map3.activeSelf && m.pickerPanel.activeSelf && !m.choicePanel.activeSelf);
			Assert.Equal(2, Room.childCount);
			Assert.Equal(new Vector3(10, 20), Room.GetChild(0).localPosition);
			Assert.Equal("sofa", Room.GetChild(0).GetComponent<UI2DSprite>().sprite2D.name);
			Assert.Equal(new Vector3(30, 40), Room.GetChild(1).localPosition);
			Assert.Equal("Mum", Room.GetChild(1).GetComponentInChildren<UILabel>().text);
			Assert.Equal("Anna", Assert.Single(m.avatarGrid.GetComponentsInChildren<UILabel>()).text);

			// StartAgain clears the choice and the items and returns to the map level.
			m.StartAgain();
			Assert.False(User.ChosenHomes);
			Assert.Equal(0, User.NumMyHomesItems);
			Assert.True(s.RunUntilLevel("MyHomesMap"));
		}
	}

	[Theory]
	[InlineData("ChooseRoom", "RoomDesigner")]
	[InlineData("ChooseMap", "MyHomesMap")]
	public void Homes_menu_loads_the_room_or_the_map(string choice, string level)
	{
		using (Scene s = new Scene())
		{
			Host.Call(Scene.Add<MyHomesChooseLevel>("Menu"), choice);
			Assert.True(s.RunUntilLevel(level));
		}
	}

	static RoomDesigner Designer()
	{
		RoomDesigner r = Scene.Add<RoomDesigner>("RoomDesigner");
		r.roomitemPrefab = Host.Prefab("RoomItem");
		r.roomitemPrefab.AddComponent<RoomDragandDropItem>().spr = r.roomitemPrefab.AddComponent<UI2DSprite>();
		r.roomitemPrefab.GetComponent<RoomDragandDropItem>().cloneOnDrag = true;
		r.roomitemPrefab.AddComponent<BoxCollider2D>();
		r.colourSprite = Scene.Sprite("swatch");
		r.furnitureItemsSprites = new List<Sprite> { Scene.Sprite("bed", 300, 200), Scene.Sprite("lamp", 100, 150) };
		r.funItemsSprites = new List<Sprite> { Scene.Sprite("ball") };
		r.windowsDoorsSprites = new List<Sprite> { Scene.Sprite("door") };
		r.colourItemsContainer = Scene.Add<UIGrid>("Colours").transform;
		r.colourItemsContainer.gameObject.AddComponent<UIWidget>();
		r.furnitureItemsContainer = Scene.Add<UIWidget>("Furniture").transform;
		r.funItemsContainer = Scene.Add<UIWidget>("Fun").transform;
		r.windowsDoorsItemsContainer = Scene.Add<UIWidget>("WindowsDoors").transform;
		r.floor = Scene.Add<SpriteRenderer>("floor");
		r.wall1 = Scene.Add<SpriteRenderer>("wall1");
		r.wall2 = Scene.Add<SpriteRenderer>("wall2");
		r.wall3 = Scene.Add<SpriteRenderer>("wall3");
		r.roof = Scene.Add<SpriteRenderer>("roof");
		Scene.Go("DroppedItemsContainer");
		Scene.Go("bin");
		return r;
	}

	[Fact]
	public void Bedroom_palettes_hold_every_colour_and_stack_the_items()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			RoomDesigner r = Designer();
			s.Frames(1);
			// The palette has 48 colours, and each swatch uses the colour at its own index in
			// GetColours.
			Assert.Equal(48, r.colourItemsContainer.childCount);
			Assert.Equal(r.GetColours()[5], r.colourItemsContainer.GetChild(5).GetComponent<UI2DSprite>().color);
			UI2DSprite bed = r.furnitureItemsContainer.GetChild(0).GetComponent<UI2DSprite>();
			// The bed's 300×200 sprite is fitted to width 250, giving a height of 200·250/300 ≈
			// 166. The lamp is placed at -(166 + 30) = -196. The container height of 376 matches
			// 166 + 30 + 150 + 30.
			Assert.Equal(250, bed.width);
			Assert.Equal(166, bed.height);
			Assert.Equal(-196, r.furnitureItemsContainer.GetChild(1).localPosition.y);
			Assert.Equal(376, r.furnitureItemsContainer.GetComponent<UIWidget>().height);
		}
	}

	[Fact]
	public void Bedroom_drops_colour_surfaces_add_and_bin_items_and_come_back_without_saving_on_load()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			RoomDesigner r = Designer();
			s.Frames(1);
			Color colour = r.colourItemsContainer.GetChild(7).GetComponent<UI2DSprite>().color;
			// A colour dropped on wall2 tints it. Furniture dropped in the room is added, while a
			// fun item dropped in the bin is not.
			Scene.Drop(r.colourItemsContainer.GetChild(7), "wall2", Vector3.zero);
			Scene.Drop(r.furnitureItemsContainer.GetChild(0), "DroppedItemsContainer", new Vector3(5, 6));
			UIDragDropItem lamp = Scene.Drop(r.furnitureItemsContainer.GetChild(1), "DroppedItemsContainer", new Vector3(7, 8));
			Scene.Drop(r.funItemsContainer.GetChild(0), "bin", Vector3.zero);
			s.Frames(1);
			Assert.Equal(colour, r.wall2.color);
			Assert.Equal(2, Room.childCount);
			Assert.Equal(2, User.NumberOfRoomItems);
			// Binning a placed lamp removes it from the room and the saved list, leaving the bed
			// at index 0.
			Scene.Drop(lamp, "bin", Vector3.zero);
			s.Frames(1);
			Assert.Equal(1, Room.childCount);
			Assert.Equal(1, User.NumberOfRoomItems);
			Assert.Equal("bed", User.GetRoomItemName(0));
			r.HandleTalkTimeButton();
			Assert.Equal("Back to Bedroom", Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
			r.GoToMyHomes();
			Assert.True(s.RunUntilLevel("MyHomesMap"));

			// A new designer rebuilds the bed at (5, 6) and the wall2 colour (compared to two
			// places). Unchanged surfaces such as the floor stay white. Reloading the profile
			// afterwards still gives (5, 6).
			RoomDesigner again = Designer();
			s.Frames(1);
			Assert.Equal(new Vector3(5, 6), Room.GetChild(0).localPosition);
			Assert.Equal(colour.r, again.wall2.color.r, 2);
			Assert.Equal(Color.white, again.floor.color);
			User.UserId = "Anna";
			Assert.Equal(new Vector3(5, 6), User.GetRoomItemPos(0));
		}
	}
}
