// Stand-in for Easy Save 2's static ES2 class: save files are JSON objects (tag -> value) under Application.persistentDataPath.
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class ES2
{
	public static bool initialised = false;

	public static void Init()
	{
		initialised = true;
	}

	public static bool Exists(string path)
	{
		string tag;
		string file = FullPath(path, out tag);
		if (!File.Exists(file))
		{
			return false;
		}
		return tag == null || LoadFile(file).ContainsKey(tag);
	}

	/// <summary>Deletes the file, or only one tag of it when the path ends in "?tag=name".</summary>
	public static void Delete(string path)
	{
		string tag;
		string file = FullPath(path, out tag);
		if (!File.Exists(file))
		{
			return;
		}
		if (tag == null)
		{
			File.Delete(file);
			return;
		}
		JObject data = LoadFile(file);
		if (data.Remove(tag))
		{
			SaveFile(file, data);
		}
	}

	internal static string FullPath(string path, out string tag)
	{
		tag = null;
		int q = path.IndexOf("?tag=", System.StringComparison.Ordinal);
		if (q >= 0)
		{
			tag = path.Substring(q + 5);
			path = path.Substring(0, q);
		}
		return Path.IsPathRooted(path) ? path : Path.Combine(UnityEngine.Application.persistentDataPath, path);
	}

	internal static JObject LoadFile(string file)
	{
		if (!File.Exists(file))
		{
			return new JObject();
		}
		string text = File.ReadAllText(file);
		return string.IsNullOrWhiteSpace(text) ? new JObject() : JObject.Parse(text);
	}

	internal static void SaveFile(string file, JObject data)
	{
		string dir = Path.GetDirectoryName(file);
		if (!string.IsNullOrEmpty(dir))
		{
			Directory.CreateDirectory(dir);
		}
		string temp = file + ".tmp";
		File.WriteAllText(temp, data.ToString(Formatting.Indented));
		// Easy Save 2 parses its own format here, so the path's ?tag= part must not reach the file
		// name.
		File.Move(temp, file, true);
	}

	internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
	{
		ReferenceLoopHandling = ReferenceLoopHandling.Ignore
	});
}
