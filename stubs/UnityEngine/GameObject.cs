// Stand-in for Unity's GameObject: components, tag, layer, activation, Find, AddComponent/GetComponent*, SendMessage.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();
		internal Transform m_transform;
		internal bool m_activeSelf = true;
		internal bool m_dontDestroyOnLoad, m_isAsset, m_destroying;
		string m_tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			m_transform = new Transform();
			AttachRaw(m_transform);
			EngineHost.Register(this);
		}
		public GameObject(string name, params Type[] components) : this(name)
		{
			foreach (Type t in components) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_transform; } }
		/// <summary>
		/// Any string is stored as the tag in this stub, unlike Unity, which throws when the tag is
		/// not defined in the project's tag list.
		/// </summary>
		public string tag { get { return m_tag; } set { m_tag = value; } }
		/// <summary>
		/// Any int is kept as the layer in this stub, while Unity logs an error and leaves the
		/// layer as it was unless the value is in the range 0 to 31.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public bool CompareTag(string tag) { return m_tag == tag; }

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public ParticleEmitter particleEmitter { get { return GetComponent<ParticleEmitter>(); } }

		public bool activeSelf { get { return m_activeSelf; } }
		public bool activeInHierarchy
		{
			get
			{
				for (GameObject g = this; ; )
				{
					if (g.m_destroyed || g.m_destroying || !g.m_activeSelf) return false;
					Transform p = g.m_transform.m_parent;
					if (ReferenceEquals(p, null)) return !g.m_isAsset;
					g = p.m_gameObject;
				}
			}
		}
		public void SetActive(bool value)
		{
			if (m_activeSelf == value || m_destroyed) return;
			bool was = activeInHierarchy;
			m_activeSelf = value;
			bool now = activeInHierarchy;
			if (was != now) EngineHost.PropagateActivation(this, now, true);
		}
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public static GameObject Find(string name) { return EngineHost.FindGameObject(name); }
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in EngineHost.AllGameObjects) if (g.m_tag == tag && g.activeInHierarchy) return g;
			return null;
		}
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> r = new List<GameObject>();
			foreach (GameObject g in EngineHost.AllGameObjects) if (g.m_tag == tag && g.activeInHierarchy) r.Add(g);
			return r.ToArray();
		}

		internal void AttachRaw(Component c)
		{
			c.m_gameObject = this;
			m_components.Add(c);
			if (c is Behaviour b) EngineHost.RegisterBehaviour(b);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = EngineHost.FindType(className);
			if (t == null || !typeof(Component).IsAssignableFrom(t))
			{
				Debug.LogError("AddComponent: no component type named '" + className + "'");
				return null;
			}
			return AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			if (m_destroyed || type == null) return null;
			if (type == typeof(Transform)) return m_transform;
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type req in new[] { rc.m_Type0, rc.m_Type1, rc.m_Type2 })
					if (req != null && GetComponent(req) == null && !req.IsAbstract) AddComponent(req);
			Component c = (Component)NewInstance(type);
			AttachRaw(c);
			if (activeInHierarchy) c.SetHierarchyActive(true);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) return t;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) return c;
			return null;
		}
		public Component GetComponent(string type)
		{
			foreach (Component c in m_components)
				if (!c.m_destroyed && (c.GetType().Name == type || c.GetType().FullName == type)) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			List<T> r = new List<T>();
			foreach (Component c in m_components) if (c is T t && !c.m_destroyed) r.Add(t);
			return r.ToArray();
		}
		public Component[] GetComponents(Type type)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in m_components) if (type.IsInstanceOfType(c) && !c.m_destroyed) r.Add(c);
			return r.ToArray();
		}

		// Active ignoring the asset flag, so a prefab's own components can be found.
		internal bool ActiveInTree
		{
			get
			{
				for (Transform t = m_transform; !ReferenceEquals(t, null); t = t.m_parent)
					if (!t.m_gameObject.m_activeSelf || t.m_gameObject.m_destroyed) return false;
				return true;
			}
		}

		void Collect<T>(List<T> r, bool includeInactive, bool first)
		{
			if (!includeInactive && !ActiveInTree) return;
			foreach (Component c in m_components)
				if (c is T t && !c.m_destroyed) { r.Add(t); if (first) return; }
			foreach (Transform child in m_transform.m_children)
			{
				child.m_gameObject.Collect(r, includeInactive, first);
				if (first && r.Count > 0) return;
			}
		}
		public T GetComponentInChildren<T>()
		{
			List<T> r = new List<T>(); Collect(r, false, true);
			return r.Count > 0 ? r[0] : default(T);
		}
		public Component GetComponentInChildren(Type type)
		{
			foreach (Component c in GetComponentsInChildren(type, false)) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> r = new List<T>(); Collect(r, includeInactive, false);
			return r.ToArray();
		}
		public Component[] GetComponentsInChildren(Type type) { return GetComponentsInChildren(type, false); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> r = new List<Component>();
			foreach (Component c in GetComponentsInChildren<Component>(includeInactive)) if (type.IsInstanceOfType(c)) r.Add(c);
			return r.ToArray();
		}
		public T GetComponentInParent<T>()
		{
			for (Transform t = m_transform; t != null; t = t.m_parent)
			{
				if (!t.m_gameObject.ActiveInTree) continue;
				T c = t.m_gameObject.GetComponent<T>();
				if (c != null) return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool any = false;
			foreach (Component c in m_components.ToArray())
				if (c is MonoBehaviour mb && !c.m_destroyed && EngineHost.SendUserMessage(mb, methodName, value)) any = true;
			if (!any && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void BroadcastMessage(string methodName) { BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void BroadcastMessage(string methodName, object value) { BroadcastMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		/// <summary>
		/// The options argument is ignored here, so an unanswered broadcast stays silent, unlike
		/// Unity, which logs a no-receiver error under RequireReceiver.
		/// </summary>
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			SendMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in m_transform.m_children.ToArray())
				child.m_gameObject.BroadcastMessage(methodName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
