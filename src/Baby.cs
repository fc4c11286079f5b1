/*
 * Drives a crying baby that is quieted by a calming item. Until the item arrives, each completed
 * Spine animation restarts the capped crying sound. CalmingItemRecieved switches to the chuckle
 * animation and sound, hides the dummy object and schedules an anger decrement on MrCalm. When the
 * chuckle animation ends, GoToSuckLoop starts a looping suck animation. StopGiggle lets the
 * current sound fade in Update, and OnDestroy stops whichever sound source is current.
 */
using UnityEngine;
using Spine;

public class Baby : MonoBehaviour {

	public AudioClip cryingClip;
	public AudioClip chuckleClip;
	public MrCalm mrCalm;
	public GameObject dummy;

	private SkeletonAnimation skeletonAnimation;
	private AudioSource sfxAudioSource;

	private bool stopped;
	private bool lowerGiggle;


	public void StopGiggle() {
		lowerGiggle = true;
	}

	// Use this for initialization
	void Start () {
		skeletonAnimation = (SkeletonAnimation)GetComponent(typeof(SkeletonAnimation));
		skeletonAnimation.state.Complete += HandleComplete;

		sfxAudioSource = SoundManager.PlayCappedSFX(cryingClip, "CryingClip");
	}

	void HandleComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		if (!stopped) {
		sfxAudioSource = SoundManager.PlayCappedSFX(cryingClip, "CryingClip");
		}
	}

	void CalmingItemRecieved() {
		if (!stopped) {
			stopped = true;

			sfxAudioSource.Stop();

			skeletonAnimation.state.SetAnimation (0, "Receiving dummy & chuckle", false);
			// Swapping handlers sends the next completion, the end of the chuckle animation, to
			// GoToSuckLoop instead of restarting the crying clip.
			skeletonAnimation.state.Complete -= HandleComplete;
			skeletonAnimation.state.Complete += GoToSuckLoop;

			dummy.SetActive (false);

			sfxAudioSource = SoundManager.PlayCappedSFX(chuckleClip, "Chuckle");
			TimedCallback.Create(gameObject, "DecAnger", .25f);
		}
	}

	void GoToSuckLoop(Spine.AnimationState state, int trackIndex, int loopCount)
	{
		// Unsubscribing first means the suck loop's own repeated completions no longer call this
		// method.
		skeletonAnimation.state.Complete -= GoToSuckLoop;

		skeletonAnimation.state.SetAnimation (0, "Single dummy suck", true);
	}

	// Update is called once per frame
	void Update () {
		if (lowerGiggle && sfxAudioSource != null) {
			// Volume drops by one unit per second, so a full-volume clip is silent after about one
			// second, and Mathf.Max keeps it from going negative.
			sfxAudioSource.volume = Mathf.Max(0,  sfxAudioSource.volume - Time.deltaTime);
		}
	}

	void DecAnger() {
		mrCalm.DecrementAnger ();
	}

	void OnDestroy () {
		if (sfxAudioSource != null) {
			SoundManager.StopSFXObject(sfxAudioSource);
		}
	}
}
