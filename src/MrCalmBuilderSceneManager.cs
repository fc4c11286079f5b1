/*
 * Saves the dressed avatar and loads the MrCalmGame level when the builder's done button is
 * clicked.
 */
using UnityEngine;

public class MrCalmBuilderSceneManager : MonoBehaviour {

	public EldeRex.Avatar.MrCalmDresser mrCalm;

	void Start () {
	
	}

	public void AvatarBuilderDoneClicked() {
		mrCalm.SaveMrCalm ();
		LevelLoader.LoadLevel ("MrCalmGame");
	}

	void TutorialDialogClosed() {

	}
}
