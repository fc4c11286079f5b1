/*
 * Tests the story book scene: saved and new photo pages, turning pages, sticker drag and drop,
 * deleting pages and the lined story area. Book builds a MyStoryBookSceneManager wired as the
 * editor would, and each test steps one frame before checking it. TwoPages writes the saved pages
 * and photos for the Anna profile, so it must run before Book. Assertions check both the objects
 * on screen and what the manager saves back through User.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class StoryBookTests
{
	static MyStoryBookSceneManager Book()
	{
		MyStoryBookSceneManager m = Scene.Add<MyStoryBookSceneManager>("StoryBook");
		m.picSprite = Scene.Add<UI2DSprite>("Picture");
		m.picSprite.gameObject.AddComponent<ResizeToTexture>();
		m.bookBackground = Scene.Go("Background");
		m.linesGrid = Scene.Add<UIGrid>("Lines");
		// Twelve row sprites are made; OnTextUpdate enables some of them, and the story-lines test
		// counts the enabled ones.
		for (int i = 0; i < 12; i++) Scene.Add<UI2DSprite>("Line", m.linesGrid);
		m.titleInput = Scene.Add<UIInput>("Title");
		m.storyInput = Scene.Add<UIInput>("Story");
		m.storyInput.label = Scene.Add<UILabel>("Text", m.storyInput);
		m.stickersPicker = Scene.Go("Picker");
		m.stickersGrid = Scene.Add<UIGrid>("Stickers", m.stickersPicker);
		m.stickersGrid.cellWidth = 100;
		m.stickersGrid.gameObject.AddComponent<UIWidget>();
		m.bin = Scene.Go("Bin");
		m.leftStickersContainer = Scene.Go("StickersContainer", Scene.Go("ContainerLeft")).transform;
		m.rightStickersContainer = Scene.Go("StickersContainer", Scene.Go("ContainerRight")).transform;
		// Drops onto StoryText at x 600 are expected to land on the right page, whose container
		// parent sits here at x 500.
		m.rightStickersContainer.parent.position = new Vector3(500, 0);
		// StoryText exists only so that Scene.Drop can find a drop target by that name.
		Scene.Go("StoryText");
		m.stickerPrefab = Host.Prefab("Sticker");
		m.stickerPrefab.AddComponent<UI2DSprite>();
		m.stickerPrefab.AddComponent<StoryStickerDragNDropItem>().cloneOnDrag = true;
		m.stickerPrefab.AddComponent<UIDragScrollView>();
		m.stickerPrefab.AddComponent<BoxCollider2D>();
		// The picker is expected to turn this child on for the second sticker, which then refuses
		// to start a drag.
		Scene.Go("lock", m.stickerPrefab).SetActive(false);
		m.stickerSprites = new List<Sprite> { Scene.Sprite("star"), Scene.Sprite("MakeMyFriends_cat") };
		m.cameraObject = Scene.Go("Camera");
		m.pageNumLeft = Scene.Add<UILabel>("Left");
		m.pageNumRight = Scene.Add<UILabel>("Right");
		m.buttonTurnLeft = Scene.Go("TurnLeft");
		m.buttonTurnRight = Scene.Go("TurnRight");
		m.deleteButton = Scene.Go("Delete");
		m.leftPageTween = Scene.Add<UIPlayTween>("LeftTween");
		m.rightPageTween = Scene.Add<UIPlayTween>("RightTween");
		return m;
	}

	static string Photo(string name)
	{
		string path = Path.Combine(User.PhotosDirectory, name);
		File.WriteAllBytes(path, new Texture2D(320, 240).EncodeToPNG());
		return path;
	}

	/// <summary>Photo a is a saved page with a title, a story and a star sticker; photo b is new.</summary>
	static void TwoPages(Scene s)
	{
		s.Profile("Anna");
		User.NumberStoryBookPages = 2;
		User.SetBookPageImagePath(0, Photo("a[WH640,480].png"));
		User.SetBookPageTitleText(0, "T0");
		User.SetBookPageStoryText(0, "S0");
		User.SetBookPageNumberStickers(0, 1);
		User.SetBookPageStickerSpriteName(0, 0, "star");
		User.SetBookPageStickerPosition(0, 0, new Vector3(1, 2));
		// Slot 1 points at a file that is never written, so the saved page has no photo behind it.
		User.SetBookPageImagePath(1, Path.Combine(User.PhotosDirectory, "gone.png"));
		// b.png sits in the photos folder but in no saved page; the book is expected to open on it
		// as the spread numbered 3 and 4.
		Photo("b.png");
	}

	[Fact]
	public void Empty_book_hides_its_editing_and_turns_the_camera_off()
	{
		using (Scene s = new Scene())
		{
			MyStoryBookSceneManager m = Book();
			s.Frames(1);
			Assert.False(m.titleInput.gameObject.activeSelf || m.storyInput.gameObject.activeSelf || m.stickersPicker.activeSelf || m.bin.activeSelf || m.cameraObject.activeSelf);
		}
	}

	[Fact]
	public void Book_opens_saved_pages_then_new_photos_on_the_last_page_and_turns()
	{
		using (Scene s = new Scene())
		{
			TwoPages(s);
			MyStoryBookSceneManager m = Book();
			s.Frames(1);
			// A page opened from a new photo shows the placeholder texts rather than saved ones.
			Assert.Equal("Tap to add a title", m.titleInput.value);
			Assert.Equal("Tap to add your story!", m.storyInput.value);
			// The sprite's rect is expected to be 1024 wide, while the widget keeps the photo's
			// width of 320.
			Assert.Equal(1024, m.picSprite.sprite2D.rect.width);
			Assert.Equal(320, m.picSprite.width);
			Assert.Equal("3", m.pageNumLeft.text);
			Assert.Equal("4", m.pageNumRight.text);
			Assert.True(m.buttonTurnLeft.activeSelf && !m.buttonTurnRight.activeSelf);

			Texture2D firstPicture = m.picSprite.sprite2D.texture;
			m.titleInput.value = "My dog";
			// Turning is expected to save the typed title into the page's slot and destroy the old
			// picture's texture, which the null check below detects through Unity's
			// destroyed-object equality.
			m.TurnLeft();
			s.Frames(1);
			Assert.True(firstPicture == null);
			Assert.Equal("T0", m.titleInput.value);
			// Page 0's rect is expected to be 640 wide, although its PNG is 320 by 240.
			Assert.Equal(640, m.picSprite.sprite2D.rect.width);
			Assert.Equal("1", m.pageNumLeft.text);
			Assert.Equal(new Vector3(1, 2), Assert.Single(m.leftStickersContainer.GetComponentsInChildren<StoryStickerDragNDropItem>()).transform.localPosition);
			Assert.True(!m.buttonTurnLeft.activeSelf && m.buttonTurnRight.activeSelf);
			// The count stays at 2 and the new title lands in slot 1, so the new photo took slot 1
			// rather than adding a third page.
			Assert.Equal(2, User.NumberStoryBookPages);
			Assert.Equal("My dog", User.GetBookPageTitleText(1));
		}
	}

	[Fact]
	public void Stickers_dropped_on_a_page_are_placed_and_saved_and_others_are_dropped()
	{
		using (Scene s = new Scene())
		{
			TwoPages(s);
			MyStoryBookSceneManager m = Book();
			s.Frames(1);
			Assert.Equal(2, m.stickersGrid.transform.childCount);
			Assert.Equal(200, m.stickersGrid.GetComponent<UIWidget>().width);
			Transform locked = m.stickersGrid.transform.GetChild(1);
			Assert.True(locked.FindChild("lock").gameObject.activeSelf);
			// A locked sticker returns null from StartDrag, so it can't be dragged out of the
			// picker.
			Assert.Null(locked.GetComponent<StoryStickerDragNDropItem>().StartDrag());

			StoryStickerDragNDropItem picker = m.stickersGrid.transform.GetChild(0).GetComponent<StoryStickerDragNDropItem>();
			UIDragDropItem placed = Scene.Drop(picker, "ContainerRight", new Vector3(530, 40));
			Scene.Drop(picker, "StoryText", new Vector3(600, 0));
			// Of these three drops, the first two are expected to add stickers to the right page
			// and the drop back on the picker to add none.
			Scene.Drop(picker, "Picker", new Vector3(0, 0));
			s.Frames(1);
			Assert.Equal(2, m.rightStickersContainer.childCount);
			Assert.Equal(2, User.GetBookPageNumberStickers(1));
			// Flag 1 marks a sticker on the right page and 0 one on the left.
			Assert.Equal(1, User.GetBookPageStickerLeftRightFlag(1, 0));

			Scene.Drop(placed, "ContainerLeft", new Vector3(20, 10));
			Assert.Same(m.leftStickersContainer, placed.transform.parent);
			Assert.Equal(0, User.GetBookPageStickerLeftRightFlag(1, 0));
			// The saved position equals the drop point because the left container and its parent
			// both sit at the world origin.
			Assert.Equal(new Vector3(20, 10), User.GetBookPageStickerPosition(1, 0));
			Scene.Drop(placed, "StoryText", new Vector3(600, 0));
			Assert.Same(m.rightStickersContainer, placed.transform.parent);
			Assert.Equal(1, User.GetBookPageStickerLeftRightFlag(1, 0));

			// A second manager reads the saved stickers back, both on the right page and none on
			// the left.
			MyStoryBookSceneManager reopened = Book();
			s.Frames(1);
			Assert.Empty(reopened.leftStickersContainer.GetComponentsInChildren<StoryStickerDragNDropItem>());
			Assert.Equal(2, reopened.rightStickersContainer.GetComponentsInChildren<StoryStickerDragNDropItem>().Length);
		}
	}

	[Fact]
	public void Deleting_pages_removes_their_photos_and_the_last_one_goes_home()
	{
		using (Scene s = new Scene())
		{
			TwoPages(s);
			MyStoryBookSceneManager m = Book();
			s.Frames(1);
			m.ShowBin();
			Assert.True(m.deleteButton.activeSelf);
			// The delete button is expected to hide again within 2.1 seconds of ShowBin.
			s.Run(2.1f);
			Assert.False(m.deleteButton.activeSelf);

			m.DeletePage();
			// Deleting the page opened from b.png removes that file and shows slot 0's page.
			Assert.False(File.Exists(Path.Combine(User.PhotosDirectory, "b.png")));
			Assert.Equal("T0", m.titleInput.value);
			Assert.Equal(1, User.NumberStoryBookPages);
			// With no pages left, the photos folder must be empty and the scene is expected to
			// move on to HomeScreen.
			m.DeletePage();
			Assert.Equal(0, User.NumberStoryBookPages);
			Assert.Empty(Directory.GetFiles(User.PhotosDirectory));
			Assert.True(s.RunUntilLevel("HomeScreen"));
		}
	}

	[Theory]
	[InlineData(9, 10)]
	[InlineData(2, 7)]
	public void Story_lines_show_a_row_per_printed_line_plus_one_and_at_least_seven(int lines, int rows)
	{
		// finalLineHeight is static and shared, so its old value is kept and restored in finally
		// for later tests.
		float lineHeight = NGUIText.finalLineHeight;
		NGUIText.finalLineHeight = 88 / 0.647482f;
		try
		{
			using (Scene s = new Scene())
			{
				MyStoryBookSceneManager m = Book();
				// Joining nine empty strings gives nine printed lines and so ten rows; two strings
				// give two lines and three rows, raised to the minimum of seven.
				m.storyInput.value = string.Join("\n", new string[lines]);
				m.OnTextUpdate();
				int shown = 0;
				foreach (UI2DSprite row in m.linesGrid.GetComponentsInChildren<UI2DSprite>()) if (row.enabled) shown++;
				Assert.Equal(rows, shown);
			}
		}
		finally { NGUIText.finalLineHeight = lineHeight; }
	}
}
