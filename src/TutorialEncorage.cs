using UnityEngine;

/// <summary>
/// Shows one of the "encouragement" strings for a moment. Uses the one in the scene, otherwise
/// creates one (which has no label to show it on).
/// </summary>
public class TutorialEncorage : MonoBehaviour
{
	static TutorialEncorage instance;

	public UILabel label;
	public float showTime = 2f;

	public static TutorialEncorage Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType(typeof(TutorialEncorage)) as TutorialEncorage;
				if (instance == null)
					instance = new GameObject("TutorialEncorage", typeof(TutorialEncorage)).GetComponent(typeof(TutorialEncorage)) as TutorialEncorage;
			}
			return instance;
		}
	}

	public void ShowEncoragement()
	{
		if (label == null)
			return;
		string[] encouragements = StringStore.Instance.GetStrings("encouragement");
		if (encouragements.Length == 0)
			return;
		label.text = encouragements[Random.Range(0, encouragements.Length)];
		NGUITools.SetActive(label.gameObject, true);
		CancelInvoke("Hide");
		Invoke("Hide", showTime);
	}

	void Hide()
	{
		NGUITools.SetActive(label.gameObject, false);
	}
}
