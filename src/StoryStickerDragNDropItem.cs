using UnityEngine;
using System.Collections.Generic;

public class StoryStickerDragNDropItem : UIDragDropItem	// Inherit from the DragDropItem
{
	public MyStoryBookSceneManager sceneManager;
	
	public bool inScene;
	public int LeftRight = 1; //1 right, 0 left
	
	/// <summary>
	/// Dropping onto either page container or onto the story text keeps the sticker. Dropping
	/// anywhere else destroys it.
	/// </summary>
	protected override void OnDragDropRelease(GameObject go)
	{
		bool drop = false;
		
		if (UICamera.hoveredObject != null)
		{
			if  (UICamera.hoveredObject.name == "ContainerLeft" || UICamera.hoveredObject.name == "ContainerRight" || UICamera.hoveredObject.name == "StoryText")
			{
				//drop "down" into the container grid
				
				Transform container;
				if (UICamera.hoveredObject.name == "ContainerLeft" || UICamera.hoveredObject.name == "ContainerRight")
				{						
					if  (UICamera.hoveredObject.name == "ContainerLeft")
					{
						LeftRight = 0;
					}
					else
					{
						LeftRight = 1;
					}
					
					container = UICamera.hoveredObject.transform.FindInAllChildren("StickersContainer");
				}
				//auto drop onto the right page if dragged over story text since that is usually what the child means
				else
				{
					LeftRight = 1;
					container = GameObject.Find("ContainerRight").transform.FindInAllChildren("StickersContainer");	
				}
				
				cloneOnDrag = false;
				restriction = Restriction.None;
				transform.parent = container;
				NGUITools.MarkParentAsChanged(gameObject);
				drop = true;
			}
		}
		
		sceneManager.HandleOnStartDrag(this);
		
		// A sticker dragged in from the picker is registered as new. A sticker already on the page
		// only triggers a save.
		if (inScene == false)
		{
			sceneManager.HandleOnAdd(this);
		}
		else
		{
			sceneManager.HandleOnRelease(this);
		}
		
		inScene = true;
		
		GetComponent<Collider2D>().enabled = true;
		
		if (drop == false)
		{
			//dragged off the screen so delete it
			sceneManager.HandleOnDestroy(this);
			Destroy(this.gameObject);
		}
	}
	
	/// <summary>
	/// The collider stays off from the end of the drag until the release handler turns it back on.
	/// </summary>
	protected override void OnDragDropEnd()
	{
		draggedItems.Remove(this);
		
		sceneManager.HandleOnStartDrag(this);
		
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
		
		GetComponent<Collider2D>().enabled = false;
		
		NGUITools.MarkParentAsChanged(gameObject);
	}
}
