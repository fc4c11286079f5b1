using UnityEngine;

/// <summary>Sends a message to a GameObject once the given seconds have passed, then removes itself.</summary>
public class TimedCallback : MonoBehaviour
{
	private string method;
	private float remaining;

	public static TimedCallback Create(GameObject target, string method, float seconds)
	{
		TimedCallback callback = target.AddComponent<TimedCallback>();
		callback.method = method;
		callback.remaining = seconds;
		return callback;
	}

	void Update()
	{
		remaining -= Time.deltaTime;
		if (remaining > 0.0001f)
			return;
		Destroy(this);
		SendMessage(method, SendMessageOptions.DontRequireReceiver);
	}
}
