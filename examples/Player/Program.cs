// Plays the Unity player's part for the start of the game, on the host in stubs/UnityEngine: the
// first scene checks the expansion file and loads EntryPoint, the start button goes through the
// loading overlay to ChooseUser, and the name given on the command line makes a new profile, which
// goes on to ChooseGuide. Scenes are built here in code (engine scenes are not part of the project).
//   dotnet run --project examples/Player -- NAME [FOLDER]
using System;
using System.IO;
using UnityEngine;

static class Program
{
	static string level;

	static int Main(string[] args)
	{
		string name = args.Length > 0 ? args[0] : "Sam";
		string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "player-" + Guid.NewGuid().ToString("N"));

		// The installed app on an Android device: its data folder and its main expansion file.
		Host.Reset(Path.Combine(folder, "data"));
		Host.android = true;
		Directory.CreateDirectory(Host.persistentDataPath);
		Host.expansionFolder = Path.Combine(folder, "obb");
		Directory.CreateDirectory(Host.expansionFolder);
		File.WriteAllBytes(Path.Combine(Host.expansionFolder, "main.1.obb"), new byte[64]);
		Host.RegisterResource("LoadingUI", LoadingUI());
		Host.SceneHook = Build;

		new GameObject("Startup").AddComponent<StartupScript>();
		if (!RunUntil("EntryPoint")) return 1;

		UnityEngine.Object.FindObjectOfType<StartScreen>().StartGame();
		if (!RunUntil("ChooseUser")) return 1;

		ChooseUserScreen chooseUser = UnityEngine.Object.FindObjectOfType<ChooseUserScreen>();
		chooseUser.userInput.value = name;
		chooseUser.OnUserNameChange();
		chooseUser.onSubmitNewUser(name);
		if (!RunUntil("ChooseGuide")) return 1;

		string profile = Path.Combine(Path.Combine(Host.persistentDataPath, name), "UserData.xml");
		Console.WriteLine("profile written: " + profile + (File.Exists(profile) ? "" : " (missing)"));
		return File.Exists(profile) ? 0 : 1;
	}

	static bool RunUntil(string levelName)
	{
		for (int frame = 0; frame < 600 && level != levelName; frame++) Host.Step();
		return level == levelName;
	}

	static void Build(string levelName)
	{
		level = levelName;
		Console.WriteLine("level loaded: " + levelName);
		if (levelName == "EntryPoint")
		{
			StartScreen start = new GameObject("StartScreen").AddComponent<StartScreen>();
			start.startButtonTween = new GameObject("StartButton").AddComponent<TweenScale>();
		}
		else if (levelName == "ChooseUser")
		{
			ChooseUserScreen screen = new GameObject("ChooseUserScreen").AddComponent<ChooseUserScreen>();
			screen.newUserPanel = new GameObject("NewUserPanel").AddComponent<UIPanel>();
			screen.chooseUserPanel = new GameObject("ChooseUserPanel").AddComponent<UIPanel>();
			screen.scroller = Child<UIScrollView>(screen.chooseUserPanel.gameObject, "Scroll View");
			screen.userGrid = Child<UIGrid>(screen.scroller.gameObject, "Grid");
			screen.userInput = Child<UIInput>(screen.newUserPanel.gameObject, "NameInput");
			screen.userInput.label = Child<UILabel>(screen.userInput.gameObject, "Label");
			screen.okButton = Child<UIButton>(screen.newUserPanel.gameObject, "OK");
			screen.warningLabel = Child<UILabel>(screen.newUserPanel.gameObject, "Warning");

			GameObject button = Host.Prefab("UserButton");
			ExistingUserButton user = button.AddComponent<ExistingUserButton>();
			user.label = Child<UILabel>(button, "Label");
			user.deleteButton = Child<UIButton>(button, "Delete");
			screen.buttonPrefab = button;
		}
	}

	static GameObject LoadingUI()
	{
		GameObject ui = Host.Prefab("LoadingUI");
		LoadingScreen loading = ui.AddComponent<LoadingScreen>();
		loading.bgSpr = Child<UI2DSprite>(ui, "Background");
		loading.loadingWheel = new GameObject("LoadingWheel");
		loading.loadingWheel.transform.parent = ui.transform;
		return ui;
	}

	static T Child<T>(GameObject parent, string name) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent.transform;
		return go.AddComponent<T>();
	}
}
