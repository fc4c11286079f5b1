// Stand-in of the Unity engine (UnityEngine): objects, game objects, components and transforms.
// Unity is not on this machine; this plain replacement lets the game scripts run on the host in
// Host.cs. Only the members the scripts call are here.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type[] types;
		public RequireComponent(Type a) { types = new[] { a }; }
		public RequireComponent(Type a, Type b) { types = new[] { a, b }; }
	}

	/// <summary>A destroyed object compares equal to null and is false as a bool, as in Unity.</summary>
	public class Object
	{
		[SerializeField] string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object other ? this == other : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		/// <summary>
		/// Gives the name alone; Unity's ToString adds the object's type in brackets after the
		/// name.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object o) { Host.Destroy(o); }
		public static void DestroyObject(Object o) { Host.Destroy(o); }
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Host.Instantiate(original); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Host.Instantiate(original); }

		public static Object FindObjectOfType(Type t) { Object[] all = FindObjectsOfType(t); return all.Length > 0 ? all[0] : null; }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		/// <summary>The array's element type is the asked type, so callers may cast it.</summary>
		public static Object[] FindObjectsOfType(Type t) { return Host.FindAll(t, false); }
		public static T[] FindObjectsOfType<T>() where T : Object { return (T[])FindObjectsOfType(typeof(T)); }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true;
		internal bool assetFlag;
		internal bool keepOnLoad;
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			this.components.Add(new Transform { gameObject = this });
			Host.objects.Add(this);
			foreach (Type t in components) AddComponent(t);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return activeSelfFlag && !destroyed && (transform.parent == null ? !assetFlag : transform.parent.gameObject.activeInHierarchy); } }
		internal bool isAsset { get { return transform.root.gameObject.assetFlag; } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			List<Behaviour> wereActive = Host.ActiveBehaviours(this);
			activeSelfFlag = value;
			Host.ActivationChanged(this, wereActive);
		}

		public Component AddComponent(Type t)
		{
			foreach (RequireComponent rc in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type r in rc.types)
					if (GetComponent(r) == null) AddComponent(r);
			Component c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Host.Wake(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component GetComponent(Type t)
		{
			foreach (Component c in components) if (t.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T GetComponentInChildren<T>() { return transform.GetComponentInChildren<T>(); }
		public Component GetComponentInChildren(Type t) { return transform.GetComponentInChildren(t); }
		public T[] GetComponentsInChildren<T>() { return transform.GetComponentsInChildren<T>(); }

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Host.SendMessage(this, method, value, value != null, options);
		}
		public void SendMessage(string method, SendMessageOptions options) { Host.SendMessage(this, method, null, false, options); }

		/// <summary>Finds an active object in the scene by name.</summary>
		public static GameObject Find(string name)
		{
			// Compares whole names only; Unity's Find also takes a path with '/' and walks the
			// hierarchy along it, which this stub does not do.
			foreach (GameObject go in Host.objects)
				if (go.name == name && go.activeInHierarchy) return go;
			return null;
		}
	}

	public class Component : Object
	{
		GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform { get { return owner == null ? null : owner.transform; } }
		public override string name { get { return owner == null ? base.name : owner.name; } set { if (owner == null) base.name = value; else owner.name = value; } }

		public Component GetComponent(Type t) { return owner.GetComponent(t); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return (T)(object)GetComponentInChildren(typeof(T)); }
		public Component GetComponentInChildren(Type t)
		{
			foreach (Component c in Host.InChildren(transform, t, false)) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return Host.InChildren(transform, typeof(T), false).ConvertAll(c => (T)(object)c).ToArray(); }

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Host.SendMessage(owner, method, value, value != null, options);
		}
		public void SendMessage(string method, SendMessageOptions options) { Host.SendMessage(owner, method, null, false, options); }
		public void SendMessageUpwards(string method, object value, SendMessageOptions options)
		{
			// The options argument is ignored: every object up the chain is sent
			// DontRequireReceiver, where Unity reports an error under RequireReceiver when nothing
			// receives the message.
			for (Transform t = transform; t != null; t = t.parent)
				Host.SendMessage(t.gameObject, method, value, true, SendMessageOptions.DontRequireReceiver);
		}
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledFlag = true;
		internal bool awoken, started;

		public bool enabled
		{
			get { return enabledFlag; }
			set
			{
				if (enabledFlag == value) return;
				bool wasOn = isActiveAndEnabled;
				enabledFlag = value;
				if (gameObject != null && gameObject.activeInHierarchy && awoken && wasOn != isActiveAndEnabled)
					Host.Call(this, value ? "OnEnable" : "OnDisable");
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObject != null && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }
		public void Invoke(string method, float time) { Host.invokes.Add(new Host.TimedCall { owner = this, method = method, due = Time.time + time }); }
		public void CancelInvoke(string method) { Host.invokes.RemoveAll(i => i.owner == this && i.method == method); }
		public void CancelInvoke() { Host.invokes.RemoveAll(i => i.owner == this); }
	}

	public class Transform : Component
	{
		[SerializeField] Vector3 localPositionValue;
		[SerializeField] Vector3 localScaleValue = Vector3.one;
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return localPositionValue; } set { localPositionValue = value; } }
		public Vector3 localScale { get { return localScaleValue; } set { localScaleValue = value; } }
		public Vector3 lossyScale { get { return parentTransform == null ? localScaleValue : Vector3.Scale(parentTransform.lossyScale, localScaleValue); } }

		/// <summary>World position from the parent chain's positions and scales (rotation is not kept).</summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPositionValue : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPositionValue); }
			set { localPositionValue = parentTransform == null ? value : Divide(value - parentTransform.position, parentTransform.lossyScale); }
		}

		/// <summary>Setting the parent keeps the world position and scale, as in Unity.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (parentTransform == value) return;
				Vector3 world = position, scale = lossyScale;
				List<Behaviour> wereActive = Host.ActiveBehaviours(gameObject);
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = world;
				localScale = value == null ? scale : Divide(scale, value.lossyScale);
				Host.ActivationChanged(gameObject, wereActive);
			}
		}

		static Vector3 Divide(Vector3 a, Vector3 b)
		{
			return new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);
		}

		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }
		public Transform FindChild(string childName)
		{
			// Only direct children whose whole name matches are checked; Unity's child lookup also
			// accepts a '/' path down several levels.
			foreach (Transform c in children) if (c.name == childName) return c;
			return null;
		}
		public void Translate(Vector3 by) { position = position + by; }
	}
}
