/*
 * Builds an NGUI avatar customisation screen from the avatar's clothing slots and connects its
 * controls to the avatar. Start creates one tab button and one panel per slot. "SkinOptions" and
 * "HairOptions" become colour-swatch panels, and every other slot lists its items as clickable
 * buttons. All tab toggles share one group, so selecting a tab shows its panel and sets the title.
 * Item, colour, height and name changes go to the current AvatarDresser, which LoadBaseAvatar can
 * swap for a fresh prefab instance, and each selection steps through a cycle of sound clips.
 */
using UnityEngine;
using System.Collections.Generic;
using EldeRex.Avatar;
using System.IO;

public class AvatarBuilderUI : MonoBehaviour {

    /// <summary>
    /// Icons are looked up by exact sprite name in the form slot_item, which matches the names
    /// given to the item buttons.
    /// </summary>
    public List<Sprite> iconSprites;

    public AvatarDresser avatar;
    public GameObject avatarPrefab;

    public GameObject tabButtonPrefab;
    public GameObject clothingItemButtonPrefab;
    public GameObject skinColourButtonPrefab;
    public GameObject clothingPanelPrefab;

    public UIScrollBar heightBar;

    public Transform clothingItemsPanelParent;
    public UIGrid tabButtonParent;
    public UILabel tabTitle;

    public UIInput nameInput;
    public UILabel nameTakeWarning;
    public bool checkAgainstUserNames = true;

    public AudioClip[] audioClips; 
    /// <summary>
    /// Index of the next clip to play; it wraps to zero after the last clip.
    /// </summary>
    private int audioClipCounter = 0;

    public Sprite nothingSprite;
    public Sprite hairColoursprite;
    public Sprite skinColourSprite;

    /// <summary>
    /// Filled in slot order by the Fill methods. Start turns on the first entry, so at least one
    /// slot is needed.
    /// </summary>
    private List<UIToggle> panelToggles = new List<UIToggle>();
    
    void Start ()
    {
        // Tabs must exist before the grid repositions them and before the first toggle is read
        // below.
        PopulateTabs();
        tabButtonParent.Reposition();
        tabTitle.text = string.Empty;
        // Turning on the first tab shows its panel and, through OnTabChange, replaces the empty
        // title.
        panelToggles[0].value = true;
        NGUITools.SetActive(nameTakeWarning.gameObject, false);
        
    }

	/// <summary>
	/// Each slot yields one tab, in slot order. Two slot names are routed to colour tabs instead of
	/// item tabs.
	/// </summary>
	private void PopulateTabs()
    {
        foreach (AvatarClothingSlot slot in avatar.clothingSlots)
        {
            switch(slot.slotName)
            {
                case "SkinOptions":
                    FillSkinOptionsTab();
                    break;
                case "HairOptions":
                    FillHairOptionsTab();
                    break;
                default:
                    FillStandardTab(slot.slotName);
                    break;

            }
        }
    }

    /// <summary>
    /// Builds the skin colour tab: one swatch per entry in avatar.skinTints, painted with its
    /// buttonColor, which applies the tint's skinColor when clicked.
    /// </summary>
    private void FillSkinOptionsTab()
    {
        GameObject panelObject = Instantiate(clothingPanelPrefab);
        panelObject.name = "SkinOptions";
        // Setting transform.parent keeps world placement, so local position and scale are reset
        // afterwards to seat the panel inside its parent.
        panelObject.transform.parent = clothingItemsPanelParent;
        panelObject.transform.localPosition = Vector3.zero;
        panelObject.transform.localScale = Vector3.one;

        GameObject tabButton = Instantiate(tabButtonPrefab);
        tabButton.name = "SkinOptions";
        // Start calls Reposition once, after all tabs have been added.
        tabButtonParent.AddChild(tabButton.transform, false);
        tabButton.transform.localPosition = Vector3.zero;
        tabButton.transform.localScale = Vector3.one;

        UI2DSprite icon = tabButton.GetComponentInChildren<UI2DSprite>();
        icon.sprite2D = skinColourSprite;
        icon.MakePixelPerfect();

        //button setup
        UIToggle toggle = tabButton.AddComponent<UIToggle>();
        panelToggles.Add(toggle);
        // Group 1 is shared by every tab, so turning one toggle on turns the others off.
        toggle.group = 1;

        // UIToggledObjects shows the panel while this toggle is on and hides it while it is off.
        UIToggledObjects obj = tabButton.AddComponent<UIToggledObjects>();
        obj.activate.Add(panelObject);

        // Handlers are bound by method name, so OnTabChange and the click handlers must keep their
        // names and their single parameter.
        EventDelegate tabChangeAction = new EventDelegate(this, "OnTabChange");
        tabChangeAction.parameters[0] = new EventDelegate.Parameter(obj, "toggle");
        toggle.onChange.Add(tabChangeAction);

        //populate tab
        UIGrid grid = panelObject.GetComponentInChildren<UIGrid>();

        foreach (AvatarBuilderSkinTint tint in avatar.skinTints)
        {
            GameObject skinColourButton = Instantiate(skinColourButtonPrefab);
            skinColourButton.transform.parent = grid.transform;
            skinColourButton.transform.localScale = Vector3.one;
            UI2DSprite sprite = skinColourButton.GetComponentInChildren<UI2DSprite>();
            sprite.color = tint.buttonColor;
            skinColourButton.GetComponent<SkinColourButton>().skinTint = tint;

            EventDelegate callback = new EventDelegate(this, "OnSkinColourClick");
            callback.parameters[0] = new EventDelegate.Parameter(skinColourButton.GetComponent<SkinColourButton>(), "button");
            skinColourButton.GetComponent<UIButton>().onClick.Add(callback);
        }
    }

    /// <summary>
    /// Built the same way as the skin tab, but the swatches come from avatar.hairTints, show the
    /// tint's skinColor and call OnHairColourClick.
    /// </summary>
    private void FillHairOptionsTab()
    {
        GameObject panelObject = Instantiate(clothingPanelPrefab);
        panelObject.name = "HairOptions";
        panelObject.transform.parent = clothingItemsPanelParent;
        panelObject.transform.localPosition = Vector3.zero;
        panelObject.transform.localScale = Vector3.one;

        GameObject tabButton = Instantiate(tabButtonPrefab);
        tabButton.name = "HairOptions";
        tabButtonParent.AddChild(tabButton.transform, false);
        tabButton.transform.localPosition = Vector3.zero;
        tabButton.transform.localScale = Vector3.one;

        UI2DSprite icon = tabButton.GetComponentInChildren<UI2DSprite>();
        icon.sprite2D = hairColoursprite;
        icon.MakePixelPerfect();

        //button setup
        UIToggle toggle = tabButton.AddComponent<UIToggle>();
        panelToggles.Add(toggle);
        toggle.group = 1;

        UIToggledObjects obj = tabButton.AddComponent<UIToggledObjects>();
        obj.activate.Add(panelObject);

        EventDelegate tabChangeAction = new EventDelegate(this, "OnTabChange");
        tabChangeAction.parameters[0] = new EventDelegate.Parameter(obj, "toggle");
        toggle.onChange.Add(tabChangeAction);

        //populate tab
        UIGrid grid = panelObject.GetComponentInChildren<UIGrid>();

        foreach (AvatarBuilderSkinTint tint in avatar.hairTints)
        {
            GameObject skinColourButton = Instantiate(skinColourButtonPrefab);
            skinColourButton.transform.parent = grid.transform;
            skinColourButton.transform.localScale = Vector3.one;
            UI2DSprite sprite = skinColourButton.GetComponentInChildren<UI2DSprite>();
            sprite.color = tint.skinColor;
            skinColourButton.GetComponent<SkinColourButton>().skinTint = tint;

            EventDelegate callback = new EventDelegate(this, "OnHairColourClick");
            callback.parameters[0] = new EventDelegate.Parameter(skinColourButton.GetComponent<SkinColourButton>(), "button");
            skinColourButton.GetComponent<UIButton>().onClick.Add(callback);
        }
    }


    /// <summary>
    /// Builds an item tab for a regular slot. The tab icon comes from the slot's second item, and
    /// each item gets a button named slot_item.
    /// </summary>
    private void FillStandardTab(string tabName)
    {
        GameObject panelObject = Instantiate(clothingPanelPrefab);
        panelObject.name = tabName;
        panelObject.transform.parent = clothingItemsPanelParent;
        panelObject.transform.localPosition = Vector3.zero;
        panelObject.transform.localScale = Vector3.one;

        GameObject tabButton = Instantiate(tabButtonPrefab);
        tabButton.name = tabName;
        tabButtonParent.AddChild(tabButton.transform, false);
        tabButton.transform.localPosition = Vector3.zero;
        tabButton.transform.localScale = Vector3.one;
        // The [1] index below requires the slot to list at least two items; a shorter list throws.
        List<string> itemNames = avatar.ItemsAvalableForSlot(tabName);
        UI2DSprite icon = tabButton.GetComponentInChildren<UI2DSprite>();
        icon.sprite2D = FindIcon(tabName + "_" + itemNames[1]);
        icon.MakePixelPerfect();

        //button setup
        UIToggle toggle = tabButton.AddComponent<UIToggle>();
        panelToggles.Add(toggle);
        toggle.group = 1;

        UIToggledObjects toggles = tabButton.AddComponent<UIToggledObjects>();
        toggles.activate.Add(panelObject);

        EventDelegate tabChangeAction = new EventDelegate(this, "OnTabChange");
        tabChangeAction.parameters[0] = new EventDelegate.Parameter(toggles, "toggle");
        toggle.onChange.Add(tabChangeAction);

        //populate tab
        UIGrid grid = panelObject.GetComponentInChildren<UIGrid>();

        foreach (string item in itemNames)
        {
            GameObject clothingItemButton = Instantiate(clothingItemButtonPrefab);
            clothingItemButton.name = tabName + "_" + item;
            clothingItemButton.transform.parent = grid.transform;
            clothingItemButton.transform.localScale = Vector3.one;
            UI2DSprite sprite = clothingItemButton.transform.FindChild("2D Sprite").gameObject.GetComponentInChildren<UI2DSprite>();
            sprite.sprite2D = FindIcon(tabName + "_" + item);
            // FindIcon returns null for unknown names, so a placeholder sprite is shown instead.
            if (sprite.sprite2D == null)
            {
                sprite.sprite2D = nothingSprite;
            }
            sprite.MakePixelPerfect();
            // The button keeps both names so the click handler can pass the slot and the item to
            // ChangeClothes.
            clothingItemButton.GetComponent<ClothingItembutton>().itemName = item;
            clothingItemButton.GetComponent<ClothingItembutton>().tabName = tabName;

            // Items whose names contain "new" stay locked, with their lock shown and no click
            // handler, until User.IAP1 is set. For example, "hat_new" is locked and "hat" is not.
            if (item.Contains("new") && !User.IAP1)
            {
                clothingItemButton.transform.FindChild("lock").gameObject.SetActive(true);
            }
            else {
                EventDelegate callback = new EventDelegate(this, "OnClothingItemClick");
                callback.parameters[0] = new EventDelegate.Parameter(clothingItemButton.GetComponent<ClothingItembutton>(), "button");
                clothingItemButton.GetComponent<UIButton>().onClick.Add(callback);
            }
        }
    }

    /// <summary>
    /// Runs when a toggle turns on and when it turns off. Only the newly active tab updates the
    /// title, using its panel name, which equals the slot name.
    /// </summary>
    private void OnTabChange(UIToggledObjects toggles)
    {
        if (toggles.GetComponent<UIToggle>().value)
        {
            tabTitle.text = avatar.GetSlotTitle(toggles.activate[0].name);
        }
    }

    /// <summary>
    /// Applies the chosen item to its slot, patches the skeleton's animation attachments for that
    /// slot, then plays the next select sound.
    /// </summary>
    private void OnClothingItemClick(ClothingItembutton button)
    {
        avatar.ChangeClothes(button.tabName, button.itemName, true);
        //this is to handel a weird bug in the hair replacement.
        avatar.skeletonAnimation.findAndReplaceAttachmentsInAnimation("00?_" + button.tabName, button.itemName);
        playSelectAudio();
    }

    private void OnHairColourClick(SkinColourButton button)
    {
        // Hair and skin swatches share SkinColourButton, and both handlers apply the tint's
        // skinColor rather than its buttonColor.
        avatar.SetHairTintColor(button.skinTint.skinColor);
        playSelectAudio();
    }

    private void OnSkinColourClick(SkinColourButton button)
    {
        avatar.SetSkinTintColor(button.skinTint.skinColor);
        playSelectAudio();
    }

    /// <summary>
    /// Inverts the scroll bar value: 0.25 sets XScalePercentage to 0.75, and 0 sets it to 1.
    /// </summary>
    public void OnHeightAdjust(float value)
    {
        avatar.XScalePercentage = 1f - value;
    }

    /// <summary>
    /// Linear search by exact name. It logs a warning and returns null when no sprite matches.
    /// </summary>
    Sprite FindIcon(string itemName)
    {
        Sprite found = iconSprites.Find(x => x.name == itemName);
        if (found == null)
        {
            Debug.LogWarning("~SPRITE NOT FOUND " + itemName);
        }
        return found;
    }

    /// <summary>
    /// Plays clips in array order, one per selection. A null entry is silent but still uses up its
    /// turn. With three clips, the third selection resets the counter to 0 and triggers the
    /// encouragement.
    /// </summary>
    void playSelectAudio()
    {
        if (audioClips[audioClipCounter] != null)
        {
            SoundManager.PlaySFX(audioClips[audioClipCounter]);
        }
        audioClipCounter++;
        if (audioClipCounter == audioClips.Length)
        {
            audioClipCounter = 0;
            // show tutorial
            TutorialEncorage.Instance.ShowEncoragement();
        }
    }

    /// <summary>
    /// Accepts a non-empty name not taken by another user folder: it hides the warning, stores the
    /// name on the avatar and, when checks are on, copies it to the top navigation label. Otherwise
    /// the warning states which case failed.
    /// </summary>
    public void NameTextChanged(string value)
    {
        if (!AlreadyExists(value) && value != string.Empty)
        {
            NGUITools.SetActive(nameTakeWarning.gameObject, false);
            avatar.avatarName = value;
            if (checkAgainstUserNames)
            {
                // The label is looked up by name on each accepted change.
                GameObject.Find("topnavusernamelabel").GetComponent<UILabel>().text = value;
            }
        }
        else
        {
            NGUITools.SetActive(nameTakeWarning.gameObject, true);
            if (value == string.Empty)
            {
                nameTakeWarning.text = "enter name";
            }
            else
            {
                nameTakeWarning.text = "username already\ntaken";
            }
        }
    }

    /// <summary>
    /// Treats each folder under persistentDataPath as a user name and compares case-insensitively,
    /// ignoring the current user's own folder and "default". For example, with folders "Alex" and
    /// "default" and user "sam", "alex" returns true and "Default" returns false. With checks off
    /// it returns false.
    /// </summary>
    private bool AlreadyExists(string userName)
    {
        bool value = false;
        if (checkAgainstUserNames)
        {
            var dirs = Directory.GetDirectories(Application.persistentDataPath);
            foreach (string dir in dirs)
            {
                DirectoryInfo f = new DirectoryInfo(dir);
                if(f.Name.ToLower() == userName.ToLower() && f.Name.ToLower() != User.UserId.ToLower() && f.Name.ToLower() != "default")
                {
                    value = true;
                    break;
                }
            }
        }
        else {
            value = false;
        }
        return value;
    }

    /// <summary>
    /// Replaces the avatar with a fresh prefab instance at the same local position, scale, parent
    /// and layer. The avatar field then points at the new instance, so later handlers act on it.
    /// </summary>
    public void LoadBaseAvatar()
    {
        // Placement is copied before Destroy so that the new instance can take it over.
        Vector3 previousPosition = new Vector3(avatar.transform.localPosition.x, avatar.transform.localPosition.y, avatar.transform.localPosition.z);
        Vector3 previousScale = new Vector3(avatar.transform.localScale.x, avatar.transform.localScale.y, avatar.transform.localScale.z);
        Transform parent = avatar.transform.parent;
        Destroy(avatar.gameObject);
        GameObject obj = Instantiate(avatarPrefab);
        avatar = obj.GetComponent<AvatarDresser>();
        avatar.init = false;
        avatar.transform.parent = parent;
        // Only the root object's layer is set; its children keep the layers from the prefab.
        avatar.gameObject.layer = avatar.transform.parent.gameObject.layer;
        avatar.transform.localPosition = previousPosition;
        avatar.transform.localScale = previousScale;
    }
}
