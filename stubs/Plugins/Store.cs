// Stand-in of the Google Play in-app billing plug-in (GoogleIAB). There is no store here: a purchase
// is answered unpaid, by a message to the GameObject named "GoogleIABListener", as the plug-in
// answers. Only a test's own call (answerPaidForTest) makes it answer paid.
using UnityEngine;

public class GoogleIAB
{
	static GoogleIAB instance;
	bool paid;

	public static GoogleIAB Instance()
	{
		if (instance == null) instance = new GoogleIAB();
		return instance;
	}

	/// <summary>For a test only: the next purchases are answered as paid (true) or unpaid.</summary>
	public void answerPaidForTest(bool answerPaid) { paid = answerPaid; }

	public void Purchase(string productId)
	{
		GameObject listener = GameObject.Find("GoogleIABListener");
		if (listener == null) return;
		if (paid) listener.SendMessage("PurchaseSucceeded", productId, SendMessageOptions.DontRequireReceiver);
		else listener.SendMessage("PurchaseFailed", productId, SendMessageOptions.DontRequireReceiver);
	}
}
