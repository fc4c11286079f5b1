using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Receives the store's answers, as messages to the GameObject named "GoogleIABListener". A paid
/// purchase unlocks its area for the home screen; a failed one changes nothing.
/// </summary>
public class GoogleIABListener : MonoBehaviour
{
	/// <summary>The store's product list, by product id.</summary>
	public static Dictionary<string, GoogleIABItem> items = new Dictionary<string, GoogleIABItem>();

	void PurchaseSucceeded(string productId)
	{
		switch (productId)
		{
			case "make_my_friends":
				HomeScreen.IAP1 = true;
				break;
			case "make_my_bedroom":
				HomeScreen.IAP2 = true;
				break;
			case "my_wish_trees":
				HomeScreen.IAP3 = true;
				break;
		}
	}

	void PurchaseFailed(string productId)
	{
		Debug.Log("purchase failed: " + productId);
	}
}
