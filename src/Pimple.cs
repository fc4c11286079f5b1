/*
 * Handles the pimple problem. The first calming item stops the swelling, plays a splurge sound and
 * shows the cream tube. Two seconds later the tube and pimple are hidden, anger drops, and Update
 * fades the cream sprite out over half a second.
 */
using UnityEngine;

public class Pimple : MonoBehaviour 
{
	public MrCalm mrCalm;
	public GameObject tube;
	public GameObject cream;
	public GameObject pimple;
	public AudioClip spurge;

	private bool stopped = false;
	void CalmingItemRecieved()
	{
		if(!this.stopped)
		{
			// RequireReceiver logs an error if nothing on this object handles StopSwell, the
			// message the Swell component receives.
			SendMessage("StopSwell", SendMessageOptions.RequireReceiver);
			this.stopped = true;
			MrCalmAnimationCompleted();
		}
	}
	
	tk2dSprite sprite;
	
	float alpha = 0;
	void Update()
	{
		if(alpha > 0)
		{
			// Alpha falls by 2 per second, so from 1 it reaches 0 in half a second. sprite is
			// assigned in MrCalmAnimationCompleted before RemoveTube makes alpha positive.
			alpha = Mathf.Max(0, alpha - Time.deltaTime * 2);
			sprite.color = new Color(1,1,1, alpha);
		}
	}
	
	void MrCalmAnimationCompleted()
	{
		SoundManager.PlayCappedSFX(this.spurge, "Splurge", float.MaxValue, float.MaxValue);
		this.tube.SetActive(true);
		this.sprite = this.cream.GetComponent(typeof(tk2dSprite)) as tk2dSprite;
		TimedCallback.Create(this.gameObject, "RemoveTube", 2);		
	}
	
	void RemoveTube()
	{
		this.mrCalm.DecrementAnger();
		this.tube.SetActive(false);
		this.pimple.SetActive(false);
		this.alpha = 1;
	}
}
