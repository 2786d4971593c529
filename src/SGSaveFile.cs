/*
 * Wraps ES2 reader and writer objects for one save file, adding the .dat extension to the given
 * name. Writes go between StartWrite and EndWrite, which saves and disposes the writer; reads go
 * between StartRead and EndRead. Every read falls back to a default when no reader is open or the
 * tag is absent, so a missing file simply yields defaults. DateTime values are stored as the long
 * from ToBinary and rebuilt with FromBinary.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

public class SGSaveFile
{
	private const string FILE_EXTENSION = ".dat";

	private string m_fileName;

	private ES2Writer m_writer = null;
	private ES2Reader m_reader = null;

	public SGSaveFile(string fileName)
	{
		m_fileName = fileName + FILE_EXTENSION;
	}

	public void StartWrite() 
	{
		Debug.LogCrashlytics("SGSaveFile:StartWrite");

		// An unfinished write is saved before a new writer replaces it.
		if(m_writer != null)
		{
			EndWrite();
		}

		m_writer = ES2Writer.Create(m_fileName);
	}

	public void EndWrite()
	{
		if(m_writer != null)
		{
			m_writer.Save();
			m_writer.Dispose();
			m_writer = null;
		}

		Debug.LogCrashlytics("SGSaveFile:EndWrite");
	}

	public void Write<T>(string tag, T param)
	{
		if(m_writer == null)
		{
			Debug.Log("SGSaveFile:Write, writer is null! Have you forgot to call StartWrite() first?.");
			return;
		}

		// Null values are skipped, so nothing is written under that tag.
		if (param != null)
		{
			m_writer.Write(param, tag);
		}
	}

	public void Write<T>(string tag, T[] param)
	{
		if(m_writer == null)
		{
			Debug.Log("SGSaveFile:Write, writer is null! Have you forgot to call StartWrite() first?.");
			return;
		}

		if (param != null)
		{
			m_writer.Write(param, tag);
		}
	}

	public void Write<T>(string tag, List<T> param)
	{
		if(m_writer == null)
		{
			Debug.Log("SGSaveFile:Write, writer is null! Have you forgot to call StartWrite() first?.");
			return;
		}

		if (param != null)
		{
			m_writer.Write(param, tag);
		}
	}

	public void Write<TKey, TValue>(string tag, Dictionary<TKey, TValue> param)
	{
		if(m_writer == null)
		{
			Debug.Log("SGSaveFile:Write, writer is null! Have you forgot to call StartWrite() first?.");
			return;
		}

		if (param != null)
		{
			m_writer.Write(param, tag);
		}
	}

	public void WriteDateTime(string tag, DateTime param)
	{
		if(m_writer == null)
		{
			Debug.Log("SGSaveFile:Write, writer is null! Have you forgot to call StartWrite() first?.");
			return;
		}

		// ToBinary keeps the DateTimeKind, so ReadDateTime restores local or UTC values as they
		// were written.
		m_writer.Write<long>(param.ToBinary(), tag);
	}

	public void StartRead()
	{
		Debug.LogCrashlytics("SGSaveFile:StartRead");

		if(m_reader != null)
		{
			EndRead();
		}

		// Without a file the reader stays null, and every Read returns its fallback.
		if(!IsFileExist())
		{
			return;
		}

		m_reader = ES2Reader.Create(m_fileName);
	}

	public void EndRead()
	{
		if(m_reader != null)
		{
			m_reader.Dispose();
			m_reader = null;
		}
		
		Debug.LogCrashlytics("SGSaveFile:EndRead");
	}

	public T Read<T>(string tag) 
	{				
		if(m_reader == null)
		{
			// default(T) is null for reference types and zero or false for value types, so callers
			// cannot tell a stored zero from a missing tag. The overload that takes a default
			// value can.
			return default(T);
		}
		
		if(!m_reader.TagExists(tag))
		{
			return default(T);
		}

		return m_reader.Read<T>(tag);
	}

	public T Read<T>(string tag, T defaultValue)
	{		
		if(m_reader == null)
		{
			return defaultValue;
		}
		
		if(!m_reader.TagExists(tag))
		{
			return defaultValue;
		}
		
		return m_reader.Read<T>(tag);
	}

	public T[] ReadArray<T>(string tag, T[] defaultValue)
	{
		if(m_reader == null)
		{
			return defaultValue;
		}
		
		if(!m_reader.TagExists(tag))
		{
			return defaultValue;
		}
		
		return m_reader.ReadArray<T>(tag);
	}

	public List<T> ReadList<T>(string tag, List<T> defaultValue)
	{
		if(m_reader == null)
		{
			return defaultValue;
		}
		
		if(!m_reader.TagExists(tag))
		{
			return defaultValue;
		}
		
		return m_reader.ReadList<T>(tag);
	}

	public Dictionary<TKey, TValue> ReadDictionary<TKey, TValue>(string tag, Dictionary<TKey, TValue> defaultValue)
	{
		if(m_reader == null)
		{
			return defaultValue;
		}
		
		if(!m_reader.TagExists(tag))
		{
			return defaultValue;
		}
		
		return m_reader.ReadDictionary<TKey, TValue>(tag);
	}

	public DateTime ReadDateTime(string tag, DateTime defaultValue)
	{
		if(m_reader == null)
		{
			return defaultValue;
		}
		
		if(!m_reader.TagExists(tag))
		{
			return defaultValue;
		}

		return DateTime.FromBinary(m_reader.Read<long>(tag));
	}

	public void Delete()
	{
		Debug.LogCrashlytics("SGSaveFile:Delete");
		ES2.Delete(m_fileName);
	}
	
	public static void Delete(string fileName)
	{
		Debug.LogCrashlytics("SGSaveFile:Delete");
		// The name is used as given, without the .dat extension added.
		ES2.Delete(fileName);
	}

	public bool IsFileExist()
	{
		return ES2.Exists(m_fileName); 
	}
	
	private string GetIdentifierName(string tag)
	{
		return (m_fileName + "?tag=" + tag);
	}
}
