/*
 * A pet that can be dragged from the pets panel. Once dropped, it is moved under "PetsContainer",
 * given a highlight, registered with the scene manager and saved. The first placement switches it
 * into a freely movable item. A press selects it, which notifies the manager once. Each physics
 * step then sets the highlight and tint from the selection state.
 */
using UnityEngine;

public class PetDragAndDropItem : UIDragDropItem {
	public delegate void Selected(PetDragAndDropItem pet);
	public event Selected OnSelected;

	public UI2DSprite spr;
	public FamilyCircleManager sceneManager;

	public Color selectedCol;
	private bool inScene = false;
	private bool selected = false;

	private HighlightableObject hl;

	public void InitNew () {
		GameObject go = GameObject.Find("PetsContainer");
		if (go != null)
			transform.parent = go.transform;
		spr.depth = 0;
		SetUpHighlight();
		SetInScene();
	}

	/// <summary>
	/// On drop, the pet joins the container, its collider is enabled and all pets are saved.
	/// </summary>
	protected override void OnDragDropRelease(GameObject go){
		GameObject container = GameObject.Find("PetsContainer");
		if (container != null)
			transform.parent = container.transform;
		spr.depth = 0;
		SetUpHighlight();
		SetInScene();

		GetComponent<Collider2D>().enabled = true;

		sceneManager.SavePets();
	}

	/// <summary>
	/// This runs only on first placement, so AddPet registers each pet only once.
	/// </summary>
	void SetInScene () {
		if (!inScene) {
			inScene = true;
			transform.localScale = Vector3.one;
			sceneManager.AddPet(this);
			cloneOnDrag = false;
			restriction = Restriction.None;
		}
	}

	/// <summary>
	/// The highlight is built once. It is a child sprite copying the pet's image, scaled by 100 and
	/// placed on the pet's layer.
	/// </summary>
	void SetUpHighlight() {
		if (hl == null) {
			hl = gameObject.AddComponent<HighlightableObject>();
			GameObject hlquadObj = new GameObject();
			hlquadObj.transform.parent = transform;
			hlquadObj.transform.localPosition = new Vector3(0,0,0);
			SpriteRenderer spr = hlquadObj.AddComponent<SpriteRenderer>();
			spr.sprite = this.spr.sprite2D;
			hlquadObj.transform.localScale = new Vector3(100, 100, 1);
			hlquadObj.layer = gameObject.layer;
		}
	}

	public void OnPress(bool isPressed) {
		base.OnPress(isPressed);
		Select();
	}

	/// <summary>
	/// Selection needs the pet to be placed and a subscriber to be attached. Pressing a pet that is
	/// already selected raises nothing.
	/// </summary>
	public void Select () {
		if (inScene && OnSelected != null && !selected) {
			OnSelected(this);
			selected = true;
			//HACK because doesnt seem to register the alpha of spr after set on click in select mode
			spr.enabled = false;
			spr.enabled = true;
		}
	}
	public void Deselect () {
		selected=false;
	}

	void FixedUpdate(){
		if (selected && inScene){
			hl.ConstantOn(selectedCol);
			spr.color = selectedCol;
		}
		else if (hl != null) {
			hl.ConstantOff();
			spr.color = Color.white;
		}
	}
}
