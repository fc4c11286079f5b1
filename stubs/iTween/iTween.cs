// Stand-in of the iTween plug-in. A small working replacement with only the members the game scripts
// call: a tween is a component on the tweened object that runs on the host's frames and calls its
// callbacks by name, with their params (on the tweened object unless a target is given). Keys are
// matched without case; unknown keys are ignored. Every ease type moves linearly here.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear, easeInSine, easeOutSine, easeOutExpo, easeInOutExpo, easeOutBounce, easeOutElastic, spring }

	enum Kind { Move, Scale, Value }

	Kind kind;
	Hashtable args;
	float delay, duration = 1, elapsed;
	bool begun, stopped, local;
	Vector3 from, to;
	double fromValue, toValue;
	bool intValues;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(StringComparer.OrdinalIgnoreCase);
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, Kind.Move, args); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, Kind.Scale, args); }
	public static void ScaleTo(GameObject target, Vector3 scale, float time) { ScaleTo(target, Hash("scale", scale, "time", time)); }
	public static void ValueTo(GameObject target, Hashtable args) { Launch(target, Kind.Value, args); }

	/// <summary>Sets the scale given at once and tweens back to the scale the object had.</summary>
	public static void ScaleFrom(GameObject target, Hashtable args)
	{
		Hashtable copy = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		Vector3 original = target.transform.localScale;
		target.transform.localScale = Vector(args, "scale", original);
		copy["scale"] = original;
		copy.Remove("x"); copy.Remove("y"); copy.Remove("z");
		Launch(target, Kind.Scale, copy);
	}

	public static void Stop(GameObject target)
	{
		foreach (Component c in target.components.ToArray())
			if (c is iTween) ((iTween)c).Finish();
	}

	static void Launch(GameObject target, Kind kind, Hashtable args)
	{
		iTween t = target.AddComponent<iTween>();
		t.kind = kind;
		t.args = new Hashtable(args, StringComparer.OrdinalIgnoreCase);
		t.delay = Number(args, "delay", 0);
		t.local = args["islocal"] is bool && (bool)args["islocal"];
	}

	static float Number(Hashtable args, string key, float otherwise) { return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : otherwise; }

	static Vector3 Vector(Hashtable args, string key, Vector3 start)
	{
		Vector3 v = args[key] is Vector3 ? (Vector3)args[key] : start;
		return new Vector3(Number(args, "x", v.x), Number(args, "y", v.y), Number(args, "z", v.z));
	}

	void Finish()
	{
		stopped = true;
		Destroy(this);
	}

	void Update()
	{
		if (stopped) return;
		if (!begun)
		{
			delay -= Time.deltaTime;
			if (delay > 1e-4f) return;
			Begin();
		}
		elapsed += Time.deltaTime;
		float f = duration <= 0 ? 1 : Math.Min(1, elapsed / duration);
		if (kind == Kind.Value)
		{
			double v = fromValue + (toValue - fromValue) * f;
			Callback("onupdate", intValues ? (object)(int)Math.Round(v) : (float)v);
		}
		else
		{
			Vector3 v = from + (to - from) * f;
			if (kind == Kind.Scale) transform.localScale = v;
			else if (local) transform.localPosition = v;
			else transform.position = v;
		}
		if (f < 1) return;
		Finish();
		Callback("oncomplete", args["oncompleteparams"]);
	}

	/// <summary>A newer tween of the same kind on the object replaces a running one.</summary>
	void Begin()
	{
		begun = true;
		foreach (Component c in gameObject.components.ToArray())
		{
			iTween other = c as iTween;
			if (other != null && other != this && other.kind == kind && other.begun && !other.stopped) other.Finish();
		}
		Callback("onstart", null);
		if (kind == Kind.Value)
		{
			intValues = args["from"] is int;
			fromValue = Convert.ToDouble(args["from"]);
			toValue = Convert.ToDouble(args["to"]);
		}
		else
		{
			from = kind == Kind.Scale ? transform.localScale : local ? transform.localPosition : transform.position;
			to = Vector(args, kind == Kind.Scale ? "scale" : "position", from);
		}
		duration = args.ContainsKey("speed") && kind != Kind.Value ? (to - from).magnitude / Number(args, "speed", 1) : Number(args, "time", 1);
	}

	void Callback(string key, object value)
	{
		string method = args[key] as string;
		if (method == null) return;
		GameObject target = args[key + "target"] as GameObject;
		if (target == null) target = gameObject;
		if (value == null) target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
		else target.SendMessage(method, value, SendMessageOptions.DontRequireReceiver);
	}
}
