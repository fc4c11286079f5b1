/*
 * Shows a loading overlay while a scene loads. LevelLoader.LoadLevel creates the LoadingUI prefab,
 * keeps it alive across the scene change and passes it the scene name. LoadingScreen then fades
 * its background in, loads the scene asynchronously, waits for the end of a frame, fades back out
 * and destroys itself. Both fades write bgAlpha through tweenOnUpdateCallBack.
 */
using UnityEngine;
using System;
using System.Collections;


internal static class LevelLoader 
{
	// this object stores the reference to the loading screen when drawn, will be destroyed once loaded
	public static GameObject loadingScreen;
	
	/// <summary>
	/// When true, LoadLevel hands the name to LoadingStub and switches to the LevelLoader scene
	/// instead of using the overlay.
	/// </summary>
	private static bool useLoadingStub = false;
	
	public static void LoadLevel(string levelName)
	{
		if (useLoadingStub) 
		{
			LoadingStub.Create(levelName);
			Application.LoadLevel("LevelLoader");
		}
		else 
		{
			// the loading screen is already instantiated
			if (loadingScreen != null)
			{
				GameObject.Destroy(loadingScreen);
			}
			
			loadingScreen = GameObject.Instantiate(Resources.Load("LoadingUI")) as GameObject;
			// Without this, the overlay would be destroyed by the very scene change it is meant to
			// cover.
			GameObject.DontDestroyOnLoad(loadingScreen);
			
			loadingScreen.GetComponent<LoadingScreen>().Load(levelName);
		}
	}
}

public class LoadingScreen : MonoBehaviour
{
	private static AsyncOperation levelLoadAsync = null;
	
	private String LevelName;
	
	public UI2DSprite bgSpr;
	public GameObject loadingWheel;
	
	private TweenColor bgTween;
	private int bgAlpha = 0;
	
	public void Load(string levelName)
	{
		LevelName = levelName;
		
		// StartLoad runs only when this 0.3 s fade up to 50 completes, so the scene load begins
		// under a visible overlay.
		iTween.ValueTo(gameObject, iTween.Hash("from", bgAlpha, "to", 50, "time", 0.3f, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "oncomplete", "StartLoad", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
	}
	
	private void StartLoad()
	{
		StartCoroutine(LoadAsync());
		Destroy(bgTween);
	}

	private IEnumerator LoadAsync()
	{
		AsyncOperation async = Application.LoadLevelAsync(LevelName);
		yield return async;
		LevelStarted();
	}

	public void LevelStarted()
	{
		StartCoroutine(WaitForFrame());
	}

	public IEnumerator WaitForFrame()
	{
		yield return new WaitForEndOfFrame();
		
		iTween.ValueTo(gameObject, iTween.Hash("from", bgAlpha, "to", 0, "time", 0.3f, "onupdatetarget", gameObject, "onupdate", "tweenOnUpdateCallBack", "oncomplete", "Remove", "oncompletetarget", gameObject, "easetype", iTween.EaseType.linear));
	}
	
	private void Remove()
	{
		Destroy(loadingWheel);
		Destroy(gameObject);
	}
	
	
	void tweenOnUpdateCallBack(int newValue)
	{
		bgAlpha = newValue;
		// bgAlpha runs from 0 to 50, which gives a sprite alpha of 0 to 0.5; for example, 25 gives
		// 0.25.
		bgSpr.color = new Color(255, 255, 255, bgAlpha/100f);
	}
}
