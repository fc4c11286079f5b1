/*
 * Holds MrCalm's anger count and relays game actions to the animator. Each DecrementAnger
 * re-enables all calming items, lowers angerLevel, selects the animator's level animation for
 * levels 3 to 1 and reports to the game manager. When the animator raises its happy event,
 * StartWhiteIn is scheduled on the game manager's object after one second.
 */
using UnityEngine;
using Spine;

public class MrCalm : MonoBehaviour {

	private MrCalmAnimator mrCalmAnimator;
	private EldeRex.Avatar.MrCalmDresser mrCalmDresser;

	public int angerLevel = 4;

	void Start () {
		mrCalmAnimator = (MrCalmAnimator)GetComponent(typeof(MrCalmAnimator));
		mrCalmAnimator.OnHappyAnimaionCompleted += HandleOnHappyAnimaionCompleted;

		mrCalmDresser = (EldeRex.Avatar.MrCalmDresser) GetComponent (typeof(EldeRex.Avatar.MrCalmDresser));
		mrCalmDresser.LoadMrCalm ();
	}

	void HandleOnHappyAnimaionCompleted (object sender, System.EventArgs e)
	{
		Debug.Log ("handle happy");
		TimedCallback.Create(MrCalmGameManager.Instance.gameObject, "StartWhiteIn", 1f);


	}

	void StartWhiteIn() {
		MrCalmGameManager.Instance.StartWhiteIn ();

	}

	public void EatCheese() {
		mrCalmAnimator.EatCheese();
		TimedCallback.Create(gameObject, "DecrementAnger", 2.0f);
	}

	public void MakeHungry() {
		mrCalmAnimator.MakeHungry ();
	}

	public void WaitForCheese() {
		mrCalmAnimator.WaitForCheese ();
	}

	public void EndWaitForCheese() {
		mrCalmAnimator.EndWaitForCheese ();
	}

	public void DecrementAnger() {
		// This undoes the EnableAll(false) that CalmableItem calls when it accepts an item, so the
		// next item can be dragged once the anger drops.
		CalmingItem.EnableAll (true);
		angerLevel--;
		if (angerLevel == 3) {
			mrCalmAnimator.SetAngerLevel4();
		}

		if (angerLevel == 3) {
			mrCalmAnimator.SetAngerLevel3();
		}
		
		if (angerLevel == 2) {
			mrCalmAnimator.SetAngerLevel2();
		}
		
		if (angerLevel == 1) {
			mrCalmAnimator.SetAngerLevel1();
		}

		MrCalmGameManager.Instance.DecrementAngerLevel ();
	}

}
