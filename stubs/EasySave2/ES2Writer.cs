// Stand-in for Easy Save 2's ES2Writer: collects tagged values and merges them into the save file on Save().
using System;
using Newtonsoft.Json.Linq;

public class ES2Writer : IDisposable
{
	private readonly string m_file;
	private JObject m_pending = new JObject();

	private ES2Writer(string path)
	{
		string tag;
		m_file = ES2.FullPath(path, out tag);
	}

	public static ES2Writer Create(string path)
	{
		return new ES2Writer(path);
	}

	public void Write<T>(T data, string tag)
	{
		m_pending[tag] = data == null ? JValue.CreateNull() : JToken.FromObject(data, ES2.Serializer);
	}

	/// <summary>Replaces the written tags in the file and keeps every other tag already there.</summary>
	public void Save()
	{
		JObject data = ES2.LoadFile(m_file);
		foreach (var pair in m_pending)
		{
			data[pair.Key] = pair.Value;
		}
		ES2.SaveFile(m_file, data);
		m_pending = new JObject();
	}

	public void Dispose()
	{
		m_pending = new JObject();
	}
}
