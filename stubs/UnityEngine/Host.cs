// Stand-in for the Unity 3.x engine's player loop (headless build, not the engine). Host is the
// host-side part that tests and the example drive: it keeps the scene's objects, runs frames
// (Start, FixedUpdate with physics, Update, coroutines, Invoke, LateUpdate, end of frame) and
// builds levels through builders registered by name, since scenes are not written.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Host
	{
		static readonly List<GameObject> s_Objects = new List<GameObject>();
		static readonly List<Component> s_Components = new List<Component>();
		static readonly List<KeyValuePair<Object, float>> s_Destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> s_NextFrame = new List<Action>();
		static readonly Dictionary<string, Action> s_Levels = new Dictionary<string, Action>();
		static readonly List<string> s_LevelOrder = new List<string>();
		static readonly Dictionary<string, MethodInfo> s_Methods = new Dictionary<string, MethodInfo>();
		static string s_PendingLevel;
		static bool s_PendingAdditive;
		internal static bool s_InFrame, s_AtEndOfFrame;

		/// <summary>Frames per second of unscaled time that RunFrames and RunSeconds step at.</summary>
		public static float FrameRate = 60f;
		/// <summary>Exceptions thrown by the scripts' messages, logged and kept as the engine does.</summary>
		public static readonly List<Exception> Exceptions = new List<Exception>();

		/// <summary>Empties the scene (kept objects too), the level builders and the clocks.</summary>
		public static void Reset()
		{
			foreach (GameObject go in s_Objects.ToList()) if (go.transform.m_Parent == null) DestroyNow(go);
			s_Objects.Clear(); s_Components.Clear(); s_Destroys.Clear(); s_NextFrame.Clear();
			s_Levels.Clear(); s_LevelOrder.Clear(); Exceptions.Clear();
			s_PendingLevel = null; s_InFrame = false; s_Deferring = 0;
			Time.Reset(); Input.Reset(); Physics.Reset();
			Application.loadedLevelName = ""; Application.loadedLevel = -1;
			Application.OpenedURLs.Clear(); Application.QuitCalled = false;
		}

		/// <summary>Says what Application.LoadLevel(name) builds; levels are numbered in the order registered.</summary>
		public static void RegisterLevel(string name, Action build)
		{
			if (!s_Levels.ContainsKey(name)) s_LevelOrder.Add(name);
			s_Levels[name] = build;
		}
		/// <summary>Loads a level now, as the player does at its start.</summary>
		public static void LoadLevel(string name) { s_PendingLevel = name; s_PendingAdditive = false; DoPendingLoad(); }

		/// <summary>A GameObject kept out of the scene, as a prefab: no messages until instantiated.</summary>
		public static GameObject CreatePrefab(string name) { return new GameObject(name, true); }

		/// <summary>Builds objects as a scene load does: Awake and OnEnable run once the action is done,
		/// so fields wired in it are set before the scripts wake.</summary>
		public static void Build(Action build)
		{
			s_Deferring++;
			try { build(); }
			finally { s_Deferring--; }
			if (s_Deferring > 0) return;
			foreach (Component c in s_Components.ToList())
				if (!c.m_Awoken && !c.m_Destroyed && c.m_GameObject.InScene && c.m_GameObject.m_Active) Awaken(c);
		}
		static int s_Deferring;

		/// <summary>Runs an action at the start of the next frame (plugins answer this way).</summary>
		public static void NextFrame(Action action) { s_NextFrame.Add(action); }

		public static void RunFrames(int frames) { for (int i = 0; i < frames; i++) Frame(); }
		public static void RunSeconds(float seconds)
		{
			int frames = Mathf.CeilToInt(seconds * (Time.captureFramerate > 0 ? Time.captureFramerate : FrameRate) - 0.001f);
			RunFrames(Math.Max(1, frames));
		}
		/// <summary>Runs frames until the condition holds or the time (unscaled seconds) runs out.</summary>
		public static bool RunUntil(Func<bool> condition, float maxSeconds)
		{
			float end = Time.realtimeSinceStartup + maxSeconds;
			while (!condition())
			{
				if (Time.realtimeSinceStartup >= end) return false;
				Frame();
			}
			return true;
		}

		static void Frame()
		{
			s_InFrame = true;
			try
			{
				List<Action> actions = new List<Action>(s_NextFrame);
				s_NextFrame.Clear();
				foreach (Action a in actions) Guard(a);

				float dt = Time.captureFramerate > 0 ? 1f / Time.captureFramerate : 1f / FrameRate;
				Time.realtimeSinceStartup += dt;
				Time.unscaledDeltaTime = dt;
				float scaled = dt * Time.timeScale;
				Time.frameCount++;

				Time.s_Scaled += scaled;
				// Fixed steps run until fixed time catches up, with no cap, unlike Unity, which
				// limits a frame's catch-up by Time.maximumDeltaTime.
				while (Time.timeScale > 0f && Time.fixedTime + Time.fixedDeltaTime <= Time.s_Scaled + 1e-5f)
				{
					Time.fixedTime += Time.fixedDeltaTime;
					Time.time = Time.fixedTime;
					Time.deltaTime = Time.fixedDeltaTime;
					RunStarts();
					Call("FixedUpdate");
					Physics.Step(Time.fixedDeltaTime);
					RunCoroutines(Coroutine.Phase.Fixed);
				}

				Time.time = Time.s_Scaled;
				Time.timeSinceLevelLoad = Time.time - Time.s_LevelStart;
				Time.deltaTime = scaled;
				RunStarts();
				Call("Update");
				foreach (Component c in Live()) if (c.gameObject.active) c.Tick(scaled, dt);
				RunCoroutines(Coroutine.Phase.Update);
				RunInvokes();
				Call("LateUpdate");
				s_AtEndOfFrame = true;
				RunCoroutines(Coroutine.Phase.EndOfFrame);
				s_AtEndOfFrame = false;
				RunDestroys(false);
				Input.EndFrame();
			}
			finally { s_InFrame = false; }
			DoPendingLoad();
		}

		static List<Component> Live()
		{
			return s_Components.Where(c => !c.m_Destroyed && c.m_GameObject.InScene).ToList();
		}
		static IEnumerable<MonoBehaviour> Running()
		{
			foreach (Component c in Live())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.m_Awoken && b.m_Enabled && b.m_GameObject.m_Active) yield return b;
			}
		}

		static void RunStarts()
		{
			for (int pass = 0; pass < 8; pass++)
			{
				List<MonoBehaviour> pending = Running().Where(b => !b.m_Started).ToList();
				if (pending.Count == 0) return;
				foreach (MonoBehaviour b in pending)
				{
					if (b.m_Started || b.m_Destroyed || !b.m_Enabled || !b.m_GameObject.m_Active) continue;
					b.m_Started = true;
					Invoke(b, "Start", null);
				}
			}
		}

		static void Call(string message)
		{
			foreach (MonoBehaviour b in Running().ToList())
				if (b.m_Started && !b.m_Destroyed && b.m_Enabled && b.m_GameObject.m_Active) Invoke(b, message, null);
		}

		static void RunCoroutines(Coroutine.Phase phase)
		{
			foreach (Component c in Live())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Coroutines.Count == 0) continue;
				foreach (Coroutine co in b.m_Coroutines.ToList())
					if (!b.m_Destroyed && b.m_GameObject.m_Active && co.Due(phase)) co.Step();
				b.m_Coroutines.RemoveAll(co => co.m_Done);
			}
		}

		static void RunInvokes()
		{
			foreach (Component c in Live())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b == null || b.m_Invokes.Count == 0) continue;
				foreach (KeyValuePair<string, float> inv in b.m_Invokes.ToList())
				{
					if (Time.time < inv.Value || b.m_Destroyed) continue;
					b.m_Invokes.Remove(inv);
					Invoke(b, inv.Key, null);
				}
			}
		}

		// ---- objects -------------------------------------------------------------------------------

		internal static void Register(GameObject go) { s_Objects.Add(go); }
		internal static IEnumerable<GameObject> SceneObjects() { return s_Objects.Where(g => g.InScene).ToList(); }

		internal static void ComponentAdded(Component c)
		{
			s_Components.Add(c);
			if (s_Deferring == 0 && c.m_GameObject.InScene && c.m_GameObject.m_Active) Awaken(c);
		}

		static void Awaken(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null) { c.m_Awoken = true; c.OnActivate(); return; }
			if (b.m_Awoken) return;
			b.m_Awoken = true;
			Invoke(b, "Awake", null);
			if (b.m_Enabled && !b.m_Destroyed) Invoke(b, "OnEnable", null);
		}

		internal static void ActiveChanged(GameObject go)
		{
			if (!go.InScene) return;
			foreach (Component c in go.m_Components.ToList())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (go.m_Active)
				{
					if (b == null || !b.m_Awoken) Awaken(c);
					else if (b.m_Enabled) Invoke(b, "OnEnable", null);
				}
				else if (b != null && b.m_Awoken)
				{
					b.StopAllCoroutines();
					if (b.m_Enabled) Invoke(b, "OnDisable", null);
				}
			}
		}

		internal static void EnabledChanged(Behaviour be)
		{
			MonoBehaviour b = be as MonoBehaviour;
			if (b == null || !b.m_Awoken || !b.m_GameObject.m_Active) return;
			Invoke(b, b.m_Enabled ? "OnEnable" : "OnDisable", null);
		}

		/// <summary>An object moved under a prefab leaves the scene; one taken out of a prefab wakes.</summary>
		internal static void ParentChanged(Transform t)
		{
			if (t.m_GameObject.InScene) foreach (GameObject go in Hierarchy(t.m_GameObject)) if (go.m_Active) ActiveChanged(go);
		}

		static List<GameObject> Hierarchy(GameObject root)
		{
			List<GameObject> r = new List<GameObject> { root };
			foreach (Transform c in root.transform.m_Children) r.AddRange(Hierarchy(c.gameObject));
			return r;
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			// A Destroy with no delay made outside a frame takes effect at once here, unlike
			// Unity, where Destroy always waits until after the current frame's update loop.
			if (delay <= 0f && !s_InFrame) { DestroyNow(obj); return; }
			s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		static void RunDestroys(bool all)
		{
			foreach (KeyValuePair<Object, float> d in s_Destroys.ToList())
			{
				if (!all && d.Value > Time.time) continue;
				s_Destroys.Remove(d);
				if (d.Key) DestroyNow(d.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_Destroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.Children()) DestroyNow(child.gameObject);
				foreach (Component c in go.m_Components.ToList()) DestroyComponent(c);
				if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
				go.m_Destroyed = true;
				s_Objects.Remove(go);
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { DestroyNow(comp.gameObject); return; }
			if (comp != null) { DestroyComponent(comp); comp.m_GameObject.m_Components.Remove(comp); return; }
			obj.m_Destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null && b.m_Awoken && c.m_GameObject.InScene)
			{
				b.StopAllCoroutines();
				if (b.m_Enabled && b.m_GameObject.m_Active) Invoke(b, "OnDisable", null);
				Invoke(b, "OnDestroy", null);
			}
			if (c is Collider) Physics.Forget((Collider)c);
			c.m_Destroyed = true;
			s_Components.Remove(c);
		}

		// ---- Instantiate -----------------------------------------------------------------------------

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			// A ScriptableObject is copied with all of its fields, private ones too, unlike
			// Unity's Instantiate, which copies only serialized fields.
			if (original is ScriptableObject) return (Object)CopyObject(original, new Dictionary<object, object>(), true);
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneHierarchy(src, null, map);
			foreach (KeyValuePair<object, object> pair in map.ToList())
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			if (position.HasValue) copy.transform.position = position.Value;
			if (rotation.HasValue) copy.transform.rotation = rotation.Value;
			foreach (GameObject go in Hierarchy(copy))
				if (go.m_Active) foreach (Component c in go.m_Components.ToList()) Awaken(c);
			return (Object)map[original];
		}

		static GameObject CloneHierarchy(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject go = new GameObject(src.name + (parent == null ? "(Clone)" : ""), false);
			go.m_Active = src.m_Active; go.layer = src.layer; go.tag = src.tag;
			map[src] = go;
			map[src.transform] = go.transform;
			go.transform.m_Parent = parent;
			if (parent != null) parent.m_Children.Add(go.transform);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			if (parent == null)
			{
				go.transform.position = src.transform.position;
				go.transform.rotation = src.transform.rotation;
				go.transform.localScale = src.transform.lossyScale;
			}
			foreach (Component c in src.m_Components)
			{
				if (c is Transform || c.m_Destroyed) continue;
				Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
				nc.m_GameObject = go;
				go.m_Components.Add(nc);
				s_Components.Add(nc);
				map[c] = nc;
			}
			foreach (Transform child in src.transform.m_Children) CloneHierarchy(child.gameObject, go.transform, map);
			return go;
		}

		/// <summary>Copies what Unity serializes: public and [SerializeField] fields (all fields of engine types).</summary>
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool engine = t.Namespace == "UnityEngine";
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (t == typeof(MonoBehaviour) || t == typeof(Behaviour)) { if (f.Name != "m_Enabled" && f.Name != "useGUILayout") continue; }
					else if (!engine && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map));
				}
			}
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null || v is string || v.GetType().IsPrimitive || v.GetType().IsEnum) return v;
			object mapped;
			if (v is Object) return map.TryGetValue(v, out mapped) ? mapped : v;
			if (v.GetType().IsValueType) return v;
			if (v is Array)
			{
				Array a = (Array)v;
				Array r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) r.SetValue(CopyValue(a.GetValue(i), map), i);
				return r;
			}
			// Generic dictionaries are copied into the clone here, unlike Unity, whose serializer
			// does not carry dictionary fields over on Instantiate.
			if (v is IDictionary && v.GetType().IsGenericType)
			{
				IDictionary r = (IDictionary)Activator.CreateInstance(v.GetType());
				foreach (DictionaryEntry e in (IDictionary)v) r[e.Key] = CopyValue(e.Value, map);
				return r;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList r = (IList)Activator.CreateInstance(v.GetType());
				foreach (object o in (IList)v) r.Add(CopyValue(o, map));
				return r;
			}
			if (v.GetType().IsSerializable && !(v is Delegate)) return CopyObject(v, map, false);
			return v;
		}

		static object CopyObject(object v, Dictionary<object, object> map, bool allFields)
		{
			object r = Activator.CreateInstance(v.GetType(), true);
			for (Type t = v.GetType(); t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && (allFields || f.IsPublic || f.GetCustomAttribute<SerializeField>() != null))
						f.SetValue(r, CopyValue(f.GetValue(v), map));
			return r;
		}

		// ---- messages ------------------------------------------------------------------------------

		internal static MethodInfo FindMethod(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo m;
			if (s_Methods.TryGetValue(key, out m)) return m;
			for (Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			s_Methods[key] = m;
			return m;
		}

		/// <summary>Calls a message on a behaviour if it has one; coroutine messages are started.</summary>
		internal static bool Invoke(MonoBehaviour b, string name, object arg)
		{
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
			{
				MethodInfo exact = null;
				for (Type t = b.GetType(); exact == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
					exact = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length == 1 && x.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
				if (exact == null) return false;
				m = exact; ps = m.GetParameters();
			}
			try
			{
				object r = m.Invoke(b, ps.Length == 1 ? new object[] { arg } : null);
				if (r is IEnumerator) b.StartCoroutine((IEnumerator)r);
			}
			catch (TargetInvocationException e) { Report(e.InnerException); }
			return true;
		}

		internal static bool Send(GameObject go, string name, object arg)
		{
			bool any = false;
			foreach (Component c in go.m_Components.ToList())
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && !b.m_Destroyed) any |= Invoke(b, name, arg);
			}
			return any;
		}

		internal static void Report(Exception e)
		{
			Exceptions.Add(e);
			Debug.LogError(e.ToString());
		}
		static void Guard(Action a) { try { a(); } catch (Exception e) { Report(e); } }

		internal static Type FindType(string name)
		{
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = asm.GetType(name) ?? asm.GetType("UnityEngine." + name);
				if (t != null) return t;
			}
			return null;
		}

		// ---- levels --------------------------------------------------------------------------------

		internal static void RequestLevel(string name, bool additive)
		{
			s_PendingLevel = name; s_PendingAdditive = additive;
			if (!s_InFrame) DoPendingLoad();
		}
		internal static string LevelName(int index) { return index >= 0 && index < s_LevelOrder.Count ? s_LevelOrder[index] : null; }

		static void DoPendingLoad()
		{
			while (s_PendingLevel != null)
			{
				string name = s_PendingLevel;
				bool additive = s_PendingAdditive;
				s_PendingLevel = null;
				Action build;
				if (!s_Levels.TryGetValue(name, out build)) { Debug.LogError("Level '" + name + "' couldn't be loaded: no builder registered."); continue; }
				if (!additive)
				{
					RunDestroys(true);
					foreach (GameObject go in SceneObjects())
						if (go.transform.m_Parent == null && !go.m_KeepOnLoad) DestroyNow(go);
					Application.loadedLevelName = name;
					Application.loadedLevel = s_LevelOrder.IndexOf(name);
					Time.s_LevelStart = Time.time;
					Time.timeSinceLevelLoad = 0f;
				}
				Guard(() => Build(build));
			}
		}
	}
}
