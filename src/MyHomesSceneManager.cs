/*
 * Runs the My Homes scene. It restores saved items and avatars, lets the player pick one to three
 * homes, and keeps the saved layout in step with every add, move and removal. Start reloads items
 * from User, then shows either the chosen map with the family picker or the home choice panel with
 * the tutorial. Dropped items report to HandleOnAdd, HandleOnRelease and HandleOnDestroy, and each
 * of these rewrites the whole list through SaveItems. LoadFamilyMembers skips avatars recorded by
 * AddSavedAvatar, so LoadItems must run before it.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;

public class MyHomesSceneManager : MonoBehaviour 
{
    public GameObject map1;
    public GameObject map2;
    public GameObject map3;
    public GameObject choicePanel;
    public Transform avatarGrid;
    public GameObject familyMemberPrefab;
    public GameObject pickerPanel;
    public Transform itemsGrid;
    public GameObject itemPrefab;
    public GameObject talktimeButton;
    public GameObject camButton;

    public List<Sprite> itemSprites;

    /// <summary>
    /// Counts items added in this scene run. Every third add shows encouragement and resets the
    /// count to zero. The count is not saved.
    /// </summary>
    private int counter;
    private List<MyHomesDragAndDropItem> onScreenItems = new List<MyHomesDragAndDropItem>();
    /// <summary>
    /// File paths of avatars restored from the save. LoadFamilyMembers uses them so it does not
    /// offer an avatar that is already placed.
    /// </summary>
    private List<string> loadedAvatarNames = new List<string>();
	
    private void Start()
    {
        // Must run before LoadFamilyMembers so that placed avatars are already listed in
        // loadedAvatarNames.
        LoadItems();

        // lets hide the item picking panel
        this.pickerPanel.SetActive(false);

        // if we have already setup our item for this scene lets show the saved scene
        if (User.ChosenHomes && User.NumMyHomesItems > 0)
        {
            // The saved scene is shown only if homes were chosen and at least one item is stored.
            // If ChosenHomes is true but nothing was placed, the choice panel appears again.
            this.choicePanel.SetActive(false);
            // A NumHomes value outside 1 to 3 leaves every map hidden.
            switch (User.NumHomes)
            {
                case 1:
                    this.map1.SetActive(true);
                    break;
                case 2:
                    this.map2.SetActive(true);
                    break;
                case 3:
                    this.map3.SetActive(true);
                    break;
            }

            this.pickerPanel.SetActive(true);
            this.LoadFamilyMembers();
        }
        else
        {
            this.choicePanel.SetActive(true);
			Tutorial.GetTutorialFromId("homes").ShowTutorial();
			this.talktimeButton.SetActive(false);
			this.camButton.SetActive(false);
        }

        // setup the sprites were going to drag in to the scene
        int c = this.itemsGrid.childCount;
        for (int i = 0; i < c; i++)
        {
            // Links each picker entry to this manager. Every child of itemsGrid must carry the
            // drag component, or me is null here.
            Transform t = this.itemsGrid.GetChild(i);
            MyHomesDragAndDropItem me = t.gameObject.GetComponent<MyHomesDragAndDropItem>();
            me.sceneManager = this;
        }

    }

    public void HandleOnAdd(MyHomesDragAndDropItem item)
    {
        onScreenItems.Add(item);

        UI2DSprite s = item.gameObject.GetComponent<UI2DSprite>();
        if (s != null)
            s.MakePixelPerfect();
			
		// NumMyHomesItems still holds the count from before this add, because SaveItems runs
		// below. This branch therefore fires only when the first item goes into an empty scene.
		if(User.NumMyHomesItems == 0)
		{
			Tutorial.GetTutorialFromId("homes").ShowNextMessage();
			this.pickerPanel.SetActive(true);	
		}
			
        // Saves on every add, so a sprite item must already have its sprite2D set at this point.
        this.SaveItems();
		
		this.counter++;
		if(this.counter == 3)
		{
			TutorialEncorage.Instance.ShowEncoragement();
			this.counter = 0;
		}
    }

    public void HandleOnStartDrag(MyHomesDragAndDropItem item)
    {
    }

    public void HandleOnRelease(MyHomesDragAndDropItem item)
    {
        this.SaveItems();
    }

    public void HandleOnDestroy(MyHomesDragAndDropItem item)
    {
        onScreenItems.Remove(item);
        Destroy(item.gameObject);
        this.SaveItems();
    }

    
    #region Home Choices

    public void HomesChosen()
    {
        NGUITools.SetActive(this.choicePanel, false);
        this.LoadFamilyMembers();
        Tutorial tutorial = Tutorial.GetTutorialFromId("homes");
		tutorial.ShowNextMessage();
        User.ChosenHomes = true;
        User.Save();
    }
    #endregion
    
    #region Save & Load

    private void LoadItems()
    {
        // Entries are read for indices 0 to NumMyHomesItems-1, the same order SaveItems wrote them
        // in.
        int num = User.NumMyHomesItems;

        for (int i = 0; i < num; i++)
        {
            string type = User.GetMyHomesItemType(i);
            Vector3 pos = User.GetMyHomesItemPos(i);

            if (type == "Avatar")
            {
                // get the filename
                string file = User.GetMyHomesAvatarFile(i);
                // A saved avatar whose file no longer exists is skipped. It is then missing from
                // onScreenItems, so the next save drops it and later items move down one index.
                if(File.Exists(file))
                    this.AddSavedAvatar(file, pos);
            }
            else
            {
                // get the itemName
                string name = User.GetMyHomesItemName(i);
                this.AddSavedItem(name, pos);
            }
        }
    }

    private void SaveItems()
    {
        int i = 0;
        foreach (MyHomesDragAndDropItem item in this.onScreenItems)
        {
            // Items are written to indices 0 to n-1 in list order. Because NumMyHomesItems is set
            // to n, entries left at higher indices are never read by LoadItems.
            User.SetMyHomesItemPos(item.transform.localPosition, i);
            if (item.isAvatar)
            {
                User.SetMyHomesItemType(i, "Avatar");
                User.SetMyHomesAvatarFile(i, item.avatarFilename);
            }
            else
            {
                User.SetMyHomesItemType(i, "Item");
                // A plain item is stored by its sprite name, which FindSprite must find in
                // itemSprites when the scene reloads.
                User.SetMyHomesItemName(i, item.gameObject.GetComponent<UI2DSprite>().sprite2D.name);
            }
            i++;
        }

        User.NumMyHomesItems = i;
        User.Save();
    }

    private void AddSavedItem(string itemName, Vector3 pos)
    {
        GameObject item = GameObject.Instantiate(this.itemPrefab) as GameObject;
        // Needs a "DroppedItemsContainer" object in the scene; Find returns null otherwise and
        // this line throws.
        item.transform.parent = GameObject.Find("DroppedItemsContainer").transform;
        item.transform.localScale = Vector3.one;
        item.transform.localPosition = pos;
        NGUITools.MarkParentAsChanged(item);
        MyHomesDragAndDropItem dropItem = item.GetComponent<MyHomesDragAndDropItem>();
        dropItem.sceneManager = this;
        dropItem.inScene = true;
		dropItem.restriction = UIDragDropItem.Restriction.None;
		dropItem.cloneOnDrag = false;
        onScreenItems.Add(dropItem);
        UI2DSprite dropSprite = item.GetComponent<UI2DSprite>();
        // If the name is not found, FindSprite logs a warning and the item gets a null sprite.
        dropSprite.sprite2D = this.FindSprite(itemName);
        dropSprite.MakePixelPerfect();

    }

    private void AddSavedAvatar(string fileName, Vector3 pos)
    {
        GameObject avatar = GameObject.Instantiate(this.familyMemberPrefab) as GameObject;
        avatar.transform.parent = GameObject.Find("DroppedItemsContainer").transform;
        avatar.transform.localScale = Vector3.one;
		avatar.transform.localPosition = pos;
        NGUITools.MarkParentAsChanged(avatar);
        MyHomesDragAndDropItem item = avatar.GetComponent<MyHomesDragAndDropItem>();
        item.sceneManager = this;
        item.inScene = true;
		item.restriction = UIDragDropItem.Restriction.None;
        item.isAvatar = true;
		item.cloneOnDrag = false;
		// The avatar is not dressed here. Its drag item loads this file once the dresser raises
		// OnAvatarReady.
		item.avatarFilename = fileName;

        onScreenItems.Add(item);
        this.loadedAvatarNames.Add(fileName);
    }

    #endregion

    #region Load Family Members

    private void LoadFamilyMembers()
    {
        User.EnsurePersistentDataFolderExists();
		string dir = Path.Combine(User.PersistentDataFolder, "Avatars");
        // The Avatars folder must exist, because GetFiles throws if it does not. A file is skipped
        // only when its path is exactly the same string as a restored avatar's.
        string[] family = Directory.GetFiles(dir);
        foreach (string fileName in family)
        {
            // only load avatars we dont already have in the scene
            if(!this.loadedAvatarNames.Contains(fileName))
            {
                // make sure this is a text file and not an image
                if(!fileName.Contains(".txt")) continue;

                GameObject avatar = GameObject.Instantiate(this.familyMemberPrefab) as GameObject;
                avatar.transform.parent = this.avatarGrid;
                avatar.transform.localScale = Vector3.one;
                NGUITools.MarkParentAsChanged(avatar);
                MyHomesDragAndDropItem item = avatar.GetComponent<MyHomesDragAndDropItem>();
                item.sceneManager = this;
                item.isAvatar = true;
                item.avatarFilename = fileName;
                
            }
        }
        // Asks the grid to lay out the newly added avatars.
        this.avatarGrid.gameObject.GetComponent<UIGrid>().repositionNow = true;
    }

    #endregion

    #region Option Choice
    public void ChooseOneHome()
    {
        this.map1.SetActive(true);
        User.NumHomes = 1;
        this.HomesChosen();
    }

    public void ChooseTwoHome()
    {
        this.map2.SetActive(true);
        User.NumHomes = 2;
        this.HomesChosen();
    }

    public void ChooseThreeHome()
    {
        this.map3.SetActive(true);
        User.NumHomes = 3;
        this.HomesChosen();
    }

    #endregion

    public void StartAgain()
    {
        // Only the flags and the item count are reset. Old entries stay stored but are not read,
        // because the count is zero, and the scene then reloads.
        User.ChosenHomes = false;
        User.NumMyHomesItems = 0;
        User.Save();
        LevelLoader.LoadLevel("MyHomesMap");
    }

    private Sprite FindSprite(string itemName)
    {

        // Returns the first sprite whose name matches exactly, or null.
        Sprite foundSprite = this.itemSprites.Find(x => x.name == itemName);

        if (foundSprite == null)
            Debug.LogWarning("~SPRITE NOT FOUND " + itemName);
        return foundSprite;
    }
	
	private void EndTutorial()
	{
		
		// Calls MoveOnTutorial by name after three seconds.
		Invoke("MoveOnTutorial", 3);
	}
	                             
	private void MoveOnTutorial()                           
	{
		Tutorial.GetTutorialFromId("homes").ShowNextMessage();
		this.talktimeButton.SetActive(true);
		this.camButton.SetActive(true);
		return;
	}
	
	public void HandleTalkTime()
    {
		TalkTime talkTime = TalkTime.TurnOn();
		talkTime.uiInstance.SetButton("Back to My Homes");
		talkTime.uiInstance.OnDone += this.HandleOnDone;
    }
    
    private void HandleOnDone()
    {
        
    }
	
	public void GoToMyRoom()
	{
		// Saves the layout before leaving, so positions from the last drag are kept.
		this.SaveItems();
		LevelLoader.LoadLevel("RoomDesigner");
	}
}
