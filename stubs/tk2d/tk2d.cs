// Stand-in of the 2D Toolkit (tk2d) plug-in: UI items with their touch, the UI manager, sprites and
// the camera. A small working replacement with only the members the game scripts call. The host
// presses, moves and releases a touch on an item.
using System;
using UnityEngine;

public struct tk2dUITouch
{
	public Vector2 position;
}

public class tk2dUIItem : MonoBehaviour
{
	public event Action OnDown;
	public event Action OnRelease;
	public tk2dUITouch Touch;

	/// <summary>The host puts a touch down on the item at a screen position.</summary>
	public void Press(Vector2 screenPosition)
	{
		Touch.position = screenPosition;
		tk2dUIManager.Instance.pressedItem = this;
		if (OnDown != null) OnDown();
	}

	public void MoveTouch(Vector2 screenPosition) { Touch.position = screenPosition; }

	public void Release()
	{
		if (tk2dUIManager.Instance.pressedItem == this) tk2dUIManager.Instance.pressedItem = null;
		if (OnRelease != null) OnRelease();
	}
}

/// <summary>Raises OnInputUpdate each frame while a touch is down.</summary>
public class tk2dUIManager : MonoBehaviour
{
	static tk2dUIManager instance;
	public Camera uiCamera;
	internal tk2dUIItem pressedItem;
	public event Action OnInputUpdate;

	public static tk2dUIManager Instance
	{
		get
		{
			if (instance == null) instance = FindObjectOfType<tk2dUIManager>() ?? new GameObject("tk2dUIManager").AddComponent<tk2dUIManager>();
			return instance;
		}
	}

	public Camera GetUICameraForControl(GameObject control) { return uiCamera != null ? uiCamera : FindObjectOfType<Camera>(); }

	void Update() { if (pressedItem != null && OnInputUpdate != null) OnInputUpdate(); }
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
}
public class tk2dSprite : tk2dBaseSprite { }
public class tk2dSlicedSprite : tk2dBaseSprite { }
public class tk2dCamera : MonoBehaviour { }
