/*
 * Pulses an object's scale between its starting size and that size plus amount on every axis.
 * iTween oncomplete callbacks chain ScaleAtoB and ScaleBtoA. StopSwell, sent by SendMessage from
 * the problem scripts, is checked only at the next grow step, so a shrink already under way
 * finishes first.
 */
using UnityEngine;

public class Swell : MonoBehaviour 
{
	private Vector3 initialScale;
	private Vector3 swellScale;
	
	public float delay = 0;
	public float amount = 0.1f;
	
	private bool stopped = false;

	void Start()
	{
		this.initialScale = this.transform.localScale;
		// For a starting scale of (1, 1, 1) and amount 0.1, the swell scale is (1.1, 1.1, 1.1).
		this.swellScale = new Vector3(this.initialScale.x + this.amount, 
		                              this.initialScale.y + this.amount, 
		                              this.initialScale.z + this.amount);
		ScaleAtoB();
	}
	
	private void StopSwell()
	{
		this.stopped = true;
	}

	private void ScaleAtoB()
	{
		if(this.stopped)
			return;
		
		
		// The delay is applied before every grow step, not just the first, so each cycle lasts one
		// second plus the delay.
		iTween.ScaleTo(gameObject, iTween.Hash(	"scale", this.swellScale, 
		                                   		"time", 0.5f, 
		                                   		"delay", this.delay,
		                                   		"oncomplete", "ScaleBtoA"));
		
	}

	private void ScaleBtoA()
	{
		iTween.ScaleTo(gameObject, iTween.Hash(	"scale", this.initialScale, 
		                                   		"time", 0.5f, 
		                                   		"oncomplete", "ScaleAtoB"));
		
	}
}
