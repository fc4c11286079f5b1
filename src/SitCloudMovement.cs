/*
 * Bobs an object up and down without end. Each iTween move goes to a random height within max of
 * the starting y at a constant speed, and its oncomplete callback calls MoveCloud again.
 */
using UnityEngine;

public class SitCloudMovement : MonoBehaviour 
{
	public float max = 10;
	public float speed = 10;
	
	private float maxY;
	private float minY;
	
	private Vector3 initialPosition;

	
	// Use this for initialization
	void Start () 
	{
		this.maxY = this.transform.position.y + this.max;
		this.minY = this.transform.position.y - this.max;
		this.initialPosition = this.transform.position;
		this.MoveCloud();
		
	}
	
	
	private void MoveCloud()
	{
		Vector3 newPosition = this.initialPosition;
		// With a starting y of 5 and max 10, the target y is anywhere from -5 to 15. x and z stay
		// at their starting values.
		newPosition.y = Random.Range(this.minY, this.maxY);
		iTween.MoveTo(this.gameObject, iTween.Hash("position", newPosition,
												   "speed", this.speed,
												   "easetype", iTween.EaseType.linear,
												   "oncomplete", "MoveCloud"));
	}
	
	// Update is called once per frame
	void Update () 
	{
	}
}
