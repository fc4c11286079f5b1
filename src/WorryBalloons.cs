/*
 * Runs the worry balloons game. It subscribes to each balloon and to the catapult. After each
 * release the camera container moves up to 2200, and after five releases the more-balloons button
 * is hidden. TalkTime's done button or the pop button toggles the catapult. Each pop destroys the
 * balloon, plays effects, and after five pops returns to the home screen one second later.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorryBalloons : MonoBehaviour {
	public List<BalloonTethered> balloons;
	public List<Sprite> balloonSprites;
	/// <summary>
	/// Every access searches the scene for a WorryBalloons instance.
	/// </summary>
	public static List<Sprite> BalloonSprites {
		get {
			WorryBalloons thisObj = FindObjectOfType(typeof(WorryBalloons)) as WorryBalloons;
			return thisObj.balloonSprites;
		}
	}
	public GameObject camContainer;
	public GameObject popParticlePrefab;
	public GameObject buttonPopBalloons;
	public GameObject buttonMoreBalloons;
	public GameObject buttonTalkTime;
	public AudioClip balloonPopSound;
	public Catapult catapult;
	public GameObject mouseFollowSpringObject;

	private bool catapultOn = false;
	private bool balloonDragging = false;
	private int balloonReleasedCount = 0;
	private int balloonPoppedCount = 0;

	void Start () {
		catapult.gameObject.SetActive(false);
		catapult.OnBalloonPop += HandleOnBalloonPop;

		buttonPopBalloons.SetActive(false);

		foreach (BalloonTethered bt in balloons) {
			bt.OnBalloonReleased += HandleOnBalloonReleased;
			bt.OnBalloonTapped += HandleOnBalloonTapped;
			bt.OnEnterSky += HandleOnEnterSky;
		}

		camContainer.transform.localPosition = Vector3.zero;
	}

	/// <summary>
	/// go is the object the marble hit; its parent is destroyed, and the pop particles appear at
	/// the current marble's position.
	/// </summary>
	void HandleOnBalloonPop (GameObject go) {
		GameObject p = (GameObject)Instantiate(popParticlePrefab);
		p.transform.position = catapult.newMarble.transform.position;
		Destroy (go.transform.parent.gameObject);
		SoundManager.PlaySFX(balloonPopSound);
		balloonPoppedCount++;
		Debug.Log (balloonPoppedCount);
		// The check uses equality, so GoHome is scheduled once, on the fifth pop.
		if (balloonPoppedCount == 5)
			Invoke("GoHome", 1.0f);

		TutorialEncorage.Instance.ShowEncoragement();
	}

	void GoHome () {
		LevelLoader.LoadLevel("HomeScreen");
	}

	void HandleOnEnterSky (BalloonTethered balloon) {
		
	}

	/// <summary>
	/// Tapping a released balloon joins its spring to the mouse-follow body, so the balloon is
	/// dragged toward the pointer.
	/// </summary>
	void HandleOnBalloonTapped (BalloonTethered balloon) {
		balloonDragging = true;
		balloon.balloonSpringJoint.enabled = true;
		balloon.balloonSpringJoint.connectedBody = mouseFollowSpringObject.GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// The spring is disabled only if a drag was started by a tap.
	/// </summary>
	public void HandleBalloonMouseUp (BalloonTethered balloon) {
		if (balloonDragging) {
			balloonDragging = false;
			balloon.balloonSpringJoint.enabled = false;
		}
	}

	public void HandleTalkTimeButton () {
		TalkTime t = TalkTime.TurnOn();
		t.uiInstance.SetButton("Pop Balloons");
		t.uiInstance.OnDone += HandleTalkTimeDone;
	}

	/// <summary>
	/// After talk time, the talk button is hidden and the catapult toggles, which shows it if it
	/// was off.
	/// </summary>
	public void HandleTalkTimeDone () {
		buttonTalkTime.SetActive(false);
		HandlePopBalloonButton();
	}

	void HandleOnBalloonReleased (BalloonTethered balloon) {
		MoveToTop();
		balloonReleasedCount++;
		// With the count above 4, the fifth release hides the more-balloons button.
		if (balloonReleasedCount > 4)
			buttonMoreBalloons.SetActive(false);

		TutorialEncorage.Instance.ShowEncoragement();
	}

	public void HandlePopBalloonButton() {
		if (catapultOn) {
			catapultOn = false;
			catapult.Hide();
		}
		else {
			catapultOn = true;
			catapult.Show();
		}
	}
	

	public void HandleMoreBalloonsButton () {
		// Brings the camera container back to y 0 over 2 seconds.
		iTween.MoveTo(camContainer, iTween.Hash("y", 0.0f, "time", 2.0f, "islocal", true, "ease", iTween.EaseType.easeInOutExpo));
	}

	void MoveToTop () {
		// After a 1-second delay, moves the camera container up to y 2200 over 2 seconds.
		iTween.MoveTo(camContainer, iTween.Hash("y", 2200.0f, "time", 2.0f, "delay", 1.0f, "islocal", true, "ease", iTween.EaseType.easeInOutExpo));
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
