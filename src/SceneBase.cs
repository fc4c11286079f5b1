/*
 * Base for each story scene: InitScene registers this object as the tutorial's message subscriber
 * and starts any effect clip. Closing the tutorial stops that clip and raises OnSceneComplete.
 */
using UnityEngine;
using EldeRex.Avatar;

public class SceneBase : MonoBehaviour {
	public delegate void SceneEvent(SceneBase scene);
	public event SceneEvent OnSceneComplete;

	public Tutorial tutorial;
	public int stage;
	public AvatarDresser avatar;
	public AudioClip sfxClip;
	public AudioClip musicClip;

	private AudioSource audioSource;

	/// <summary>
	/// The tutorial must be assigned first; the manager does this just before calling InitScene.
	/// </summary>
	public virtual void InitScene() {
		tutorial.messageSubscriber = this.gameObject;

		if (sfxClip != null) {
			audioSource = SoundManager.PlaySFX (sfxClip, true);
		}
		avatar.animated = false;
	}
	
	public virtual void TutorialDialogClosed() {
		if (audioSource != null) {
			SoundManager.StopSFX();
		}
		if (OnSceneComplete != null) {
			OnSceneComplete(this);
		}
	}

	public virtual void TutorialOpened() {
		if (audioSource != null) {
			SoundManager.StopSFX();
		}
	}
}
