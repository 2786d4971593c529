/*
 * Holds loosely typed values in an in-memory Hashtable keyed by string, and persists the whole
 * table to a binary file under Application.persistentDataPath. Set and Get calls touch only
 * memory, and nothing reaches disk until Save. Load replaces the in-memory table with the file's
 * contents, so it should run before any Set whose value must survive. Reading uses a binder that
 * limits which types the file may contain.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

public class SGKeyValueStore
{
	private Hashtable m_data = null;
	private string m_fileName;
	
	
	public SGKeyValueStore(string fileName)
	{
		// The extension is added here, so new SGKeyValueStore("settings") uses settings.dat. The
		// static Delete takes the full file name instead.
		m_fileName = fileName + ".dat";
		m_data = new Hashtable();
	}
	
	public void Save()
	{
		BinaryFormatter bf = new BinaryFormatter();
		// File.Create truncates any existing file, so each Save rewrites the full table.
		FileStream file = File.Create(Application.persistentDataPath + "/" + m_fileName);
		bf.Serialize(file, m_data);
		file.Close();
	}
	
	public void Load()
	{
		// With no file, the current table is kept unchanged.
		if(File.Exists(Application.persistentDataPath + "/" + m_fileName))
		{
			BinaryFormatter bf = new BinaryFormatter();
			bf.Binder = new SaveDataBinder();
			FileStream fileToLoad = File.Open(Application.persistentDataPath + "/" + m_fileName, FileMode.Open);
			
			// The whole table is replaced, dropping any keys set before loading; the file is closed
			// even when it cannot be read.
			try
			{
				m_data = (Hashtable)bf.Deserialize(fileToLoad);
			}
			finally
			{
				fileToLoad.Close();
			}
		}
	}
	
	public void Delete()
	{
		// Clears memory as well as the file, so a later Save writes an empty table rather than
		// bringing old values back.
		m_data.Clear();
		File.Delete(Application.persistentDataPath + "/" + m_fileName);
		Debug.Log("SGKeyValueStore: " + m_fileName + "  file deleted!");	
	}
	
	public static void Delete(string fileName)
	{
		// No extension is appended here; pass the name including .dat.
		File.Delete(Application.persistentDataPath + "/" + fileName);
	}
	
	public void Clear()
	{
		m_data.Clear();
		Debug.Log("SGKeyValueStore: " + m_fileName + "  data cleared!");
	}
	
	public void RemoveKey(string key)
	{
		if(m_data.ContainsKey(key))
		{
			m_data.Remove(key);
			Debug.Log("SGKeyValueStore: [" + key + "] key removed from " + m_fileName);
		}
		else
		{
			Debug.Log("SGKeyValueStore: You are trying to remove [" + key + "] key that doesn't exist in " + m_fileName);
		}
	}
	
	public void SetInt(string key, int value)
	{
		// Hashtable.Add throws on an existing key, hence the check. The indexer alone would add or
		// replace, as SetDateTime does.
		if(!m_data.ContainsKey(key))
		{
			m_data.Add(key, value);
		}
		else
		{
			m_data[key] = value;
		}
	}
	
	public int GetInt(string key, int defaultValue)
	{
		if(m_data.ContainsKey(key))
		{
			// Unboxing needs the exact stored type: a key written with SetFloat and read here
			// throws InvalidCastException rather than returning the default.
			return (int)m_data[key];
		}
		else
		{
			return defaultValue;
		}
	}

	public void SetFloat(string key, float value)
	{
		if(!m_data.ContainsKey(key))
		{
			m_data.Add(key, value);
		}
		else
		{
			m_data[key] = value;
		}
	}
	
	public float GetFloat(string key, float defaultValue)
	{
		if(m_data.ContainsKey(key))
		{
			return (float)m_data[key];
		}
		else
		{
			return defaultValue;
		}
	}
	
	public void SetString(string key, string value)
	{
		if(!m_data.ContainsKey(key))
		{
			m_data.Add(key, value);
		}
		else
		{
			m_data[key] = value;
		}
	}

	public string GetString(string key, string defaultValue)
	{
		if(m_data.ContainsKey(key))
		{
			return (string)m_data[key];
		}
		else
		{
			return defaultValue;
		}
	}

	public void SetBool(string key, bool value)
	{
		if(!m_data.ContainsKey(key))
		{
			m_data.Add(key, value);
		}
		else
		{
			m_data[key] = value;
		}
	}

	public bool GetBool(string key, bool defaultValue)
	{
		if(m_data.ContainsKey(key))
		{
			return (bool)m_data[key];
		}
		else
		{
			return defaultValue;
		}
	}

	public void SetDateTime(string key, DateTime dateTime)
	{
		m_data[key] = dateTime;
	}

	public DateTime GetDateTime(string key, DateTime defaultValue)
	{
		if(m_data.ContainsKey(key))
		{
			return (DateTime)m_data[key];
		}
		else
		{
			return defaultValue;
		}
	}

	public bool Contains(string key)
	{
		return m_data.Contains(key);
	}

	public int Count
	{
		get{ return m_data.Count; }
	}

	// Only the types this store writes may be read back
	private sealed class SaveDataBinder : SerializationBinder
	{
		/// <summary>
		/// Matched by full type name. The collection, comparer and object-array entries cover what
		/// a serialized Hashtable itself carries; the rest are the value types the Set methods
		/// store.
		/// </summary>
		private static readonly string[] s_allowedTypes = new string[]
		{
			"System.Collections.Hashtable",
			"System.Collections.IComparer",
			"System.Collections.IHashCodeProvider",
			"System.Collections.IEqualityComparer",
			"System.Object[]",
			"System.String",
			"System.Int32",
			"System.Single",
			"System.Boolean",
			"System.DateTime",
		};

		public override Type BindToType(string assemblyName, string typeName)
		{
			// Accepts a type only when it comes from mscorlib and its name is listed. Anything
			// else aborts Deserialize with a SerializationException before m_data is assigned, so
			// the table keeps its previous contents.
			if(assemblyName != null && assemblyName.StartsWith("mscorlib") && Array.IndexOf(s_allowedTypes, typeName) >= 0)
			{
				return Type.GetType(typeName);
			}

			throw new SerializationException("SGKeyValueStore: unexpected type " + typeName);
		}
	}
}
