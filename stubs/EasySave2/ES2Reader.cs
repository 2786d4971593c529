// Stand-in for Easy Save 2's ES2Reader: reads tagged values from the JSON save file as it was when the reader was created.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

public class ES2Reader : IDisposable
{
	private JObject m_data;

	private ES2Reader(string path)
	{
		string tag;
		m_data = ES2.LoadFile(ES2.FullPath(path, out tag));
	}

	public static ES2Reader Create(string path)
	{
		return new ES2Reader(path);
	}

	public bool TagExists(string tag)
	{
		return m_data.ContainsKey(tag);
	}

	public T Read<T>(string tag)
	{
		JToken token;
		if (!m_data.TryGetValue(tag, out token))
		{
			throw new KeyNotFoundException("ES2Reader: tag '" + tag + "' does not exist in this file.");
		}
		return token.ToObject<T>(ES2.Serializer);
	}

	public T[] ReadArray<T>(string tag)
	{
		return Read<T[]>(tag);
	}

	public List<T> ReadList<T>(string tag)
	{
		return Read<List<T>>(tag);
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag)
	{
		return Read<Dictionary<TKey, TValue>>(tag);
	}

	public void Dispose()
	{
		m_data = new JObject();
	}
}
