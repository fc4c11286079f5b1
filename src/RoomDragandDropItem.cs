/*
 * Extends the NGUI drag-drop item for the room designer. A release parks the item under
 * DroppedItemsContainer and reports it, with the drop surface, to the RoomDesigner. The first
 * report goes through AddItem and each later one through ItemReleased.
 */
using UnityEngine;
using EldeRex.Avatar;
public class RoomDragandDropItem : UIDragDropItem {	

	public UI2DSprite spr;
	public RoomDesigner sceneManager;
	public Color selectedCol;
	public bool isColourItem;
	
	bool inScene = false;
	bool selected;	
	
	GameObject lastSurface;

	HighlightableObject hl;

	public delegate void Selected(RoomDragandDropItem pet);
	public event Selected OnSelected;
		
	public void InitNew(){


		// Starting with the item itself as the surface means AddItem sees no bin unless the item
		// is itself named bin.
		lastSurface = this.gameObject;
		GameObject container = GameObject.Find("DroppedItemsContainer");	

	
		if (container != null){
			this.transform.parent = container.transform;					
			GetComponent<UIWidget>().ParentHasChanged();	
		}													

		spr.depth = 0;
		
		SetUpHighlight();

		SetInScene();

	}

	protected override void OnDragDropRelease(GameObject go) {						
		
		lastSurface = go;
		
		GameObject container = GameObject.Find("DroppedItemsContainer");	
		if (container != null){
			this.transform.parent = container.transform;		
			GetComponent<UIWidget>().ParentHasChanged();	
		}		
		
		// Depth goes back to 0 once the item is placed; OnDragDropEnd sets it to 6.
		spr.depth = 0;		
		restriction = Restriction.None;					
		cloneOnDrag = false;				
		SetUpHighlight();
		
		SetInScene();
		sceneManager.SaveItems();
		
		// Re-enables the collider that OnDragDropEnd turned off, so the placed item can be pressed
		// again.
		GetComponent<Collider2D>().enabled = true;												
			
	}

	protected override void OnDragDropEnd() {
		
		base.OnDragDropEnd();		
		
		if (UIDragDropRoot.root != null){
			mTrans.parent = UIDragDropRoot.root;					
		}						
		
		GetComponent<Collider2D>().enabled = false;					
		
		spr.depth = 6;				
		
		GetComponent<UIWidget>().ParentHasChanged();				
		
	}


	void SetInScene(){

		if (!inScene){
			inScene = true;
			transform.localScale = Vector3.one;			
			spr.keepAspectRatio = UIWidget.AspectRatioSource.Free;
			spr.MakePixelPerfect();				
			sceneManager.AddItem(this, lastSurface);			
		} else {			
			sceneManager.ItemReleased(this, lastSurface);						
		}

	}


	void SetUpHighlight(){

	}
	
	protected override void OnPress (bool isPressed)
	{
		base.OnPress (isPressed);	
		
		Select();
	
	}

	public void Select(){

		// Raises OnSelected only once until Deselect runs, and only for items already placed in
		// the room.
		if (inScene && OnSelected != null && !selected){
			OnSelected(this);
			selected = true;
		}

	}

	public void Deselect(){
		
		selected = false;
		
	}

	// Update is called once per frame
	void FixedUpdate () {

		if (selected && inScene){
			
		} else if ( hl != null){
			
		}
		
	}

} // End class RoomDragandDropItem
