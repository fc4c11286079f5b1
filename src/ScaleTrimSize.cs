using UnityEngine;

public class ScaleTrimSize : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// Runs every frame, so the panel tracks resolution changes. The rect is three times the
		// screen size on each axis, for example 1024x768 gives 3072x2304.
		UIPanel panel = GetComponent<UIPanel>();
		panel.SetRect(0,0,Screen.width*3, Screen.height*3);
	}
}
