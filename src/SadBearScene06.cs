/*
 * Sets the mouse branch, then rebuilds earlier choices from the static flags: it hides the
 * unchosen one of cat or bird and shows either the fox or the frog. The mouse stays hidden until a
 * tap reveals it and opens the tutorial.
 */
using UnityEngine;

public class SadBearScene06 : SceneBase {
	public GameObject bird;
	public GameObject cat;
	public GameObject fox;
	public GameObject frog;
	public GameObject mouse;
	
	public override void InitScene() {
		SadBearSceneManager.Mouse_Or_Lizard = 0;
		mouse.SetActive(false);
		if (SadBearSceneManager.Cat_Or_Bird == 0) {
			bird.SetActive(false);
		} else {
			cat.SetActive(false);
		}
		// Fox_Or_Frog is 0 when the stage 4 scene ran and 1 when the stage 5 scene ran.
		if (SadBearSceneManager.Fox_Or_Frog == 0) {
			fox.SetActive(true);
			frog.SetActive(false);
		} else {
			frog.SetActive(true);
			fox.SetActive(false);
		}

		SoundManager.PlayConnection("SadBear_Mountain", false);
		base.InitScene();
	}
	
	public void HandleTapMouse() {
		NGUITools.SetActive(tutorial.gameObject, true);
		tutorial.ShowTutorial();
		GetComponentInChildren<BoxCollider2D>().enabled = false;
		Destroy(this.transform.FindInAllChildren("mousebehind").gameObject);
		mouse.SetActive(true);
	}
	
	public void MouseHappy() {
		mouse.GetComponent<CharacterEmotions>().SetState(CharacterEmotions.EmotionState.ok);
	}
}
