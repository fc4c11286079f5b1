using UnityEngine;
using System.Collections;
using System.IO;
using System;
using System.Collections.Generic;

public class CameraButtonAvatarScreen : MonoBehaviour {
	public GameObject panel;
	public AudioClip camSound;
	public bool saveToCameraRoll;
	public GameObject backgroundCamera;
	public EldeRex.Avatar.AvatarDresser avatar;
	public List<GameObject> hideFromPhoto;
	List<GameObject> hiddenItems;

	public void TakePhoto()
	{
		#if !UNITY_EDITOR
		SoundManager.PlaySFX(camSound, false, 0.0f, float.MaxValue, float.MaxValue, new Vector3(),
		                          (SoundManager.SongCallBack)null, SoundDuckingSetting.DoNotDuck, 0, 1.0f);
		#endif
		hiddenItems = new List<GameObject>();
		if (hideFromPhoto != null)
		{
			foreach(GameObject go in hideFromPhoto)
			{
				if (go.activeSelf)
				{
					go.SetActive(false);
					hiddenItems.Add(go);
				}
			}
		}
		GetComponent<UI2DSprite>().enabled = false;
		avatar.transform.localScale = new Vector3(45f,45f,0f);
		if (backgroundCamera != null)
		{
			backgroundCamera.SetActive(true);
			CameraZoomToFit ctu = backgroundCamera.GetComponent<CameraZoomToFit>();
			if (ctu != null)
			{
				ctu.FitAvatars();
			}
		}
		StartCoroutine(UploadPNG());
	}
	
	IEnumerator UploadPNG() {
		// We should only read the screen buffer after rendering is complete

		yield return new WaitForEndOfFrame();
		
		// Create a texture the size of the screen, RGB24 format
		int width = Screen.width;
		int height = Screen.height;
		Texture2D tex = new Texture2D( width, height, TextureFormat.RGB24, false );
		// Read screen contents into the texture
		tex.ReadPixels( new Rect(0, 0, width, height), 0, 0 );
		tex.Apply();
		
		// Encode texture into PNG
		byte[] bytes = tex.EncodeToPNG();
		string saveFile = string.Empty;
		if (saveToCameraRoll == false)
		{
			string fileName = User.PhotosCount + Guid.NewGuid().ToString();
			saveFile = Path.Combine(User.PhotosDirectory, fileName) + ".png";
		}
		else
		{
			string fileName = Guid.NewGuid().ToString();
			saveFile = Path.Combine(User.CameraRollDirectory, fileName) + ".png";
		}
		File.WriteAllBytes(saveFile, bytes);
		Debug.Log(string.Format("Took screenshot to: {0}", saveFile));
		if (panel != null)
		{
			panel.SetActive(true);
		}
		if (saveToCameraRoll)
		{
			CaptureAndSave snapShot = FindObjectOfType<CaptureAndSave>();
			if (snapShot)
			{
				snapShot.SaveTextureToGallery(tex);
			}
		}
		Destroy(tex);
		yield return new WaitForEndOfFrame();
		Invoke("HidePanel", 0.5f);
	}

	void HidePanel()
	{
		foreach(GameObject go in hiddenItems)
		{
			go.SetActive(true);
		}
		GetComponent<UI2DSprite>().enabled = true;
		if (panel != null)
		{
			panel.SetActive(false);
		}
		if (backgroundCamera != null)
		{
			backgroundCamera.SetActive(false);
		}
		avatar.transform.localScale = new Vector3(100f,100f,0f);
	}
}
