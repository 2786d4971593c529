/*
 * Runtime state of one intervention sequence, built from its definition: the ordered list of
 * steps, the current step index, and the unlocked and ended flags. The manager checks IsUnlocked,
 * IsEnded and IsUnlockedAt to decide whether the sequence may start. SetNextIntervention advances
 * the index until it passes the last step and then marks the sequence ended.
 */
using System.Collections.Generic;

public class InterventionSequence
{
    private InterventionSequenceDef m_definition;

    #region state variables
    private bool m_isUnlocked = true;
    private bool m_isEnded = false;
    #endregion

    #region sequence variables
    // Intervention List
    private List<Intervention> m_interventions;
    // Current intervention index
    private int m_interventionIndex;
    #endregion

    #region methods
    public InterventionSequence(InterventionSequenceDef definition)
    {
        m_definition = definition;

        // Builds one runtime Intervention for each definition, keeping the definition's order.
        List<InterventionDef> interventionsDef = m_definition.GetInterventions();

        m_interventions = new List<Intervention>();
        for (int i = 0; i < interventionsDef.Count; ++i)
        {
            Intervention intrv = new Intervention(interventionsDef[i]);
            m_interventions.Add(intrv);
        }

        Reset();
    }

    public void Reset()
    {
        m_isUnlocked = true;
        m_interventionIndex = 0;
        m_isEnded = false;
    }

    // Used just after OnInterventionEnd
    public void SetNextIntervention()
    {
        // For example, with three steps, the third call moves the index to 3 and sets the ended
        // flag; GetCurrentIntervention then returns null.
        ++m_interventionIndex;
        if (m_interventionIndex >= m_interventions.Count)
        {
            m_isEnded = true;
        }
    }

    public Intervention GetCurrentIntervention()
    {
        // Returns null once past the last step, and straight away for a sequence with no steps.
        if (m_interventionIndex < m_interventions.Count)
        {
            return m_interventions[m_interventionIndex];
        }
        return null;
    }

    public Intervention GetIntervention(string interventionID)
    {
        for (int i = 0; i < m_interventions.Count; ++i)
        {
            if (m_interventions[i].GetID() == interventionID)
            {
                return m_interventions[i];
            }
        }
        return null;
    }

    #region state methods
    public void SetIsUnlocked(bool isUnlocked)
    {
        m_isUnlocked = isUnlocked;
    }

    public bool IsUnlocked()
    {
        return m_isUnlocked;
    }

    public bool IsUnlockByGame()
    {
        return m_definition.IsUnlockByGame();
    }

    public bool IsUnlockedAt()
    {
        GameDataLevel levelData = GameData.GetInstance().GetLevelData();

        string[] unlockAtMissions = m_definition.GetUnlockAtMission();

        bool isLevelUnlocked = false;
        // Passes if any non-empty listed mission is unlocked; an empty or all-blank list fails.
        for (int i = 0; i < unlockAtMissions.Length; ++i)
        {
            if (!string.IsNullOrEmpty(unlockAtMissions[i]) && levelData.IsLevelUnlocked(unlockAtMissions[i], 1))
            {
                isLevelUnlocked = true;
            }
        }

        if (!isLevelUnlocked)
        {
            return false;
        }

        Game game = Game.GetInstance();
        LevelDef levelDef = null;
        if (game != null)
        {
            levelDef = game.GetSelectedLevelDef();
        }

        // For sequences not unlocked by the game whose screen ID contains "Gameplay", the selected
        // level must also be a listed mission. For example, with missions m1 and m2 and level m3
        // selected, the check fails even though m1 is unlocked. If there is no game or no selected
        // level, this check is skipped.
        if (!m_definition.IsUnlockByGame() && levelDef != null && m_definition.GetScreenID().Contains("Gameplay"))
        {
            bool isMissionMatched = false;
            for (int i = 0; i < unlockAtMissions.Length; ++i)
            {
                if (levelDef.GetID() == unlockAtMissions[i])
                {
                    isMissionMatched = true;
                }
            }
            if (!isMissionMatched)
            {
                return false;
            }
        }

        return true;
    }

    public string GetCompleteInterventionID()
    {
        return m_definition.GetCompleteInterventionID();
    }

    public bool IsEnded()
    {
        return m_isEnded;
    }
    #endregion
	#endregion

    #region definition getters
    public bool IsOnceOnly()
    {
        return m_definition.IsOnceOnly();
    }

    public string GetID()
    {
        return m_definition.GetID();
    }

    public string GetScreenID()
    {
        return m_definition.GetScreenID();
    }
    #endregion
}
