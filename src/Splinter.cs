/*
 * Handles the splinter problem. The first calming item stops the swelling and swaps to the held
 * sprite, plays the pull sound after half a second, and hides the held sprite and lowers anger
 * after 3.5 seconds. SplinterOut starts a one-second fade of spinterOutSprite in Update.
 */
using UnityEngine;

public class Splinter : MonoBehaviour 
{

	private bool stopped = false;
	public GameObject splinterSprite;
	public GameObject splinterSpriteHeld;
	public GameObject splinterSpriteOut;
	
	public AudioClip pull;
	
	public MrCalm mrCalm;
	
	private void CalmingItemRecieved()
	{
		if(!this.stopped)
		{
			SendMessage("StopSwell", SendMessageOptions.RequireReceiver);
			this.stopped = true;
			this.splinterSprite.SetActive(false);
			this.splinterSpriteHeld.SetActive(true);
			TimedCallback.Create(this.gameObject, "PlaySound", 0.5f);
			// Both delays are measured from this call, so the anger drop comes three seconds after
			// the sound.
			TimedCallback.Create(this.gameObject, "DecAnger", 3.5f);
		}
	}
	
	private void PlaySound()
	{
		SoundManager.PlayCappedSFX(this.pull, "Splinter", float.MaxValue, float.MaxValue);
	}
	
	private void DecAnger()
	{
		this.splinterSpriteHeld.gameObject.SetActive(false);
		this.mrCalm.DecrementAnger();
	}
	
	private float alphaTimer = 0;
	public tk2dSprite spinterOutSprite;
	
	private void SplinterOut()
	{
		this.alphaTimer = 1;
	}
	
	void Update()
	{
		if(this.alphaTimer > 0)
		{
			this.alphaTimer = Mathf.Max(0, this.alphaTimer - Time.deltaTime);
			this.spinterOutSprite.color = new Color(1,1,1, this.alphaTimer);	
		}
	}
	
}
