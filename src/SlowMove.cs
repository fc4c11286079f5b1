/*
 * Moves the object along its own x axis at moveSpeed units per second. Once its world x passes
 * maxX, it jumps back to resetX.
 */
using UnityEngine;

public class SlowMove : MonoBehaviour 
{
	
	public float resetX;
	public float maxX = 100;
	public float moveSpeed = 1;
	
	// Update is called once per frame
	void Update () 
	{
		this.transform.Translate(new Vector3(Time.deltaTime * moveSpeed, 0,0));
		if(this.transform.position.x > this.maxX)
		{
			this.transform.position = new Vector3(this.resetX, this.transform.position.y, this.transform.position.z);
		}
	}
}
