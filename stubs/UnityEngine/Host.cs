// Stand-in of the Unity engine (UnityEngine): the host, a small loop that plays the Unity player's
// part. Tests and the example drive it: they build scenes in code, mark prefabs as assets, register
// resources and run frames. It is not Unity and renders nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
	/// <summary>
	/// Drives the game's objects without the Unity player. Step advances the clock, then runs these
	/// in order: Start, FixedUpdate, Update, due Invoke calls and coroutines, LateUpdate,
	/// end-of-frame coroutines, queued destroys and a requested level load. Lifecycle messages and
	/// SendMessage reach scripts through Call, which finds a method by name and parameter count
	/// through a cache, and starts a coroutine when that method returns an enumerator. The object
	/// list, timed calls, routines, destroy queue, resources, layers and settings are static and
	/// shared, and Reset clears them between runs. Instantiate deep-copies a hierarchy's serialized
	/// fields and points references inside the clone at the cloned objects.
	/// </summary>
	public static class Host
	{
		internal class TimedCall { public MonoBehaviour owner; public string method; public float due; }

		internal class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator routine;
			public object wait;
			public float until;
			public int frame;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<TimedCall> invokes = new List<TimedCall>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly List<Object> pendingDestroy = new List<Object>();
		static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>();
		internal static readonly Dictionary<string, int> layers = new Dictionary<string, int>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methodCache = new Dictionary<(Type, string, int), MethodInfo>();
		static string pendingLevel;
		static AsyncOperation pendingOperation;

		/// <summary>Called with the level name after a level load has cleared the scene; it builds that scene.</summary>
		public static Action<string> SceneHook;
		public static string persistentDataPath = System.IO.Path.GetTempPath();
		/// <summary>Where the expansion (OBB) files of the installed app lie.</summary>
		public static string expansionFolder;
		/// <summary>Whether the host plays an Android device (off by default).</summary>
		public static bool android;
		public static int screenWidth = 1024, screenHeight = 768;
		public static Vector3 mousePosition;
		public static bool mouseDown;

		/// <summary>Empties the scene and every host setting, for a fresh start.</summary>
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear(); invokes.Clear(); routines.Clear(); pendingDestroy.Clear(); resources.Clear(); layers.Clear();
			PlayerPrefs.prefs.Clear();
			pendingLevel = null; pendingOperation = null; SceneHook = null;
			persistentDataPath = dataPath; expansionFolder = null; android = false;
			screenWidth = 1024; screenHeight = 768; mousePosition = Vector3.zero; mouseDown = false;
			Time.time = 0; Time.deltaTime = 0; Time.frameCount = 0;
			Random.InitState(1);
			Application.loadedLevelName = string.Empty;
		}

		public static void RegisterResource(string name, Object asset) { resources[name] = asset; }
		internal static Object Resource(string name) { Object o; return resources.TryGetValue(name, out o) ? o : null; }
		public static void AddLayer(string name, int index) { layers[name] = index; }

		/// <summary>A prefab: an asset outside the scene, with no lifecycle, found by no search.</summary>
		public static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			go.assetFlag = true;
			return go;
		}

		/// <summary>Runs one frame: Start, FixedUpdate, Update, invokes and coroutines, LateUpdate, end of frame, destroys, level load.</summary>
		public static void Step(float dt = 1f / 30f)
		{
			Time.deltaTime = dt; Time.fixedDeltaTime = dt; Time.time += dt; Time.frameCount++;
			for (int pass = 0; pass < 8; pass++)
			{
				bool any = false;
				foreach (Behaviour b in Live())
					if (!b.started && b.awoken && b.isActiveAndEnabled) { b.started = true; any = true; Call(b, "Start"); }
				if (!any) break;
			}
			// FixedUpdate runs once per Step with the frame's own step, because fixedDeltaTime is
			// set to dt. Unity instead runs it zero or more times per frame at its own fixed
			// interval.
			foreach (Component c in Live(true)) if (!(c is Behaviour) || ((Behaviour)c).started) Call(c, "FixedUpdate");
			foreach (Behaviour b in Live()) if (b.started && b.isActiveAndEnabled) Call(b, "Update");
			foreach (TimedCall call in invokes.ToArray())
				if (call.due <= Time.time + 1e-4f && invokes.Remove(call) && call.owner != null) Call(call.owner, call.method);
			ResumeRoutines(false);
			foreach (Behaviour b in Live()) if (b.started && b.isActiveAndEnabled) Call(b, "LateUpdate");
			ResumeRoutines(true);
			while (pendingDestroy.Count > 0)
			{
				Object o = pendingDestroy[0];
				pendingDestroy.RemoveAt(0);
				DestroyNow(o);
			}
			if (pendingLevel != null) LoadLevelNow();
		}

		public static void Run(float seconds, float dt = 1f / 30f)
		{
			for (float t = 0; t < seconds - 1e-4f; t += dt) Step(dt);
		}

		static List<Component> Live(bool all = false)
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in objects.ToArray())
				if (go.activeInHierarchy)
					foreach (Component c in go.components.ToArray())
						if (all ? (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled) : c is Behaviour) list.Add(c);
			return list;
		}

		// ---- the one reflection helper for every by-name call -------------------------------

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			MethodInfo found;
			if (methodCache.TryGetValue((type, name, parameterCount), out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
			methodCache[(type, name, parameterCount)] = found;
			return found;
		}

		/// <summary>
		/// Calls the most derived instance method of that name (public or not) with the argument, or
		/// without it when the method takes none. Returns false when there is no such method.
		/// </summary>
		public static bool Call(object target, string method, params object[] args)
		{
			if (target == null) return false;
			MethodInfo m = FindMethod(target.GetType(), method, args.Length);
			if (m == null && args.Length > 0) { m = FindMethod(target.GetType(), method, 0); args = new object[0]; }
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			for (int i = 0; i < args.Length; i++)
				if (args[i] != null && !ps[i].ParameterType.IsInstanceOfType(args[i]) && args[i] is IConvertible)
					args[i] = Convert.ChangeType(args[i], ps[i].ParameterType);
			object result;
			// An exception from a script method reaches whoever called Step, with its own stack
			// trace, and the rest of that frame does not run. Unity instead logs the exception and
			// goes on with the other scripts.
			try { result = m.Invoke(target, args); }
			catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
			if (result is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)result);
			return true;
		}

		internal static void SendMessage(GameObject go, string method, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour && !c.destroyed)
					received |= hasValue ? Call(c, method, value) : Call(c, method);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + go.name);
		}

		// ---- lifecycle ------------------------------------------------------------------------

		/// <summary>Runs Start at once, if it has not run (a plug-in that makes an object mid-frame).</summary>
		internal static void StartNow(Behaviour b)
		{
			if (b.started) return;
			b.started = true;
			Call(b, "Start");
		}

		internal static void Wake(Component c)
		{
			Behaviour b = c as Behaviour;
			if (b == null || !b.gameObject.activeInHierarchy) return;
			if (!b.awoken) { b.awoken = true; Call(b, "Awake"); }
			if (b.isActiveAndEnabled) Call(b, "OnEnable");
		}

		static List<GameObject> Tree(GameObject root)
		{
			List<GameObject> list = new List<GameObject> { root };
			for (int i = 0; i < list.Count; i++)
				foreach (Transform child in list[i].transform.children) list.Add(child.gameObject);
			return list;
		}

		internal static List<Behaviour> ActiveBehaviours(GameObject root)
		{
			List<Behaviour> list = new List<Behaviour>();
			foreach (GameObject go in Tree(root))
				foreach (Component c in go.components)
					if (c is Behaviour && ((Behaviour)c).isActiveAndEnabled) list.Add((Behaviour)c);
			return list;
		}

		internal static void ActivationChanged(GameObject root, List<Behaviour> wereActive)
		{
			foreach (Behaviour b in wereActive)
				if (!b.isActiveAndEnabled) { routines.RemoveAll(r => r.owner == b); Call(b, "OnDisable"); }
			foreach (GameObject go in Tree(root))
				foreach (Component c in go.components.ToArray())
					if (c is Behaviour && !wereActive.Contains((Behaviour)c)) Wake(c);
		}

		internal static void Destroy(Object o)
		{
			if (o != null && !pendingDestroy.Contains(o)) pendingDestroy.Add(o);
		}

		static void DestroyNow(Object o)
		{
			if (o == null) return;
			GameObject go = o as GameObject;
			Component comp = o as Component;
			if (go != null)
			{
				List<Behaviour> active = ActiveBehaviours(go);
				foreach (Behaviour b in active) Call(b, "OnDisable");
				List<GameObject> tree = Tree(go);
				foreach (GameObject g in tree)
					foreach (Component c in g.components)
						if (c is Behaviour && ((Behaviour)c).awoken) Call(c, "OnDestroy");
				if (go.transform.parent != null) go.transform.parent.children.Remove(go.transform);
				foreach (GameObject g in tree)
				{
					g.destroyed = true;
					foreach (Component c in g.components) Forget(c);
					objects.Remove(g);
				}
			}
			else if (comp != null && !(comp is Transform))
			{
				Behaviour b = comp as Behaviour;
				if (b != null && b.isActiveAndEnabled) Call(b, "OnDisable");
				if (b != null && b.awoken) Call(b, "OnDestroy");
				comp.gameObject.components.Remove(comp);
				Forget(comp);
			}
			else if (comp == null) o.destroyed = true;
		}

		static void Forget(Component c)
		{
			c.destroyed = true;
			invokes.RemoveAll(i => i.owner == c);
			routines.RemoveAll(r => r.owner == c);
		}

		// ---- search ---------------------------------------------------------------------------

		internal static Object[] FindAll(Type type, bool includeInactive)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in objects.ToArray())
			{
				// Assets made by Prefab are skipped even when inactive objects are asked for.
				// Unity's Resources.FindObjectsOfTypeAll, by contrast, also returns prefabs and
				// other loaded assets.
				if (go.destroyed || go.isAsset || !(includeInactive || go.activeInHierarchy)) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			Object[] result = (Object[])Array.CreateInstance(type, found.Count);
			found.CopyTo(result);
			return result;
		}

		internal static List<Component> InChildren(Transform root, Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			foreach (GameObject go in Tree(root.gameObject))
				if (includeInactive || go.activeInHierarchy)
					foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			return found;
		}

		// ---- instantiate ----------------------------------------------------------------------

		/// <summary>
		/// Deep-clones the hierarchy with its components' serialized fields (public or SerializeField,
		/// lists, arrays and serializable classes included), pointing references inside the clone at
		/// the cloned objects. The clone is in the scene and named "&lt;name&gt;(Clone)".
		/// </summary>
		internal static Object Instantiate(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component> sources = new List<Component>();
			GameObject clone = CloneTree(source, null, map, sources);
			foreach (Component c in sources) CopyFields(c, (Component)map[c], map);
			clone.name = source.name + "(Clone)";
			clone.transform.localPosition = source.transform.position;
			clone.transform.localScale = source.transform.localScale;
			foreach (GameObject go in Tree(clone))
				foreach (Component c in go.components.ToArray()) Wake(c);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> sources)
		{
			GameObject go = new GameObject(source.name) { layer = source.layer };
			go.activeSelfFlag = source.activeSelfFlag;
			map[source] = go;
			if (parent != null) { go.transform.parentTransform = parent; parent.children.Add(go.transform); }
			foreach (Component c in source.components)
			{
				if (c.destroyed) continue;
				Component copy = c is Transform ? go.transform : (Component)Activator.CreateInstance(c.GetType(), true);
				if (!(c is Transform)) { copy.gameObject = go; go.components.Add(copy); }
				map[c] = copy;
				sources.Add(c);
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map, sources);
			return go;
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					bool copied;
					object value = CopyValue(f.GetValue(from), map, out copied);
					if (copied) f.SetValue(to, value);
				}
		}

		static object CopyValue(object value, Dictionary<object, object> map, out bool copied)
		{
			copied = true;
			if (value == null) return null;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type type = value.GetType();
			if (type.IsValueType || value is string) return value;
			if (value is Array)
			{
				Array source = (Array)value;
				Array array = Array.CreateInstance(type.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) array.SetValue(CopyValue(source.GetValue(i), map, out copied), i);
				copied = true;
				return array;
			}
			if (value is IList && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) list.Add(CopyValue(item, map, out copied));
				copied = true;
				return list;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map);
				return copy;
			}
			copied = false;
			return null;
		}

		// ---- coroutines -----------------------------------------------------------------------

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Routine r = new Routine { owner = owner, routine = routine };
			routines.Add(r);
			Advance(r);
			return new Coroutine();
		}

		static void Advance(Routine r)
		{
			if (!r.routine.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.wait = r.routine.Current;
			r.frame = Time.frameCount;
			if (r.wait is WaitForSeconds) r.until = Time.time + ((WaitForSeconds)r.wait).seconds;
		}

		static void ResumeRoutines(bool endOfFrame)
		{
			foreach (Routine r in routines.ToArray())
			{
				if (!routines.Contains(r)) continue;
				if (r.owner == null || !r.owner.gameObject.activeInHierarchy) { routines.Remove(r); continue; }
				object w = r.wait;
				bool ready;
				if (w is WaitForEndOfFrame) ready = endOfFrame && Time.frameCount >= r.frame;
				else if (endOfFrame) ready = false;
				else if (w is WaitForSeconds) ready = Time.time >= r.until - 1e-4f;
				else if (w is AsyncOperation) ready = ((AsyncOperation)w).isDone;
				else ready = Time.frameCount > r.frame;
				if (ready) Advance(r);
			}
		}

		// ---- levels ---------------------------------------------------------------------------

		internal static void RequestLevel(string name, AsyncOperation operation)
		{
			pendingLevel = name;
			pendingOperation = operation;
		}

		static void LoadLevelNow()
		{
			string name = pendingLevel;
			AsyncOperation operation = pendingOperation;
			pendingLevel = null; pendingOperation = null;
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && go.transform.parent == null && !go.keepOnLoad && !go.assetFlag) DestroyNow(go);
			Application.loadedLevelName = name;
			if (SceneHook != null) SceneHook(name);
			// An async load is done at the end of the frame it was asked for in, once SceneHook
			// has built the scene. Unity instead loads over later frames.
			if (operation != null) operation.isDone = true;
		}
	}
}
