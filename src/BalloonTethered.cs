/*
 * A tethered balloon that floats away when first pressed and then settles at a hover height. On
 * release it removes its tether, drops every child except "Balloon" and rises on negative gravity.
 * Once its local height passes 3200 it stops rising, moves its collider to the "BalloonsGame"
 * layer and raises OnEnterSky. It then damps its velocity for half a second and afterwards bobs
 * around a fixed anchor height. Events let WorryBalloons react to the release and to later taps.
 * At Start its sprite is picked by colour from the WorryBalloons sprite list.
 */
using UnityEngine;
using System.Collections.Generic;

public class BalloonTethered : MonoBehaviour {
	public enum BalloonColour {red, green, blue, purple, yellow}
	public delegate void BalloonEvent (BalloonTethered balloon);
	public event BalloonEvent OnBalloonReleased;
	public event BalloonEvent OnBalloonTapped;
	public event BalloonEvent OnEnterSky;

	/// <summary>
	/// These flags form a one-way sequence: released, then isSetInSky, then slowedDown. slowingFlag
	/// makes sure StopSlowing is scheduled only once.
	/// </summary>
	public bool released = false;
	public bool isSetInSky = false;
	public bool slowedDown = false;
	public bool slowingFlag = false;
	public Transform anchor;

	public BalloonColour colour;
	public GameObject balloon;
	public Rigidbody2D balloonBody;
	public SpringJoint2D balloonSpringJoint;

	void Start () {
		// Release and LateUpdate use the cached child, body and joint, so Start must run before
		// the first press.
		balloon = transform.FindChild("Balloon").gameObject;
		balloonBody = balloon.GetComponent<Rigidbody2D>();
		balloonSpringJoint = balloon.GetComponent<SpringJoint2D>();
		UI2DSprite spr = balloon.GetComponent<UI2DSprite>();
		spr.sprite2D = FindBalloon(colour);
	}

	/// <summary>
	/// The first press raises OnBalloonReleased and then releases the balloon, so subscribers still
	/// see released as false. Every later press raises OnBalloonTapped instead.
	/// </summary>
	public void HandleBalloonPress () {
		if (!released) {
			if (OnBalloonReleased != null)
				OnBalloonReleased(this);
			Release();
		}
		else {
			if (OnBalloonTapped != null)
				OnBalloonTapped(this);
		}
	}

	void OnDrag () {
	}

	void Release () {
		// Children are gathered first and then every child not named "Balloon" is destroyed, which
		// leaves only the balloon itself.
		List<GameObject> objs = new List<GameObject>();
		for (int i=0; i<transform.childCount; i++){
			objs.Add(transform.GetChild(i).gameObject);
		}
		for (int i=0; i<objs.Count; i++) {
			if (objs[i].name != "Balloon"){
				Destroy(objs[i]);
			}
		}
		// A negative gravity scale makes the body drift upward.
		balloonBody.gravityScale = -0.1f;
		released = true;
		// Removing the hinge is what frees the balloon from its tether point.
		Destroy (balloon.GetComponent<HingeJoint2D>());
	}

	void LateUpdate () {
		if (released) {
			if (!isSetInSky) {
				// 3200 is a local height inside this object, so it is measured relative to where
				// the tethered balloon started.
				if (balloon.transform.localPosition.y > 3200) {
					balloonBody.gravityScale = 0.0f;
					isSetInSky = true;
					balloon.gameObject.transform.FindChild("collider").gameObject.layer = LayerMask.NameToLayer("BalloonsGame");

					//notify
					if (OnEnterSky != null)
						OnEnterSky(this);

				}
			}
			else if (!slowedDown) {
				//slow down

				Debug.Log("slowing");
				// Each frame keeps 95% of the velocity, so a speed of 10 becomes 9.5, then 9.025,
				// and so on, for the half second before StopSlowing runs.
				balloonBody.velocity = Vector2.Lerp(balloonBody.velocity, Vector2.zero, 0.05f);
				
				if (!slowingFlag) {
					Invoke ("StopSlowing", 0.5f);
					slowingFlag = true;
				}
			}
			else {
				// The comparison uses the anchor's world height. Above 3.3 a small positive
				// gravity pulls down, and below it a negative one pushes up, so the balloon bobs
				// around that height.
				if (anchor.position.y > 3.3f) {
					balloonBody.gravityScale = 0.03f;
				}
				else {
					balloonBody.gravityScale = -0.03f;
				}
				// Damping only applies above 0.8, so slow bobbing is left alone while faster drift
				// is pulled back.
				if (balloonBody.velocity.magnitude > 0.8f) {
					balloonBody.velocity = Vector2.Lerp(balloonBody.velocity, Vector2.zero, 0.05f);
				}
			}
		}
	}

	void StopSlowing () {
		slowedDown = true;
	}

	/// <summary>
	/// The sprite is looked up by name; colour blue gives "worry_balloons_blue". If no sprite
	/// matches, a warning is logged and null is returned.
	/// </summary>
	Sprite FindBalloon (BalloonColour balloonColour) {
		Sprite spr = WorryBalloons.BalloonSprites.Find(x => x.name == "worry_balloons_"+balloonColour.ToString());
		if (spr == null)
			Debug.LogWarning("~SPRITE NOT FOUND " + balloonColour.ToString());
		return spr;
	}
	
}
