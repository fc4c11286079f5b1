/*
 * Sets Mouse_Or_Lizard to 1 so the final scene shows the lizard, and restores cat-or-bird and
 * fox-or-frog from the static flags. On tap it reveals the lizard and opens the tutorial.
 */
using UnityEngine;

public class SadBearScene07 : SceneBase {
	public GameObject bird;
	public GameObject cat;
	public GameObject fox;
	public GameObject frog;
	public GameObject lizard;
	
	public override void InitScene() {
		SadBearSceneManager.Mouse_Or_Lizard = 1;
		lizard.SetActive(false);
		if (SadBearSceneManager.Cat_Or_Bird == 0) {
			bird.SetActive(false);
		} else {
			cat.SetActive(false);
		}
		if (SadBearSceneManager.Fox_Or_Frog == 0) {
			fox.SetActive(true);
			frog.SetActive(false);
		} else {
			frog.SetActive(true);
			fox.SetActive(false);
		}

		SoundManager.PlayConnection("SadBear_Oasis", false);
		base.InitScene();
	}
	
	/// <summary>
	/// Named for the mouse as in the stage 6 scene, but it reveals the lizard here; MouseHappy
	/// likewise updates the lizard.
	/// </summary>
	public void HandleTapMouse() {
		NGUITools.SetActive(tutorial.gameObject, true);
		tutorial.ShowTutorial();
		GetComponentInChildren<BoxCollider2D>().enabled = false;
		Destroy(this.transform.FindInAllChildren("lizardbehind").gameObject);
		lizard.SetActive(true);
	}
	
	public void MouseHappy() {
		lizard.GetComponent<CharacterEmotions>().SetState(CharacterEmotions.EmotionState.ok);
	}
}
