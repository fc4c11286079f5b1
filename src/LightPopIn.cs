/*
 * Plays an optional sound on start and pops the object in by scaling it up from a hundredth of its
 * size with a short spring ease.
 */
using UnityEngine;

public class LightPopIn: MonoBehaviour{
	
	public AudioClip audioClip;
	
		private void Start() {
		if (audioClip != null) {
			SoundManager.PlayCappedSFX (audioClip, "Light");
		}

		iTween.ScaleFrom (gameObject, iTween.Hash("scale", new Vector3(.01f, .01f, .01f), "time", .1f, "delay", .1f, "easetype", iTween.EaseType.spring));
	}
}
