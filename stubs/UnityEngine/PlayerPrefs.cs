// Stand-in for Unity's PlayerPrefs: a JSON key-value file (PlayerPrefs.json) in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		const string FileName = "PlayerPrefs.json";
		static Dictionary<string, object> s_values;
		static string s_loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

		// Loaded lazily from the current persistent data path, again whenever that path changes.
		static Dictionary<string, object> Values
		{
			get
			{
				string path = FilePath;
				if (s_values == null || s_loadedFrom != path) Load(path);
				return s_values;
			}
		}

		// Host side: drop unsaved values and read the file again.
		public static void Reload() { s_values = null; s_loadedFrom = null; }

		static void Load(string path)
		{
			s_values = new Dictionary<string, object>();
			s_loadedFrom = path;
			if (!File.Exists(path)) return;
			foreach (JProperty p in JObject.Parse(File.ReadAllText(path)).Properties())
			{
				if (p.Value.Type == JTokenType.Integer) s_values[p.Name] = p.Value.Value<int>();
				else if (p.Value.Type == JTokenType.Float) s_values[p.Name] = p.Value.Value<float>();
				else s_values[p.Name] = p.Value.Value<string>();
			}
		}

		/// <summary>
		/// Values reach the file only through this call; Unity also writes them when the
		/// application quits.
		/// </summary>
		public static void Save()
		{
			Dictionary<string, object> v = Values;
			JObject o = new JObject();
			foreach (KeyValuePair<string, object> kv in v)
			{
				if (kv.Value is int i) o[kv.Key] = i;
				else if (kv.Value is float f) o[kv.Key] = new JValue((double)f);
				else o[kv.Key] = (string)kv.Value;
			}
			File.WriteAllText(s_loadedFrom, o.ToString());
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void DeleteAll() { Values.Clear(); }

		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
	}
}
