/*
 * Checks the family circle screen and its friends variant against saved avatar files and profile
 * values. Circle builds the manager together with its avatar builder UI, member prefab, pet drag
 * items and two tutorials. Each test fills the profile, lets a couple of frames run for start-up,
 * and then calls press, drag, save, edit or delete handlers. It checks both the scene and what
 * ends up in the files or the profile store. The last test covers the photo button, which refits a
 * camera to all avatars, writes a PNG and then restores the scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using EldeRex.Avatar;
using UnityEngine;
using Xunit;

public class FamilyTests
{
	/// <summary>
	/// The friends flag selects the variant. The theories show that it switches the avatar folder
	/// from Avatars to Friends and switches the pet data read from the profile.
	/// </summary>
	static FamilyCircleManager Circle(bool friends)
	{
		FamilyCircleManager m = Scene.Add<FamilyCircleManager>("FamilyCircle");
		m.friendsVersion = friends;
		FamilyBuilderUI b = m.familyBuilderUI = Scene.Add<FamilyBuilderUI>("FamilyBuilder");
		b.avatarBuilder = AvatarTests.Builder(Scene.AvatarDresserOn(Scene.Go("BuilderAvatar", Scene.Go("AvatarHolder")), false));
		b.avatarBuilder.checkAgainstUserNames = false;
		b.avatarBuilderPositioner = Scene.Go("Positioner").transform;
		b.bgTween = Scene.Add<UIPlayTween>("BgTween");
		b.positionTween = Scene.Add<UIPlayTween>("PositionTween");
		b.colliderMask = Scene.Add<BoxCollider2D>("Mask");
		b.emotionSprites = new List<Sprite> { Scene.Sprite("happy"), Scene.Sprite("sad"), Scene.Sprite("angry") };
		b.emotionButton = Scene.Add<UI2DSprite>("EmotionButton");
		b.emotionLabel = Scene.Add<UILabel>("EmotionLabel");
		m.familyMemberContainer = Scene.Go("Members").transform;
		m.familyMemberPrefab = Host.Prefab("Member");
		FamilyMemberAvatar member = m.familyMemberPrefab.AddComponent<FamilyMemberAvatar>();
		member.avatar = Scene.AvatarDresserOn(m.familyMemberPrefab, false);
		member.label = Scene.Add<UILabel>("Label", m.familyMemberPrefab);
		m.familyMemberControls = Scene.Go("Controls");
		Scene.Go("EditMember", m.familyMemberControls);
		m.petsPanelTween = Scene.Add<UIPlayTween>("PetsPanel");
		GameObject grid = Scene.Go("Grid", Scene.Go("Scroll", m.petsPanelTween.gameObject));
		foreach (string pet in new[] { "dog", "cat" })
		{
			PetDragAndDropItem p = Scene.Add<PetDragAndDropItem>(pet, grid);
			p.spr = p.gameObject.AddComponent<UI2DSprite>();
			p.spr.sprite2D = Scene.Sprite(pet);
			p.sceneManager = m;
			p.cloneOnDrag = true;
			p.gameObject.AddComponent<BoxCollider2D>();
			// Only the cat is locked, and its lock child starts hidden so the test can see the
			// lock being shown.
			if (pet == "cat") { p.gameObject.AddComponent<LockedPet>(); Scene.Go("lock", p.gameObject).SetActive(false); }
		}
		m.petsContainer = Scene.Go("PetsContainer").transform;
		m.showPetsButton = Scene.Go("ShowPets");
		m.okButton = Scene.Go("OK");
		m.talkTimeButton = Scene.Go("TalkTime");
		// Member finds a member by its label text, so a label change (Mum to Mummy) changes which
		// name finds it.
		Scene.Tutorial("familycircle", m.gameObject, false).stepMessages = new List<string> { "", "", "", "", "EndTutorial1" };
		Scene.Tutorial("familycircledrag", m.gameObject, false);
		return m;
	}

	static FamilyMemberAvatar Member(string name) { return Array.Find(UnityEngine.Object.FindObjectsOfType<FamilyMemberAvatar>(), f => f.label.text == name); }
	static PetDragAndDropItem Pet(string name) { return GameObject.Find(name).GetComponent<PetDragAndDropItem>(); }

	[Theory]
	[InlineData(false, "Mum", 100, 50, 5)]
	[InlineData(true, "Pal", -20, 30, 7)]
	public void Circle_shows_saved_members_and_pets_and_the_first_visit_tutorial(bool friends, string name, float x, float y, float petX)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			Scene.AvatarFile("Avatars", "default.txt", "Anna", "1,1");
			Scene.AvatarFile("Avatars", "mum.txt", "Mum", "100,50");
			Scene.AvatarFile("Friends", "pal.txt", "Pal", "-20,30");
			User.NumberOfFamilyCirclePets = User.NumberOfFriendsCirclePets = 1;
			User.SetFamilyCirclePetName(0, "dog");
			User.SetFamilyCirclePetPos(new Vector3(5, 6), 0);
			User.SetFriendsCirclePetName(0, "dog");
			User.SetFriendsCirclePetPos(new Vector3(7, 8), 0);
			FamilyCircleManager m = Circle(friends);
			s.Frames(2);
			// The Avatars folder also holds Anna's default.txt, yet the circle has only one
			// member. The user's own file is not placed as a member.
			Assert.Equal(1, m.familyMemberContainer.childCount);
			FamilyMemberAvatar member = Member(name);
			Assert.Equal(new Vector3(x, y), member.transform.localPosition);
			Assert.Equal(1, m.petsContainer.childCount);
			Assert.Equal(petX, m.petsContainer.GetChild(0).localPosition.x);
			Assert.False(m.familyMemberControls.activeSelf);
			Assert.Null(m.selectedPet);
			Assert.True(Tutorial.GetTutorialFromId("familycircle").gameObject.activeSelf);
			Assert.False(m.talkTimeButton.activeSelf);

			// Talk time hands off to TalkTimeUI with a return label. One frame after its button is
			// pressed, no TalkTime object is left.
			m.HandleTalkTime();
			Assert.Equal("Back to Family", UnityEngine.Object.FindObjectOfType<TalkTimeUI>().buttonLabel.text);
			Scene.PressTalkTimeButton();
			s.Frames(1);
			Assert.Null(UnityEngine.Object.FindObjectOfType<TalkTime>());
		}
	}

	[Theory]
	[InlineData(false, "Avatars")]
	[InlineData(true, "Friends")]
	public void Adding_a_member_saves_a_new_file_and_selects_the_member(bool friends, string folder)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			FamilyCircleManager m = Circle(friends);
			FamilyBuilderUI b = m.familyBuilderUI;
			s.Frames(2);
			m.AddNewFamilyMember();
			Assert.True(b.colliderMask.enabled);
			Assert.Equal("enter new name", b.avatarBuilder.nameInput.value);
			Assert.Equal("happy", b.emotionButton.sprite2D.name);
			// Emotions cycle through the three sprites in order. After happy, sad and angry, a
			// third press wraps back to happy.
			b.ChangeEmotion();
			Assert.Equal("sad", b.avatarBuilder.avatar.emotion);
			b.ChangeEmotion();
			b.ChangeEmotion();
			Assert.Equal("happy", b.emotionLabel.text);

			b.avatarBuilder.nameInput.value = "Gran";
			// Saving writes exactly one file in the variant's folder, containing a name~Gran line.
			// It closes the collider mask, selects the new member and shows the move tutorial. The
			// profile's ShownFamilyCircleMoveTutorial flag is set.
			m.SaveNewFamilyMember();
			s.Frames(2);
			string[] files = Directory.GetFiles(Path.Combine(s.data, "Anna", folder));
			Assert.Contains("name~Gran", File.ReadAllLines(Assert.Single(files)));
			Assert.False(b.colliderMask.enabled);
			Assert.Same(Member("Gran"), m.selectedFamilyMember);
			Assert.True(m.familyMemberControls.transform.FindChild("EditMember").gameObject.activeInHierarchy);
			Assert.True(Tutorial.GetTutorialFromId("familycircledrag").gameObject.activeSelf);
			Assert.True(User.ShownFamilyCircleMoveTutorial);
			Assert.True(s.encouragement.gameObject.activeSelf);
		}
	}

	[Fact]
	public void Members_are_selected_moved_edited_and_deleted_in_their_files()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			string mum = Scene.AvatarFile("Avatars", "mum.txt", "Mum", "100,50");
			string dad = Scene.AvatarFile("Avatars", "dad.txt", "Dad", "0,0");
			FamilyCircleManager m = Circle(false);
			s.Frames(2);
			// The last member pressed is the one selected. Releasing it writes its current local
			// position into its own file as position~x,y.
			Member("Dad").OnPress();
			Member("Mum").OnPress();
			Assert.Same(Member("Mum"), m.selectedFamilyMember);
			Member("Mum").transform.localPosition = new Vector3(300, 200);
			Member("Mum").OnRelease();
			Assert.Contains("position~300,200", File.ReadAllLines(mum));

			// While a member is being edited it is removed from the circle. Saving writes back to
			// the same file rather than making a new one.
			m.HandleEditFamilyMember();
			s.Frames(1);
			Assert.Equal("Mum", m.familyBuilderUI.avatarBuilder.nameInput.value);
			Assert.Null(Member("Mum"));
			m.familyBuilderUI.avatarBuilder.nameInput.value = "Mummy";
			m.SaveNewFamilyMember();
			s.Frames(2);
			Assert.Contains("name~Mummy", File.ReadAllLines(mum));
			Assert.NotNull(Member("Mummy"));

			Member("Dad").OnPress();
			// Deleting the selected member removes its file and its avatar and hides the member
			// controls.
			m.HandleDeleteFamilyMember();
			s.Frames(1);
			Assert.False(File.Exists(dad));
			Assert.Null(Member("Dad"));
			Assert.False(m.familyMemberControls.activeSelf);
			// After the pets panel is shown, pressing the background brings the show-pets button
			// back.
			m.HandleShowPetsPanel();
			m.BackgroundPressed();
			Assert.True(m.showPetsButton.activeSelf);
		}
	}

	[Fact]
	public void Pet_dragged_onto_the_circle_joins_it_and_is_saved_and_locked_pets_stay()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			FamilyCircleManager m = Circle(false);
			s.Frames(2);
			// A locked pet refuses to start a drag and shows its lock.
			Assert.Null(Pet("cat").StartDrag());
			Assert.True(GameObject.Find("cat").transform.FindChild("lock").gameObject.activeSelf);

			// A pet with cloneOnDrag hands out a copy to drag, so the grid keeps the original.
			UICamera.Press(Pet("dog").gameObject, true);
			UIDragDropItem dragged = Pet("dog").StartDrag();
			Assert.NotSame(Pet("dog"), dragged);
			dragged.DragTo(new Vector3(40, 30));
			dragged.Drop();
			s.Frames(1);
			// A dropped pet is moved under the pets container and selected. The edit control is
			// hidden for it, and it stays highlighted. The profile gains one pet with its name and
			// x position.
			Assert.Same(m.petsContainer, dragged.transform.parent);
			Assert.Same(dragged, m.selectedPet);
			Assert.False(m.familyMemberControls.transform.FindChild("EditMember").gameObject.activeSelf);
			Assert.True(dragged.GetComponent<HighlightableObject>().constantOn);
			Assert.Equal(1, User.NumberOfFamilyCirclePets);
			Assert.Equal("dog", User.GetFamilyCirclePetName(0));
			Assert.Equal(40, User.GetFamilyCirclePetPos(0).x, 3);

			// Delete also works on a selected pet: it removes the pet from the container and from
			// the profile count.
			m.HandleDeleteFamilyMember();
			s.Frames(1);
			Assert.Equal(0, m.petsContainer.childCount);
			Assert.Equal(0, User.NumberOfFamilyCirclePets);
		}
	}

	[Theory]
	[InlineData(false, "SavedImages")]
	[InlineData(true, "CameraRoll")]
	public void Photo_fits_every_avatar_writes_a_screen_png_and_puts_the_scene_back(bool cameraRoll, string folder)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			Scene.Add<CaptureAndSave>("Gallery");
			CameraButtonAvatarScreen button = Scene.Add<CameraButtonAvatarScreen>("CameraButton");
			button.gameObject.AddComponent<UI2DSprite>();
			button.saveToCameraRoll = cameraRoll;
			button.panel = Scene.Go("Flash");
			button.panel.SetActive(false);
			// Hidden starts inactive so the test can check that restoring the scene does not
			// switch it on.
			GameObject shown = Scene.Go("Shown"), hidden = Scene.Go("Hidden");
			hidden.SetActive(false);
			button.hideFromPhoto = new List<GameObject> { shown, hidden };
			button.avatar = Scene.AvatarDresserOn(Scene.Go("Me"), false);
			button.avatar.transform.localScale = new Vector3(100, 100, 0);
			GameObject others = Scene.Go("Family");
			Scene.AvatarDresserOn(Scene.Go("Mum", others), false).transform.position = new Vector3(3, 1, 0);
			Scene.AvatarDresserOn(Scene.Go("Dad", others), false).transform.position = new Vector3(-2, -1, 0);
			button.backgroundCamera = Scene.Go("PhotoCamera");
			button.backgroundCamera.transform.position = new Vector3(0, 0, -10);
			CameraZoomToFit fit = button.backgroundCamera.AddComponent<CameraZoomToFit>();
			fit.avatarContainer = others;
			fit.mainAvatar = button.avatar.gameObject;
			button.backgroundCamera.SetActive(false);
			s.Frames(1);

			// While the photo is taken, shown objects are hidden and the main avatar shrinks from
			// 100 to 45.
			button.TakePhoto();
			Assert.False(shown.activeSelf);
			Assert.Equal(new Vector3(45, 45, 0), button.avatar.transform.localScale);
			Camera cam = button.backgroundCamera.GetComponent<Camera>();
			Assert.True(cam.gameObject.activeSelf);
			// The camera's x of 1/3 equals the mean of the avatars' x values 3, -2 and 0. The loop
			// checks that each avatar's left, right and upper points fall inside the viewport.
			Assert.Equal(new Vector3(1.0f / 3, 0.2f, -10), cam.transform.position);
			foreach (Vector3 at in new[] { new Vector3(3, 1), new Vector3(-2, -1), Vector3.zero })
				foreach (Vector3 p in new[] { at + new Vector3(-0.1f, 0), at + new Vector3(0.1f, 0), at + new Vector3(0, 0.6f) })
				{
					Vector3 v = cam.WorldToViewportPoint(p);
					Assert.InRange(v.x, 0, 1);
					Assert.InRange(v.y, 0, 1);
				}
			// One frame later, a 1024-wide PNG is the only file in the profile's folder. The
			// camera-roll path also creates the Gallery folder.
			s.Frames(1);
			byte[] png = File.ReadAllBytes(Assert.Single(Directory.GetFiles(Path.Combine(s.data, "Anna", folder))));
			Texture2D read = new Texture2D(1, 1);
			Assert.True(read.LoadImage(png));
			Assert.Equal(1024, read.width);
			Assert.Equal(cameraRoll, Directory.Exists(Path.Combine(s.data, "Gallery")));
			Assert.True(button.panel.activeSelf);
			// After 0.6 s the flash panel and camera are off again. Shown objects and the button
			// sprite are back, and the avatar scale is restored.
			s.Run(0.6f);
			Assert.True(shown.activeSelf && !hidden.activeSelf && !button.panel.activeSelf && !cam.gameObject.activeSelf);
			Assert.True(button.GetComponent<UI2DSprite>().enabled);
			Assert.Equal(new Vector3(100, 100, 0), button.avatar.transform.localScale);
		}
	}
}
