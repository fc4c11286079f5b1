/*
 * Ending scene: shows the three companions chosen along the way, read from the static flags, and
 * picks its background from the final stage number.
 */
using System.Collections.Generic;
using UnityEngine;

public class SadBearSceneFinal : SceneBase {
	public GameObject bird;
	public GameObject cat;
	public GameObject fox;
	public GameObject frog;
	public GameObject lizard;
	public GameObject mouse;
	public UI2DSprite bg;

	public List<Sprite> bgs;
	public override void InitScene() {
		// Hidden first; the Mouse_Or_Lizard check below sets it again.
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
		if (SadBearSceneManager.Mouse_Or_Lizard == 0) {
			mouse.SetActive(true);
			lizard.SetActive(false);
		} else {
			mouse.SetActive(false);
			lizard.SetActive(true);
		}

		Debug.Log ("Set BG: " + SadBearSceneManager.Final_BG);
		// Final_BG holds stage 8, 9 or 10, so subtracting 8 gives background indexes 0 to 2.
		bg.sprite2D = bgs[SadBearSceneManager.Final_BG - 8];

		tutorial.ShowTutorial();

		base.InitScene();
	}
}
