/*
 * Moves a buzzing fly between randomly chosen points, and each iTween move's completion calls
 * FlyToPoint again, so the loop never ends by itself. FlyOut stops that loop and schedules an
 * anger decrement at 1.5 seconds. After the same delay it moves the fly to flyOutPoint and fades
 * the looping buzz from the start of that move. OnDestroy stops the buzz source.
 */
using UnityEngine;

public class Fly : MonoBehaviour {

	public Transform flyOutPoint;
	public AudioClip buzzSound;
	public MrCalm mrCalm;

	public GameObject[] flyPoints;

	private bool fadeOut;
	private AudioSource buzzSource;

	private void Start() {
		buzzSource = SoundManager.PlayCappedSFX (buzzSound, "Buzz");
		buzzSource.loop = true;
		FlyToPoint ();
	}

	public void FlyToPoint() {
		GameObject point = flyPoints[Random.Range(0, flyPoints.Length)];
		iTween.MoveTo(gameObject, iTween.Hash("position", point.transform.position, "speed", 10f, "delay", .5f, "oncomplete", "FlyToPoint"))	;
	}

	public void FlyOut() {
		iTween.Stop(gameObject);
		TimedCallback.Create (gameObject, "ChangeAnger", 1.5f);
		iTween.MoveTo(gameObject, iTween.Hash(
			"delay", 1.5f,
			"position", flyOutPoint.transform.position,
			"time", 2.5f,
			"oncomplete", "FlewOut", "onstart", "BeginFade"))	;
	}

	private void BeginFade() {
		fadeOut = true;

	}

	private void Update() {
		if (fadeOut && buzzSource != null) {
			buzzSource.volume = Mathf.Max(0f, buzzSource.volume - Time.deltaTime);
		}
	
	}

	private void ChangeAnger() {
		mrCalm.DecrementAnger ();
	}

	private void FlewOut() {
		Debug.Log ("Flew Out");
	}

	void OnDestroy () {
		if (buzzSource != null) {
			SoundManager.StopSFXObject (buzzSource);
		}
	}
}
