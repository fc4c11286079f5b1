/*
 * A draggable item in the homes scene, either a sprite or a family-member avatar, that reports
 * every drop to MyHomesSceneManager. An avatar item waits for its dresser's OnAvatarReady event
 * before it loads its file and sets its label. On release the item moves under
 * "DroppedItemsContainer". It is added to the manager on its first drop, saved on later drops, and
 * removed if it is dropped on the bin.
 */
using UnityEngine;
using System.Collections.Generic;
using EldeRex.Avatar;

public class MyHomesDragAndDropItem : UIDragDropItem 
{
    public MyHomesSceneManager sceneManager;
    public bool inScene = false;
    public bool isAvatar = false;
    public AvatarDresser avatarDresser;
	public string avatarFilename = string.Empty;

    protected override void Start()
    {
		if(this.isAvatar)
		{
			// Only avatar items subscribe, so avatarDresser must be set whenever isAvatar is true.
			this.avatarDresser.OnAvatarReady += this.HandleOnAvatarReady;
		}
        base.Start();
    }

    private void HandleOnAvatarReady() 
    {
		this.avatarDresser.LoadAvatar(this.avatarFilename);
        // After loading, avatarFilename is replaced by the dresser's own save path, which
        // SaveItems then stores.
        this.avatarFilename = this.avatarDresser.AvatarSaveFileName;
		gameObject.transform.FindChild("Label").gameObject.GetComponent<UILabel>().text = this.avatarDresser.avatarName;
    }

    protected override void OnDragDropRelease(GameObject go)
    {
		// move to the room
		// re-parent to a different container
		GameObject roomContainer = GameObject.Find("DroppedItemsContainer");
		
		if(roomContainer != null)
			this.transform.parent = roomContainer.transform;

		this.gameObject.GetComponent<Collider2D>().enabled = true;
        NGUITools.MarkParentAsChanged(gameObject);
        this.sceneManager.HandleOnStartDrag(this);
        
        // inScene is false only on the first drop from the picker, so the item is registered once
        // and later drops just save positions.
        if(!this.inScene)
            this.sceneManager.HandleOnAdd(this);
        else
            this.sceneManager.HandleOnRelease(this);
		
		// make sure that clone on drag is false - we don't want to clone items that are on screen
		this.cloneOnDrag = false;
		this.restriction = Restriction.None;
		
		this.inScene = true;
		
		this.GetComponent<Collider2D>().enabled = true;
			
        // The bin check comes after the add or save, so an item dropped straight from the picker
        // onto the bin is added and saved first, then removed again.
        if(go != null && go.name == "bin")
        {
            this.sceneManager.HandleOnDestroy(this);
            return;
        }
    }

    protected override void OnDragDropEnd()
    {
        draggedItems.Remove(this);
        if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
        // The collider is disabled here and re-enabled by OnDragDropRelease when the item is
        // dropped.
        this.GetComponent<Collider2D>().enabled = false;
        NGUITools.MarkParentAsChanged(gameObject);
    }
}
