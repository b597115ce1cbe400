// Stand-in for the Unity player loop: object lifecycle, messages by name, cloning, coroutines, invokes, destroys,
// scene loading and the asset registry. Engine is the host-facing part (frame step, scenes, assets, keys, log).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float step = 1f / 30f;
		public static Action<string> log = Console.WriteLine;
		public static readonly List<string> errors = new List<string>();
		public static bool prefabMode, quitRequested;
		public static int loadedLevel = -1;

		internal static readonly List<GameObject> roots = new List<GameObject>();
		internal static readonly List<ScriptableObject> scriptables = new List<ScriptableObject>();
		internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<Tuple<MonoBehaviour, string, float>> invokes = new List<Tuple<MonoBehaviour, string, float>>();
		static readonly List<Tuple<Object, float>> destroys = new List<Tuple<Object, float>>();
		static readonly Dictionary<Tuple<Type, string, int, Type>, MethodInfo> methods = new Dictionary<Tuple<Type, string, int, Type>, MethodInfo>();
		static int pendingLevel = -1;
		static bool inEndOfFrame;

		// ---- host-facing ----
		public static void RegisterScene(int index, Action build) { scenes[index] = build; }
		public static void RegisterAsset(string path, Object asset)
		{
			if (asset.name == null) asset.name = path.Substring(path.LastIndexOf('/') + 1);
			GameObject go = asset as GameObject;
			if (go != null) { go.m_IsAsset = true; roots.Remove(go); }
			assets[path] = asset;
		}
		public static void LoadLevel(int index) { pendingLevel = index; }
		public static void PressKey(KeyCode key) { Input.pressed.Add(key); }
		public static void Pause(bool pause) { Broadcast("OnApplicationPause", pause); }
		public static void Quit() { Broadcast("OnApplicationQuit", null); quitRequested = true; }
		public static void Run(float seconds) { for (float t = 0; t < seconds - 1e-4f; t += step) Step(); }
		public static IEnumerable<GameObject> AllGameObjects() { return Components().Select(c => c.gameObject).Distinct(); }

		// Ends every scene object (persistent ones too) and the frame state, for a fresh start.
		public static void Reset()
		{
			foreach (GameObject go in roots.ToArray()) DestroyNow(go);
			foreach (ScriptableObject so in scriptables.ToArray()) DestroyNow(so);
			coroutines.Clear(); invokes.Clear(); destroys.Clear(); assets.Clear(); Resources.cache.Clear();
			errors.Clear(); Input.pressed.Clear();
			pendingLevel = -1; loadedLevel = -1; quitRequested = false;
			Time.Reset();
			PlayerPrefs.Reload();
		}

		public static void Step()
		{
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				foreach (GameObject go in roots.ToArray()) if (!go.m_Persistent) DestroyNow(go);
				loadedLevel = level;
				Action build;
				if (scenes.TryGetValue(level, out build)) build();
				else Debug.LogError("Scene " + level + " is not registered");
			}
			// Time advances by the same fixed step on every call, so Run at the default step of
			// 1/30 gives 30 steps per second, unlike the Unity player, whose frame time varies
			// from frame to frame.
			Time.Advance(step);
			List<Component> all = Components();
			foreach (Component c in all)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && !m.m_Started && m.m_Awoken && m.m_Enabled && !m.m_Destroyed && m.gameObject.activeInHierarchy)
				{
					m.m_Started = true;
					Call(m, "Start", null);
				}
			}
			foreach (Component c in all)
			{
				MonoBehaviour m = c as MonoBehaviour;
				if (m != null && m.m_Started && m.m_Enabled && !m.m_Destroyed && m.gameObject.activeInHierarchy) Call(m, "Update", null);
			}
			foreach (Component c in all)
			{
				Behaviour b = c as Behaviour;
				if (b != null && b.m_Enabled && !b.m_Destroyed && b.gameObject.activeInHierarchy) b.Tick();
			}
			// Physics is stepped here, after Start, Update and the Behaviour ticks of this step.
			// In Unity's player loop, FixedUpdate and physics run before Update within a frame.
			Physics.Step(Components());
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.m_Done || co.m_EndOfFrame || Time.frameCount < co.m_ResumeFrame || Time.time < co.m_ResumeTime) continue;
				if (co.m_WaitFor != null && !co.m_WaitFor.m_Done) continue;
				Advance(co);
			}
			foreach (var inv in invokes.ToArray())
			{
				if (inv.Item3 > Time.time || !invokes.Contains(inv)) continue;
				invokes.Remove(inv);
				if (inv.Item1.m_Destroyed) continue;
				if (!Call(inv.Item1, inv.Item2, null)) Debug.LogError("Trying to Invoke method: " + inv.Item1.GetType().Name + "." + inv.Item2 + " couldn't be called.");
			}
			inEndOfFrame = true;
			foreach (Coroutine co in coroutines.ToArray())
				if (!co.m_Done && co.m_EndOfFrame && Time.frameCount >= co.m_ResumeFrame) Advance(co);
			inEndOfFrame = false;
			foreach (var d in destroys.ToArray())
			{
				if (d.Item2 > Time.time) continue;
				destroys.Remove(d);
				DestroyNow(d.Item1);
			}
			Input.pressed.Clear();
		}

		// ---- lifecycle ----
		internal static void AddRoot(GameObject go) { if (!go.m_IsAsset && !roots.Contains(go)) roots.Add(go); }
		internal static void RemoveRoot(GameObject go) { roots.Remove(go); }

		internal static void Attach(GameObject go, Component c)
		{
			c.m_GameObject = go;
			go.m_Components.Add(c);
		}

		internal static void Wake(Component c)
		{
			if (c.m_Awoken || c.m_Destroyed) return;
			c.m_Awoken = true;
			if (c is MonoBehaviour)
			{
				Call(c, "Awake", null);
				if (!c.m_Destroyed && ((Behaviour)c).m_Enabled && c.gameObject.activeInHierarchy) Call(c, "OnEnable", null);
			}
			else c.OnAwake();
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (!c.m_Awoken) Wake(c);
				else if (c is MonoBehaviour && ((Behaviour)c).m_Enabled) Call(c, "OnEnable", null);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (go.activeInHierarchy && child.gameObject.m_ActiveSelf) Activate(child.gameObject);
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.m_Components.ToArray())
			{
				if (c is MonoBehaviour && c.m_Awoken && ((Behaviour)c).m_Enabled) Call(c, "OnDisable", null);
				StopCoroutines(co => co.m_Owner == c);
			}
			foreach (Transform child in go.transform.m_Children.ToArray())
				if (child.gameObject.m_ActiveSelf) Deactivate(child.gameObject);
		}

		static List<Component> Components()
		{
			List<Component> list = new List<Component>();
			foreach (GameObject go in roots.ToArray()) Collect(go, list);
			return list;
		}
		static void Collect(GameObject go, List<Component> list)
		{
			if (!go.m_ActiveSelf || go.m_Destroyed) return;
			list.AddRange(go.m_Components);
			foreach (Transform t in go.transform.m_Children) Collect(t.gameObject, list);
		}

		internal static IEnumerable<Object> Find(Type type)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type)) return scriptables.Where(type.IsInstanceOfType).Cast<Object>();
			if (type == typeof(GameObject)) return AllGameObjects().Cast<Object>();
			return Components().Where(c => type.IsInstanceOfType(c) && !c.m_Destroyed).Cast<Object>();
		}

		static void Broadcast(string message, object arg)
		{
			foreach (Component c in Components())
				if (c is MonoBehaviour && !c.m_Destroyed) Call(c, message, arg == null ? null : new[] { arg });
		}

		// ---- messages by name ----
		internal static MethodInfo FindMethod(Type type, string name, int argc, object arg = null)
		{
			Tuple<Type, string, int, Type> key = Tuple.Create(type, name, argc, arg == null ? null : arg.GetType());
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
				{
					if (m.Name != name || m.IsGenericMethod) continue;
					ParameterInfo[] p = m.GetParameters();
					if (p.Length == argc && (argc == 0 || arg == null || p[0].ParameterType.IsInstanceOfType(arg))) { found = m; break; }
				}
			}
			if (found == null && argc == 1) found = FindMethod(type, name, 0);
			methods[key] = found;
			return found;
		}

		internal static bool Call(object target, string name, object[] args)
		{
			MethodInfo m = FindMethod(target.GetType(), name, args == null ? 0 : args.Length, args == null ? null : args[0]);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
				// Any message whose method returns an IEnumerator is started as a coroutine here,
				// Update included. Unity starts coroutines this way only for messages such as
				// Start, and Update cannot be a coroutine there.
				if (r is IEnumerator && target is MonoBehaviour) StartCoroutine((MonoBehaviour)target, (IEnumerator)r);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			return true;
		}

		// ---- coroutines and invokes ----
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) return null;
			if (owner.m_Destroyed || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_Owner = owner, m_Routine = routine };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.m_Routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); more = false; }
			if (!more || c.m_Done)
			{
				c.m_Done = true;
				coroutines.Remove(c);
				return;
			}
			object y = c.m_Routine.Current;
			c.m_EndOfFrame = false;
			c.m_WaitFor = null;
			c.m_ResumeTime = 0;
			c.m_ResumeFrame = Time.frameCount + 1;
			if (y is WaitForSeconds) c.m_ResumeTime = Time.time + ((WaitForSeconds)y).m_Seconds;
			else if (y is WaitForEndOfFrame)
			{
				c.m_EndOfFrame = true;
				c.m_ResumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
			}
			else if (y is Coroutine) c.m_WaitFor = (Coroutine)y;
			else if (y is IEnumerator) c.m_WaitFor = StartCoroutine(c.m_Owner, (IEnumerator)y);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines.ToArray())
				if (match(c)) { c.m_Done = true; coroutines.Remove(c); }
		}

		internal static void Invoke(MonoBehaviour owner, string method, float time)
		{
			invokes.Add(Tuple.Create(owner, method, Time.time + time));
		}
		internal static void CancelInvoke(MonoBehaviour owner)
		{
			invokes.RemoveAll(i => i.Item1 == owner);
		}

		// ---- destroy ----
		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			destroys.Add(Tuple.Create(obj, Time.time + t));
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			Component c = obj as Component;
			if (go != null)
			{
				bool active = go.activeInHierarchy;
				Notify(go, active);
				MarkDestroyed(go);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				roots.Remove(go);
			}
			else if (c is Transform) Debug.LogError("Destroying the transform component is not allowed.");
			else if (c != null)
			{
				if (c is MonoBehaviour && c.m_Awoken)
				{
					if (((Behaviour)c).m_Enabled && c.gameObject.activeInHierarchy) Call(c, "OnDisable", null);
					Call(c, "OnDestroy", null);
				}
				c.m_Destroyed = true;
				c.m_GameObject.m_Components.Remove(c);
				StopCoroutines(co => co.m_Owner == c);
				CancelInvoke(c as MonoBehaviour);
			}
			else
			{
				if (obj is ScriptableObject) { Call(obj, "OnDestroy", null); scriptables.Remove((ScriptableObject)obj); }
				obj.m_Destroyed = true;
			}
		}

		static void Notify(GameObject go, bool active)
		{
			active &= go.m_ActiveSelf;
			foreach (Component c in go.m_Components.ToArray())
			{
				if (!(c is MonoBehaviour) || !c.m_Awoken || c.m_Destroyed) continue;
				if (active && ((Behaviour)c).m_Enabled) Call(c, "OnDisable", null);
				Call(c, "OnDestroy", null);
			}
			foreach (Transform t in go.transform.m_Children.ToArray()) Notify(t.gameObject, active);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.m_Destroyed = true;
			foreach (Component c in go.m_Components)
			{
				c.m_Destroyed = true;
				StopCoroutines(co => co.m_Owner == c);
				if (c is MonoBehaviour) CancelInvoke((MonoBehaviour)c);
			}
			foreach (Transform t in go.transform.m_Children) MarkDestroyed(t.gameObject);
		}

		// ---- Instantiate: a fresh instance of each component, serialized fields copied, inner references re-pointed ----
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original is Component ? ((Component)original).gameObject : original as GameObject;
			if (src == null)
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			List<Component> pairs = new List<Component>();
			GameObject root = CloneTree(src, null, map, pairs);
			root.name = src.name + "(Clone)";
			root.transform.m_LocalPosition = position ?? src.transform.position;
			root.transform.m_LocalRotation = rotation ?? src.transform.rotation;
			foreach (Component c in pairs) CopyFields(c, map[c], map, 0);
			if (!root.m_IsAsset && root.m_ActiveSelf) Activate(root);
			return map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			GameObject d = s.transform is RectTransform ? new GameObject(s.name, typeof(RectTransform)) : new GameObject(s.name);
			d.m_ActiveSelf = s.m_ActiveSelf;
			d.tag = s.tag;
			d.layer = s.layer;
			if (parent != null)
			{
				roots.Remove(d);
				d.transform.m_Parent = parent;
				parent.m_Children.Add(d.transform);
			}
			d.transform.m_LocalPosition = s.transform.m_LocalPosition;
			d.transform.m_LocalRotation = s.transform.m_LocalRotation;
			d.transform.m_LocalScale = s.transform.m_LocalScale;
			map[s] = d;
			map[s.transform] = d.transform;
			foreach (Component c in s.m_Components.Skip(1))
			{
				if (c.m_Destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				Attach(d, n);
				map[c] = n;
				pairs.Add(c);
			}
			foreach (Transform child in s.transform.m_Children) CloneTree(child.gameObject, d.transform, map, pairs);
			return d;
		}

		static void CopyFields(object s, object d, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = s.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType))
						f.SetValue(d, CopyValue(f.GetValue(s), map, depth));
		}

		static bool Serializable(Type t)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serializable(t.GetGenericArguments()[0]);
			if (t.Namespace == "UnityEngine" && t.IsValueType) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			Object o = v as Object;
			if (!ReferenceEquals(o, null)) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array a = (Array)v, n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
				return n;
			}
			if (v is IList)
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth));
				return n;
			}
			if (t.IsClass && t != typeof(string))
			{
				if (depth > 7) return null;
				object n = Activator.CreateInstance(t, true);
				CopyFields(v, n, map, depth + 1);
				return n;
			}
			return v;
		}
	}
}
