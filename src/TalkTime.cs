using UnityEngine;

/// <summary>
/// The talk time overlay, made from the "TalkTime" prefab in Resources. Its UI's button closes it
/// after raising OnDone.
/// </summary>
public class TalkTime : MonoBehaviour
{
	public TalkTimeUI uiInstance;

	public static TalkTime TurnOn()
	{
		GameObject go = Instantiate(Resources.Load("TalkTime")) as GameObject;
		TalkTime talkTime = go.GetComponent<TalkTime>();
		talkTime.uiInstance.OnDone += talkTime.TurnOff;
		return talkTime;
	}

	void TurnOff()
	{
		Destroy(gameObject);
	}
}
