using System;
using UnityEngine;

/// <summary>
/// Tutorial Sequence Definition Game Object Class. The tutorial shows through the UITutorial
/// object named like m_ID on the screen or popup named m_screenID.
/// </summary>
[Serializable]
public class TutorialSequenceDef : ScriptableObject
{
    [SerializeField]
    private string m_ID = null;
    [SerializeField]
    private string m_screenID = null;
    [SerializeField]
    private string[] m_unlockAtMissions = null;
    [SerializeField]
    private string m_completeTutorialID = null;
    [SerializeField]
    private bool m_unlockByGame = false;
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

    public string GetCompleteTutorialID()
    {
        return m_completeTutorialID;
    }

    public bool IsOnceOnly()
    {
        return m_onceOnly;
    }

    public bool IsUnlockByGame()
    {
        return m_unlockByGame;
    }
}
