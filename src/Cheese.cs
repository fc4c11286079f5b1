/*
 * Forwards presses on the cheese's tk2d UI item to the animator's WaitForCheese and releases to
 * EndWaitForCheese.
 */
using UnityEngine;

public class Cheese : MonoBehaviour {

	public MrCalmAnimator mrCalmAnimator;
	private tk2dUIItem uiItem;

	void Start() {
		uiItem = (tk2dUIItem)gameObject.GetComponent (typeof(tk2dUIItem));
		uiItem.OnDown += CheeseDown;
		uiItem.OnRelease += CheeseMiss;
	}

	private void CheeseDown() {
		mrCalmAnimator.WaitForCheese ();
	}

	private void CheeseMiss() {
		mrCalmAnimator.EndWaitForCheese();
	}
}
