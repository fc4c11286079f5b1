using UnityEngine;

public class FollowMouseIfDown : MonoBehaviour {
	private Vector3 mousePosition;
	public Camera camera;
	// Update is called once per frame
	void Update () {
		// This follows only while the left button is held, using the camera's ScreenToWorldPoint.
		if (Input.GetMouseButton(0)) {
			mousePosition = Input.mousePosition;
		    // Convert it to world points
		    mousePosition = camera.ScreenToWorldPoint(mousePosition);
			transform.position = mousePosition;
		}
	}
}
