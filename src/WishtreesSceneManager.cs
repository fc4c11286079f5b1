/*
 * Runs the greenhouse where wishes are planted and grown. Pressing the seed bag centres an empty
 * pot, or creates one, and slides in the seed grid. A seed dropped on the pot plants it, tapping
 * the plant opens the wish input, and submitting a wish moves the pot to stage 2. On load, pots
 * past their grow time reach stage 3 and can be sent to the orchard. SavePots rewrites every
 * planted pot, plus the orchard trees read at load, into the User wish tree slots.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using EldeRex.Avatar;

public class WishtreesSceneManager : MonoBehaviour {

	public AvatarDresser avatar;
	
	public GameObject potPrefab;
	public GameObject seedBag;		
	public GameObject seedGrid;	
	public WishInput wishInput;		
	public UIGrid potGrid;

	public GameObject gotoOrchardButton;

	public GameObject talktimButton;
	public GameObject camButton;
	
	PlantPot currentlyEditingPot;
	
	List<PlantPot> onScreenPots = new List<PlantPot>();
	
	/// <summary>
	/// Orchard trees read at load are not shown as pots; they are kept here so SavePots writes them
	/// back after the planted pots.
	/// </summary>
	List<OrchardPotData> orchardPotsToSave = new List<OrchardPotData>();
	
	/// <summary>
	/// Each tutorial step tied to one of these flags advances only once.
	/// </summary>
	bool seedPlantedFlag;
	bool seedPressedFlag;

	void Start () {

		NGUITools.SetActive(gotoOrchardButton, false);
		// Until the tutorial is finished, no saved pots are loaded and the wish input and buttons
		// stay hidden.
		if (!User.ShownWishTreesTutorial){		
			Tutorial.GetTutorialFromId("plant seed").ShowTutorial();
			NGUITools.SetActive(wishInput.gameObject, false);
			talktimButton.SetActive(false);			
			camButton.SetActive(false);						
		} else {
			ShowSeedBag ();
			HideWishInput ();
			LoadPots ();
		}
		NGUITools.SetActive(seedGrid, false);
	}	

	public void ShowSeedBag(){

		NGUITools.SetActive(seedGrid, false);
		if (User.ShownWishTreesTutorial){
			NGUITools.SetActive(seedBag, true);		
		}
		iTween.MoveTo(seedBag, iTween.Hash("time", 0.5, "y", 300, "isLocal", true, "ease", iTween.EaseType.easeOutBounce));				

	}

	PlantPot CreatePot(){
		GameObject gObj = (GameObject)Instantiate(potPrefab);			
		potGrid.AddChild(gObj.transform);	

		gObj.transform.localScale = Vector3.one;
		gObj.name = "PlantPot";
		PlantPot script = gObj.GetComponent<PlantPot>();
		
		script.OnPotTap += HandleOnPotTap;				
		script.OnPlantTap += HandleOnPlantTap;				
		script.OnPlantSendToOrchard += HandleOnPlantSendToOrchard;				
		script.OnPlantSeed += HandleOnPlantSeed;				
		
		onScreenPots.Add(script);		
		
		float oldX = gObj.transform.localPosition.x;

		CenterPot(gObj);		

		return script;
	}

	void HandleOnPlantSeed (GameObject plantPot)
	{			

		if (!User.ShownWishTreesTutorial && !seedPlantedFlag){
			Tutorial.GetTutorialFromId("plant seed").ShowNextMessage();
			seedPlantedFlag = true;		
			NGUITools.SetActive(seedGrid, false);
			NGUITools.SetActive(seedBag, false);
		}
	}

	void HandleOnPlantSendToOrchard (GameObject plantPot)
	{			
		HideWishInput();
		// Marking inGarden before SavePots stores this tree with the garden flag, so the orchard
		// scene shows it and later loads keep it out of the greenhouse.
		plantPot.GetComponent<PlantPot>().inGarden= true;		
		SavePots();
		potGrid.RemoveChild(plantPot.transform);
		// Shrinks the pot to zero, then HandleFinishSendToOrchard destroys it. Its script stays in
		// onScreenPots with inGarden set, so later saves keep it as an orchard tree.
		iTween.ScaleTo(plantPot.gameObject, iTween.Hash("time", 0.5, "oncomplete", "HandleFinishSendToOrchard", "oncompletetarget", gameObject, "oncompleteparams", plantPot, "x", 0,"y", 0, "isLocal", true, "ease", iTween.EaseType.easeOutExpo));
		NGUITools.SetActive(gotoOrchardButton, true);
	}

	public void HandleFinishSendToOrchard(GameObject plantPot){		
		Destroy(plantPot);
	}	

	void EditWish(GameObject potGO){
		PlantPot potScript = potGO.GetComponent<PlantPot>();
		currentlyEditingPot = potScript;
		wishInput.SetSeedId(potScript.seedId);
		wishInput.SetText(potScript.wishString);
		ShowWishInput();
		HideSeeds();
	}

	void HandleOnPlantTap (GameObject plantPot)
	{	
		CenterPot(plantPot);
		EditWish(plantPot);						
		HideSeeds();
	}

	void HandleOnPotTap (GameObject plantPot)
	{
		HideWishInput();
		
		CenterPot(plantPot);								
		
		if (plantPot.GetComponent<PlantPot>().currentStage == 0){					
			ShowSeeds();			
		} else {
			HideSeeds();
		}
	}

	void CenterPot(GameObject plantPot){		
		iTween.Stop (potGrid.gameObject);
		// Moves the grid to minus the pot's x, so a pot at 600 lands at x 0 of the grid's parent.
		// Stopping first keeps an earlier move from running against this one.
		iTween.MoveTo(potGrid.gameObject, iTween.Hash("time", 0.5, "x",  -plantPot.transform.localPosition.x, "isLocal", true, "ease", iTween.EaseType.easeOutExpo));				
	}
	
	public void HideSeedBag(){		
		iTween.MoveTo(seedBag, iTween.Hash("time", 0.5, "y", 1400, "isLocal", true));				
	}
	
	public void HandleSeedBagPress(){

		if (!User.ShownWishTreesTutorial && !seedPressedFlag){
			Tutorial.GetTutorialFromId("plant seed").ShowNextMessage();		
			seedPressedFlag = true;
		}

		HideSeedBag ();	

		bool newPot = false;
		foreach(PlantPot pot in onScreenPots){			
			if (pot.currentStage == 0){
				newPot = true;
				CenterPot(pot.gameObject);				
				break;
			} 			
		}
									
		// A new pot is made only when there is no empty pot.
		if (!newPot || onScreenPots.Count == 0){									
			CreatePot();			
		} 
		
		ShowSeeds();				
		
	}

	public void HandleWishSubmit(string inputText){				

		if (!User.ShownWishTreesTutorial){
			Tutorial.GetTutorialFromId("plant seed").ShowNextMessage();		
			User.ShownWishTreesTutorial = true;
			User.Save();
		}				
		
		// currentlyEditingPot comes from the last EditWish. The assignment moves the pot to stage
		// 2 unless the text is the placeholder.
		currentlyEditingPot.wishString = inputText;
		HideWishInput();				
		SavePots();
		
	}	

	public void HandleWishInputChange(string inputText){

		if (currentlyEditingPot != null){
		}
	}

	public void ShowWishInput ()
	{		
		
		NGUITools.SetActive( wishInput.gameObject, true );			

		wishInput.gameObject.transform.localScale = Vector3.zero;
		iTween.ScaleTo(wishInput.gameObject, Vector3.one, 0.5f);		
	}

			
	public void HideWishInput ()
	{
		NGUITools.SetActive( wishInput.gameObject, false );
		
	}

	public void ShowSeeds(){		

		HideWishInput();
		
		NGUITools.SetActive(seedGrid, true);
		// Resets the grid to x -1596 before each slide, so it always enters from the same place
		// and comes to rest at -684.
		seedGrid.transform.localPosition = new Vector3(-1596, seedGrid.transform.localPosition.y);				
		iTween.MoveTo(seedGrid.gameObject, iTween.Hash("time", 0.5, "x",  -684f, "isLocal", true, "ease", iTween.EaseType.easeOutExpo));						
	}

	public void HideSeeds(){	
		
		NGUITools.SetActive(seedGrid, false);						
		ShowSeedBag();
	}

	public void PlantSeed(PlantPot pot, int seedID){

		// The seed grid closes only when the pot accepted the seed; the save runs either way.
		if (pot.PlantSeed(seedID)){

		HideSeeds();		
		}								
		
		SavePots();		

	}	

	public void SavePots(){

		int numPots = 0;
		
		foreach(PlantPot pot in onScreenPots){
			// Empty pots are not saved. With pots at stages 0, 1 and 3 and two orchard entries,
			// slots 0 and 1 take the planted pots, slots 2 and 3 take the orchard trees, and the
			// count is 4.
			if (pot.currentStage > 0){				
				User.SetWishTreeStage(numPots, pot.currentStage);
				User.SetWishTreeType(numPots, pot.seedId);
				User.SetWishTreeGardenFlag(numPots, pot.inGarden);
				User.SetWishTreeWish(numPots, pot.wishString);
				User.SetWishTreeGrowDate(numPots, pot.growTime);				
				numPots ++;
			}
		}	

		foreach (OrchardPotData data in orchardPotsToSave){
			User.SetWishTreeStage(numPots, 3);
			User.SetWishTreeType(numPots, data.seedID);
			User.SetWishTreeGardenFlag(numPots, true);
			User.SetWishTreeWish(numPots, data.wish);
							
			numPots ++;
		}
		
		User.NumberOfWishTrees = numPots;				
	
		User.Save();
	}

	public void GoToOrchard(){

		LevelLoader.LoadLevel("WishTreesOrchard");

	}

	public void LoadPots(){

		for (int i = 0; i < User.NumberOfWishTrees; i++){			
			if (!User.GetWishTreeGardenFlag(i)){				
				PlantPot plantPotScript = (PlantPot)CreatePot();		
				plantPotScript.PlantSeed(User.GetWishTreeType(i));
				plantPotScript.wishString = User.GetWishTreeWish(i);
				// The saved grow date is set after PlantSeed, whose Stage1 stamps a fresh date
				// that would otherwise replace it.
				plantPotScript.growTime = User.GetWishTreeGrowDate(i);
				if (DateTime.Now > plantPotScript.growTime){
					plantPotScript.ReadyForOrchard();
				}
			} else {
				OrchardPotData d = new OrchardPotData();
				d.seedID = User.GetWishTreeType(i);
				d.wish = User.GetWishTreeWish(i);		
				orchardPotsToSave.Add(d);
				NGUITools.SetActive(gotoOrchardButton, true);
			}					
			
			// Runs after every entry. Each call stops the previous move, so the last stage-3 pot
			// in the list is the one left centred.
			foreach(PlantPot pot in onScreenPots){
				if (pot.currentStage == 3){
					CenterPot(pot.gameObject);
				}		
			}					
		}

		
	}
	public void HandleTalkTime(){
		
		TalkTime ttInstance = TalkTime.TurnOn();	
		ttInstance.uiInstance.SetButton("Back to Wish Trees");
		ttInstance.uiInstance.OnDone +=HandleOnDone;
	}

	void HandleOnDone ()
	{
		return;
	}	



	void CloseTutorial(){

		// After 4 seconds, MoveOntutorial advances the tutorial and shows the buttons that Start
		// hid.
		Invoke("MoveOntutorial", 4.0f);

	}

	void MoveOntutorial(){

		Tutorial.GetTutorialFromId("plant seed").ShowNextMessage();		

		talktimButton.SetActive(true);
		camButton.SetActive(true);
	}

} // End class WishtreesSceneManager
