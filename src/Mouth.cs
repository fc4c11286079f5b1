/*
 * Passes the first calming item it receives to MrCalm.EatCheese and ignores later ones.
 */
using UnityEngine;

public class Mouth : MonoBehaviour {
	public MrCalm mrCalm;

	private bool isIn;
	private float outTimer;
	private bool stopped;

	void CalmingItemRecieved() {
		if (stopped) {
			return;
		}
		stopped = true;
		mrCalm.EatCheese();
	}
	
}
