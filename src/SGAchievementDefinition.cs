/*
 * Serializable data describing one achievement: its IDs, title and description, locked and
 * unlocked sprite IDs, type, target count and time limit. Unity stores the private fields because
 * each is marked SerializeField, and other code reads them only through the getters.
 */
using System;
using UnityEngine;

[Serializable]
public class SGAchievementDefinition
{
    /// <summary>
    /// Count is explicitly 0, so a definition whose type was never set is treated as a Count
    /// achievement.
    /// </summary>
    public enum AchievementType
    {
        Count = 0,
        Task,
        Timed,
    }

    [SerializeField]
    private string m_name = string.Empty;
    [SerializeField]
    private string m_ID = string.Empty;
    [SerializeField]
    private string m_googleID = string.Empty;
    [SerializeField]
    private string m_title = string.Empty;
    [SerializeField]
    private string m_description = string.Empty;
    /// <summary>
    /// Unlike the text fields, the two image IDs have no initializer and stay null until serialized
    /// data fills them.
    /// </summary>
    [SerializeField]
    private string m_imageLocked;
    [SerializeField]
    private string m_imageUnlocked;
    [SerializeField]
    private AchievementType m_type;
    /// <summary>
    /// SGAchievementCounter compares its running total against this value to decide completion.
    /// </summary>
    [SerializeField]
    private int m_count;
    [SerializeField]
    private int m_timeLimit;

    public string GetID()
    {
        return m_ID;
    }

    public string GetGoogleID()
    {
        return m_googleID;
    }

    public string GetTitle()
    {
        return m_title;
    }

    public string GetDescription()
    {
        return m_description;
    }

    public string GetSpriteLockedID()
    {
        return m_imageLocked;
    }

    public string GetSpriteUnlockedID()
    {
        return m_imageUnlocked;
    }

    public int GetCount()
    {
        return m_count;
    }

    public int GetTimeLimit()
    {
        return m_timeLimit;
    }

    public AchievementType GetAchievementType()
    {
        return m_type;
    }
}
