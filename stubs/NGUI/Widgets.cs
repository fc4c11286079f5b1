// Stand-in of the NGUI plug-in: widgets, labels, inputs, panels, grids, toggles, buttons, tweens and
// NGUITools. A small working replacement with only the members the game scripts call; nothing is
// drawn, and tweens jump to their end.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}

/// <summary>A method of a behaviour, called by name with its parameters' objects.</summary>
[Serializable]
public class EventDelegate
{
	[Serializable]
	public class Parameter
	{
		public UnityEngine.Object obj;
		public string field;
		Parameter() { }
		public Parameter(UnityEngine.Object obj, string field) { this.obj = obj; this.field = field; }
	}

	public MonoBehaviour target;
	public string methodName;
	public Parameter[] parameters = new Parameter[0];

	EventDelegate() { }

	/// <summary>Finds the method by name and sizes parameters to its parameter count.</summary>
	public EventDelegate(MonoBehaviour target, string methodName)
	{
		this.target = target;
		this.methodName = methodName;
		for (int count = 0; count < 3; count++)
			if (Host.FindMethod(target.GetType(), methodName, count) != null) { parameters = new Parameter[count]; return; }
	}

	public void Execute()
	{
		object[] args = new object[parameters.Length];
		for (int i = 0; i < args.Length; i++) args[i] = parameters[i] == null ? null : parameters[i].obj;
		if (target != null) Host.Call(target, methodName, args);
	}

	public static void Execute(List<EventDelegate> list)
	{
		foreach (EventDelegate d in list.ToArray()) if (d != null) d.Execute();
	}
}

public class UIWidget : MonoBehaviour
{
	public enum AspectRatioSource { Free, BasedOnWidth, BasedOnHeight }

	public AspectRatioSource keepAspectRatio;
	public int depth;
	[SerializeField] int widthValue = 100;
	[SerializeField] int heightValue = 100;
	[SerializeField] Color colorValue = Color.white;

	public int width { get { return widthValue; } set { widthValue = value; } }
	public int height { get { return heightValue; } set { heightValue = value; } }
	public Color color { get { return colorValue; } set { colorValue = value; } }
	public bool isVisible { get { return enabled && gameObject.activeInHierarchy && colorValue.a > 0.001f; } }

	public virtual void MakePixelPerfect() { }
	public void ParentHasChanged() { }
}

public class UI2DSprite : UIWidget
{
	[SerializeField] Sprite sprite;
	public Sprite sprite2D { get { return sprite; } set { sprite = value; } }

	/// <summary>Takes the size of the sprite's rect.</summary>
	public override void MakePixelPerfect()
	{
		if (sprite == null) return;
		width = (int)Math.Round(sprite.rect.width);
		height = (int)Math.Round(sprite.rect.height);
	}
}

public class UILabel : UIWidget
{
	public string text = string.Empty;
	public string processedText { get { return text; } }
}

public class UIInput : MonoBehaviour
{
	public UILabel label;
	public string defaultText = string.Empty;
	[SerializeField] string textValue = string.Empty;
	public string value { get { return textValue; } set { textValue = value; if (label != null) label.text = value; } }
}

public class UIPanel : MonoBehaviour
{
	public float alpha = 1;
	public Vector2 clipOffset;
	public Rect clipRegion;
	public void SetRect(float x, float y, float width, float height) { clipRegion = new Rect(x, y, width, height); }
	public void ParentHasChanged() { }
}

/// <summary>Lays its active children out in one row, cellWidth apart.</summary>
public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200;
	public float cellHeight = 200;
	public bool repositionNow;

	public void AddChild(Transform t) { AddChild(t, true); }
	public void AddChild(Transform t, bool sort)
	{
		t.parent = transform;
		Reposition();
	}

	/// <summary>Takes the child out of the grid.</summary>
	public bool RemoveChild(Transform t)
	{
		if (t.parent != transform) return false;
		t.parent = null;
		Reposition();
		return true;
	}

	public void Reposition()
	{
		repositionNow = false;
		int i = 0;
		for (int c = 0; c < transform.childCount; c++)
		{
			Transform child = transform.GetChild(c);
			if (child.gameObject.activeSelf) child.localPosition = new Vector3(cellWidth * i++, 0, child.localPosition.z);
		}
	}

	void Update() { if (repositionNow) Reposition(); }
}

/// <summary>Setting value fires onChange and switches off the others of its non-zero group.</summary>
public class UIToggle : MonoBehaviour
{
	public int group;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] bool state;

	public bool value
	{
		get { return state; }
		set
		{
			if (state == value) return;
			if (value && group != 0)
				foreach (UIToggle other in FindObjectsOfType<UIToggle>())
					if (other != this && other.group == group) other.value = false;
			state = value;
			EventDelegate.Execute(onChange);
		}
	}

	/// <summary>Shows the starting state to the listeners.</summary>
	void Start() { EventDelegate.Execute(onChange); }
}

/// <summary>Shows its activate list while the toggle on its object is on.</summary>
public class UIToggledObjects : MonoBehaviour
{
	public List<GameObject> activate = new List<GameObject>();

	void Awake()
	{
		UIToggle toggle = GetComponent<UIToggle>();
		if (toggle != null) toggle.onChange.Add(new EventDelegate(this, "Toggle"));
	}

	void Toggle()
	{
		bool on = GetComponent<UIToggle>().value;
		foreach (GameObject go in activate) NGUITools.SetActive(go, on);
	}
}

public class UIButton : MonoBehaviour
{
	public List<EventDelegate> onClick = new List<EventDelegate>();
	void OnClick() { if (enabled) EventDelegate.Execute(onClick); }
}

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();
	public OnDragNotification onDragStarted;
	public void Drag() { if (onDragStarted != null) onDragStarted(); }
}

public class UIScrollBar : MonoBehaviour
{
	public float value;
}

public class UIDragScrollView : MonoBehaviour { }

/// <summary>Base of the tweens: playing one sets its end value at once.</summary>
public abstract class UITweener : MonoBehaviour
{
	public void Play(bool forward) { Sample(forward ? 1 : 0); }
	protected abstract void Sample(float factor);
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one, to = Vector3.one;
	protected override void Sample(float f) { transform.localScale = f > 0 ? to : from; }
}

public class TweenColor : UITweener
{
	public Color from = Color.white, to = Color.white;
	protected override void Sample(float f) { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.color = f > 0 ? to : from; }
}

/// <summary>Plays the tweens of its target (its own object by default) and of the target's children.</summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public bool resetOnPlay;
	public AnimationOrTween.Direction playDirection = AnimationOrTween.Direction.Forward;

	public void Play(bool forward)
	{
		if (playDirection == AnimationOrTween.Direction.Reverse) forward = !forward;
		foreach (UITweener t in (tweenTarget != null ? tweenTarget : gameObject).GetComponentsInChildren<UITweener>()) t.Play(forward);
	}
}

public static class NGUITools
{
	public static void SetActive(GameObject go, bool state) { if (go != null) go.SetActive(state); }

	/// <summary>An instance of prefab under parent, at its origin, scale one, on the parent's layer.</summary>
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(prefab);
		go.transform.parent = parent.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localScale = Vector3.one;
		go.layer = parent.layer;
		return go;
	}

	public static void MarkParentAsChanged(GameObject go) { }
}

/// <summary>Text measure: lines break at new lines and where they pass rectWidth, a glyph being half of finalSize wide.</summary>
public static class NGUIText
{
	public static float fontScale = 1;
	public static int finalSize = 64;
	public static float finalLineHeight = 72;
	public static int rectWidth = 1000000;

	public static Vector2 CalculatePrintedSize(string text)
	{
		int lines = 0;
		float widest = 0, glyph = finalSize / 2f;
		foreach (string line in (text ?? string.Empty).Split('\n'))
		{
			float w = line.Length * glyph;
			lines += Math.Max(1, (int)Math.Ceiling(w / rectWidth));
			widest = Math.Max(widest, Math.Min(w, rectWidth));
		}
		return new Vector2(widest, lines * finalLineHeight);
	}
}
