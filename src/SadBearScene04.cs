/*
 * Records the fox branch, hides whichever of cat or bird was not chosen earlier, and on tap
 * reveals the fox and opens the tutorial.
 */
using UnityEngine;

public class SadBearScene04 : SceneBase {
	public GameObject bird;
	public GameObject cat;
	public GameObject fox;

	public override void InitScene() {
		SadBearSceneManager.Fox_Or_Frog = 0;
		fox.SetActive(false);
		// Cat_Or_Bird 0 means the cat path was taken, so the bird is hidden.
		if (SadBearSceneManager.Cat_Or_Bird == 0) {
			bird.SetActive(false);
		} else {
			cat.SetActive(false);
		}

		SoundManager.PlayConnection("SadBear_Forest", false);
		base.InitScene();
	}
	
	public void HandleTapFox() {
		NGUITools.SetActive(tutorial.gameObject, true);
		tutorial.ShowTutorial();
		GetComponentInChildren<BoxCollider2D>().enabled = false;
		Destroy(this.transform.FindInAllChildren("foxbehind").gameObject);
		fox.SetActive(true);
	}
	
	public void FoxHappy() {
		fox.GetComponent<CharacterEmotions>().SetState(CharacterEmotions.EmotionState.ok);
	}
}
