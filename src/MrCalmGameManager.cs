/*
 * Runs the Mr Calm scene. On start it hides the follow-up buttons, switches on three distinct
 * random problems out of six, and loads the saved avatar clothing. Each solved problem calls
 * DecrementAngerLevel, which steps the lights down from 4. When the level reaches 1, StartWhiteIn
 * runs five seconds later. Update then fades a white sprite in over about a second, moves the
 * camera 200 units along x, shows the talk-time and camera buttons, and fades the white out again.
 * Instance finds the manager in the scene, or creates one.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EldeRex.Avatar;

public class MrCalmGameManager : UnityEngine.MonoBehaviour 
{
	
	public MrCalm mrCalm;
	public MrCalmDresser mrCalmCloud;
	public MrCalmLights mrCalmLights;
	public tk2dSlicedSprite whiteSprite;
	public tk2dCamera tkcamera;
	
	public UnityEngine.GameObject baby;
	public UnityEngine.GameObject splinter;
	public UnityEngine.GameObject fly;
	public UnityEngine.GameObject windowLock;
	public UnityEngine.GameObject bump;
	public UnityEngine.GameObject pimple;
	public UnityEngine.GameObject mouth;
	
	public UnityEngine.GameObject talktimeButton;
	public UnityEngine.GameObject camButton;
	
	public UnityEngine.GameObject tutImage;
	
	void Start()
	{
		this.talktimeButton.SetActive(false);
		this.camButton.SetActive(false);
		RandomizeProblems();
		// Turns off followZPosition on every BoneComponent in the scene, not just the ones under
		// this object.
		BoneComponent[] comps = UnityEngine.GameObject.FindObjectsOfType<BoneComponent>();
		foreach(BoneComponent comp in comps)
		{
			comp.followZPosition = false;
		}
		this.mrCalmCloud.LoadMrCalm();
		this.tutImage.SetActive(false);
			
	}
	
	private void RandomizeProblems()
	{
		List<int> problemNums = new List<int>();
		// Draws numbers in 0 to 5 (the integer Range excludes its maximum) until it has three
		// distinct ones. For example, the draws 2, 2, 5, 0 give {2, 5, 0}.
		while(problemNums.Count < 3)
		{
			int randNum = UnityEngine.Random.Range(0,6);
			if(!problemNums.Contains(randNum))
				problemNums.Add(randNum);
		}
		
		if(problemNums.Count > 3)
		{
			while(problemNums.Count > 3)
			{
				problemNums.Remove(0);	
			}
		}
		foreach(int i in problemNums)
		{
			switch(i)
			{
			case 0:
				this.baby.SetActive(true);
				UnityEngine.Debug.Log("baby");
				break;
			case 1:
				this.splinter.SetActive(true);
				UnityEngine.Debug.Log("splinter");
				break;
			case 2:
				// The fly problem switches on two objects, the fly and the window lock.
				this.fly.SetActive(true);
				this.windowLock.SetActive(true);
				UnityEngine.Debug.Log("fly");
				break;
			case 3:
				this.bump.SetActive(true);
				UnityEngine.Debug.Log("bump");
				break;
			case 4:
				pimple.SetActive(true);
				UnityEngine.Debug.Log("pimple");
				break;
			case 5:
				this.mrCalm.MakeHungry();
				this.mouth.SetActive(true);
				UnityEngine.Debug.Log("hungry");
				break;
			}	
		}
		
	}
	
	/// <summary>
	/// Starts at 4 to match the four lights. Calls take it 4→3→2→1, and only the step that lands
	/// exactly on 1 schedules the fade, so later calls that go below 1 do not schedule it again.
	/// </summary>
	private int currentAngerLevel = 4;
	public void DecrementAngerLevel()
	{
		this.currentAngerLevel--;
		this.mrCalmLights.SetAngerLevel(currentAngerLevel);
		TutorialEncorage.Instance.ShowEncoragement();
		if(this.currentAngerLevel == 1)
		{
			UnityEngine.Debug.Log("Anger level == 1");
			TimedCallback.Create(this.gameObject, "StartWhiteIn", 5);
		}
	}
	
	public static MrCalmGameManager Instance
	{
	    get
	    {
	     	if (instance == null)
	        {
	            instance = FindObjectOfType(typeof(MrCalmGameManager)) as MrCalmGameManager;
	            if (instance == null)
	            {
	                // If no manager is in the scene, a new bare one is created whose public
	                // references are all unset.
	                instance = new UnityEngine.GameObject("MrCalmGameManager", typeof(MrCalmGameManager)).GetComponent(typeof(MrCalmGameManager)) as MrCalmGameManager;
	            }
	        }
	        return instance;
	    }
	}
	
	private bool whiteInActive = false;
	private bool whiteOutActive = false;
	private float whiteAlpha = 0;
	void Update()
	{
		if(this.whiteInActive)
		{
			// Alpha rises by the frame time and is clamped at 1, so the fade-in takes about one
			// second. Min returns exactly 1, which lets the equality test below succeed.
			this.whiteAlpha = UnityEngine.Mathf.Min(1, this.whiteAlpha + UnityEngine.Time.deltaTime);
			this.whiteSprite.color = new UnityEngine.Color(1,1,1,this.whiteAlpha);
			if (this.whiteAlpha == 1)
			{
				this.whiteInActive = false;
				this.tkcamera.transform.Translate(new UnityEngine.Vector3(200, 0, 0));
				// The fade-out flag is set in the same frame, so the block below starts lowering
				// alpha straight away.
				this.whiteOutActive = true;
				this.showRestart = true;
				this.talktimeButton.SetActive(true);
				this.camButton.SetActive(true);
			}
		}
		
		if(this.whiteOutActive)
		{
			// whiteOutActive is never cleared, so this keeps running each frame with alpha held at
			// 0.
			this.whiteAlpha = UnityEngine.Mathf.Max(0, this.whiteAlpha - UnityEngine.Time.deltaTime);
			this.whiteSprite.color = new UnityEngine.Color(1,1,1,this.whiteAlpha);
		}
	}
	
	public void StartWhiteIn()
	{
		UnityEngine.Debug.Log("mr calm med");
		this.whiteInActive = true;
		// Resets alpha so the fade starts from fully transparent whatever state it was in before.
		this.whiteAlpha = 0;
		
		SoundManager.PlayConnection("MrCalmMeditating", false, 0);
			
	}
		
	private void StartWhiteOut()
	{
		this.whiteOutActive = true;
		this.whiteAlpha = 1;
	}
	
	public void HandleTalkTime()
    {
		TalkTime talkTime = TalkTime.TurnOn();
		talkTime.uiInstance.SetButton("Back to Mr Calm");
		talkTime.uiInstance.OnDone += this.HandleOnDone;
    }
    
    private void HandleOnDone()
    {
        
    }
    
	private void OnGUI()
	{
	}
	
	
	
	private void ShowTutImage()
	{
		this.tutImage.SetActive(true);
	}
	
	private void TutorialClosed()
	{
		UnityEngine.Object.Destroy(this.tutImage);
	}
	
	private static MrCalmGameManager instance;
	private bool showRestart = false;
}
