/*
 * Builds the orchard view from the saved wish trees. Each tree flagged as in the garden becomes a
 * pot in the grid, shown as a full tree, and extra background panels are cloned as the row of
 * trees grows. Tapping a tree fills in the wish panel with its text and large seed sprite and pops
 * the panel in. Starting a drag on the scroll view hides the panel again.
 */
using UnityEngine;
using System.Collections.Generic;
public class OrchardSceneManager : MonoBehaviour {

	public GameObject potPrefab;
	public UIGrid plantGrid;	
	public GameObject backgroundToClone;
	public List<Sprite> bigSeedSprites;

	public GameObject wishContainer;
	public UI2DSprite wishSpr;
	public UILabel wishText;

	public UIScrollView scrollView;

	int bgCount = 2;

	// Use this for initialization
	void Start () {

		LoadTrees();
		NGUITools.SetActive(wishContainer, false);
		EventDelegate del = new EventDelegate(this, "HandleBGClick");
		// Any drag on the scroll view closes the open wish panel.
		scrollView.onDragStarted += HandleBGClick;

	}

	/// <summary>
	/// The background is extended with one more 2725-wide panel for every two shown trees after the
	/// first two. bgCount starts at 2 because two backgrounds already exist in the scene.
	/// </summary>
	void LoadTrees(){		
		int bgTracker = 0;
		int shownTrees = 0;
		for (int i = 0; i < User.NumberOfWishTrees; i++){			
			if (User.GetWishTreeGardenFlag(i)){
				PlantPot plantPotScript = CreatePot();				
				plantPotScript.seedId = User.GetWishTreeType(i);
				plantPotScript.wishString = User.GetWishTreeWish(i);				
				// seedId must be set before wishString, because the wishString setter moves the
				// pot to stage 2 and builds the seedling sprite name from seedId; SetInOrchard
				// then moves the pot on to stage 3.
				plantPotScript.SetInOrchard();
				plantPotScript.OnPlantTap += HandleOnPlantTap;				
			}
			// With 6 trees in the garden, the third to the sixth add 2 backgrounds.
			if (User.GetWishTreeGardenFlag(i) && ++shownTrees > 2){
				bgTracker ++;				
				if (bgTracker == 2){
					bgTracker = 0;
					AddBG();
				}
			}
		}		
	}

	void AddBG(){
		GameObject bg = (GameObject)Instantiate(backgroundToClone);
		bg.transform.parent = scrollView.transform;
		// With bgCount at 2, the first added panel sits at x 5450 and the next at 8175.
		int offset = bgCount * 2725;
		bg.transform.localScale = Vector3.one;		
		bg.transform.localPosition = new Vector3(offset, 0, 0);
					
		bgCount ++;
	}

	void HandleOnPlantTap (GameObject plantPot)
	{
		PlantPot pp = plantPot.GetComponent<PlantPot>();
		wishText.text = pp.wishString;
		// Seed ids are treated as starting at 1, so seedId 3 shows bigSeedSprites[2].
		wishSpr.sprite2D = bigSeedSprites[pp.seedId - 1];
		wishSpr.MakePixelPerfect();

		NGUITools.SetActive(wishContainer, true);
		wishSpr.transform.localScale = Vector3.zero;
		iTween.ScaleTo(wishSpr.gameObject, Vector3.one, 0.5f );		
	}

	PlantPot CreatePot(){
		GameObject gObj = (GameObject)Instantiate(potPrefab);			
		plantGrid.AddChild(gObj.transform);	
		
		gObj.transform.localScale = Vector3.one;
		gObj.name = "PlantPot";
		PlantPot script = gObj.GetComponent<PlantPot>();
		
		return script;
	}
	

	
	public void HandleBGClick(){

		NGUITools.SetActive(wishContainer, false);

	}

	public void GoToGreenhouse(){

		LevelLoader.LoadLevel("WishTrees");

	}

	public void HandleTalkTime(){

		TalkTime ttInstance = TalkTime.TurnOn();	
		ttInstance.uiInstance.SetButton("Back to Orchard");
		ttInstance.uiInstance.OnDone +=HandleOnDone;
	}

	void HandleOnDone ()
	{
		return;
	}	
}
