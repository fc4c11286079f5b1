// Plain stand-ins of the device plug-ins: push notifications (UrbanAirship), Android expansion files
// (GooglePlayDownloader), the photo gallery (CaptureAndSave), the highlighting effect
// (HighlightableObject) and the skeleton bone follower (BoneComponent). None of these services or
// devices is here; each does only what the game scripts rely on.
using System;
using System.IO;
using UnityEngine;

namespace UrbanAirship
{
	public class UAirship
	{
		public static UAirship Shared { get; } = new UAirship();
		public string ChannelId { get; } = string.Empty;
		public bool UserNotificationsEnabled { get; set; }
	}
}

/// <summary>Android when the host says so; the expansion files are those found in the host's expansion folder.</summary>
public static class GooglePlayDownloader
{
	public static bool RunningOnAndroid() { return Host.android; }
	public static string GetExpansionFilePath() { return Host.expansionFolder; }
	public static string GetMainOBBPath(string expansionFilePath) { return Find(expansionFilePath, "main."); }
	public static string GetPatchOBBPath(string expansionFilePath) { return Find(expansionFilePath, "patch."); }
	public static void FetchOBB() { }

	static string Find(string folder, string prefix)
	{
		if (folder == null || !Directory.Exists(folder)) return null;
		foreach (string f in Directory.GetFiles(folder, prefix + "*.obb")) return f;
		return null;
	}
}

/// <summary>Saves a picture into the gallery folder (by default Gallery in the persistent data folder).</summary>
public class CaptureAndSave : MonoBehaviour
{
	public string galleryFolder;

	public void SaveTextureToGallery(Texture2D texture)
	{
		string folder = galleryFolder ?? Path.Combine(Application.persistentDataPath, "Gallery");
		Directory.CreateDirectory(folder);
		File.WriteAllBytes(Path.Combine(folder, Guid.NewGuid() + ".png"), texture.EncodeToPNG());
	}
}

public class HighlightableObject : MonoBehaviour
{
	public bool constantOn;
	public Color constantColor;
	public void ConstantOn(Color color) { constantOn = true; constantColor = color; }
	public void ConstantOff() { constantOn = false; }
}

public class BoneComponent : MonoBehaviour
{
	public bool followZPosition = true;
}
