/*
 * Raises OnDone when its button is pressed, which TalkTime uses to close the overlay.
 */
using UnityEngine;

public class TalkTimeUI : MonoBehaviour
{
	public delegate void Done();
	public event Done OnDone;

	public UILabel buttonLabel;

	public void SetButton(string text)
	{
		buttonLabel.text = text;
	}

	/// <summary>The button's click.</summary>
	public void ButtonPressed()
	{
		if (OnDone != null)
			OnDone();
	}
}
