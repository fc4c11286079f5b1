/*
 * xUnit tests that build the avatar screens inside a Scene, run host frames and check, through
 * assertions, how an avatar is dressed, named, saved, loaded and given a mood. Builder wires an
 * AvatarBuilderUI with button and panel prefabs, and Panel and Item then find a slot's panel and
 * an item button in what it built. Each test opens its Scene in a using block so it is disposed at
 * the end, makes one or more profiles first, then drives the screens by direct calls or
 * UICamera.Click and asserts on labels, worn attachments, tints and the files written under the
 * Scene's data folder.
 */
using System.IO;
using EldeRex.Avatar;
using UnityEngine;
using Xunit;

public class AvatarTests
{
	/// <summary>The EditAvatar scene's builder on a dresser in the scene, with its prefabs as the editor makes them.</summary>
	public static AvatarBuilderUI Builder(AvatarDresser avatar)
	{
		AvatarBuilderUI ui = Scene.Add<AvatarBuilderUI>("AvatarBuilder");
		ui.avatar = avatar;
		ui.avatarPrefab = Scene.AvatarPrefab();
		// Only these three icon sprites exist, and Hair_long is not among them; the first test
		// expects that item's button to show nothingSprite instead.
		ui.iconSprites = new System.Collections.Generic.List<Sprite> { Scene.Sprite("Hat_red"), Scene.Sprite("Hat_blue"), Scene.Sprite("Hair_short") };
		ui.nothingSprite = Scene.Sprite("nothing");
		ui.tabButtonPrefab = Host.Prefab("Tab");
		Scene.Add<UI2DSprite>("Icon", ui.tabButtonPrefab);
		ui.clothingItemButtonPrefab = Host.Prefab("Item");
		ui.clothingItemButtonPrefab.AddComponent<UIButton>();
		ui.clothingItemButtonPrefab.AddComponent<ClothingItembutton>();
		Scene.Add<UI2DSprite>("2D Sprite", ui.clothingItemButtonPrefab);
		// The lock child starts inactive on the prefab, so a lock the first test finds active on
		// the newcrown button was switched on by the builder.
		Scene.Go("lock", ui.clothingItemButtonPrefab).SetActive(false);
		ui.skinColourButtonPrefab = Host.Prefab("Swatch");
		ui.skinColourButtonPrefab.AddComponent<UIButton>();
		ui.skinColourButtonPrefab.AddComponent<SkinColourButton>();
		Scene.Add<UI2DSprite>("Colour", ui.skinColourButtonPrefab);
		ui.clothingPanelPrefab = Host.Prefab("Panel");
		Scene.Add<UIGrid>("Grid", ui.clothingPanelPrefab);
		ui.heightBar = Scene.Add<UIScrollBar>("Height");
		ui.clothingItemsPanelParent = Scene.Go("Panels").transform;
		ui.tabButtonParent = Scene.Add<UIGrid>("Tabs");
		ui.tabTitle = Scene.Add<UILabel>("Title");
		ui.nameInput = Scene.Add<UIInput>("Name");
		ui.nameTakeWarning = Scene.Add<UILabel>("Warning");
		ui.audioClips = new[] { new AudioClip(), new AudioClip() };
		return ui;
	}

	/// <summary>
	/// FindChild checks only the direct children of the panels' parent and gives null for an
	/// unknown slot, so the .gameObject or FindInAllChildren calls after it would throw.
	/// </summary>
	static Transform Panel(AvatarBuilderUI ui, string slot) { return ui.clothingItemsPanelParent.FindChild(slot); }
	/// <summary>
	/// Item buttons are named slot + "_" + item, e.g. slot "Hat" and item "blue" give "Hat_blue",
	/// looked up with FindInAllChildren under that slot's panel.
	/// </summary>
	static GameObject Item(AvatarBuilderUI ui, string slot, string item) { return Panel(ui, slot).FindInAllChildren(slot + "_" + item).gameObject; }

	[Fact]
	public void Builder_makes_tabs_and_panels_and_dresses_the_avatar()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			AvatarDresser avatar = Scene.AvatarDresserOn(Scene.Go("Avatar"), false);
			AvatarBuilderUI ui = Builder(avatar);
			// Two frames run before any assertion, so the tabs, panels and item buttons must
			// already be built by then.
			s.Frames(2);
			Assert.Equal(4, ui.tabButtonParent.transform.childCount);
			Assert.Equal("Hat title", ui.tabTitle.text);
			Assert.True(Panel(ui, "Hat").gameObject.activeSelf);
			Assert.False(Panel(ui, "Hair").gameObject.activeSelf);
			// The panel's first child holds the item buttons; its first button is expected to be
			// Hat_blue, not Hat_red.
			Assert.Equal("Hat_blue", Panel(ui, "Hat").GetChild(0).GetChild(0).name);
			Assert.Equal("nothing", Item(ui, "Hair", "long").transform.FindChild("2D Sprite").GetComponent<UI2DSprite>().sprite2D.name);
			Assert.True(Item(ui, "Hat", "newcrown").transform.FindChild("lock").gameObject.activeSelf);

			// Turning the Hair tab on must turn the Hat tab off and swap the visible panel and the
			// title.
			ui.tabButtonParent.transform.FindChild("Hair").GetComponent<UIToggle>().value = true;
			Assert.False(ui.tabButtonParent.transform.FindChild("Hat").GetComponent<UIToggle>().value);
			Assert.True(Panel(ui, "Hair").gameObject.activeSelf);
			Assert.False(Panel(ui, "Hat").gameObject.activeSelf);
			Assert.Equal("Hair title", ui.tabTitle.text);

			// A click on the locked newcrown item is expected to leave Hat_red worn; only the
			// click on blue changes the hat.
			UICamera.Click(Item(ui, "Hat", "newcrown"));
			Assert.Equal("Hat_red", Scene.Worn(avatar, "Hat"));
			UICamera.Click(Item(ui, "Hat", "blue"));
			Assert.Equal("Hat_blue", Scene.Worn(avatar, "Hat"));
			// The chosen attachment must also reach the first attachment timeline of the
			// skeleton's first animation, not only the worn slot.
			Assert.Equal("blue", ((Spine.AttachmentTimeline)avatar.skeletonAnimation.skeleton.Data.Animations[0].Timelines[0]).AttachmentNames[0]);
			Assert.False(s.encouragement.gameObject.activeSelf);
			UICamera.Click(Panel(ui, "SkinOptions").GetChild(0).GetChild(0).gameObject);
			// Assert.Equal with precision 3 compares the green channel rounded to three decimals;
			// the encouragement object is expected to appear only after this first skin colour
			// click.
			Assert.Equal(0.6f, avatar.skeletonAnimation.skeleton.FindSlot("Body").g, 3);
			Assert.True(s.encouragement.gameObject.activeSelf);
			UICamera.Click(Panel(ui, "HairOptions").GetChild(0).GetChild(0).gameObject);
			Assert.Equal(0.1f, avatar.skeletonAnimation.skeleton.FindSlot("Hair").g, 3);

			ui.OnHeightAdjust(0.25f);
			Assert.Equal(0.75f, avatar.XScalePercentage);
		}
	}

	[Fact]
	public void Name_field_refuses_an_empty_name_and_another_profile_in_any_case()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Ben");
			// Ben is made first and Anna last; the name checks below reject Ben in another case
			// but accept Anna in another case.
			s.Profile("Anna");
			// This label is never handed to the builder, yet it is expected to show the accepted
			// name.
			UILabel nav = Scene.Add<UILabel>("topnavusernamelabel");
			AvatarBuilderUI ui = Builder(Scene.AvatarDresserOn(Scene.Go("Avatar"), false));
			s.Frames(1);
			ui.NameTextChanged("");
			Assert.Equal("enter name", ui.nameTakeWarning.text);
			// "bEN" differs from the profile Ben only in case and must still be refused.
			ui.NameTextChanged("bEN");
			Assert.True(ui.nameTakeWarning.gameObject.activeSelf);
			Assert.Equal("username already\ntaken", ui.nameTakeWarning.text);
			// "ANNA" is accepted, hides the warning and becomes both the avatar's name and the
			// label's text.
			ui.NameTextChanged("ANNA");
			Assert.False(ui.nameTakeWarning.gameObject.activeSelf);
			Assert.Equal("ANNA", ui.avatar.avatarName);
			Assert.Equal("ANNA", nav.text);
		}
	}

	[Theory]
	[InlineData(false, "EditEmotion")]
	[InlineData(true, "HomeScreen")]
	public void Edit_avatar_loads_the_avatar_and_done_saves_it_into_the_renamed_profile(bool shownHome, string level)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			// Saving after the change stores ShownHome, which picks the level reached after Done:
			// EditEmotion when false, HomeScreen when true.
			User.ShownHome = shownHome;
			User.Save();
			Tutorial tutorial = Scene.Tutorial("avatarTutorial", null, false);
			EditAvatarScreen screen = Scene.Add<EditAvatarScreen>("EditAvatarScreen");
			screen.avatar = Scene.AvatarDresserOn(Scene.Go("Avatar"), true);
			screen.heightBar = Scene.Add<UIScrollBar>("Height");
			screen.nameInput = Scene.Add<UIInput>("Name");
			s.Frames(2);
			Assert.True(tutorial.gameObject.activeSelf);
			Assert.Equal("Anna", screen.nameInput.value);
			Assert.Equal(0f, screen.heightBar.value);

			// Renaming to Hannah and pressing Done must move the profile: no Anna folder remains,
			// and the avatar file sits under Hannah.
			screen.nameInput.value = "Hannah";
			screen.DoneBuildingAvatar();
			Assert.True(User.MadeAvatar);
			Assert.False(Directory.Exists(Path.Combine(s.data, "Anna")));
			// Avatar files keep one key~value pair per line, as here name~Hannah.
			Assert.Contains("name~Hannah", File.ReadAllLines(Path.Combine(s.data, "Hannah", "Avatars", "default.txt")));
			Assert.True(s.RunUntilLevel(level));
		}
	}

	[Fact]
	public void Saved_avatar_loads_back_the_same_and_a_missing_file_leaves_the_base()
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			GameObject prefab = Scene.AvatarPrefab();
			AvatarDresser saved = ((GameObject)Object.Instantiate(prefab)).GetComponent<AvatarDresser>();
			AvatarDresser loaded = ((GameObject)Object.Instantiate(prefab)).GetComponent<AvatarDresser>();
			s.Frames(1);
			saved.ChangeClothes("Hair", "short", true);
			saved.SetSkinTintColor(new Color(0.8f, 0.6f, 0.4f));
			saved.SetHairTintColor(new Color(0.2f, 0.4f, 1f));
			saved.XScalePercentage = 0.3f;
			saved.avatarName = "Bo";
			saved.SetEmotion("sad");
			saved.FamilyCirclePosition = new Vector2(12, -34);
			saved.SaveAvatar();
			Assert.StartsWith(Path.Combine(s.data, "Anna", "Avatars"), saved.AvatarSaveFileName);

			// OnAvatarLoaded is counted over both loads; the missing file is expected to raise it
			// too, giving 2.
			int loads = 0;
			loaded.OnAvatarLoaded += () => loads++;
			// A file that does not exist leaves the base look: Hat_red worn and the emotion happy.
			loaded.LoadAvatar(Path.Combine(s.data, "Anna", "Avatars", "missing.txt"));
			Assert.Equal("Hat_red", Scene.Worn(loaded, "Hat"));
			Assert.Equal("happy", loaded.emotion);
			loaded.LoadAvatar(saved.AvatarSaveFileName);
			Assert.Equal(2, loads);
			Assert.Equal(saved.AvatarSaveFileName, loaded.AvatarSaveFileName);
			Assert.Equal("Hair_short", Scene.Worn(loaded, "Hair"));
			// Tints are checked by their green channel at two decimals: 0.4 from the hair colour
			// and 0.6 from the skin colour set above.
			Assert.Equal(0.4f, loaded.skeletonAnimation.skeleton.FindSlot("Hair").g, 2);
			Assert.Equal(0.6f, loaded.skeletonAnimation.skeleton.FindSlot("Body").g, 2);
			Assert.Equal(0.3f, loaded.XScalePercentage);
			Assert.Equal("Bo", loaded.avatarName);
			Assert.Equal("sad", loaded.emotion);
			Assert.Equal(new Vector2(12, -34), loaded.FamilyCirclePosition);
		}
	}

	/// <summary>
	/// The first value is the label the player picks and the second the word stored in the file:
	/// "pretty" becomes "quite", "very" becomes "really", and a plain "happy" is kept as it is.
	/// </summary>
	[Theory]
	[InlineData("pretty happy", "quite happy")]
	[InlineData("pretty sad", "quite sad")]
	[InlineData("very sad", "really sad")]
	[InlineData("happy", "happy")]
	public void Mood_shows_the_chosen_label_and_stores_its_value(string label, string stored)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			Tutorial tutorial = Scene.Tutorial("emotionTutorial");
			tutorial.showOnStart = true;
			ChooseEmotionScreen screen = Scene.Add<ChooseEmotionScreen>("ChooseEmotionScreen");
			screen.avatar = Scene.AvatarDresserOn(Scene.Go("Avatar"), true);
			screen.emotionLabel = Scene.Add<UILabel>("Emotion");
			screen.okButton = Scene.Go("OK");
			s.Frames(2);
			Assert.Equal("happy", screen.emotionLabel.text);
			Assert.False(screen.okButton.activeSelf);
			screen.EmotionSelected(label);
			Assert.Equal(label, screen.emotionLabel.text);
			// Choosing a mood writes it at once to the profile's default.txt as an emotion~ line,
			// before AllDone is called.
			Assert.Contains("emotion~" + stored, File.ReadAllLines(Path.Combine(s.data, "Anna", "Avatars", "default.txt")));
			Assert.True(screen.okButton.activeSelf);
			// After a mood is chosen, the tutorial is expected to show the second string of
			// emotionTutorial.
			Assert.Equal(StringStore.Instance.GetStrings("emotionTutorial")[1], tutorial.messageLabel.text);
			screen.AllDone();
			Assert.True(s.RunUntilLevel("HomeScreen"));
		}
	}

	/// <summary>
	/// AvatarChoice 0 is expected to play audioClipMale (clips[0]) and 1 to play audioClipFemale
	/// (clips[1]).
	/// </summary>
	[Theory]
	[InlineData(0, 0)]
	[InlineData(1, 1)]
	public void Emotion_button_plays_the_chosen_guide_clip(int guide, int clip)
	{
		using (Scene s = new Scene())
		{
			s.Profile("Anna");
			User.AvatarChoice = guide;
			EmotionButton button = Scene.Add<EmotionButton>("Happy");
			AudioClip[] clips = { button.audioClipMale = new AudioClip(), button.audioClipFemale = new AudioClip() };
			button.OnClick();
			// The clip checked is the one on the last entry in SoundManager.playing, i.e. the
			// sound most recently started.
			Assert.Same(clips[clip], SoundManager.playing[SoundManager.playing.Count - 1].clip);
		}
	}
}
