/*
 * Tests the wish tree greenhouse and orchard: planting a seed in a pot, making a wish, growing a
 * tree, sending it to the orchard and viewing garden trees there. PotPrefab and Greenhouse build
 * the prefabs and managers as the editor would, including a plant seed tutorial that reports to
 * the manager. Each test stores wish tree state in User for the Anna profile before the manager's
 * first frame. Assertions follow the pot's currentStage from 0 before planting, through the sprout
 * at 1 and the seedling at 2, to the grown tree at 3, along with what the scene saves through
 * User.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class WishTreeTests
{
	static GameObject PotPrefab()
	{
		GameObject prefab = Host.Prefab("Pot");
		PlantPot pot = prefab.AddComponent<PlantPot>();
		prefab.AddComponent<UI2DSprite>();
		prefab.AddComponent<BoxCollider2D>();
		pot.plantSprites = new List<Sprite>();
		// The names pair a stage with a tree type; the wish test expects plant_seedling_2 on stage
		// 2 of a type 2 tree.
		foreach (string name in new[] { "plant_sprout", "nosoil", "plant_seedling_1", "plant_tree_1", "plant_seedling_2", "plant_tree_2" })
			pot.plantSprites.Add(Scene.Sprite(name));
		pot.stage1Spr = Scene.Add<UI2DSprite>("Sprout", prefab);
		pot.stage2Spr = Scene.Add<UI2DSprite>("Seedling", prefab);
		pot.stage3Spr = Scene.Add<UI2DSprite>("Tree", prefab);
		pot.sendToOrchardButton = Scene.Go("Send", prefab);
		foreach (Component c in new Component[] { pot.stage1Spr, pot.stage2Spr, pot.stage3Spr, pot.sendToOrchardButton.transform }) c.gameObject.SetActive(false);
		return prefab;
	}

	static WishtreesSceneManager Greenhouse()
	{
		WishtreesSceneManager m = Scene.Add<WishtreesSceneManager>("WishTrees");
		m.avatar = Scene.AvatarDresserOn(Scene.Go("Avatar"), true);
		m.potPrefab = PotPrefab();
		m.seedBag = Scene.Go("SeedBag");
		m.seedGrid = Scene.Go("Seeds");
		for (int id = 1; id <= 2; id++)
		{
			SeedDragDropItem seed = Scene.Add<SeedDragDropItem>("Seed" + id, m.seedGrid);
			seed.seedId = id;
			// With cloneOnDrag a drag moves a copy, so the seed grid still holds both seeds after
			// planting.
			seed.cloneOnDrag = true;
		}
		m.wishInput = Scene.Add<WishInput>("WishInput");
		m.wishInput.gameObject.AddComponent<UI2DSprite>();
		m.wishInput.bgSprites = new List<Sprite> { Scene.Sprite("bg1"), Scene.Sprite("bg2") };
		m.wishInput.textIput = Scene.Add<UIInput>("Text", m.wishInput);
		m.potGrid = Scene.Add<UIGrid>("Pots");
		m.gotoOrchardButton = Scene.Go("Orchard");
		m.talktimButton = Scene.Go("TalkTime");
		m.camButton = Scene.Go("Camera");
		// Step 3 carries CloseTutorial, and the manager, as subscriber, receives the tutorial's
		// messages.
		Scene.Tutorial("plant seed", m.gameObject, false).stepMessages = new List<string> { "", "", "", "CloseTutorial" };
		return m;
	}

	static void DropSeed(WishtreesSceneManager m, int seed, GameObject onto)
	{
		// Seed ids start at 1 and child indexes at 0, so seed 2 is child 1.
		UIDragDropItem dragged = m.seedGrid.transform.GetChild(seed - 1).GetComponent<UIDragDropItem>().StartDrag();
		UICamera.hoveredObject = onto;
		dragged.Drop();
	}

	static PlantPot Pot(WishtreesSceneManager m) { return m.potGrid.GetComponentInChildren<PlantPot>(); }

	[Fact]
	public void First_visit_plants_a_seed_makes_a_wish_and_ends_the_tutorial()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			WishtreesSceneManager m = Greenhouse();
			Tutorial tutorial = Tutorial.GetTutorialFromId("plant seed");
			s.Frames(1);
			Assert.True(tutorial.gameObject.activeSelf);
			Assert.False(m.wishInput.gameObject.activeSelf || m.talktimButton.activeSelf || m.camButton.activeSelf || m.seedGrid.activeSelf);

			m.HandleSeedBagPress();
			Assert.True(m.seedGrid.activeSelf);
			PlantPot pot = Pot(m);
			Assert.Equal("PlantPot", pot.name);
			s.Frames(1);
			// Dropping on the seed bag plants nothing, so the pot stays at stage 0.
			DropSeed(m, 2, m.seedBag);
			Assert.Equal(0, pot.currentStage);
			DropSeed(m, 2, pot.gameObject);
			s.Frames(1);
			Assert.Equal(1, pot.currentStage);
			Assert.True(pot.stage1Spr.gameObject.activeSelf);
			DateTime tomorrow = DateTime.Now.AddDays(1);
			// Planting is expected to set the grow date to one second past midnight tomorrow.
			Assert.Equal(new DateTime(tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 1), User.GetWishTreeGrowDate(0));
			Assert.Equal(1, User.NumberOfWishTrees);
			Assert.Equal(2, User.GetWishTreeType(0));
			Assert.Equal(2, m.seedGrid.transform.childCount);

			pot.HandlePlantTap();
			Assert.True(m.wishInput.gameObject.activeSelf);
			// Tree type 2 selects the second background, bg2.
			Assert.Equal("bg2", m.wishInput.GetComponent<UI2DSprite>().sprite2D.name);
			Assert.Equal("Tap to enter your WISH!", m.wishInput.textIput.value);
			m.HandleWishSubmit("a puppy");
			Assert.Equal(2, pot.currentStage);
			Assert.Equal("plant_seedling_2", pot.stage2Spr.sprite2D.name);
			Assert.False(m.wishInput.gameObject.activeSelf);
			User.UserId = "Anna";
			Assert.True(User.ShownWishTreesTutorial);
			Assert.Equal("a puppy", User.GetWishTreeWish(0));
			// After the wish the tutorial shows string 3 of plant seed, then string 4 once 4.1
			// seconds have passed.
			Assert.Equal(StringStore.Instance.GetStrings("plant seed")[3], tutorial.messageLabel.text);
			s.Run(4.1f);
			Assert.Equal(StringStore.Instance.GetStrings("plant seed")[4], tutorial.messageLabel.text);
			Assert.True(m.talktimButton.activeSelf && m.camButton.activeSelf);
			m.HandleTalkTime();
			Assert.Equal("Back to Wish Trees", UnityEngine.Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
		}
	}

	[Fact]
	public void Grown_tree_comes_back_with_its_send_button_and_goes_to_the_orchard()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			User.ShownWishTreesTutorial = true;
			User.NumberOfWishTrees = 2;
			User.SetWishTreeType(0, 1);
			User.SetWishTreeWish(0, "a kite");
			// Tree 0 stays in the greenhouse with a grow date of tomorrow and shows as a seedling
			// at stage 2; tree 1 is already in the garden.
			User.SetWishTreeGrowDate(0, DateTime.Now.AddDays(1));
			User.SetWishTreeGardenFlag(1, true);
			User.SetWishTreeType(1, 1);
			User.SetWishTreeWish(1, "old wish");
			WishtreesSceneManager m = Greenhouse();
			s.Frames(1);
			PlantPot pot = Pot(m);
			Assert.Equal(2, pot.currentStage);
			Assert.True(m.seedBag.activeSelf && m.gotoOrchardButton.activeSelf);

			// AgeTrees is expected to bring tree 0 to full growth, so a new greenhouse shows it at
			// stage 3 with its send button.
			Scene.Add<HomeScreen>("Home").AgeTrees();
			m = Greenhouse();
			s.Frames(1);
			pot = Pot(m);
			Assert.Equal(3, pot.currentStage);
			Assert.True(pot.sendToOrchardButton.activeSelf);
			pot.SendToOrchard();
			// Sending moves the pot out of the pot grid and flags tree 0 for the garden, leaving
			// the count and tree 1's wish unchanged.
			Assert.NotSame(m.potGrid.transform, pot.transform.parent);
			Assert.Equal(2, User.NumberOfWishTrees);
			Assert.True(User.GetWishTreeGardenFlag(0) && User.GetWishTreeGardenFlag(1));
			Assert.Equal("old wish", User.GetWishTreeWish(1));
			m.GoToOrchard();
			Assert.True(s.RunUntilLevel("WishTreesOrchard"));
		}
	}

	[Fact]
	public void Seed_bag_reuses_an_empty_pot()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			WishtreesSceneManager m = Greenhouse();
			s.Frames(1);
			m.HandleSeedBagPress();
			m.HandleSeedBagPress();
			Assert.Equal(1, m.potGrid.transform.childCount);
		}
	}

	[Fact]
	public void Orchard_shows_garden_trees_grown_and_their_wishes()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			User.NumberOfWishTrees = 6;
			for (int i = 0; i < 6; i++)
			{
				// Tree 3 is kept out of the garden, so the orchard shows five of the six trees,
				// and child 4 is tree 5.
				User.SetWishTreeGardenFlag(i, i != 3);
				User.SetWishTreeType(i, 2);
				User.SetWishTreeWish(i, "wish " + i);
			}
			OrchardSceneManager m = Scene.Add<OrchardSceneManager>("Orchard");
			m.potPrefab = PotPrefab();
			m.plantGrid = Scene.Add<UIGrid>("Trees");
			m.backgroundToClone = Scene.Go("Background");
			m.bigSeedSprites = new List<Sprite> { Scene.Sprite("big1"), Scene.Sprite("big2") };
			m.wishContainer = Scene.Go("Wish");
			m.wishSpr = Scene.Add<UI2DSprite>("Seed", m.wishContainer);
			m.wishText = Scene.Add<UILabel>("Text", m.wishContainer);
			m.scrollView = Scene.Add<UIScrollView>("Scroll");
			s.Frames(1);
			Assert.Equal(5, m.plantGrid.transform.childCount);
			PlantPot tree = m.plantGrid.transform.GetChild(4).GetComponent<PlantPot>();
			Assert.Equal(3, tree.currentStage);
			// In the orchard the pot shows no sprite of its own and its collider is off, and it
			// carries a UIDragScrollView.
			Assert.Null(tree.GetComponent<UI2DSprite>().sprite2D);
			Assert.False(tree.GetComponent<Collider2D>().enabled);
			Assert.NotNull(tree.GetComponent<UIDragScrollView>());
			Assert.Equal(1, m.scrollView.transform.childCount);
			// One background clone is expected under the scroll view, at x 2 × 2725.
			Assert.Equal(2 * 2725, m.scrollView.transform.GetChild(0).localPosition.x);
			Assert.False(m.wishContainer.activeSelf);

			tree.HandlePlantTap();
			Assert.True(m.wishContainer.activeSelf);
			Assert.Equal("wish 5", m.wishText.text);
			Assert.Equal("big2", m.wishSpr.sprite2D.name);
			// The big seed sprite starts at zero scale and reaches full scale within 0.6 seconds.
			Assert.Equal(Vector3.zero, m.wishSpr.transform.localScale);
			s.Run(0.6f);
			Assert.Equal(Vector3.one, m.wishSpr.transform.localScale);
			m.scrollView.Drag();
			Assert.False(m.wishContainer.activeSelf);
			m.HandleTalkTime();
			Assert.Equal("Back to Orchard", UnityEngine.Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
			m.GoToGreenhouse();
			Assert.True(s.RunUntilLevel("WishTrees"));
		}
	}
}
