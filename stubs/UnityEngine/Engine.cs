// Stand-in of the Unity engine (UnityEngine): application, resources, preferences, log, screen,
// input, time and the yield instructions. Values the Unity player would supply come from Host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath { get { return Host.persistentDataPath; } }
		public static string loadedLevelName { get; internal set; }

		/// <summary>The level loads at the end of the frame: the scene is cleared, then the host builds it.</summary>
		public static void LoadLevel(string name) { Host.RequestLevel(name, null); }
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation operation = new AsyncOperation();
			Host.RequestLevel(name, operation);
			return operation;
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	public static class Resources
	{
		/// <summary>An asset the host registered under that name, else Resources/&lt;name&gt;.txt beside the game.</summary>
		public static Object Load(string name)
		{
			Object asset = Host.Resource(name);
			if (asset != null) return asset;
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
			return File.Exists(file) ? new TextAsset { name = name, text = File.ReadAllText(file) } : null;
		}

		/// <summary>Every live object of the type in the scene, active or not.</summary>
		public static Object[] FindObjectsOfTypeAll(Type type) { return Host.FindAll(type, true); }
		public static void UnloadUnusedAssets() { }
	}

	/// <summary>Kept in memory for the host's run.</summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, string> prefs = new Dictionary<string, string>();
		public static string GetString(string key, string defaultValue)
		{
			string value;
			return prefs.TryGetValue(key, out value) ? value : defaultValue;
		}
		public static void SetString(string key, string value) { prefs[key] = value; }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	public static class Screen
	{
		public static int width { get { return Host.screenWidth; } }
		public static int height { get { return Host.screenHeight; } }
	}

	public static class Input
	{
		public static Vector3 mousePosition { get { return Host.mousePosition; } }
		public static bool GetMouseButton(int button) { return button == 0 && Host.mouseDown; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float fixedDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class LayerMask
	{
		/// <summary>The project's layer names, registered by the host; -1 for an unknown name.</summary>
		public static int NameToLayer(string name)
		{
			int index;
			return Host.layers.TryGetValue(name, out index) ? index : -1;
		}
	}

	public class YieldInstruction { }
	public class WaitForEndOfFrame : YieldInstruction { }
	public class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class Coroutine : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		public bool isDone { get; internal set; }
	}

	/// <summary>Reads file:// addresses only; error is set when the file is missing.</summary>
	public class WWW : AsyncOperation
	{
		public string error { get; private set; }

		public static WWW LoadFromCacheOrDownload(string url, int version)
		{
			WWW www = new WWW { isDone = true };
			string path = url.StartsWith("file://") ? url.Substring(7) : url;
			if (!File.Exists(path)) www.error = "file not found: " + url;
			return www;
		}
	}
}
