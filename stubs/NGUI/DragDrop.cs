// Stand-in of the NGUI plug-in: the camera's touch events and drag and drop. The host presses,
// clicks, drags and drops; what is under the touch is UICamera.hoveredObject, which the host sets.
using System.Collections.Generic;
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public static GameObject hoveredObject;

	/// <summary>The host presses or lets go of an object: it gets OnPress.</summary>
	public static void Press(GameObject go, bool pressed) { go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver); }

	/// <summary>The host taps an object: it gets OnClick.</summary>
	public static void Click(GameObject go) { go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver); }
}

/// <summary>Dragged items are lifted under this object's transform.</summary>
public class UIDragDropRoot : MonoBehaviour
{
	public static Transform root;
	void OnEnable() { root = transform; }
	void OnDisable() { if (root == transform) root = null; }
}

/// <summary>
/// An item the host drags: StartDrag lifts it (a clone of it when cloneOnDrag, the original staying
/// where it is) and calls OnDragDropEnd; DragTo moves it; Drop calls OnDragDropRelease with the
/// object under the touch. A disabled item does not drag.
/// </summary>
public class UIDragDropItem : MonoBehaviour
{
	public enum Restriction { None, Horizontal, Vertical, PressAndHold }

	public static List<UIDragDropItem> draggedItems = new List<UIDragDropItem>();

	public Restriction restriction = Restriction.None;
	public bool cloneOnDrag;
	protected Transform mTrans;
	Transform homeParent;

	protected virtual void Awake() { mTrans = transform; }
	protected virtual void Start() { }
	protected virtual void OnPress(bool isPressed) { }

	/// <summary>The drag lifts the item onto the drag root.</summary>
	protected virtual void OnDragDropEnd()
	{
		draggedItems.Remove(this);
		if (UIDragDropRoot.root != null) mTrans.parent = UIDragDropRoot.root;
	}

	/// <summary>Dropped: a clone is removed, an original goes back where it came from.</summary>
	protected virtual void OnDragDropRelease(GameObject surface)
	{
		if (cloneOnDrag) Destroy(gameObject);
		else mTrans.parent = homeParent;
	}

	public UIDragDropItem StartDrag()
	{
		if (!enabled) return null;
		UIDragDropItem item = this;
		if (cloneOnDrag)
		{
			GameObject clone = NGUITools.AddChild(transform.parent.gameObject, gameObject);
			clone.transform.localPosition = transform.localPosition;
			item = clone.GetComponent<UIDragDropItem>();
			Host.StartNow(item);
		}
		item.homeParent = item.transform.parent;
		draggedItems.Add(item);
		item.OnDragDropEnd();
		return item;
	}

	public void DragTo(Vector3 worldPosition) { mTrans.position = worldPosition; }

	public void Drop() { OnDragDropRelease(UICamera.hoveredObject); }
}
