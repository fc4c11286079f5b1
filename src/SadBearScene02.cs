/*
 * Records the cat branch and keeps the cat hidden until a tap replaces its hiding copy with it and
 * opens the tutorial.
 */
using UnityEngine;

public class SadBearScene02 : SceneBase {
	public GameObject cat;

	public override void InitScene() {
		// Later scenes read this to show the cat rather than the bird.
		SadBearSceneManager.Cat_Or_Bird = 0;
		cat.SetActive(false);
		base.InitScene();

		SoundManager.PlayConnection("SadBear_Farmyard", false);
	}

	public void HandleTapCat() {
		NGUITools.SetActive(tutorial.gameObject, true);
		tutorial.ShowTutorial();
		GetComponentInChildren<BoxCollider2D>().enabled = false;
		Destroy(this.transform.FindInAllChildren("catbehind").gameObject);
		cat.SetActive(true);
	}
	
	public void CatHappy() {
		Debug.Log ("cat happy");
		cat.GetComponent<CharacterEmotions>().SetState(CharacterEmotions.EmotionState.ok);
	}

}
