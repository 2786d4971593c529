/// <summary>
/// Runtime state of a tutorial: unlocked until it is completed, and unlocked again by Reset so that
/// it can replay.
/// </summary>
public class TutorialSequence
{
    private TutorialSequenceDef m_definition;

    #region state variables
    private bool m_isUnlocked = true;
    #endregion

    #region methods
    public TutorialSequence(TutorialSequenceDef definition)
    {
        m_definition = definition;

        Reset();
    }

    public void Reset()
    {
        m_isUnlocked = true;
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

    /// <summary>
    /// Needs one listed mission unlocked (no list means no condition); in a gameplay screen, the
    /// selected level must also be one of the listed missions.
    /// </summary>
    public bool IsUnlockedAt()
    {
        string[] unlockAtMissions = m_definition.GetUnlockAtMission();
        if (unlockAtMissions == null || unlockAtMissions.Length == 0)
        {
            return true;
        }

        GameDataLevel levelData = GameData.GetInstance().GetLevelData();

        bool isLevelUnlocked = false;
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

        if (levelDef != null && GetScreenID() != null && GetScreenID().Contains("Gameplay"))
        {
            for (int i = 0; i < unlockAtMissions.Length; ++i)
            {
                if (levelDef.GetID() == unlockAtMissions[i])
                {
                    return true;
                }
            }
            return false;
        }

        return true;
    }

    public string GetCompleteTutorialID()
    {
        return m_definition.GetCompleteTutorialID();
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
