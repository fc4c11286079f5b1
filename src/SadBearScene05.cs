/*
 * Sets Fox_Or_Frog to 1 so later scenes show the frog, and hides whichever of cat or bird was not
 * chosen. On tap it reveals the creature held in the fox field and opens the tutorial.
 */
using UnityEngine;

public class SadBearScene05 : SceneBase {
	public GameObject bird;
	public GameObject cat;
	public GameObject fox;
	
	public override void InitScene() {
		SadBearSceneManager.Fox_Or_Frog = 1;
		fox.SetActive(false);
		if (SadBearSceneManager.Cat_Or_Bird == 0) {
			bird.SetActive(false);
		} else {
			cat.SetActive(false);
		}

		SoundManager.PlayConnection("SadBear_Jungle", false);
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
