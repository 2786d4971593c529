// The engine's own loop (not a Unity type): object registry, messages, frames, coroutines, deferred destroys, scene loads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineHost
	{
		static readonly List<GameObject> s_gameObjects = new List<GameObject>();
		static readonly List<Behaviour> s_behaviours = new List<Behaviour>();
		static readonly List<ScriptableObject> s_assets = new List<ScriptableObject>();
		static readonly List<Coroutine> s_coroutines = new List<Coroutine>();
		static readonly List<Object> s_pendingDestroy = new List<Object>();
		static readonly List<KeyValuePair<Object, double>> s_delayedDestroy = new List<KeyValuePair<Object, double>>();
		static readonly List<KeyValuePair<string, bool>> s_pendingScenes = new List<KeyValuePair<string, bool>>();
		static readonly List<InvokeEntry> s_invokes = new List<InvokeEntry>();
		static readonly Dictionary<(Type, string, string), MethodInfo> s_messageCache = new Dictionary<(Type, string, string), MethodInfo>();
		static readonly Dictionary<string, Type> s_typeCache = new Dictionary<string, Type>();
		static bool s_inStep;
		static int s_loadingScene;

		class InvokeEntry { public MonoBehaviour owner; public string method; public double time; public float repeat; public bool cancelled; }

		public static readonly List<Exception> Exceptions = new List<Exception>();
		public static event Action BeforeUpdate;
		public static event Action AfterLateUpdate;
		// Raised by Reset after the objects are gone, for the stand-ins that keep static state.
		public static event Action OnReset;
		// Builds a scene by name (set by the host): (name, additive).
		public static Action<string, bool> SceneLoader;

		public static IEnumerable<GameObject> AllGameObjects
		{
			get
			{
				List<GameObject> r = new List<GameObject>();
				foreach (GameObject g in s_gameObjects) if (!g.m_destroyed && !IsAsset(g)) r.Add(g);
				return r;
			}
		}

		// ---- registry ----
		internal static void Register(GameObject go) { s_gameObjects.Add(go); }
		internal static void RegisterBehaviour(Behaviour b) { s_behaviours.Add(b); }
		internal static void RegisterAsset(ScriptableObject so) { s_assets.Add(so); }
		internal static void AddCoroutine(Coroutine c) { s_coroutines.Add(c); }

		// An asset (a prefab, or a scene object under construction) is outside the scene: no messages, not found.
		public static bool IsAsset(GameObject go) { return go.transform.root.gameObject.m_isAsset; }
		public static void MakeAsset(GameObject go)
		{
			GameObject root = go.transform.root.gameObject;
			bool was = root.activeInHierarchy;
			root.m_isAsset = true;
			if (was) PropagateActivation(root, false, true);
		}
		// Puts an asset root into the scene: Awake/OnEnable run for its active objects.
		public static void AddToScene(GameObject go)
		{
			GameObject root = go.transform.root.gameObject;
			if (!root.m_isAsset) return;
			root.m_isAsset = false;
			if (root.activeInHierarchy) PropagateActivation(root, true, true);
		}

		internal static Type FindType(string name)
		{
			Type t;
			if (s_typeCache.TryGetValue(name, out t) && t != null) return t;
			t = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				t = a.GetType(name, false);
				if (t != null) break;
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type x in types) if (x != null && x.Name == name) { t = x; break; }
				if (t != null) break;
			}
			s_typeCache[name] = t;
			return t;
		}

		internal static List<Object> FindActive(Type t)
		{
			List<Object> r = new List<Object>();
			if (typeof(ScriptableObject).IsAssignableFrom(t))
			{
				foreach (ScriptableObject so in s_assets) if (!so.m_destroyed && t.IsInstanceOfType(so)) r.Add(so);
				return r;
			}
			foreach (GameObject g in s_gameObjects.ToArray())
			{
				if (!g.activeInHierarchy) continue;
				if (t == typeof(GameObject)) { r.Add(g); continue; }
				foreach (Component c in g.m_components) if (!c.m_destroyed && t.IsInstanceOfType(c)) r.Add(c);
			}
			return r;
		}

		internal static GameObject FindGameObject(string name)
		{
			if (name == null) return null;
			if (name.IndexOf('/') < 0)
			{
				foreach (GameObject g in s_gameObjects.ToArray()) if (g.name == name && g.activeInHierarchy) return g;
				return null;
			}
			bool abs = name.StartsWith("/");
			string[] parts = name.Trim('/').Split(new[] { '/' }, 2);
			foreach (GameObject g in s_gameObjects.ToArray())
			{
				if (g.name != parts[0] || !g.activeInHierarchy || (abs && g.transform.parent != null)) continue;
				Transform t = parts.Length > 1 ? g.transform.Find(parts[1]) : g.transform;
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		// ---- messages ----
		static bool IsEngineBase(Type t)
		{
			return t == typeof(MonoBehaviour) || t == typeof(Behaviour) || t == typeof(Component) || t == typeof(Object) || t == typeof(ScriptableObject) || t == typeof(object);
		}

		// The most-derived method of that name taking those argument types (null: any reference), any access.
		internal static MethodInfo FindMessage(Type type, string name, Type[] args)
		{
			if (name == "Reset") return null;
			string sig = "";
			foreach (Type a in args) sig += "|" + (a == null ? "null" : a.FullName);
			(Type, string, string) key = (type, name, sig);
			MethodInfo found;
			if (s_messageCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && !IsEngineBase(t) && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					ParameterInfo[] ps = m.GetParameters();
					if (ps.Length != args.Length) continue;
					bool ok = true;
					for (int i = 0; i < ps.Length && ok; i++)
						ok = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsAssignableFrom(args[i]);
					if (ok) { found = m; break; }
				}
			}
			s_messageCache[key] = found;
			return found;
		}

		static object Call(MethodInfo m, object target, object[] args)
		{
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); }
			catch (Exception e) { Report(e); }
			return null;
		}

		// Sends a no-argument engine message; an IEnumerator Start runs as a coroutine.
		internal static void SendEngineMessage(Object target, string message)
		{
			MethodInfo m = FindMessage(target.GetType(), message, Type.EmptyTypes);
			if (m == null) return;
			object r = Call(m, target, null);
			if (r is IEnumerator e && target is MonoBehaviour mb && Object.Alive(mb)) mb.StartCoroutine(e);
		}

		// Calls a message with the given arguments on one component; true if it has that method.
		public static bool SendMessageTo(Component target, string message, params object[] args)
		{
			if (!Object.Alive(target)) return false;
			args = args ?? new object[0];
			Type[] types = new Type[args.Length];
			for (int i = 0; i < args.Length; i++) types[i] = args[i] == null ? null : args[i].GetType();
			MethodInfo m = FindMessage(target.GetType(), message, types);
			if (m == null && args.Length > 0) { m = FindMessage(target.GetType(), message, Type.EmptyTypes); args = null; }
			if (m == null) return false;
			object r = Call(m, target, args);
			if (r is IEnumerator e && target is MonoBehaviour mb && Object.Alive(mb) && mb.gameObject.activeInHierarchy) mb.StartCoroutine(e);
			return true;
		}

		internal static bool SendUserMessage(MonoBehaviour mb, string message, object value)
		{
			return value == null ? SendMessageTo(mb, message) : SendMessageTo(mb, message, value);
		}

		// OnApplicationQuit/Pause/Focus and the like, to every script of an active object.
		public static void SendMessageToAll(string message, params object[] args)
		{
			foreach (Behaviour b in s_behaviours.ToArray())
				if (b is MonoBehaviour && !b.m_destroyed && b.m_awoken && b.gameObject.activeInHierarchy) SendMessageTo(b, message, args);
			if (message == "OnApplicationQuit" || (message == "OnApplicationPause" && args.Length > 0 && Equals(args[0], true)))
				PlayerPrefs.Save();
		}

		// The application quits as Unity does: OnApplicationQuit, then every object is disabled, then destroyed.
		public static void Quit()
		{
			// Unlike Unity's Application.Quit, nothing here ends the process: the method returns
			// once OnApplicationQuit has run and the scene objects are destroyed.
			SendMessageToAll("OnApplicationQuit");
			List<GameObject> roots = s_gameObjects.FindAll(g => !g.m_destroyed && !IsAsset(g) && g.transform.parent == null);
			foreach (GameObject g in roots)
			{
				bool wasActive = g.activeInHierarchy;
				g.m_destroying = true;
				if (wasActive) PropagateActivation(g, false, true);
			}
			foreach (GameObject g in roots) DestroyNow(g, true);
			PlayerPrefs.Save();
		}

		// The player leaves the app (the home key, or a browser or share sheet that opens) and comes back.
		static bool s_isAway;
		public static void LeaveApp()
		{
			if (s_isAway) return;
			s_isAway = true;
			SendMessageToAll("OnApplicationPause", true);
			SendMessageToAll("OnApplicationFocus", false);
		}
		public static void ReturnToApp()
		{
			if (!s_isAway) return;
			s_isAway = false;
			SendMessageToAll("OnApplicationFocus", true);
			SendMessageToAll("OnApplicationPause", false);
		}

		public static void Report(Exception e)
		{
			Exceptions.Add(e);
			Console.Error.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message + GameFrame(e));
		}

		static string GameFrame(Exception e)
		{
			StackFrame[] frames = new StackTrace(e, true).GetFrames();
			if (frames == null) return "";
			string first = null;
			foreach (StackFrame f in frames)
			{
				MethodBase m = f.GetMethod();
				if (m == null || m.DeclaringType == null) continue;
				Type t = m.DeclaringType;
				string method = m.Name;
				if (t.Name.StartsWith("<") && t.DeclaringType != null)
				{
					int end = t.Name.IndexOf('>');
					method = end > 1 ? t.Name.Substring(1, end - 1) : method;
					t = t.DeclaringType;
				}
				string where = " (at " + t.FullName + "." + method + (f.GetFileLineNumber() > 0 ? ":" + f.GetFileLineNumber() : "") + ")";
				if (first == null) first = where;
				string asm = t.Assembly.GetName().Name;
				if (t.Assembly == typeof(EngineHost).Assembly || asm.StartsWith("System") || asm.StartsWith("Microsoft") || asm.StartsWith("Newtonsoft") || asm.StartsWith("xunit")) continue;
				return where;
			}
			return first ?? "";
		}

		// ---- activation and destruction ----
		internal static void PropagateActivation(GameObject go, bool active, bool isRoot)
		{
			if (!isRoot && !go.m_activeSelf) return;
			foreach (Component c in go.m_components.ToArray())
			{
				if (go.activeInHierarchy != active) return;
				if (c.m_destroyed) continue;
				try { c.SetHierarchyActive(active); } catch (Exception e) { Report(e); }
			}
			foreach (Transform child in go.m_transform.m_children.ToArray())
			{
				if (go.activeInHierarchy != active) return;
				PropagateActivation(child.m_gameObject, active, false);
			}
		}

		internal static void DeferDestroy(Object obj, float t)
		{
			if (t <= 0) { if (!s_pendingDestroy.Contains(obj)) s_pendingDestroy.Add(obj); }
			else s_delayedDestroy.Add(new KeyValuePair<Object, double>(obj, Time.s_time + t));
		}

		internal static void DestroyNow(Object obj, bool messages)
		{
			if (!Object.Alive(obj)) return;
			if (obj is GameObject go)
			{
				bool wasActive = go.activeInHierarchy;
				go.m_destroying = true;
				if (messages && wasActive) PropagateActivation(go, false, true);
				DestroyTree(go, messages);
				go.m_transform.SetParentRaw(null);
			}
			else if (obj is Transform)
			{
				Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
			}
			else if (obj is Component c)
			{
				DestroyComponent(c, messages);
				c.m_gameObject.m_components.Remove(c);
			}
			else
			{
				if (messages && obj is ScriptableObject) { SendEngineMessage(obj, "OnDisable"); SendEngineMessage(obj, "OnDestroy"); }
				obj.m_destroyed = true;
			}
		}

		static void DestroyTree(GameObject go, bool messages)
		{
			foreach (Component c in go.m_components.ToArray()) DestroyComponent(c, messages);
			go.m_destroyed = true;
			foreach (Transform child in go.m_transform.m_children.ToArray()) DestroyTree(child.m_gameObject, messages);
		}

		static void DestroyComponent(Component c, bool messages)
		{
			if (c.m_destroyed) return;
			if (c is Behaviour b && messages)
			{
				b.DoDisable();
				if (b.m_awoken) SendEngineMessage(b, "OnDestroy");
			}
			if (c is MonoBehaviour mb) { mb.StopAllCoroutines(); CancelInvoke(mb, null); }
			c.m_destroyed = true;
			try { c.OnEngineDestroy(); } catch (Exception e) { Report(e); }
		}

		// ---- Invoke ----
		internal static void AddInvoke(MonoBehaviour mb, string method, float time, float repeat)
		{
			s_invokes.Add(new InvokeEntry { owner = mb, method = method, time = Time.s_time + time, repeat = repeat });
		}
		internal static void CancelInvoke(MonoBehaviour mb, string method)
		{
			foreach (InvokeEntry e in s_invokes) if (e.owner == mb && (method == null || e.method == method)) e.cancelled = true;
			s_invokes.RemoveAll(e => e.cancelled);
		}
		internal static bool IsInvoking(MonoBehaviour mb, string method)
		{
			foreach (InvokeEntry e in s_invokes) if (!e.cancelled && e.owner == mb && (method == null || e.method == method)) return true;
			return false;
		}
		static void RunInvokes()
		{
			foreach (InvokeEntry e in s_invokes.ToArray())
			{
				if (e.cancelled || Time.s_time < e.time - 1e-6) continue;
				if (!Object.Alive(e.owner)) { e.cancelled = true; continue; }
				if (e.repeat > 0) e.time += e.repeat; else e.cancelled = true;
				if (e.owner.gameObject.activeInHierarchy) SendMessageTo(e.owner, e.method);
			}
			s_invokes.RemoveAll(e => e.cancelled);
		}

		// ---- scenes ----
		// Inside a frame or another scene's loading, the load waits for the end of it (as Unity loads at the end of the frame).
		internal static void LoadScene(string name, bool additive)
		{
			s_pendingScenes.Add(new KeyValuePair<string, bool>(name, additive));
			if (!s_inStep && s_loadingScene == 0) LoadPendingScenes();
		}
		static void LoadPendingScenes()
		{
			while (s_pendingScenes.Count > 0)
			{
				KeyValuePair<string, bool> s = s_pendingScenes[0];
				s_pendingScenes.RemoveAt(0);
				s_loadingScene++;
				try { DoLoadScene(s.Key, s.Value); } finally { s_loadingScene--; }
			}
		}
		static void DoLoadScene(string name, bool additive)
		{
			if (!additive)
			{
				foreach (GameObject g in s_gameObjects.ToArray())
					if (!g.m_destroyed && g.transform.parent == null && !g.m_dontDestroyOnLoad && !g.m_isAsset) DestroyNow(g, true);
				Application.s_loadedLevelName = name;
			}
			if (SceneLoader == null) { Console.Error.WriteLine("LoadLevel(" + name + "): no scene loader"); return; }
			try { SceneLoader(name, additive); } catch (Exception e) { Report(e); }
		}

		// ---- frames ----
		public static void Step()
		{
			s_inStep = true;
			try
			{
				try { BeforeUpdate?.Invoke(); } catch (Exception e) { Report(e); }
				for (int pass = 0; pass < 10; pass++)
				{
					bool any = false;
					foreach (Behaviour b in s_behaviours.ToArray())
					{
						if (b.m_destroyed || b.m_started || !b.m_onEnabled) continue;
						b.m_started = true; any = true;
						SendEngineMessage(b, "Start");
					}
					if (!any) break;
				}
				CallAll("Update");
				RunInvokes();
				foreach (Coroutine c in s_coroutines.ToArray())
				{
					if (c.m_done) continue;
					if (!Object.Alive(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
					if (c.Ready) c.Run();
				}
				CallAll("LateUpdate");
				try { AfterLateUpdate?.Invoke(); } catch (Exception e) { Report(e); }
				foreach (Coroutine c in s_coroutines.ToArray())
				{
					if (c.m_done || !c.m_waitEndOfFrame) continue;
					if (!Object.Alive(c.m_owner) || !c.m_owner.gameObject.activeInHierarchy) { c.Stop(); continue; }
					c.Run();
				}
				for (int i = s_delayedDestroy.Count - 1; i >= 0; i--)
					if (Time.s_time >= s_delayedDestroy[i].Value - 1e-6)
					{
						DeferDestroy(s_delayedDestroy[i].Key, 0);
						s_delayedDestroy.RemoveAt(i);
					}
				for (int pass = 0; pass < 10 && s_pendingDestroy.Count > 0; pass++)
				{
					Object[] list = s_pendingDestroy.ToArray();
					s_pendingDestroy.Clear();
					foreach (Object o in list) DestroyNow(o, true);
				}
				LoadPendingScenes();
				Compact();
				Time.Advance();
			}
			finally { s_inStep = false; }
		}

		static void CallAll(string message)
		{
			foreach (Behaviour b in s_behaviours.ToArray())
			{
				if (b.m_destroyed || !b.m_started || !b.m_onEnabled) continue;
				MethodInfo m = FindMessage(b.GetType(), message, Type.EmptyTypes);
				if (m != null) Call(m, b, null);
			}
		}

		static void Compact()
		{
			s_gameObjects.RemoveAll(g => g.m_destroyed);
			s_behaviours.RemoveAll(b => b.m_destroyed);
			s_coroutines.RemoveAll(c => c.m_done);
			s_assets.RemoveAll(a => a.m_destroyed);
		}

		// Runs frames of 1/30 s for that many unscaled seconds.
		public static void Run(float seconds)
		{
			int n = (int)Math.Ceiling(seconds / Time.FrameStep - 1e-3);
			for (int i = 0; i < n; i++) Step();
		}

		// Destroys every scene object at once without messages and clears the engine's state (assets stay loaded).
		public static void Reset()
		{
			foreach (GameObject g in s_gameObjects.ToArray())
			{
				if (g.m_destroyed || IsAsset(g)) continue;
				foreach (Component c in g.m_components) { c.m_destroyed = true; if (c is MonoBehaviour mb) mb.m_coroutines.Clear(); }
				g.m_destroyed = true;
			}
			foreach (GameObject g in s_gameObjects.ToArray())
				if (g.m_destroyed && g.transform.m_parent != null && !g.transform.m_parent.m_destroyed) g.transform.SetParentRaw(null);
			s_coroutines.Clear(); s_invokes.Clear(); s_pendingDestroy.Clear(); s_delayedDestroy.Clear(); s_pendingScenes.Clear();
			Compact();
			Exceptions.Clear();
			Time.Reset();
			// Unity seeds Random differently at each start; here every reset sets the seed to 0.
			Random.SetSeed(0);
			Application.ResetState();
			PlayerPrefs.Reload();
			s_inStep = false; s_loadingScene = 0; s_isAway = false;
			OnReset?.Invoke();
		}
	}
}
