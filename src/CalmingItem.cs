/*
 * Makes an item draggable with a tk2d UI touch. On press it records its position and the touch's
 * world point, then moves by the touch's x and y offset on each input update. While it is dragged,
 * Update probes a sphere of radius 0.2 and sends CalmingItemHoverIn and CalmingItemHoverOut as
 * objects enter and leave it. On release it sends HitByCalmingItem to everything in that sphere
 * and snaps back to its start. EnableAll, called by CalmableItem and MrCalm, blocks or allows new
 * drags on every instance.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(tk2dUIItem), typeof(BoxCollider))]

public class CalmingItem : MonoBehaviour {

	public enum CalmingObjectType {
		Dummy,
		Tweezers,
		Cheese,
		Key,
		Ice,
		Cream
	}

	public CalmingObjectType objectType;

	private Vector3 returnPosition;
	private Vector3 trackStartPosition;
	private tk2dUIItem uiItem;
	private bool active;
	private List<GameObject> overObjects;
	private bool isEnabled = true;

	/// <summary>
	/// FindObjectsOfType returns only active objects, so inactive items keep their own flag.
	/// </summary>
	public static void EnableAll(bool enable) {
		foreach (CalmingItem item in (CalmingItem[])FindObjectsOfType(typeof(CalmingItem))) {
			item.SetEnabled(enable);
		}
	}

	public void SetEnabled(bool enable) {
		isEnabled = enable;	
	}

	private void ClearOverObjects() {
		if (overObjects != null) {
			foreach (GameObject overObject in overObjects) {
				overObject.SendMessage("CalmingItemHoverOut", gameObject, SendMessageOptions.DontRequireReceiver);
			}
			overObjects.Clear();
		}
	}

	private void Update() {
		if (active) {
			CheckForHoverOver();
		}
	}

	private void CheckForHoverOver() {
		if (overObjects == null) {
			overObjects = new List<GameObject>();
		}
		// Starts as a copy of the current hover set; anything still in it after the overlap pass
		// was not touched this frame and gets a hover-out.
		List<GameObject> untouches = new List<GameObject>();

		foreach (var overObject in overObjects) {
			untouches.Add (overObject);
		}

		foreach (Collider hit in Physics.OverlapSphere (transform.position, .2f)) {
			if (!overObjects.Contains (hit.gameObject)) {
				overObjects.Add(hit.gameObject);
				// DontRequireReceiver lets colliders without a hover handler be passed over
				// without an error.
				hit.gameObject.SendMessage("CalmingItemHoverIn", gameObject, SendMessageOptions.DontRequireReceiver);
			} else {
				untouches.Remove (hit.gameObject);
			}
		}

		foreach (var untouch in untouches) {
			overObjects.Remove(untouch);
			untouch.SendMessage("CalmingItemHoverOut", gameObject, SendMessageOptions.DontRequireReceiver);
		}
		untouches.Clear (); 
	}

	private void OnEnable () {
		uiItem = (tk2dUIItem)GetComponent(typeof(tk2dUIItem));
		uiItem.OnDown += HandleOnDown;
		uiItem.OnRelease += HandleOnUp;
	}


	private void OnDisable() {
		uiItem = (tk2dUIItem)GetComponent(typeof(tk2dUIItem));
		uiItem.OnDown -= HandleOnDown;
		uiItem.OnRelease -= HandleOnUp;
		// Also drops the drag subscription, so an item disabled mid-drag stops following input.
		tk2dUIManager.Instance.OnInputUpdate -= TouchActiveUpdate;
	}

	Vector3 CalculateClickWorldPos(tk2dUIItem btn) {
		Vector2 hitPos = btn.Touch.position;
		Camera cam = tk2dUIManager.Instance.GetUICameraForControl(this.gameObject);
		// The depth is the distance along z from the camera to the item, which puts the touch
		// point on the item's plane; z is then set exactly to the item's z.
		Vector3 worldPos = cam.ScreenToWorldPoint(new Vector3(hitPos.x, hitPos.y, btn.transform.position.z - cam.transform.position.z));
		worldPos.z = btn.transform.position.z;		
		return worldPos;
	}

	private void TouchActiveUpdate() {
		Vector3 wp = CalculateClickWorldPos (uiItem);
		Vector3 diff = wp - trackStartPosition;
		// Example: the item starts at (5,5), is pressed at world point (1,1) and is dragged to
		// (3,0), so it moves to (7,4) and keeps its z.
		transform.position = returnPosition + new Vector3 (diff.x, diff.y, 0f);
	}

	private void HandleOnDown () {
		if (isEnabled) {
			active = true;
			returnPosition = transform.position;
			// Saving both points lets TouchActiveUpdate move the item by the drag offset instead
			// of snapping its centre to the finger.
			trackStartPosition = CalculateClickWorldPos(uiItem);
			tk2dUIManager.Instance.OnInputUpdate += TouchActiveUpdate;
		}
	}


	private void ScanPosition() {
		foreach (Collider hit in Physics.OverlapSphere (transform.position, .2f)) {
			hit.gameObject.SendMessage("HitByCalmingItem", gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}

	
	private void HandleOnUp () {
		if (isEnabled) {
			active = false;

			ClearOverObjects();
			tk2dUIManager.Instance.OnInputUpdate -= TouchActiveUpdate;
			
			// Scanning before the position is restored checks targets at the drop point, not the
			// start point.
			ScanPosition();
			
			transform.position = returnPosition;
		}
	}
}
