using UnityEngine;

/// <summary>Lives in the "LevelLoader" scene: loads the level that Create remembered.</summary>
public class LoadingStub : MonoBehaviour
{
	private static string levelToLoad;

	public static void Create(string levelName)
	{
		levelToLoad = levelName;
	}

	void Start()
	{
		Application.LoadLevelAsync(levelToLoad);
	}
}
