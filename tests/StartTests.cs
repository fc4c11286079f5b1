/*
 * Tests the start-up flow, the level loader, talk time and tutorials, each inside a fresh Scene
 * whose hook records every level the game asks to load in Scene.levels. Each test advances time
 * with Scene.Run or Scene.Frames, then checks the loaded levels, which objects still exist and the
 * state of the UI. Recorder stands in for a tutorial's subscriber and logs each handler call in
 * order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>Records the messages a tutorial sends to its subscriber.</summary>
public class Recorder : MonoBehaviour
{
	/// <summary>
	/// Entries are appended in call order, so the tutorial test can compare the whole sequence with
	/// one Assert.Equal.
	/// </summary>
	public List<string> got = new List<string>();
	void TutorialOpened() { got.Add("opened"); }
	void TutorialDialogClosed() { got.Add("closed"); }
	void EndTutorial() { got.Add("EndTutorial"); }
}

public class StartTests
{
	[Fact]
	public void Startup_on_Android_waits_for_the_main_expansion_file_then_loads_EntryPoint()
	{
		using (Scene s = new Scene())
		{
			Host.android = true;
			Host.expansionFolder = Path.Combine(s.data, "obb");
			Directory.CreateDirectory(Host.expansionFolder);
			Scene.Add<StartupScript>("Startup");
			// Three seconds without the main expansion file in the folder must leave start-up
			// waiting, so no level is recorded yet.
			s.Run(3);
			Assert.Empty(s.levels);
			// Only the main file is written, and the test then expects EntryPoint within one more
			// second although no patch file exists.
			File.WriteAllBytes(Path.Combine(Host.expansionFolder, "main.3.game.obb"), new byte[8]);
			s.Run(1);
			Assert.Equal(new[] { "EntryPoint" }, s.levels);
		}
	}

	[Theory]
	[InlineData(false)]
	[InlineData(true)]
	public void Startup_loads_EntryPoint_off_Android_at_once_and_on_Android_with_both_expansion_files(bool android)
	{
		using (Scene s = new Scene())
		{
			Host.android = android;
			Host.expansionFolder = Path.Combine(s.data, "obb");
			Directory.CreateDirectory(Host.expansionFolder);
			if (android)
			{
				File.WriteAllBytes(Path.Combine(Host.expansionFolder, "main.3.game.obb"), new byte[8]);
				File.WriteAllBytes(Path.Combine(Host.expansionFolder, "patch.3.game.obb"), new byte[8]);
			}
			Scene.Add<StartupScript>("Startup");
			s.Run(1);
			Assert.Equal(new[] { "EntryPoint" }, s.levels);
		}
	}

	[Fact]
	public void Level_loader_fades_in_loads_fades_out_and_removes_itself()
	{
		using (Scene s = new Scene())
		{
			GameObject kept = Scene.Go("Kept");
			LevelLoader.LoadLevel("HomeScreen");
			LoadingScreen overlay = Object.FindObjectOfType<LoadingScreen>();
			// Two tenths of a second in, the overlay's background is part-way through fading in
			// and the level has not loaded yet.
			s.Run(0.2f);
			Assert.Empty(s.levels);
			Assert.InRange(overlay.bgSpr.color.a, 0.05f, 0.45f);
			Assert.True(s.RunUntilLevel("HomeScreen"));
			// Unity's overloaded equality makes a destroyed object compare equal to null, so this
			// shows the load removed the scene's objects while the overlay survived.
			Assert.True(kept == null);
			Assert.True(overlay != null);
			Assert.Equal(0.5f, overlay.bgSpr.color.a, 2);
			s.Run(0.5f);
			Assert.True(overlay == null);
			Assert.Equal(new[] { "HomeScreen" }, s.levels);
		}
	}

	[Fact]
	public void Talk_time_shows_its_button_text_and_closes_when_the_button_is_pressed()
	{
		using (Scene s = new Scene())
		{
			TalkTime talkTime = TalkTime.TurnOn();
			talkTime.uiInstance.SetButton("Back to Family");
			bool done = false;
			talkTime.uiInstance.OnDone += () => done = true;
			Assert.Equal("Back to Family", talkTime.uiInstance.buttonLabel.text);
			s.Frames(1);
			Scene.PressTalkTimeButton();
			s.Frames(1);
			Assert.True(done);
			Assert.True(talkTime == null);
		}
	}

	[Fact]
	public void Tutorial_steps_through_its_strings_and_tells_its_subscriber()
	{
		using (Scene s = new Scene())
		{
			Recorder recorder = Scene.Add<Recorder>("Subscriber");
			Tutorial made = Scene.Tutorial("homes", recorder.gameObject, false);
			// The third step carries EndTutorial, and after two advances the subscriber is
			// expected to have received it.
			made.stepMessages = new List<string> { "", "", "EndTutorial" };
			Tutorial tutorial = Tutorial.GetTutorialFromId("homes");
			Assert.Same(made, tutorial);

			tutorial.ShowTutorial();
			Assert.True(tutorial.gameObject.activeSelf);
			Assert.Equal("How many homes do you have? Tap one, two or three.", tutorial.messageLabel.text);
			tutorial.ShowNextMessage();
			tutorial.ShowNextMessage();
			Assert.Equal("Great!", tutorial.messageLabel.text);
			Assert.Equal(new[] { "opened", "EndTutorial" }, recorder.got);
			tutorial.ShowNextMessage();
			tutorial.ShowNextMessage();
			Assert.False(tutorial.gameObject.activeSelf);
			// After the tutorial has hidden itself, one more advance sends the closed
			// notification.
			tutorial.ShowNextMessage();
			Assert.Equal(new[] { "opened", "EndTutorial", "closed" }, recorder.got);
		}
	}
}
