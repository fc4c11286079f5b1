/*
 * A marble launcher that fires at balloons. Pressing the thumb creates a marble that rides on the
 * thumb. Releasing hands the marble to physics and pushes it from the thumb toward the target,
 * with a strength set by how far below the target the thumb was dragged. The thumb then springs
 * back to its start. When a BalloonPopped message reaches this object, it is raised again as
 * OnBalloonPop.
 */
using UnityEngine;

public class Catapult : MonoBehaviour {
	public delegate void CatapultEvent (GameObject go);
	public event CatapultEvent OnBalloonPop;

	public GameObject thumb;
	public GameObject marblePrefab;
	public UIPlayTween playTween;
	public Transform targetTransform;
	/// <summary>
	/// This holds the most recent marble; WorryBalloons reads its position to place the pop
	/// particles.
	/// </summary>
	public GameObject newMarble;
	
	/// <summary>
	/// The local position the thumb springs back to after each throw.
	/// </summary>
	private Vector3 thumbStartPosition = new Vector3(0.0f, 490.0f);

	private bool fired = false;
	private float aimAngle = 0.0f;
	

	void Start () {
	}

	public void Show () {
		gameObject.SetActive(true);
		playTween.Play(true);
	}
	public void Hide () {
		gameObject.SetActive(false);
		playTween.Play(false);
	}

	/// <summary>
	/// The marble is parented to the thumb so it follows the drag. This must run before
	/// HandleThumbRelease, which uses newMarble.
	/// </summary>
	public void HandleThumbDown () {
		newMarble = (GameObject)Instantiate(marblePrefab);
		newMarble.transform.parent = thumb.transform;
		newMarble.transform.localScale = Vector3.one;
		newMarble.transform.localPosition = new Vector3(0, 30);
	}
	public void HandleThumbRelease () {
		// Reparenting under this object stops the marble following the thumb and keeps it in this
		// hierarchy, where messages sent upward can reach BalloonPopped.
		newMarble.transform.parent = this.transform;
		newMarble.GetComponent<Rigidbody2D>().isKinematic = false;

		aimAngle = getAimAngle(thumb.transform.position.x, thumb.transform.position.y, targetTransform.position.x, targetTransform.position.y);
		
		//determine direction of throw vector from angle
		Vector3 startTemp_v = new Vector3(thumb.transform.position.x - targetTransform.position.x, thumb.transform.position.y - targetTransform.position.y);
		
		//determine magnitude of throw vector
		float sensitivity = 400.0f;
		// The force equals (target.y - thumb.y) * 400. For example, a thumb 1 unit below the
		// target gives a force of 400.
		float force_y = - (startTemp_v.y) * sensitivity;	//vectors are reverse so transpose/reverse

		Debug.Log (force_y);
		// If the thumb is level with or above the target, the marble is let go with no push.
		if (force_y > 0) {

			// Rotating an upward vector by aimAngle-90 points it along aimAngle. With the thumb at
			// (0,-1) and the target at (0,0), the angle is 90, the rotation is 0 and the force is
			// (0,400).
			Vector3 forceVec = Quaternion.Euler(0, 0, aimAngle-90) * new Vector3(0, force_y, 0);
			newMarble.GetComponent<Rigidbody2D>().AddForce(forceVec);
		} 
		
		iTween.MoveTo(thumb, iTween.Hash("position", thumbStartPosition, "time", 0.5f, "islocal", true, "easetype", iTween.EaseType.easeOutElastic));
	}

	void BalloonPopped (GameObject balloon) {
		if (OnBalloonPop != null)
			OnBalloonPop(balloon);
	}

	/// <summary>
	/// The result is the angle in degrees, from -180 to 180, of the line from the first point to
	/// the second.
	/// </summary>
	float getAimAngle(float x1, float y1, float x2, float y2){
		return Mathf.Atan2((y2-y1),(x2-x1))*Mathf.Rad2Deg;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
