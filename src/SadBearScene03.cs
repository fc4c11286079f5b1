/*
 * Records the bird branch and keeps the bird hidden until a tap replaces the bird on the rail with
 * it and opens the tutorial.
 */
using UnityEngine;

public class SadBearScene03 : SceneBase {
	public GameObject bird;
	
	public override void InitScene() {
		SadBearSceneManager.Cat_Or_Bird = 1;
		bird.SetActive(false);
		base.InitScene();

		SoundManager.PlayConnection("SadBear_PlayGround", false);
	}
	
	public void HandleTapBird() {
		NGUITools.SetActive(tutorial.gameObject, true);
		tutorial.ShowTutorial();
		// Disables the child tap collider so the bird cannot be tapped again.
		GetComponentInChildren<BoxCollider2D>().enabled = false;
		Destroy(this.transform.FindInAllChildren("birdOnRail").gameObject);
		bird.SetActive(true);
	}
	
	public void BirdHappy() {
		bird.GetComponent<CharacterEmotions>().SetState(CharacterEmotions.EmotionState.ok);
	}
}
