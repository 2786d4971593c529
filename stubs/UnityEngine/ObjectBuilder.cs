// Stand-in for Unity's serialized-object loading: builds assets, prefabs and scenes from the JSON object format of DESIGN.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class ObjectBuilder
	{
		const BindingFlags Inst = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		/// <summary>
		/// Nested [Serializable] objects and placeholder game objects are filled only three levels
		/// deep here, while Unity's serializer creates nested serializable objects down to its
		/// depth limit of ten.
		/// </summary>
		const int FillDepth = 3;

		// A prefab (built by Resources, or a placeholder of an asset) is an engine asset root: never in the scene,
		// its activeSelf is the prefab's own "active" that Instantiate copies.
		public static bool IsPrefab(GameObject go)
		{
			return go != null && EngineHost.IsAsset(go);
		}

		class Ctx
		{
			public readonly List<GameObject> Built = new List<GameObject>();
			public readonly List<Action> Fixups = new List<Action>();
			public readonly List<object> ToFill = new List<object>();
			public readonly List<Object> Assets = new List<Object>();
			public readonly List<ScriptableObject> NewAssets = new List<ScriptableObject>();
		}

		// Fields written as an explicit JSON null: left null, never filled with a placeholder.
		static readonly System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<FieldInfo>> s_explicitNulls =
			new System.Runtime.CompilerServices.ConditionalWeakTable<object, HashSet<FieldInfo>>();

		public static Object Build(JToken json, string basePathForNames = null)
		{
			JObject o = json as JObject;
			if (o == null)
			{
				Warn(basePathForNames ?? "", "expected a JSON object");
				return null;
			}
			string defaultName = basePathForNames == null ? null : System.IO.Path.GetFileName(basePathForNames);
			if (IsGameObjectJson(o))
			{
				return BuildTree(o, null, defaultName, false, basePathForNames ?? "");
			}
			return BuildAssetNamed(o, defaultName, basePathForNames ?? "");
		}

		public static ScriptableObject BuildAsset(JObject json)
		{
			return BuildAssetNamed(json, null, "") as ScriptableObject;
		}

		public static GameObject BuildGameObject(JObject json, Transform parent = null)
		{
			Ctx ctx = new Ctx();
			GameObject go = BuildInactive(json, null, null, "", ctx);
			Finish(ctx);
			PutInScene(go, parent);
			return go;
		}

		public static List<GameObject> BuildScene(JArray objects, string sceneName = null)
		{
			string at0 = sceneName ?? "";
			Ctx ctx = new Ctx();
			List<GameObject> roots = new List<GameObject>();
			for (int i = 0; i < objects.Count; i++)
			{
				JObject o = objects[i] as JObject;
				if (o == null)
				{
					Warn(at0 + "[" + i + "]", "expected a game object");
					continue;
				}
				roots.Add(BuildInactive(o, null, null, at0 + "[" + i + "]", ctx));
			}
			Finish(ctx);
			foreach (GameObject go in roots)
				PutInScene(go, null);
			return roots;
		}

		// A Resources prefab: built like a scene object but left inactive and marked as a prefab.
		internal static GameObject BuildPrefab(JObject json, string defaultName, string path)
		{
			return BuildTree(json, null, defaultName, true, path);
		}

		static GameObject BuildTree(JObject json, Transform parent, string defaultName, bool asPrefab, string path)
		{
			Ctx ctx = new Ctx();
			GameObject go = BuildInactive(json, null, defaultName, path, ctx);
			Finish(ctx);
			if (!asPrefab)
				PutInScene(go, parent);
			return go;
		}

		internal static Object BuildAssetNamed(JObject json, string defaultName, string path)
		{
			Ctx ctx = new Ctx();
			Object asset = BuildUnityObject(json, typeof(Object), path, ctx);
			if (asset == null)
				return null;
			if (json["name"] == null && defaultName != null)
				asset.name = defaultName;
			Finish(ctx);
			return asset;
		}

		static bool IsGameObjectJson(JObject o)
		{
			string t = (string)o["type"];
			return t == null || t == "GameObject";
		}

		static bool ActiveOf(JObject json)
		{
			JToken a = json["active"];
			return a == null || a.Type == JTokenType.Null || (bool)a;
		}

		// The built root (an asset until now) joins the scene: Awake/OnEnable run for its active objects.
		static void PutInScene(GameObject go, Transform parent)
		{
			if (parent == null)
			{
				EngineHost.AddToScene(go);
				return;
			}
			bool active = go.activeSelf;
			go.SetActive(false);
			go.m_isAsset = false;
			go.transform.SetParent(parent, false);
			go.SetActive(active);
		}

		// Resolves the "#name" references, then fills the null serialized references with placeholders.
		static void Finish(Ctx ctx)
		{
			foreach (Action a in ctx.Fixups)
				a();
			foreach (object o in ctx.ToFill)
			{
				Component c = o as Component;
				if (c != null)
					FillReferences(o, c.gameObject, 0);
				else
					FillReferences(o, null, 0);
			}
			foreach (ScriptableObject so in ctx.NewAssets)
			{
				EngineHost.SendEngineMessage(so, "Awake");
				EngineHost.SendEngineMessage(so, "OnEnable");
			}
		}

		// Creates the game object, its components with their fields, and its children, under an asset root: no messages yet.
		static GameObject BuildInactive(JObject json, Transform parent, string defaultName, string path, Ctx ctx)
		{
			string name = (string)json["name"] ?? defaultName ?? "GameObject";
			GameObject go = new GameObject(name);
			if (parent != null)
			{
				go.SetActive(false);
				go.transform.SetParent(parent, false);
			}
			else
				EngineHost.MakeAsset(go);
			go.SetActive(ActiveOf(json));
			ctx.Built.Add(go);
			foreach (JProperty p in json.Properties())
			{
				string at = path + "." + p.Name;
				switch (p.Name)
				{
					case "name": case "type": case "active": case "components": case "children":
						break;
					case "tag":
						go.tag = (string)p.Value;
						break;
					case "layer":
						if (p.Value.Type == JTokenType.Integer)
							go.layer = (int)p.Value;
						else
						{
							int layer = LayerMask.NameToLayer((string)p.Value);
							if (layer < 0)
								Warn(at, "unknown layer " + p.Value);
							else
								go.layer = layer;
						}
						break;
					case "position":
						go.transform.localPosition = (Vector3)Convert(p.Value, typeof(Vector3), at, ctx, null);
						break;
					case "rotation":
						go.transform.localRotation = (Quaternion)Convert(p.Value, typeof(Quaternion), at, ctx, null);
						break;
					case "scale":
						go.transform.localScale = (Vector3)Convert(p.Value, typeof(Vector3), at, ctx, null);
						break;
					default:
						Warn(at, "unknown game object key");
						break;
				}
			}
			JArray comps = json["components"] as JArray;
			if (comps != null)
			{
				HashSet<Component> fromJson = new HashSet<Component>();
				for (int i = 0; i < comps.Count; i++)
				{
					string at = path + ".components[" + i + "]";
					JObject cj = comps[i] as JObject;
					string typeName = cj == null ? null : (string)cj["type"];
					Type t = typeName == null ? null : FindType(typeName, typeof(Component));
					if (t == null || !typeof(Component).IsAssignableFrom(t))
					{
						Warn(at, "unknown component type " + typeName);
						continue;
					}
					// Reuse a component already there (the Transform, or one added by RequireComponent).
					Component c = go.GetComponent(t);
					if (c == null || fromJson.Contains(c) || c.GetType() != t)
						c = go.AddComponent(t);
					if (c == null)
					{
						Warn(at, "could not add " + typeName);
						continue;
					}
					fromJson.Add(c);
					SetMembers(c, cj, at, ctx);
					if (c is MonoBehaviour)
						ctx.ToFill.Add(c);
				}
			}
			JArray children = json["children"] as JArray;
			if (children != null)
			{
				for (int i = 0; i < children.Count; i++)
				{
					string at = path + ".children[" + i + "]";
					JObject ch = children[i] as JObject;
					if (ch == null)
					{
						Warn(at, "expected a game object");
						continue;
					}
					BuildInactive(ch, go.transform, null, at, ctx);
				}
			}
			return go;
		}

		// ---- members ----

		static void SetMembers(object target, JObject json, string path, Ctx ctx)
		{
			foreach (JProperty p in json.Properties())
			{
				if (p.Name == "type")
					continue;
				string at = path + "." + p.Name;
				if (p.Name == "name" && target is Object)
				{
					((Object)target).name = (string)p.Value;
					continue;
				}
				MemberInfo m = FindMember(target.GetType(), p.Name);
				if (m == null)
				{
					Warn(at, "no field or property " + p.Name + " on " + target.GetType().Name);
					continue;
				}
				FieldInfo f = m as FieldInfo;
				PropertyInfo pi = m as PropertyInfo;
				Type mt = f != null ? f.FieldType : pi.PropertyType;
				if (f != null && p.Value.Type == JTokenType.Null)
					s_explicitNulls.GetOrCreateValue(target).Add(f);
				Action<object> set = v =>
				{
					try
					{
						if (f != null)
							f.SetValue(target, v);
						else
							pi.SetValue(target, v);
					}
					catch (Exception e)
					{
						Warn(at, e.GetBaseException().Message);
					}
				};
				object value;
				try
				{
					value = Convert(p.Value, mt, at, ctx, set);
				}
				catch (Exception e)
				{
					Warn(at, e.GetBaseException().Message);
					continue;
				}
				if (value != Deferred)
					set(value);
				// A property setter may copy the array before its "#name" entries are resolved: set it again after them.
				if (pi != null && value is Object[])
					ctx.Fixups.Add(() => set(value));
			}
		}

		static bool IsCoreType(Type t)
		{
			return t.Assembly == typeof(Object).Assembly && t.Namespace == "UnityEngine"
				&& (t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
					|| t == typeof(ScriptableObject) || t == typeof(GameObject) || t == typeof(Transform));
		}

		static MemberInfo FindMember(Type type, string name)
		{
			if (name.Length == 0)
				return null;
			string[] names = { name, char.ToUpperInvariant(name[0]) + name.Substring(1), char.ToLowerInvariant(name[0]) + name.Substring(1) };
			foreach (string n in names)
			{
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					FieldInfo f = t.GetField(n, Inst);
					if (f != null && !f.IsInitOnly && (f.IsPublic || !IsCoreType(t)))
						return f;
				}
				// Writable properties are accepted when no field matches, and their setters run,
				// whereas Unity's serialized data only ever sets fields.
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
				{
					PropertyInfo p = t.GetProperty(n, Inst);
					if (p != null && p.CanWrite && p.GetIndexParameters().Length == 0 && p.SetMethod != null
						&& (p.SetMethod.IsPublic || !IsCoreType(t)))
						return p;
				}
			}
			return null;
		}

		// ---- values ----

		static readonly object Deferred = new object();

		static object Convert(JToken tok, Type type, string path, Ctx ctx, Action<object> setLater)
		{
			if (tok == null || tok.Type == JTokenType.Null)
				return type.IsValueType ? Activator.CreateInstance(type) : null;
			Type nullable = Nullable.GetUnderlyingType(type);
			if (nullable != null)
				return Convert(tok, nullable, path, ctx, setLater);
			if (type == typeof(string))
				return tok.Type == JTokenType.String ? (string)tok : tok.ToString(Newtonsoft.Json.Formatting.None);
			if (type == typeof(object))
				return tok.ToObject<object>();
			if (type.IsEnum)
			{
				if (tok.Type == JTokenType.Integer)
					return Enum.ToObject(type, (long)tok);
				return Enum.Parse(type, (string)tok, true);
			}
			if (type.IsPrimitive || type == typeof(decimal))
				return tok.ToObject(type);
			if (typeof(Object).IsAssignableFrom(type))
				return ConvertUnityObject(tok, type, path, ctx, setLater);
			if (tok is JArray && IsUnityStruct(type))
				return ConvertStruct((JArray)tok, type, path);
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				JArray arr = AsArray(tok);
				Array result = Array.CreateInstance(et, arr.Count);
				for (int i = 0; i < arr.Count; i++)
				{
					int idx = i;
					object v = Convert(arr[i], et, path + "[" + i + "]", ctx, x => result.SetValue(x, idx));
					if (v != Deferred)
						result.SetValue(v, i);
				}
				return result;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				Type et = type.GetGenericArguments()[0];
				JArray arr = AsArray(tok);
				IList list = (IList)Activator.CreateInstance(type);
				for (int i = 0; i < arr.Count; i++)
				{
					int idx = i;
					object v = Convert(arr[i], et, path + "[" + i + "]", ctx, x => list[idx] = x);
					list.Add(v == Deferred ? (et.IsValueType ? Activator.CreateInstance(et) : null) : v);
				}
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				Type[] ga = type.GetGenericArguments();
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				JObject o = tok as JObject;
				if (o == null)
					throw new FormatException("expected an object for " + type.Name);
				foreach (JProperty p in o.Properties())
				{
					object key = Convert(new JValue(p.Name), ga[0], path, ctx, null);
					object v = Convert(p.Value, ga[1], path + "." + p.Name, ctx, x => dict[key] = x);
					dict[key] = v == Deferred ? null : v;
				}
				return dict;
			}
			if (typeof(Delegate).IsAssignableFrom(type) || type == typeof(Type))
			{
				Warn(path, "cannot set a " + type.Name + " from JSON");
				return null;
			}
			JObject obj = tok as JObject;
			if (obj == null)
				return tok.ToObject(type);
			Type actual = type;
			string typeName = (string)obj["type"];
			if (typeName != null)
			{
				Type found = FindType(typeName, type);
				if (found == null || !type.IsAssignableFrom(found))
					Warn(path, "unknown type " + typeName + " for " + type.Name);
				else
					actual = found;
			}
			if (actual.IsAbstract || actual.IsInterface)
			{
				Warn(path, "abstract type " + actual.Name + " needs a \"type\"");
				return null;
			}
			object instance = NewPlain(actual);
			SetMembers(instance, obj, path, ctx);
			return instance;
		}

		static JArray AsArray(JToken tok)
		{
			return tok as JArray ?? new JArray(tok);
		}

		static object NewPlain(Type t)
		{
			if (t.IsValueType)
				return Activator.CreateInstance(t);
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static bool IsUnityStruct(Type t)
		{
			return t.IsValueType && t.Namespace == "UnityEngine" && !t.IsPrimitive && !t.IsEnum;
		}

		// Vectors [x,y,z,w], Quaternion as euler [x,y,z] or [x,y,z,w], Color [r,g,b(,a)], Rect [x,y,w,h]: the struct's fields in order.
		static object ConvertStruct(JArray arr, Type type, string path)
		{
			float[] v = new float[arr.Count];
			for (int i = 0; i < arr.Count; i++)
				v[i] = (float)arr[i];
			if (type == typeof(Quaternion) && v.Length == 3)
				return Quaternion.Euler(v[0], v[1], v[2]);
			if (type.Name == "Rect" && v.Length == 4)
			{
				ConstructorInfo rc = type.GetConstructor(new[] { typeof(float), typeof(float), typeof(float), typeof(float) });
				if (rc != null)
					return rc.Invoke(new object[] { v[0], v[1], v[2], v[3] });
			}
			object boxed = Activator.CreateInstance(type);
			if (type.Name == "Color" || type.Name == "Color32")
			{
				string[] names = { "r", "g", "b", "a" };
				for (int i = 0; i < names.Length; i++)
				{
					FieldInfo f = type.GetField(names[i]);
					if (f == null)
						continue;
					float x = i < v.Length ? v[i] : (type.Name == "Color" ? 1f : 255f);
					f.SetValue(boxed, System.Convert.ChangeType(x, f.FieldType, CultureInfo.InvariantCulture));
				}
				return boxed;
			}
			FieldInfo[] fields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);
			if (v.Length > fields.Length)
				Warn(path, "too many values for " + type.Name);
			for (int i = 0; i < fields.Length && i < v.Length; i++)
				fields[i].SetValue(boxed, System.Convert.ChangeType(v[i], fields[i].FieldType, CultureInfo.InvariantCulture));
			return boxed;
		}

		// A Unity object: a Resources path, "#name" of the same scene, or an inline object.
		static object ConvertUnityObject(JToken tok, Type type, string path, Ctx ctx, Action<object> setLater)
		{
			if (tok.Type == JTokenType.String)
			{
				string s = (string)tok;
				if (s.Length == 0)
					return null;
				if (s[0] == '#')
				{
					string name = s.Substring(1);
					// "#name:Type" names which of that object's components is meant, as the inspector stores it.
					int colon = name.IndexOf(':');
					if (colon >= 0)
					{
						Type named = FindType(name.Substring(colon + 1), type);
						if (named == null)
							Warn(path, "no " + type.Name + " type " + name.Substring(colon + 1));
						else
							type = named;
						name = name.Substring(0, colon);
					}
					if (setLater == null)
					{
						Warn(path, "a scene reference is not allowed here");
						return null;
					}
					ctx.Fixups.Add(() =>
					{
						Object found = FindSceneObject(name, type, ctx);
						if (found == null)
							Warn(path, "no " + type.Name + " named " + name + " in the scene");
						else
							setLater(found);
					});
					return Deferred;
				}
				Object loaded = LoadReference(s, type);
				if (loaded == null)
					Warn(path, "no " + type.Name + " at Resources/" + s);
				return loaded;
			}
			JObject o = tok as JObject;
			if (o == null)
			{
				Warn(path, "expected a path or an object for " + type.Name);
				return null;
			}
			return BuildUnityObject(o, type, path, ctx);
		}

		static Object LoadReference(string path, Type type)
		{
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				GameObject go = Resources.Load(path, typeof(GameObject)) as GameObject;
				return go == null ? null : ObjectOf(go, type);
			}
			return Resources.Load(path, type);
		}

		static Object ObjectOf(GameObject go, Type type)
		{
			if (type.IsAssignableFrom(typeof(GameObject)))
				return go;
			if (type == typeof(Transform))
				return go.transform;
			if (typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		static Object FindSceneObject(string name, Type type, Ctx ctx)
		{
			foreach (GameObject go in ctx.Built)
			{
				if (go != null && go.name == name)
				{
					Object r = ObjectOf(go, type);
					if (r != null)
						return r;
				}
			}
			foreach (Object a in ctx.Assets)
				if (a != null && a.name == name && type.IsInstanceOfType(a))
					return a;
			if (type.IsAssignableFrom(typeof(GameObject)) || typeof(Component).IsAssignableFrom(type))
			{
				foreach (GameObject live in EngineHost.AllGameObjects)
				{
					if (live == null || live.name != name)
						continue;
					Object r = ObjectOf(live, type);
					if (r != null)
						return r;
				}
			}
			return null;
		}

		// An inline Unity object: an asset ({"type": ...}), a game object, or a plain engine object such as an AnimationClip.
		static Object BuildUnityObject(JObject json, Type type, string path, Ctx ctx)
		{
			Type actual = type;
			string typeName = (string)json["type"];
			if (typeName != null)
			{
				Type found = FindType(typeName, type);
				if (found == null || !type.IsAssignableFrom(found))
				{
					Warn(path, "unknown type " + typeName + " for " + type.Name);
					return null;
				}
				actual = found;
			}
			if (actual == typeof(GameObject) || typeof(Component).IsAssignableFrom(actual))
			{
				// A game object written in place of a reference is a prefab of its own.
				return ObjectOf(BuildInactive(json, null, null, path, ctx), type);
			}
			if (actual.IsAbstract)
			{
				Warn(path, "abstract type " + actual.Name + " needs a \"type\"");
				return null;
			}
			Object obj;
			if (typeof(ScriptableObject).IsAssignableFrom(actual))
			{
				// Awake and OnEnable come after the fields are set, as when Unity loads an asset.
				obj = (Object)Object.NewInstance(actual);
				ctx.ToFill.Add(obj);
				ctx.NewAssets.Add((ScriptableObject)obj);
			}
			else
				obj = (Object)NewPlain(actual);
			SetMembers(obj, json, path, ctx);
			ctx.Assets.Add(obj);
			return obj;
		}

		// ---- placeholders ----

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
				return false;
			if (f.IsPublic)
				return true;
			foreach (object a in f.GetCustomAttributes(false))
			{
				string n = a.GetType().Name;
				// A JsonProperty attribute also counts as serialized here, though Unity's
				// serializer does not honour it.
				if (n == "SerializeField" || n == "SerializeFieldAttribute" || n == "JsonPropertyAttribute")
					return true;
			}
			return false;
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && t != typeof(string)
				&& !typeof(Delegate).IsAssignableFrom(t)
				&& (t.IsDefined(typeof(SerializableAttribute), false) || t.IsDefined(typeof(Newtonsoft.Json.JsonObjectAttribute), true));
		}

		// Fills null serialized fields: strings "", empty arrays and lists, new [Serializable] objects, and blank Unity objects.
		static void FillReferences(object target, GameObject anchor, int depth)
		{
			for (Type t = target.GetType(); t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(Inst))
				{
					if (!IsSerialized(f))
						continue;
					Type ft = f.FieldType;
					object v = f.GetValue(target);
					if (v != null)
					{
						if (depth >= FillDepth || v is Object)
							continue;
						if (v is IList list)
						{
							if (!(v is Array && ((Array)v).Rank > 1))
								foreach (object e in list)
									if (e != null && IsSerializableClass(e.GetType()))
										FillReferences(e, anchor, depth + 1);
						}
						else if (IsSerializableClass(v.GetType()) && !(v is IEnumerable))
							FillReferences(v, anchor, depth + 1);
						continue;
					}
					HashSet<FieldInfo> nulls;
					if (ft.IsAbstract || ft.IsInterface || typeof(Delegate).IsAssignableFrom(ft)
						|| (s_explicitNulls.TryGetValue(target, out nulls) && nulls.Contains(f)))
						continue;
					object fill = null;
					if (ft == typeof(string))
						fill = "";
					else if (ft.IsArray)
						fill = Array.CreateInstance(ft.GetElementType(), 0);
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>))
						fill = Activator.CreateInstance(ft);
					else if (typeof(Object).IsAssignableFrom(ft))
						fill = Placeholder(ft, f.Name, anchor, depth);
					else if (IsSerializableClass(ft) && depth < FillDepth)
					{
						fill = NewPlain(ft);
						FillReferences(fill, anchor, depth + 1);
					}
					if (fill != null)
						f.SetValue(target, fill);
				}
			}
		}

		static Object Placeholder(Type type, string fieldName, GameObject anchor, int depth)
		{
			if (typeof(ScriptableObject).IsAssignableFrom(type))
				return null;
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type))
			{
				if (depth >= FillDepth)
					return null;
				GameObject go = new GameObject(fieldName);
				if (anchor != null)
				{
					go.SetActive(false);
					go.transform.SetParent(anchor.transform, false);
					go.SetActive(true);
				}
				else
					EngineHost.MakeAsset(go);
				if (type == typeof(GameObject) || type == typeof(Transform))
					return ObjectOf(go, type);
				Component c = go.AddComponent(type);
				if (c is MonoBehaviour)
					FillReferences(c, go, depth + 1);
				return c;
			}
			Object o = (Object)NewPlain(type);
			o.name = fieldName;
			return o;
		}

		// ---- types ----

		static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

		// Global namespace first, then UnityEngine, then any type of that simple name (preferring one of the expected base).
		public static Type FindType(string name, Type expected = null)
		{
			string key = name + "|" + (expected == null ? "" : expected.FullName);
			Type found;
			if (s_types.TryGetValue(key, out found))
				return found;
			found = SearchType(name, expected);
			if (found == null)
			{
				try { Assembly.Load("Game"); } catch (Exception) { }
				found = SearchType(name, expected);
			}
			if (found != null)
				s_types[key] = found;
			return found;
		}

		static Type SearchType(string name, Type expected)
		{
			Assembly[] asms = AppDomain.CurrentDomain.GetAssemblies();
			foreach (Assembly a in asms)
			{
				Type t = a.GetType(name, false);
				if (t != null && (expected == null || expected.IsAssignableFrom(t)))
					return t;
			}
			Type unity = typeof(Object).Assembly.GetType("UnityEngine." + name, false);
			if (unity != null && (expected == null || expected.IsAssignableFrom(unity)))
				return unity;
			Type any = null;
			foreach (Assembly a in asms)
			{
				Type[] types;
				try { types = a.GetTypes(); }
				catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || t.Name != name)
						continue;
					if (expected == null || expected.IsAssignableFrom(t))
						return t;
					if (any == null)
						any = t;
				}
			}
			return any;
		}

		static void Warn(string path, string message)
		{
			Console.Error.WriteLine("warning: JSON " + path + ": " + message);
		}
	}
}
