/*
 * Builds an NGUI dressing screen for the avatar. Each clothing slot gets a tab, a toggle button in
 * a shared group that activates that slot's panel of item buttons. Clicking an item changes the
 * avatar's clothes, swaps matching attachments in its animation and plays a random select sound,
 * and every tenth click shows an encouragement. Switching tabs sets the title label to the slot
 * title. Start builds everything first, then repositions the tab grid and turns on the first tab.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MrCalmAvatarBuilderUI : MonoBehaviour {
	public List<Sprite> iconSprites;
	public EldeRex.Avatar.MrCalmDresser avatar;
	public GameObject tabButtonPrefab;
	public GameObject panelPrefab;
	public GameObject bodyItemButtonPrefab;
	public Transform clothingItemsPanelParent;
	public UIGrid tabButtonParent;
	public UILabel tabTitle;
	public AudioClip[] audioClips;
	private int audioClipCounter = 0;
	private int counter;

	private List<UIToggle> panelToggles = new List<UIToggle>() ;

	public void LoadBaseAvatar() {
	}
	
	void Start () {
		PopulateTabs ();

		tabButtonParent.Reposition ();
		tabTitle.text = string.Empty;
		// Needs at least one clothing slot; with none, panelToggles is empty and this index
		// throws.
		panelToggles [0].value = true;
	}
	
	private void PopulateTabs() {
		foreach (EldeRex.Avatar.AvatarClothingSlot slot in avatar.clothingSlots) {
			FillStandardTab (slot.slotName);
		}
	}

	/// <summary>
	/// The tab's panel and its button both take the slot name, which OnTabChange later uses to look
	/// up the title.
	/// </summary>
	private void FillStandardTab(string tabName) {
		GameObject panel = Instantiate(panelPrefab) as GameObject;
		panel.name = tabName;
		panel.transform.parent = clothingItemsPanelParent;
		panel.transform.localPosition = Vector3.zero;
		panel.transform.localScale = Vector3.one;
		
		GameObject button = Instantiate (tabButtonPrefab) as GameObject;
		button.name = tabName;
		tabButtonParent.AddChild (button.transform, false);
		
		button.transform.localPosition = Vector3.zero;
		button.transform.localScale = Vector3.one;
		
		List<string> items = avatar.ItemsAvalableForSlot(tabName);
		UI2DSprite icon = button.GetComponentInChildren<UI2DSprite>();
		// The tab icon is the slot's second item, so each slot needs at least two items.
		icon.sprite2D = FindIcon(items[1]);
		icon.MakePixelPerfect ();
		
		UIToggle toggle = button.AddComponent<UIToggle>();
		panelToggles.Add (toggle);
		// With every tab toggle in group 1, NGUI turns the others off when one is turned on, so
		// only one panel is active.
		toggle.group = 1;
		
		UIToggledObjects tog = button.AddComponent<UIToggledObjects>();
		tog.activate.Add (panel);
		
		EventDelegate change = new EventDelegate(this, "OnTabChange");		
		// Binding this button's UIToggledObjects as the parameter tells OnTabChange which tab
		// changed.
		change.parameters[0] = new EventDelegate.Parameter((UnityEngine.Object)tog, "toggle");
		toggle.onChange.Add (change);

		UIGrid grid = panel.GetComponentInChildren<UIGrid>();
		foreach(string item in items) {
			GameObject itemButton = Instantiate (bodyItemButtonPrefab) as GameObject;
			itemButton.name = tabName + "_" + item;
			itemButton.transform.parent = grid.transform;
			itemButton.transform.localScale = Vector3.one;
			UI2DSprite itemIcon = itemButton.GetComponentInChildren<UI2DSprite>();
			itemIcon.sprite2D = FindIcon(item);
			itemIcon.MakePixelPerfect();
			itemButton.GetComponent<ClothingItembutton>().itemName = item;
			itemButton.GetComponent<ClothingItembutton>().tabName = tabName;
			EventDelegate buttonClick =  new EventDelegate(this, "OnClothingItemClick");
			buttonClick.parameters[0] = new EventDelegate.Parameter((UnityEngine.Object)itemButton.GetComponent<ClothingItembutton>(), "button");
			itemButton.GetComponent<UIButton>().onClick.Add(buttonClick);
		}
	}

	private void OnTabChange(UIToggledObjects toggles) {
		// The change callback also runs for the toggle going off; only the toggle now on sets the
		// title.
		if (toggles.GetComponent<UIToggle>().value) {
			tabTitle.text = avatar.GetSlotTitle(toggles.activate[0].name);
		} 
	}
	
	private void OnClothingItemClick(ClothingItembutton button) {
		avatar.ChangeClothes (button.tabName, button.itemName, true);
		ExtentionMethods.findAndReplaceAttachmentsInAnimation(avatar.skeletonAnimation, "00?_" + button.tabName, button.itemName);
		playSelectAudio ();
	}
	
	private Sprite FindIcon(string itemName) {
		// Icons are matched by exact sprite name. A missing icon logs a warning and returns null,
		// leaving the icon unset.
		Sprite sprite = iconSprites.Find (x => x.name == itemName);
		if (sprite == null) {
			Debug.LogWarning("~SPRITE NOT FOUND " + itemName);
		}
		return sprite;
	}

	private void playSelectAudio() {
		int clipIndex = UnityEngine.Random.Range(0, audioClips.Length);
					
		SoundManager.PlaySFX(audioClips[clipIndex]);

		// counter counts item clicks and resets after each tenth.
		counter++;
		if (counter == 10) {
			TutorialEncorage.Instance.ShowEncoragement();
			counter = 0;
		}
	}
}
