using UnityEngine;

public class SoftClipTracker : MonoBehaviour {

	private UIPanel panel;

	// Use this for initialization
	void Start () {
		panel = GetComponent<UIPanel>();
	}
	
	// Update is called once per frame
	void Update () {

		// The clip offset mirrors the local x, for example x = 120 gives an offset of -120 and x =
		// -80 gives 80. This keeps the clip region fixed while the panel moves.
		float newX = transform.localPosition.x;
		if(newX > 0)
		{
			newX = -newX;
		}else{
			newX = Mathf.Abs(newX);
		}

		Vector3 offset = panel.clipOffset; 
		offset.x = newX;
		panel.clipOffset = offset;
	}
}
