/*
 * Tracks which dialog intervention sequences are unlocked, keeping a string-to-bool dictionary
 * keyed by sequence ID alongside live InterventionSequence objects built from the "Dialogs"
 * resources. The dictionary is what gets saved. On load the sequences are rebuilt, and each one
 * whose ID appears in the saved data takes its flag from it. A missing dictionary falls back to
 * CreateDefault, which marks every sequence unlocked. SetInterventionUnlocked and
 * GetDataDictionary need CreateDefault or a Load to have run first so the dictionary exists.
 */
using System.Collections.Generic;

/// <summary>
/// Older save shape, read only by the obsolete Load overload.
/// </summary>
public class GameDataSaveInterventions
{
	public Dictionary<string, bool> InterventionsDict;
}

public class GameDataInterventions
{
	private List< InterventionSequence > m_interventionSequences = new List< InterventionSequence >();

	private Dictionary<string, bool> m_interventionData;

	public GameDataInterventions()
	{
	}

	/// <summary>
	/// Builds the list afresh, one sequence per dialog definition, so a Load after CreateDefault or a
	/// second Load leaves no duplicates.
	/// </summary>
	public void Initialise()
	{
		if (m_interventionSequences == null)
		{
			m_interventionSequences = new List<InterventionSequence>();
		}
		m_interventionSequences.Clear();

		UnityEngine.Object[] defs = UnityEngine.Resources.LoadAll("Dialogs", typeof(InterventionSequenceDef));
		foreach (InterventionSequenceDef def in defs)
		{
			InterventionSequence interventionSequence = new InterventionSequence(def);
			m_interventionSequences.Add(interventionSequence);
		}
	}

	public void CreateDefault()
	{
		if( m_interventionSequences == null || m_interventionSequences.Count==0 )
		{
			Initialise();
		}

		// Replaces any existing data, and a sequence ID seen twice keeps a single entry.
		m_interventionData = new Dictionary<string, bool>();

		for (int i=0; i < m_interventionSequences.Count; i++)
		{
			string id = m_interventionSequences[i].GetID();
			if (!m_interventionData.ContainsKey(id))
			{
				m_interventionData.Add(id, true);
			}
		}
	}

	public void Save( SGSaveFile saveFile )
	{
		saveFile.Write<string, bool>("GameDataInterventions.Data", m_interventionData);
	}

	public void Load( SGSaveFile saveFile )
	{
		Initialise();
		// Passes the current dictionary as the second argument to the read. If the result is null,
		// the private Load below falls back to defaults.
		m_interventionData = saveFile.ReadDictionary<string, bool>("GameDataInterventions.Data", m_interventionData);
		Load();
	}

	[System.Obsolete("This function is no longer used in Save Data Version 2")]
	public void Load(GameDataSaveInterventions saveData)
	{
		Initialise();
		m_interventionData = saveData.InterventionsDict;
		Load();
	}

	private void Load()
	{
		if( m_interventionData == null )
		{
			CreateDefault();
		}
		else
		{
			// Sequences with no saved entry keep the unlock state they were constructed with.
			for (int i=0; i < m_interventionSequences.Count; i++)
			{
				for (int j=0; j < m_interventionData.Count; j++)
				{
					if (m_interventionData.ContainsKey(m_interventionSequences[i].GetID()))
					{
						m_interventionSequences[i].SetIsUnlocked(m_interventionData[m_interventionSequences[i].GetID()]);
					}
				}
			}
		}
	}

	public void SetInterventionUnlocked(InterventionSequence interventionSequence, bool isUnlocked)
	{
		interventionSequence.SetIsUnlocked(isUnlocked);
		// The indexer adds the ID if it is absent, so the saved data follows every change made
		// through here.
		m_interventionData[interventionSequence.GetID()] = isUnlocked;
	}

	/// <summary>
	/// Only active sequences are searched, so a locked once-only sequence or an unknown ID reports
	/// false.
	/// </summary>
	public bool IsInterventionUnlocked(string interventionID)
	{
		List<InterventionSequence> interventionSequences = GetActiveInterventions();

		for (int i = 0; i < interventionSequences.Count; i++)
		{
			if (interventionSequences[i].GetID() == interventionID)
			{
				return interventionSequences[i].IsUnlocked();
			}
		}

		return false;
	}

	/// <summary>
	/// Copies the pairs so callers cannot alter the saved data.
	/// </summary>
	public Dictionary<string, bool> GetDataDictionary()
	{
		Dictionary<string, bool> data = new Dictionary<string, bool>();

		foreach( KeyValuePair<string, bool> pair in m_interventionData )
		{
			data.Add(pair.Key, pair.Value);
		}

		return data;
	}

	public List<InterventionSequence> GetActiveInterventions()
	{
		List<InterventionSequence> activeInterventions = new List<InterventionSequence>();

		for (int i=0; i < m_interventionSequences.Count; i++)
		{
			if (m_interventionSequences[i].IsUnlocked() || m_interventionSequences[i].IsOnceOnly() == false)
			{
				activeInterventions.Add(m_interventionSequences[i]);
			}
		}

		return activeInterventions;
	}
}
