/*
 * Drives the route choice between stages. ShowUserChoice places two or three tappable option
 * colliders at map points for the current stage. A tap disables them and moves the avatar to the
 * chosen point. When that move ends, MoveComplete raises OnMapComplete with the next stage number.
 * That number is goFromStage, set by SetupOptionColliders, plus the 1-based choice stored by
 * Choose, so the two must run in that order.
 */
using UnityEngine;

public class Map : MonoBehaviour {
	public SadBearSceneManager sceneManager;
	public GameObject           avatarContainer;
	/// <summary>
	/// Used in groups per stage: 0–1 for stage 1, 2–3 for stages 2–3, 4–5 for stages 4–5 and 6–8
	/// for stages 6–7.
	/// </summary>
	public Transform[]          mapPoints;
	public GameObject[]         optionColliders;
	public Tutorial             tutorial;
	public int                  currentStage;
	public int                  goFromStage;
	
	private int currentChoice;
	
	public delegate void MapEvent(int mapStage);
	
	public event MapEvent OnMapComplete;

	public void ShowUserChoice(int stage) {
		currentStage = stage;

		SetupOptionColliders();

		tutorial.ShowTutorial();
		
		SoundManager.PlayConnection("SadBear_Intro_Map", false);
	}

	private void SetupOptionColliders() {
		// Stage values outside 1–7 match no case, so no colliders are enabled and goFromStage
		// keeps its previous value.
		switch(currentStage) {
			case 1 : {
				goFromStage = 1;
				optionColliders[0].transform.position = mapPoints[0].position;
				optionColliders[0].GetComponent<Collider2D>().enabled = true;
				optionColliders[1].transform.position = mapPoints[1].position;
				optionColliders[1].GetComponent<Collider2D>().enabled = true;
				break;
			}
			case 2 : case 3 : {
				goFromStage = 3;
				// Slides the map itself to a local x so this stage's options come into view.
				iTween.MoveTo (gameObject, iTween.Hash ("time", 1f, "x", -783f, "islocal", true));
				optionColliders[0].transform.position = mapPoints[2].position;
				optionColliders[0].GetComponent<Collider2D>().enabled = true;
				optionColliders[1].transform.position = mapPoints[3].position;
				optionColliders[1].GetComponent<Collider2D>().enabled = true;
				break;
			}
			case 4 : case 5 : {
				goFromStage = 5;
				iTween.MoveTo (gameObject, iTween.Hash ("time", 1f, "x", -1765f, "islocal", true));
				optionColliders[0].transform.position = mapPoints[4].position;
				optionColliders[0].GetComponent<Collider2D>().enabled = true;
				optionColliders[1].transform.position = mapPoints[5].position;
				optionColliders[1].GetComponent<Collider2D>().enabled = true;
				break;
			}
			case 6 : case 7 : {
				// Only this group offers three options; with goFromStage 7 they lead to stages 8,
				// 9 and 10.
				goFromStage = 7;
				iTween.MoveTo (gameObject, iTween.Hash ("time", 1f, "x", -2780f, "islocal", true));
				optionColliders[0].transform.position = mapPoints[6].position;
				optionColliders[0].GetComponent<Collider2D>().enabled = true;
				optionColliders[1].transform.position = mapPoints[7].position;
				optionColliders[1].GetComponent<Collider2D>().enabled = true;
				optionColliders[2].transform.position = mapPoints[8].position;
				optionColliders[2].GetComponent<Collider2D>().enabled = true;
				break;
			}
		}
	}
		
	private void Choose(int choice) {
		currentChoice = choice;
		// Turn off all colliders until animation completes
		for (int i = 0; i < optionColliders.Length; i++) {
			optionColliders[i].GetComponent<Collider2D>().enabled = false;
		}
		
		// Choice is 1-based, so choice - 1 picks the tapped collider, whose position the avatar
		// tweens to.
		iTween.MoveTo(avatarContainer, iTween.Hash("time", 1f, "x", optionColliders[choice - 1].transform.position.x, 
		                                           "y", optionColliders[choice - 1].transform.position.y,
		                                           "oncompletetarget", gameObject, "oncomplete", "MoveComplete"));
		tutorial.ShowNextMessage();
	}

	public void MoveComplete() {
		if (OnMapComplete != null) {
			// For example, stage 2 sets goFromStage to 3, and choosing option 2 sends stage 5.
			OnMapComplete(goFromStage + currentChoice); //option choice = you are being sent from the option choice
		}
	}

	public void HandleChooseOption1 ()
	{
		Choose(1);
	}

	public void HandleChooseOption2 ()
	{
		Choose (2);
	}

	public void HandleChooseOption3 ()
	{
		Choose (3);
	}

}
