/*
 * Runs MrCalm's Spine animation as a small state machine driven by the Complete event. It starts
 * at internal level 5 with the intro, and the first Standard completion moves it to level 4. At
 * level 4, loopCounter sequences Angry_04 and Angry_03 segments, adding a Hungry_from_03 step and
 * a stomach sound when hungry. Below level 4, completions may randomly cut to a hungry animation.
 * Cheese actions switch the state to WaitingForCheese, EatingCheese or Hungry, and finishing those
 * returns to Standard and replays the current level's animation.
 */
using UnityEngine;
using Spine;

public class MrCalmAnimator : MonoBehaviour {

	public enum MrCalmState {
		Standard,
		EatingCheese,
		WaitingForCheese,
		Hungry
	}

	private SkeletonAnimation animation;
	private int loopCounter;
	private bool hungry;
	public AudioClip hungryClip;
	private int hungryCounter;
	private AudioSource sfxAudioSource;
	private bool waitingForCheese;

	private MrCalmState mrCalmState;
	private int angerLevel = 5;

	public event System.EventHandler OnHappyAnimaionCompleted;

	void Start () {
		animation = (SkeletonAnimation)GetComponent(typeof(SkeletonAnimation));
		// These are cross-fade durations in seconds between named animations; pairs not listed use
		// the state data's default mix.
		animation.state.Data.SetMix ("Angry_04", "Angry_03", .1f);
		animation.state.Data.SetMix ("Angry_03", "Angry_02", .2f);
		animation.state.Data.SetMix ("Angry_02", "Angry_01", .2f);

		animation.state.Data.SetMix ("Angry_04", "Hungry_from_03", .2f);
		animation.state.Data.SetMix ("Angry_03", "Hungry_from_03", .2f);
		animation.state.Data.SetMix ("Angry_02", "Hungry_from_03", .2f);

		animation.state.Data.SetMix ("Hungry_from_03", "Angry_04", .2f);
		animation.state.Data.SetMix ("Hungry_from_03", "Angry_03", .2f);
		animation.state.Data.SetMix ("Hungry_from_03", "Angry_02", .2f);
		animation.state.Data.SetMix ("Hungry_from_03", "Angry_01", .2f);

		animation.state.Data.SetMix ("Angry Intro", "Angry_03", .2f);

		animation.state.Complete += HandleComplete;
		
		animation.state.SetAnimation (0, "Angry Intro", false);
		
	}

	public void MakeHungry() {
		hungry = true;
	}

	public void SetAngerLevel4() {
		angerLevel = 4;
		// Resetting the counter restarts the level 4 sequence from its first step.
		loopCounter = 0;
		animation.state.SetAnimation (0, "Angry_03", true);
	}

	public void SetAngerLevel3() {
		angerLevel = 3;
		animation.state.SetAnimation (0, "Angry_03", true);
	}


	public void SetAngerLevel2() {
		angerLevel = 2;
		animation.state.SetAnimation(0, "Angry_02", true);
	}

	public void SetAngerLevel1() {
		// The guard keeps an already running, non-looping Angry_01 going instead of restarting it
		// on repeated calls.
		if (angerLevel > 1) {
			angerLevel = 1;
			animation.state.SetAnimation (0, "Angry_01", false);

		}
	}

	private bool ShowHungry() {
		if (hungry) {
			// Example: right after a hungry show the counter is 2, so the next call only
			// decrements it to 1. The call after that shows on a coin flip or drops the counter to
			// 0. The third shows either by coin flip or because the counter falls to -1. From the
			// initial 0, the first call always shows.
			if (Random.Range(0, 2) < 1 && hungryCounter < 2) {
				hungryCounter = 2;
				return true;
			}

			hungryCounter--;

			if (hungryCounter < 0) {
				hungryCounter = 2;
				return true;
			}
		} 

		return false;
	}

	private void HandleComplete_Standard() {
		bool showHungry = false;
		Debug.Log("handle complete standard" + angerLevel);
		

		// Level 5 is only the intro. Its first completion moves to level 4 and falls into the
		// level 4 branch in the same call, where loopCounter becomes 1.
		if (angerLevel == 5) {
			SetAngerLevel4();
		}
		if (angerLevel == 4) {
			//Hungry Loop: 4 step animation, Hungry_from_03, Angry_04, Angry_04, Angry_03
			if (hungry) {
				// Each completion advances one step. Angry_03 loops from step 3, so the end of its
				// next cycle restarts the sequence at step 1.
				loopCounter++;
				if (loopCounter == 1) {	
					if (!showHungry) {
						animation.state.SetAnimation (0, "Hungry_from_03", false);
					}
					sfxAudioSource = SoundManager.PlayCappedSFX (hungryClip, "Stomach");
				} 
				if (loopCounter == 2 && !showHungry) {
					animation.state.SetAnimation (0, "Angry_04", false);
				}
				if (loopCounter == 3) {
					if (!showHungry) {
						animation.state.SetAnimation (0, "Angry_03", true);
					}
					loopCounter = 0;
				}
			} else {
				//Standard Loop: 3 step animation, Angry_04, Angry_04, Angry_03
				loopCounter++;
				if (loopCounter == 2 && !showHungry) {
					animation.state.SetAnimation(0, "Angry_04", false);
				}
				if (loopCounter == 3) {
					if (!showHungry) {
						animation.state.SetAnimation (0, "Angry_03", true);
					}
					loopCounter = 0;
				}
			}
		}

		// The random hungry interruption applies only at levels 3 to 1; level 4 shows hunger
		// through its own sequence.
		if (angerLevel < 4 && ShowHungry()) {
			Hungry ();
		}
	}


	private void ResetAngerLevel() {
		if (angerLevel == 4) {
			SetAngerLevel4 ();
		}
		if (angerLevel == 3) {
			SetAngerLevel3 ();
		}
		if (angerLevel == 2) {
			SetAngerLevel2 ();
		}
		if (angerLevel == 1) {
			SetAngerLevel1 ();
		}
	}

	/// <summary>
	/// EatCheese resets loopCounter to 0, so Standard and the level animation resume only from the
	/// second completion.
	/// </summary>
	private void HandleComplete_Cheese() {
		loopCounter++;
		if (loopCounter > 1) {
			mrCalmState = MrCalmState.Standard;
			ResetAngerLevel();
		}
	}

	private void HandleComplete_Hungry() {
		mrCalmState = MrCalmState.Standard;
		ResetAngerLevel ();
	}

	private void HandleComplete (Spine.AnimationState state, int trackIndex, int loopCount)
	{
		switch (mrCalmState) {
			case MrCalmState.Standard:
					HandleComplete_Standard ();
					break;
			case MrCalmState.EatingCheese:
					HandleComplete_Cheese ();
					break;
			case MrCalmState.Hungry:
					HandleComplete_Hungry();
					break;
		}

	}

	public void EatCheese() {
		hungry = false;
		loopCounter = 0;
		mrCalmState = MrCalmState.EatingCheese;
		animation.state.SetAnimation (0, "cheese_eating", false);
	}

	public void WaitForCheese() {
		// Only a hungry MrCalm reacts to held cheese, and the state check keeps a repeated press
		// from restarting cheese_waiting.
		if (mrCalmState != MrCalmState.WaitingForCheese ){
			if (hungry) {
				mrCalmState = MrCalmState.WaitingForCheese;
				animation.state.SetAnimation (0, "cheese_waiting", false);
			}
		}
	}

	public void EndWaitForCheese() {
		if (mrCalmState == MrCalmState.WaitingForCheese) {
			if (hungry) {
				mrCalmState = MrCalmState.Hungry;
				// With the state set to Hungry, the Standard handler runs its level logic now, and
				// the next completion goes to HandleComplete_Hungry, which returns to Standard.
				HandleComplete_Standard();
			}
		}
	}

	private void Hungry() {
		Debug.Log ("playHungry");
		mrCalmState = MrCalmState.Hungry;
		animation.state.SetAnimation (0, "Hungry_from_03", false);

		sfxAudioSource = SoundManager.PlayCappedSFX (hungryClip, "Stomach");
	}

	void OnDestroy () {
		if (sfxAudioSource != null) {
			// Stops the most recent stomach sound if it is still referenced.
			SoundManager.StopSFXObject (sfxAudioSource);
		}
	}
}
