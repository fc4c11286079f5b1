using UnityEngine;

public class Marble : MonoBehaviour {
	public UI2DSprite spr;

	// Update is called once per frame
	void Update () {
		// The marble is destroyed once its sprite is no longer visible, for example off screen.
		if (!spr.isVisible) {
			DestroyObject (gameObject);
		}
	}
}
