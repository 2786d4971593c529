// Stand-in for Unity's Object: names, ids, "destroyed equals null", Destroy, Instantiate (hierarchy clone), FindObjectsOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		static int s_nextId;
		int m_instanceId = ++s_nextId;
		string m_name = "";
		internal bool m_destroyed;

		public virtual string name { get { return m_name; } set { m_name = value ?? ""; } }
		public int GetInstanceID() { return m_instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }
		public override bool Equals(object o) { return o is Object other ? this == other : (o == null && !Alive(this)); }
		public override int GetHashCode() { return m_instanceId; }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.m_destroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool la = Alive(a), lb = Alive(b);
			if (!la || !lb) return la == lb;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return Alive(o); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (Alive(obj)) EngineHost.DeferDestroy(obj, t); }
		/// <summary>
		/// Both overloads always pass true and ignore allowDestroyingAssets, so assets are
		/// destroyed here where Unity would refuse with an error unless that flag is true.
		/// </summary>
		public static void DestroyImmediate(Object obj) { EngineHost.DestroyNow(obj, true); }
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) { EngineHost.DestroyNow(obj, true); }
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			// A child object marks its root here, whereas Unity warns that DontDestroyOnLoad only
			// works for root objects and leaves the object to be unloaded.
			if (Alive(go)) go.transform.root.gameObject.m_dontDestroyOnLoad = true;
		}

		public static Object Instantiate(Object original) { return Clone(original, false, Vector3.zero, Quaternion.identity); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, false, Vector3.zero, Quaternion.identity); }

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			List<T> r = new List<T>();
			foreach (Object o in EngineHost.FindActive(typeof(T))) r.Add((T)o);
			return r.ToArray();
		}
		public static Object[] FindObjectsOfType(Type type) { return EngineHost.FindActive(type).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { List<Object> l = EngineHost.FindActive(typeof(T)); return l.Count > 0 ? (T)l[0] : null; }
		public static Object FindObjectOfType(Type type) { List<Object> l = EngineHost.FindActive(type); return l.Count > 0 ? l[0] : null; }

		// ---- cloning ----
		static Object Clone(Object original, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			if (srcGo == null)
			{
				Object copy = (Object)NewInstance(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map, 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject root = CloneObjects(srcGo, null, map);
			foreach (KeyValuePair<Object, Object> kv in new List<KeyValuePair<Object, Object>>(map))
				if (kv.Key is Component && !(kv.Key is Transform)) CopyFields(kv.Key, kv.Value, map, 0);
			root.name = srcGo.name + "(Clone)";
			if (placed) { root.transform.position = position; root.transform.rotation = rotation; }
			else { root.transform.position = srcGo.transform.position; root.transform.rotation = srcGo.transform.rotation; }
			EngineHost.AddToScene(root);
			return map[original];
		}

		// Builds the clone's objects and components with no messages (the root stays an asset until placed).
		static GameObject CloneObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			if (parent == null) go.m_isAsset = true;
			else go.transform.SetParentRaw(parent);
			go.tag = src.tag; go.layer = src.layer; go.isStatic = src.isStatic; go.m_activeSelf = src.m_activeSelf;
			map[src] = go; map[src.transform] = go.transform;
			Transform st = src.transform, dt = go.transform;
			dt.m_localPosition = st.m_localPosition; dt.m_localRotation = st.m_localRotation; dt.m_localScale = st.m_localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component nc = (Component)NewInstance(c.GetType());
				go.AttachRaw(nc);
				if (c is Behaviour b) ((Behaviour)nc).m_enabled = b.m_enabled;
				map[c] = nc;
			}
			foreach (Transform child in st.m_children.ToArray()) CloneObjects(child.gameObject, dt, map);
			return go;
		}

		internal static object NewInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static bool IsCoreType(Type t)
		{
			return t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);
		}

		internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = src.GetType(); t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Private fields without [SerializeField] are copied here too, whereas Unity's
					// Instantiate carries over only serialized fields and leaves the others at
					// their constructed values.
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					object v = f.GetValue(src);
					if (KeepOwn(v)) continue;
					f.SetValue(dst, CopyValue(v, map, depth));
				}
			}
		}

		// Collections Unity would not serialize (sets, queues, stacks...): the clone keeps its own, as constructed.
		static bool KeepOwn(object v)
		{
			if (!(v is IEnumerable) || v is Object || v is string || v is Array || v is IDictionary) return false;
			Type t = v.GetType();
			return !(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>));
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
		{
			if (v == null) return null;
			if (v is Object o) { Object m; return map.TryGetValue(o, out m) ? m : o; }
			Type t = v.GetType();
			if (t.IsValueType || v is string || depth > 8 || v is Delegate) return v;
			if (v is Array a)
			{
				if (a.Rank != 1) return a.Clone();
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth + 1), i);
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, depth + 1));
				return n;
			}
			// Dictionaries are copied into the clone here, though Unity does not serialize them
			// and a Unity clone would not receive their entries.
			if (v is IDictionary d && t.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary n = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in d) n[e.Key] = CopyValue(e.Value, map, depth + 1);
				return n;
			}
			if ((t.Attributes & TypeAttributes.Serializable) != 0 && t.Assembly != typeof(object).Assembly && !t.FullName.StartsWith("System"))
			{
				object n = NewInstance(t);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(n, CopyValue(f.GetValue(v), map, depth + 1));
				return n;
			}
			return v;
		}
	}
}
