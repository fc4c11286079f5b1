/*
 * Runs the room decorating scene: it fills four palette tabs with draggable items, restores placed
 * items and surface colours from User, and reacts to drops reported by RoomDragandDropItem. A
 * dropped colour swatch recolours the surface it lands on and is destroyed. An item dropped on the
 * bin is destroyed. Any other item joins onScreenItems and is selected. Each drop handler ends in
 * SaveItems, which rewrites the stored item list and colours.
 */
using UnityEngine;
using System.Collections.Generic;
using EldeRex.Avatar;

public class RoomDesigner : MonoBehaviour {

	public GameObject roomitemPrefab;

	public Sprite colourSprite;
	public List<Sprite>	furnitureItemsSprites;
	public List<Sprite>	funItemsSprites;
	public List<Sprite>	windowsDoorsSprites;		

	public Transform colourItemsContainer;
	public Transform furnitureItemsContainer;
	public Transform funItemsContainer;
	public Transform windowsDoorsItemsContainer;

	public SpriteRenderer floor;
	public SpriteRenderer wall1;
	public SpriteRenderer wall2;
	public SpriteRenderer wall3;
	public SpriteRenderer roof;

	public GameObject talktimeButton;
	public GameObject camButton;

	RoomDragandDropItem selectedItem;

	/// <summary>
	/// Stays true for the whole of Start, so the AddItem calls triggered while restoring items do
	/// not save a partial list over the data still being read.
	/// </summary>
	private bool initializing = true;
	List<RoomDragandDropItem> onScreenItems = new List<RoomDragandDropItem>();


	// Use this for initialization
	void Start () {

		SetupTabs ();
		LoadItems ();

		initializing = false;

	}

	void SetupTabs(){

		List<Color> cols = GetColours();				
		UIGrid grid = colourItemsContainer.GetComponent<UIGrid>();						
		foreach(Color col in cols){		
			// The swatches all start at height 0; the UIGrid lays them out once repositionNow is
			// set.
			RoomDragandDropItem item = SetupItem(colourSprite, colourItemsContainer, 0);					
			item.spr.color = col;
			item.gameObject.name = "ColourItem";			
		}		
		grid.repositionNow = true;
		
		colourItemsContainer.GetComponent<UIWidget>().height = (int)(grid.cellHeight * 8);

		float h = 0;
		foreach(Sprite spr in furnitureItemsSprites){					
			RoomDragandDropItem item = SetupItem(spr, furnitureItemsContainer, h);		
			// Items stack downward with a 30 unit gap: heights 100 and 80 put them at 0 and -130,
			// leave h at -240 and make the tab 240 high.
			h -= (item.spr.height + 30);		
		}
		furnitureItemsContainer.GetComponent<UIWidget>().height = (int)h*-1;

		h = 0;
		foreach(Sprite spr in funItemsSprites){					
			RoomDragandDropItem item = SetupItem(spr, funItemsContainer, h);
			h -= (item.spr.height + 30);		
		}		
		funItemsContainer.GetComponent<UIWidget>().height = (int)h*-1;

		h = 0;
		foreach(Sprite spr in windowsDoorsSprites){					
			RoomDragandDropItem item = SetupItem(spr, windowsDoorsItemsContainer, h);	
			h -= (item.spr.height + 30);			
		}				
		windowsDoorsItemsContainer.GetComponent<UIWidget>().height = (int)h*-1;

	}

	void LoadItems(){		

		List<Sprite> allSpritesToSearchFor = new List<Sprite>();
		allSpritesToSearchFor.AddRange(furnitureItemsSprites);
		allSpritesToSearchFor.AddRange(windowsDoorsSprites);
		allSpritesToSearchFor.AddRange(funItemsSprites);
		// Each saved entry is matched by sprite name against the three item lists. A name that
		// matches nothing is skipped, and each sprite with that name gets its own item.
		for (int i = 0; i < User.NumberOfRoomItems; i++){			

			Debug.Log("load: " + i);

			string name = User.GetRoomItemName(i);
			Vector3 pos = User.GetRoomItemPos(i);
			foreach(Sprite spr in allSpritesToSearchFor){			
				if (spr.name == name){
					GameObject gObj = (GameObject)Instantiate(roomitemPrefab);
					RoomDragandDropItem item = gObj.GetComponent<RoomDragandDropItem>();
					item.sceneManager = this;
					item.spr.sprite2D = spr;
					item.cloneOnDrag = false;
					item.restriction = UIDragDropItem.Restriction.None;
					item.InitNew();																				
					item.Deselect();
					// The position is set after InitNew, which may move the item under the
					// dropped-items container, so the saved value is applied relative to that
					// parent.
					gObj.transform.localPosition = pos;
				}
			}
		}					
		wall1.color = User.LoadColour ("wall1");
		wall2.color = User.LoadColour ("wall2");
		wall3.color = User.LoadColour ("wall3");
		floor.color = User.LoadColour ("floor");  
		roof.color = User.LoadColour ("roof");

	}
	void HandleOnSelected (RoomDragandDropItem item)
	{
		selectedItem = item;
		ShowControls ();				

		foreach(RoomDragandDropItem i in onScreenItems){
			if (i != item){
				i.Deselect();
			}
		}

	}



	void ShowControls(){
														
	}									

	public RoomDragandDropItem SetupItem(Sprite spr, Transform container, float height){
		
		GameObject gObj = (GameObject)Instantiate(roomitemPrefab);
		RoomDragandDropItem item = gObj.GetComponent<RoomDragandDropItem>();		
		item.spr = gObj.GetComponent<UI2DSprite>();
		item.spr.keepAspectRatio = UIWidget.AspectRatioSource.Free;		
		item.spr.sprite2D = spr;
		item.spr.MakePixelPerfect();
		// Wide sprites are scaled down to 250 wide and keep their shape: 500 by 300 becomes 250 by
		// 150.
		if (item.spr.width > 250){
			float scale = 250/(float)item.spr.width;
			item.spr.width = 250;
			item.spr.height = (int)(item.spr.height * scale);
		}
		item.sceneManager = this;
		gObj.transform.parent = container;
		gObj.transform.localScale = Vector3.one;
		if (height != -1){
			gObj.transform.localPosition = new Vector3(0,height);		
		}
		return item;
				
	}
	

	public void AddItem(RoomDragandDropItem item, GameObject surface){

		// Swatches are recognised by the name of the dragged clone of a ColourItem. A swatch
		// dropped anywhere other than a named surface changes nothing but is still destroyed.
		if (item.gameObject.name == "ColourItem(Clone)"){
			Color c = item.spr.color;			
			if (surface != null){
				switch(surface.name){
					case "floor": 
						floor.color = c;
						break;
					case "wall1": 							
							wall1.color = c;
						break;
					case "wall2": 
							wall2.color = c;
						break;
					case "wall3": 
							wall3.color = c;
						break;
					case "roof": 
							roof.color = c;
						break;							
					default:
						break;			
				}															
			}
			Destroy(item.gameObject);		
		} else if (surface != null && surface.name == "bin"){
			Destroy(item.gameObject);
		} else {
			onScreenItems.Add(item);
			item.OnSelected += HandleOnSelected;
			// inScene is already true at this point, so Select raises OnSelected at once and
			// HandleOnSelected deselects every other placed item.
			item.Select();		
		}
		SaveItems();
	}
	
	public void ItemReleased(RoomDragandDropItem item, GameObject surface){

		Debug.Log(surface);
		if (surface != null && surface.name == "bin"){
			onScreenItems.Remove(item);
			Destroy(item.gameObject);
		}
		SaveItems();
		
	}


	public void SaveItems(){

		if (initializing){
			return;
		}

		int numItems = 0;
		foreach(RoomDragandDropItem item in onScreenItems){			
			// Items are written at consecutive indices and stored by sprite name, which LoadItems
			// uses to find them again.
			User.SetRoomItemName(numItems, item.spr.sprite2D.name);
			User.SetRoomItemPetPos(item.transform.localPosition, numItems);		
			numItems++;
		}
		User.SaveColour(wall1.color, "wall1");
		User.SaveColour(wall2.color, "wall2");
		User.SaveColour(wall3.color, "wall3");
		User.SaveColour(floor.color, "floor");  
		User.SaveColour(roof.color, "roof");

		// The count is written after the loop, and LoadItems reads only that many entries.
		User.NumberOfRoomItems = numItems;
		User.Save();
	}

	public List<Color> GetColours()
	{

		int numCols = 16; 
		int numLightnessLevels = 3;

		float saturation = 0.9f;
		float minLightness = 0.5f;

		List<Color> cols = new List<Color>();

		for (float angle = 0; angle < Mathf.PI*2; angle += Mathf.PI*2 / numCols)
		{
			// saturation serves as the upper lightness bound, so lightness nominally steps through
			// 0.5, 0.7 and 0.9.
			for (float lightness = minLightness; lightness <= saturation; lightness += (saturation-minLightness)/(numLightnessLevels-1))
			{
				// Three sine waves 120 degrees apart, each raised by 0.5, give the hue: at angle 0
				// they give 0.5, -0.37 and 1.37, which clamp to 0.5, 0 and 1.
				float[] rgb = new float[] {
					(float)(Mathf.Sin(angle) + 0.5),
					(float)(Mathf.Sin(angle - Mathf.PI*2 / 3) + 0.5), 
					(float)(Mathf.Sin(angle + Mathf.PI*2 / 3) + 0.5) 
				};

				for (int i = 0; i < 3; i++)
				{
					rgb[i] = Mathf.Max(rgb[i], 0);
					rgb[i] = Mathf.Min(rgb[i], 1);

					// Blends toward white: at lightness 0.5 the angle-0 colour becomes 0.75, 0.5,
					// 1.
					rgb[i] = rgb[i] * (1 - lightness) + lightness;
				}
				cols.Add(new Color(rgb[0], rgb[1], rgb[2]));
			}		
		}

		return cols;
	}	

	public void HandleTalkTimeButton(){

		TalkTime ttInstance = TalkTime.TurnOn();		
		ttInstance.uiInstance.SetButton("Back to Bedroom");
		ttInstance.uiInstance.OnDone += HandleTalkTimeDone;

	}

	public void HandleTalkTimeDone(){
		return;
	}

	public void GoToMyHomes(){
		SaveItems ();		
		LevelLoader.LoadLevel("MyHomesMap");
	}

} // End class RoomDesigner
