/*
 * Drives one wish-tree pot through its growth stages and raises events for the scene that owns it.
 * Stage 0 is an empty pot. PlantSeed moves it to stage 1 with a sprout and a grow time, and
 * setting a real wish moves it to stage 2. ReadyForOrchard moves it to stage 3 and shows the send
 * button. SetInOrchard reuses stage 3 only to display the tree in the orchard scene.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlantPot : MonoBehaviour {	

	public List<Sprite> plantSprites;

	public UI2DSprite stage1Spr;
	public UI2DSprite stage2Spr;
	public UI2DSprite stage3Spr;

	public GameObject sendToOrchardButton;
	

	public int currentStage = 0;
	public bool inGarden;
	
	public int seedId;
	public DateTime growTime;

	private string _wishString = "Tap to enter your WISH!";
	public string wishString {
		get {
			return _wishString;
		}
		set {
			_wishString = value;
			// Any value other than the placeholder calls Stage2, whatever the current stage;
			// assigning the placeholder itself only stores the text.
			if (_wishString != "Tap to enter your WISH!"){
				Stage2();
			}
		}
	}		
	
	public delegate void PlantEvent( GameObject plantPot );

	public event PlantEvent OnPotTap;
	public event PlantEvent OnPlantSeed;
	public event PlantEvent OnPlantTap;
	public event PlantEvent OnPlantSendToOrchard;

	// Use this for initialization
	void Start () {
	
	}

	/// <summary>
	/// Seeds only an empty pot; on a planted pot it returns false and leaves seedId as it was.
	/// </summary>
	public bool PlantSeed(int id){
		if (currentStage == 0){
			seedId = id;
			Stage1();
			return true;
		}
		return false;
	}

	void Stage1 () {

		TimeStampGrowTime ();

		currentStage = 1;							
		
		NGUITools.SetActive(stage1Spr.gameObject, true);
		stage1Spr.sprite2D = FindSprite("plant_sprout");
		stage1Spr.MakePixelPerfect();
				
		GetComponent<UI2DSprite>().sprite2D = FindSprite("nosoil");		
				
		NGUITools.SetActive(sendToOrchardButton, false);
		if (OnPlantSeed != null){
			OnPlantSeed(this.gameObject);
		}
	}

	void Stage2(){		
		
		currentStage = 2;							
		
		NGUITools.SetActive(stage1Spr.gameObject, false);
		
		NGUITools.SetActive(stage2Spr.gameObject, true);
		// Sprite names are built from seedId, so seedId 2 needs a sprite named plant_seedling_2 in
		// plantSprites.
		stage2Spr.sprite2D = FindSprite("plant_seedling_" + seedId);
		stage2Spr.MakePixelPerfect();				

		NGUITools.SetActive(sendToOrchardButton, false);		

	}
	
	void Stage3(){		
		Debug.Log("stage 3");
		currentStage = 3;							
		
		NGUITools.SetActive(stage1Spr.gameObject, false);
		NGUITools.SetActive(stage2Spr.gameObject, false);
		NGUITools.SetActive(stage3Spr.gameObject, true);
				
		stage3Spr.sprite2D = FindSprite("plant_tree_" + seedId);
		stage3Spr.MakePixelPerfect();				

		NGUITools.SetActive(sendToOrchardButton, true);				

	}

	public void ReadyForOrchard(){
		Stage3();		
	}
	
	public void HandlePlantTap(){
		
		if (OnPlantTap != null){
			OnPlantTap(this.gameObject);
		}
		
		
	}
	
	public void HandlePotTap(){
		if (OnPotTap != null){
			OnPotTap(this.gameObject);
		}
		
	}

	public void SendToOrchard(){		
		
		if (OnPlantSendToOrchard != null){
			OnPlantSendToOrchard(this.gameObject);
		}
	}	
	
	public void SetInOrchard(){
		
		ReadyForOrchard();

		GetComponent<UI2DSprite>().sprite2D = null;		

		// Stage3 has just shown the send button, so it has to be hidden here, after
		// ReadyForOrchard, not before.
		NGUITools.SetActive(sendToOrchardButton, false);
		
		GetComponent<Collider2D>().enabled = false;		
		
		gameObject.AddComponent<UIDragScrollView>();
		
	}	
	
	Sprite FindSprite(string name){
		Sprite spr = plantSprites.Find(x => x.name == name);
		if (spr == null)
			Debug.LogWarning("~SPRITE NOT FOUND " +  name);
		return spr;
	}


	void TimeStampGrowTime(){
		
		DateTime tomorrow = DateTime.Now.AddDays(1.0);				
		
		// The pot is ready one second past the next local midnight: a seed planted at 23:59:00 is
		// ready 61 seconds later.
		growTime = new DateTime( tomorrow.Year, tomorrow.Month, tomorrow.Day, 0, 0, 1); 
		
	}
} // End class plant pot
