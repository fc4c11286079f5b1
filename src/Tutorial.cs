using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A guide dialog that steps through the strings of its id (id, id01, id02 ...). It tells its
/// subscriber when it opens (TutorialOpened) and when it closes after the last message
/// (TutorialDialogClosed); a step may also send the subscriber a named message when it shows.
/// </summary>
public class Tutorial : MonoBehaviour
{
	public string id;
	public GameObject messageSubscriber;
	public UILabel messageLabel;
	public bool showOnStart;
	/// <summary>Message sent to the subscriber when the step of the same index shows; empty for none.</summary>
	public List<string> stepMessages = new List<string>();

	private string[] messages;
	private int currentMessage = -1;

	/// <summary>Finds the scene's tutorial with this id, active or not.</summary>
	public static Tutorial GetTutorialFromId(string tutorialId)
	{
		foreach (Tutorial t in (Tutorial[])Resources.FindObjectsOfTypeAll(typeof(Tutorial)))
		{
			if (t.id == tutorialId)
				return t;
		}
		Debug.LogWarning("No tutorial " + tutorialId);
		return null;
	}

	void Start()
	{
		if (showOnStart && currentMessage < 0)
			ShowTutorial();
	}

	/// <summary>Shows the first message.</summary>
	public void ShowTutorial()
	{
		currentMessage = -1;
		ShowNextMessage();
	}

	/// <summary>
	/// Shows the next message (the first, opening the dialog, if none has shown yet); after the last
	/// one the dialog hides and closes, and later calls do nothing until it is shown again.
	/// </summary>
	public void ShowNextMessage()
	{
		if (messages == null)
			messages = StringStore.Instance.GetStrings(id);
		if (currentMessage >= messages.Length)
			return;
		currentMessage++;
		if (currentMessage == messages.Length)
		{
			gameObject.SetActive(false);
			Send("TutorialDialogClosed");
			return;
		}
		gameObject.SetActive(true);
		if (currentMessage == 0)
			Send("TutorialOpened");
		if (messageLabel != null)
			messageLabel.text = StringStore.ConvertPlaceholders(messages[currentMessage]);
		if (currentMessage < stepMessages.Count && !string.IsNullOrEmpty(stepMessages[currentMessage]))
			Send(stepMessages[currentMessage]);
	}

	private void Send(string message)
	{
		if (messageSubscriber != null)
			messageSubscriber.SendMessage(message, SendMessageOptions.DontRequireReceiver);
	}
}
