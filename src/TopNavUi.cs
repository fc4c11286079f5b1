/*
 * Shows or hides the home button, reading back its own active flag.
 */
using UnityEngine;

public class TopNavUi : MonoBehaviour
{
	public GameObject homeButton;

	public bool HomeButtonOn
	{
		get { return homeButton.activeSelf; }
		set { NGUITools.SetActive(homeButton, value); }
	}
}
