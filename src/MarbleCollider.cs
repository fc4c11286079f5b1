/*
 * Forwards any 2D collision upward as BalloonPopped, passing along the object that was hit.
 */
using UnityEngine;

public class MarbleCollider : MonoBehaviour {
	
		void OnCollisionEnter2D (Collision2D col){

		GameObject otherObj = col.gameObject;
			SendMessageUpwards("BalloonPopped", otherObj, SendMessageOptions.DontRequireReceiver);
	}
	
}
