/*
 * Opening scene: plays the child tween toward the bear; tapping the bear then disables its
 * collider and opens the tutorial.
 */
using UnityEngine;

public class SadBearScene1 : SceneBase {
	public GameObject bear;

	public override void InitScene() {
		GoToBear();
		base.InitScene();
		
		SoundManager.PlayConnection("SadBear_Intro_Map", false);
	}
	
	private void GoToBear() {
		GetComponentInChildren<UIPlayTween>().Play(true);
	}

	public void HandleTapBear() {
		bear.GetComponent<Collider2D>().enabled = false;
		NGUITools.SetActive(tutorial.gameObject, true);
		tutorial.ShowTutorial();
	}
}
