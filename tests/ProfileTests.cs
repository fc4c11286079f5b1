/*
 * Drives the title, profile and guide-choice screens built in code and checks which level each
 * action loads and what it saves for the current User. ChooseUser builds the profile chooser and
 * Buttons collects the profile buttons it spawns; Guide gives each guide a skeleton holding only a
 * Wave animation. Profiles come from s.Profile, and User flags are set or saved before the first
 * frame runs.
 */
using System;
using System.IO;
using Spine;
using UnityEngine;
using Xunit;

public class ProfileTests
{
	/// <summary>
	/// The name input, OK button and warning live on the new-user panel, the grid on the choose
	/// panel, and each spawned button carries a label and a delete button.
	/// </summary>
	static ChooseUserScreen ChooseUser()
	{
		ChooseUserScreen screen = Scene.Add<ChooseUserScreen>("ChooseUserScreen");
		screen.newUserPanel = Scene.Add<UIPanel>("NewUserPanel");
		screen.chooseUserPanel = Scene.Add<UIPanel>("ChooseUserPanel");
		screen.userGrid = Scene.Add<UIGrid>("Grid", screen.chooseUserPanel);
		screen.userInput = Scene.Add<UIInput>("NameInput", screen.newUserPanel);
		screen.okButton = Scene.Add<UIButton>("OK", screen.newUserPanel);
		screen.warningLabel = Scene.Add<UILabel>("Warning", screen.newUserPanel);
		screen.buttonPrefab = Host.Prefab("UserButton");
		ExistingUserButton button = screen.buttonPrefab.AddComponent<ExistingUserButton>();
		button.label = Scene.Add<UILabel>("Label", button);
		button.deleteButton = Scene.Add<UIButton>("Delete", button);
		return screen;
	}

	static ExistingUserButton[] Buttons() { return UnityEngine.Object.FindObjectsOfType<ExistingUserButton>(); }

	[Fact]
	public void Title_start_drops_the_button_tween_and_loads_ChooseUser()
	{
		using (Scene s = new Scene())
		{
			StartScreen start = Scene.Add<StartScreen>("StartScreen");
			start.startButtonTween = Scene.Add<TweenScale>("StartButton");
			GameObject button = start.startButtonTween.gameObject;
			start.StartGame();
			Assert.True(s.RunUntilLevel("ChooseUser"));
			// Starting is expected both to remove the start button's tween and to load ChooseUser.
			Assert.Null(button.GetComponent<TweenScale>());
		}
	}

	[Fact]
	public void New_profile_is_made_only_for_a_free_name()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			ChooseUserScreen screen = ChooseUser();
			s.Frames(1);
			Assert.Equal("Anna", Buttons()[0].label.text);
			// A name that already has a profile shows the warning and hides OK; submitting it, or
			// an empty name, is expected to load no level within a second.
			screen.userInput.value = "Anna";
			screen.OnUserNameChange();
			Assert.True(screen.warningLabel.gameObject.activeSelf);
			Assert.False(screen.okButton.gameObject.activeSelf);
			screen.onSubmitNewUser("Anna");
			screen.userInput.value = "";
			screen.onSubmitNewUser("");
			s.Run(1);
			Assert.Empty(s.levels);

			screen.userInput.value = "Sam";
			screen.OnUserNameChange();
			Assert.False(screen.warningLabel.gameObject.activeSelf);
			Assert.True(screen.okButton.gameObject.activeSelf);
			screen.onSubmitNewUser("Sam");
			// A free name is expected to create the profile's UserData.xml before ChooseGuide
			// loads.
			Assert.True(File.Exists(Path.Combine(s.data, "Sam", "UserData.xml")));
			Assert.True(s.RunUntilLevel("ChooseGuide"));
		}
	}

	[Fact]
	public void No_profile_hides_the_choose_panel()
	{
		using (Scene s = new Scene())
		{
			ChooseUserScreen screen = ChooseUser();
			s.Frames(1);
			Assert.False(screen.chooseUserPanel.gameObject.activeSelf);
			Assert.Empty(Buttons());
		}
	}

	/// <summary>
	/// Each row maps saved progress to a level: no guide goes to ChooseGuide, a guide but no avatar
	/// to EditAvatar, and both to EditEmotion.
	/// </summary>
	[Theory]
	[InlineData(false, false, "ChooseGuide")]
	[InlineData(true, false, "EditAvatar")]
	[InlineData(true, true, "EditEmotion")]
	public void Chosen_profile_goes_to_its_first_unfinished_step(bool chosenGuide, bool madeAvatar, string level)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			User.ChosenGuide = chosenGuide;
			User.MadeAvatar = madeAvatar;
			User.Save();
			// The flags are saved under Anna before UserId moves to "default"; pressing her button
			// is expected to set UserId back to Anna and follow her flags.
			User.UserId = "default";
			ChooseUser();
			s.Frames(1);
			Buttons()[0].OnHit();
			Assert.Equal("Anna", User.UserId);
			Assert.True(s.RunUntilLevel(level));
		}
	}

	[Fact]
	public void Deleting_a_profile_removes_its_folder_and_button_and_leaves_delete_mode()
	{
		using (Scene s = new Scene())
		{
			foreach (string profile in new[] { "Anna", "Ben", "Cara" }) s.Profile(profile);
			User.UserId = "default";
			ChooseUserScreen screen = ChooseUser();
			s.Frames(1);
			screen.ToggleDelete();
			Assert.All(Buttons(), b => Assert.True(b.deleteButton.gameObject.activeSelf));
			// Deletes the button with profileIndex 1, the middle of three; the two left are
			// expected to be renumbered 0 and 1, with delete mode off.
			ExistingUserButton second = Array.Find(Buttons(), b => b.profileIndex == 1);
			string name = second.label.text;
			second.OnDeleteHit();
			s.Frames(1);
			Assert.False(Directory.Exists(Path.Combine(s.data, name)));
			ExistingUserButton[] left = Buttons();
			Assert.Equal(2, left.Length);
			Assert.DoesNotContain(left, b => b.label.text == name);
			Assert.Equal(new[] { 0, 1 }, Array.ConvertAll(left, b => b.profileIndex));
			Assert.All(left, b => Assert.False(b.deleteButton.gameObject.activeSelf));
		}
	}

	static SkeletonAnimation Guide(string name)
	{
		SkeletonData data = new SkeletonData();
		data.Animations.Add(new Spine.Animation("Wave", 1));
		SkeletonAnimation guide = Scene.Add<SkeletonAnimation>(name);
		guide.skeletonDataAsset = new SkeletonDataAsset { skeletonData = data };
		return guide;
	}

	[Theory]
	[InlineData(false, "EditAvatar")]
	[InlineData(true, "HomeScreen")]
	public void Choosing_a_guide_saves_it_waves_and_the_tutorial_close_moves_on(bool madeAvatar, string level)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			User.MadeAvatar = madeAvatar;
			TopNavUi nav = Scene.Add<TopNavUi>("TopNav");
			nav.homeButton = Scene.Go("Home", nav.gameObject);
			nav.homeButton.SetActive(false);
			ChooseGuideScreen screen = Scene.Add<ChooseGuideScreen>("ChooseGuideScreen");
			screen.maleGuide = Guide("Dan");
			screen.femaleGuide = Guide("Katy");
			screen.tutorial = Scene.Tutorial("guide", screen.gameObject);
			screen.tutorial.showOnStart = true;
			s.Frames(1);
			// The home button is expected to show only when the avatar is already made.
			Assert.Equal(madeAvatar, nav.homeButton.activeSelf);

			screen.ChooseFemale();
			User.UserId = "Anna";
			// Choosing the female guide is expected to save AvatarChoice 1 and ChosenGuide, play
			// Wave and set a follow-up message; advancing it loads EditAvatar or HomeScreen
			// depending on MadeAvatar.
			Assert.Equal(1, User.AvatarChoice);
			Assert.True(User.ChosenGuide);
			Assert.Equal("Wave", screen.femaleGuide.AnimationName);
			Assert.Equal("Great choice! Tap here to carry on.", screen.tutorial.messageLabel.text);
			screen.tutorial.ShowNextMessage();
			Assert.True(s.RunUntilLevel(level));
		}
	}

	[Fact]
	public void Guide_button_toggles_and_saves_the_guide_and_its_sprite()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			ChooseGuideButton button = Scene.Add<ChooseGuideButton>("GuideButton");
			button.danSprite = Scene.Sprite("dan", 40, 50);
			button.katySprite = Scene.Sprite("katy", 60, 70);
			button.spr = Scene.Add<UI2DSprite>("Sprite", button);
			s.Frames(1);
			// Starts on Dan's sprite; each toggle swaps guide and sprite and saves AvatarChoice, 1
			// for Katy and 0 for Dan, with width 60 taken from Katy's 60 by 70 sprite.
			Assert.Same(button.danSprite, button.spr.sprite2D);
			button.ToggleGuide();
			User.UserId = "Anna";
			Assert.Equal(1, User.AvatarChoice);
			Assert.Same(button.katySprite, button.spr.sprite2D);
			Assert.Equal(60, button.spr.width);
			button.ToggleGuide();
			Assert.Equal(0, User.AvatarChoice);
		}
	}
}
