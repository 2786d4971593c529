// Stand-in for Unity's Resources: loads assets and prefabs from JSON files under the game's Resources folder, each file once.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class Resources
	{
		static string s_root;
		static readonly Dictionary<string, Object[]> s_cache = new Dictionary<string, Object[]>();
		static readonly HashSet<string> s_loading = new HashSet<string>();

		// The folder that holds the JSON files; by default "Resources" next to the game assembly.
		public static string RootFolder
		{
			get { return s_root ?? Path.Combine(AppContext.BaseDirectory, "Resources"); }
			set { s_root = value; ClearCache(); }
		}

		public static void ClearCache()
		{
			s_cache.Clear();
		}

		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static T Load<T>(string path) where T : Object
		{
			return Load(path, typeof(T)) as T;
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			string file = FindFile(path);
			if (file != null)
			{
				foreach (Object o in LoadFile(file, path))
				{
					Object r = Fit(o, systemTypeInstance);
					if (r != null)
						return r;
				}
				return null;
			}
			// An asset inside a file that holds several: the last part of the path is its name.
			string dir = Path.GetDirectoryName(path.Replace('\\', '/')) ?? "";
			string name = Path.GetFileName(path);
			string folder = FindFolder(dir);
			if (folder == null)
				return null;
			foreach (string f in Directory.GetFiles(folder, "*.json"))
				foreach (Object o in LoadFile(f, Path.Combine(dir, Path.GetFileNameWithoutExtension(f))))
					if (o != null && o.name == name)
					{
						Object r = Fit(o, systemTypeInstance);
						if (r != null)
							return r;
					}
			return null;
		}

		public static Object[] LoadAll(string path)
		{
			return LoadAll(path, typeof(Object));
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			Object[] all = LoadAll(path, typeof(T));
			T[] result = new T[all.Length];
			for (int i = 0; i < all.Length; i++)
				result[i] = (T)all[i];
			return result;
		}

		// Every asset of that type (or derived) in the folder and its subfolders, or in the file of that path.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			List<Object> result = new List<Object>();
			List<string> files = new List<string>();
			string single = FindFile(path);
			if (single != null)
				files.Add(single);
			string folder = FindFolder(path);
			if (folder != null)
			{
				string[] found = Directory.GetFiles(folder, "*.json", SearchOption.AllDirectories);
				Array.Sort(found, StringComparer.Ordinal);
				files.AddRange(found);
			}
			string root = Path.GetFullPath(RootFolder);
			foreach (string f in files)
			{
				string rel = Path.GetRelativePath(root, f);
				rel = rel.Substring(0, rel.Length - ".json".Length).Replace('\\', '/');
				foreach (Object o in LoadFile(f, rel))
				{
					Object r = Fit(o, systemTypeInstance);
					if (r != null)
						result.Add(r);
				}
			}
			return result.ToArray();
		}

		static Object Fit(Object o, Type type)
		{
			if (o == null)
				return null;
			if (type == null || type.IsInstanceOfType(o))
				return o;
			GameObject go = o as GameObject;
			if (go != null && typeof(Component).IsAssignableFrom(type))
				return go.GetComponent(type);
			return null;
		}

		static Object[] LoadFile(string file, string path)
		{
			string key = Path.GetFullPath(file);
			Object[] objects;
			if (s_cache.TryGetValue(key, out objects))
				return objects;
			if (!s_loading.Add(key))
			{
				Console.Error.WriteLine("warning: Resources/" + path + " refers to itself while loading");
				return new Object[0];
			}
			try
			{
				JToken json;
				try
				{
					json = JToken.Parse(File.ReadAllText(key));
				}
				catch (Exception e)
				{
					Console.Error.WriteLine("warning: Resources/" + path + ".json: " + e.Message);
					json = new JArray();
				}
				List<Object> list = new List<Object>();
				if (json is JArray)
				{
					JArray arr = (JArray)json;
					for (int i = 0; i < arr.Count; i++)
						list.Add(BuildOne(arr[i], path + "[" + i + "]", null));
				}
				else
					list.Add(BuildOne(json, path, Path.GetFileName(path)));
				objects = list.ToArray();
				s_cache[key] = objects;
				return objects;
			}
			finally
			{
				s_loading.Remove(key);
			}
		}

		static Object BuildOne(JToken json, string path, string defaultName)
		{
			JObject o = json as JObject;
			if (o == null)
			{
				Console.Error.WriteLine("warning: JSON Resources/" + path + ": expected an object");
				return null;
			}
			try
			{
				string type = (string)o["type"];
				if (type == null || type == "GameObject")
					return ObjectBuilder.BuildPrefab(o, defaultName, "Resources/" + path);
				return ObjectBuilder.BuildAssetNamed(o, defaultName, "Resources/" + path);
			}
			catch (Exception e)
			{
				Console.Error.WriteLine("warning: JSON Resources/" + path + ": " + e);
				return null;
			}
		}

		static string FindFile(string path)
		{
			string dir = FindFolder(Path.GetDirectoryName(path.Replace('\\', '/')) ?? "");
			if (dir == null)
				return null;
			string exact = Path.Combine(dir, Path.GetFileName(path) + ".json");
			if (File.Exists(exact))
				return exact;
			foreach (string f in Directory.GetFiles(dir, "*.json"))
				if (string.Equals(Path.GetFileName(f), Path.GetFileName(exact), StringComparison.OrdinalIgnoreCase))
					return f;
			return null;
		}

		// The folder of a path under the root, matched without regard to case as Unity's asset paths are.
		static string FindFolder(string path)
		{
			string dir = RootFolder;
			if (!Directory.Exists(dir))
				return null;
			foreach (string part in path.Replace('\\', '/').Split('/'))
			{
				if (part.Length == 0)
					continue;
				string next = Path.Combine(dir, part);
				if (!Directory.Exists(next))
				{
					next = null;
					foreach (string d in Directory.GetDirectories(dir))
						if (string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase))
							next = d;
					if (next == null)
						return null;
				}
				dir = next;
			}
			return dir;
		}
	}
}
