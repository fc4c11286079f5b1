/*
 * Reacts to a calming item on a bump. It sends StopSwell to its own object, hides the bump, shows
 * the ice pack animation and plays the ice sound. After 3.5 seconds it lowers MrCalm's anger, and
 * at 4 seconds it scales the ice pack out. The stopped flag makes later deliveries do nothing.
 */
using UnityEngine;
using System.IO;

public class Bump : MonoBehaviour {

	public MeshRenderer bumpRenderer;
	public GameObject icePackAnimation;
	public AudioClip audioClip;
	public MrCalm mrCalm;

	private bool stopped;
	private tk2dSprite sprite;

	void CalmingItemRecieved() {
		if (!stopped) {
			SendMessage("StopSwell");
			stopped = true;
			bumpRenderer.enabled = false;
			icePackAnimation.SetActive (true);
			
			SoundManager.PlayCappedSFX (audioClip, "IceSound");

			TimedCallback.Create(gameObject, "DecAnger", 3.5f);
			TimedCallback.Create(gameObject, "FadeOut", 4f);
		}
	}

	void DecAnger() {
		mrCalm.DecrementAnger ();
	}

	void FadeOut() {
		ScaleOut.Add (icePackAnimation, .3f, iTween.EaseType.linear);
	}
}
