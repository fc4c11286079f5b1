/*
 * On receiving a calming item, sends the fly out, plays the window sound and runs the non-looping
 * window opening animation.
 */
using UnityEngine;

public class Lock : MonoBehaviour {

	public SkeletonAnimation windowAndKey;
	public AudioClip windowOpeningClip;

	public Fly fly;

	void CalmingItemRecieved() {
		fly.FlyOut ();

		SoundManager.PlayCappedSFX (windowOpeningClip, "WindowOpening");
		windowAndKey.state.SetAnimation (0, "window opening", false);
	}
}
