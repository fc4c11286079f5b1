/*
 * Runs the story. It instantiates the scene prefab for a stage, hands it the matching tutorial and
 * listens for its completion. After stages up to 7, it discards the scene and shows the map, whose
 * completion event supplies the next stage. After stages 8 and above, it reveals the talk and
 * camera buttons instead. Static branch flags let later scenes show the companions chosen earlier.
 */
using System.Collections.Generic;
using UnityEngine;

public class SadBearSceneManager : MonoBehaviour {
	public         UIPlayTween     fadeTween;
	public         List<Tutorial>  tutorials;
	public         List<GameObject>scenes;
	public         Map             map;
	public         Transform       scenePanel;
	public         GameObject      animations;

	private        GameObject      currentScene;
	private        int             currentStage;

	/// <summary>
	/// Static, so the values outlive each destroyed scene instance; Start does not reset them.
	/// </summary>
	public static  int             Cat_Or_Bird = 0;
	public static  int             Fox_Or_Frog;
	public static  int             Mouse_Or_Lizard;
	public static  int             Final_BG;

	public GameObject talkTimebutton;
	public GameObject camButton;

	void Start() {
		ShowScene(1);
		map.OnMapComplete += HandleOnMapComplete;
		talkTimebutton.SetActive(false);
		camButton.SetActive(false);
	}

	private void ShowScene(int stage) {
		Debug.Log("Show Scene: " + stage);
		currentStage = stage;
		// Stage is 1-based, so scenes and tutorials need an entry for every stage up to 10.
		currentScene = Instantiate(scenes[stage - 1]) as GameObject;
		currentScene.transform.parent     = scenePanel;
		currentScene.transform.localScale = Vector3.one;
		currentScene.gameObject.GetComponent<UIPanel>().ParentHasChanged();
		SceneBase sceneController = currentScene.GetComponent<SceneBase>();
		sceneController.tutorial = tutorials[stage - 1];
		sceneController.OnSceneComplete += HandleOnSceneComplete;
		sceneController.stage = stage;

		if(stage == 1) {
			Invoke("ShowFirstAnimation", 1.5f);
		}

		// Must be set before InitScene below, because the final scene reads it to pick its
		// background.
		if (currentStage > 7) {
			Final_BG = currentStage;
			if(currentStage == 8) {
				SoundManager.PlayConnection("SadBear_Fairground", false);
			}
			if(currentStage == 9) {
				SoundManager.PlayConnection("SadBear_PlayGround", false);
			}
			if(currentStage == 10) {
				SoundManager.PlayConnection("SadBear_Beach", false);
			}
		}
		sceneController.InitScene();
	}

	void ShowFirstAnimation () {
		animations.SetActive(true);
	}

	private void HandleOnSceneComplete (SceneBase scene) {
		if(scene.stage > 7) {
			talkTimebutton.SetActive(true);
			camButton.SetActive(true);
		} else {
			BinScene();
			ShowMap(scene.stage);
		}
	}
	
	private void HandleOnMapComplete (int mapChoice) {
		NGUITools.SetActive(map.gameObject, false);
		ShowScene(mapChoice);
	}
	
	/// <summary>
	/// The tutorial comes from the manager's list rather than the scene instance, so it is
	/// destroyed separately.
	/// </summary>
	private void BinScene () {
		SceneBase sceneController = currentScene.GetComponent<SceneBase>();
		Destroy(sceneController.tutorial.gameObject);
		Destroy (currentScene);
	}

	public void ShowMap(int mapStage) {
		NGUITools.SetActive(map.gameObject, true);
		map.ShowUserChoice(mapStage);
	}

	void OnDestroy () {
		SoundManager.StopSFX();
	}

	public void HandleTalkTimeButton() {
		TalkTime talk = TalkTime.TurnOn();
		talk.uiInstance.SetButton("Back To Happy Bear");
		talk.uiInstance.OnDone += HandleTalkTimeDone;
	}
	
	public void HandleTalkTimeDone() {
		
	}
}
