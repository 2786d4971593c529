/*
 * Asset that defines an intervention sequence: its ID, target screen, unlocking missions,
 * prerequisite sequence, unlock-by-game and once-only flags, and the ordered intervention
 * definitions that its runtime InterventionSequence is built from.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Intervention Sequence Definition Game Object Class.
/// </summary>
[Serializable]
public class InterventionSequenceDef : ScriptableObject
{
    [SerializeField]
    private string m_ID = null;
    [SerializeField]
    private string m_screenID = null;
    /// <summary>
    /// Any one of these missions being unlocked lets the sequence start.
    /// </summary>
    [SerializeField]
    private string[] m_unlockAtMissions = null;
    [SerializeField]
    private string m_completeInterventionID = null;
    [SerializeField]
    private bool m_unlockByGame = false;
    [SerializeField]
    private List<InterventionDef> m_interventions = null;
    [SerializeField]
    private bool m_onceOnly = true;

    public string GetID()
    {
        return m_ID;
    }

    public string GetScreenID()
    {
        return m_screenID;
    }

    public string[] GetUnlockAtMission()
    {
        return m_unlockAtMissions;
    }

    public string GetCompleteInterventionID()
    {
        return m_completeInterventionID;
    }

	public bool IsOnceOnly()
	{
		return m_onceOnly;
	}

    public bool IsUnlockByGame()
    {
        return m_unlockByGame;
    }

    public List<InterventionDef> GetInterventions()
    {
        // Returns a new list, so callers can change it without touching the serialized one; the
        // InterventionDef objects themselves are shared.
        List<InterventionDef> ret = new List<InterventionDef>();
        for (int i = 0; i < m_interventions.Count; ++i)
        {
            ret.Add(m_interventions[i]);
        }
        return ret;
    }
}
