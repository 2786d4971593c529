using UnityEngine;

/// <summary>
/// A level's node on the world map: locked, unlocked or completed, the stars earned on it, and a
/// fog-of-war revealer that clears the fog around it once it is unlocked.
/// </summary>
public class MapLevel : MonoBehaviour
{
    [SerializeField]
    private string m_levelID;
    [SerializeField]
    private GameObject m_locked;
    [SerializeField]
    private GameObject m_unlocked;
    [SerializeField]
    private GameObject m_completed;
    [SerializeField]
    private GameObject[] m_stars;
    [SerializeField]
    private SGFOWRevealer m_revealer;

    private bool m_isFOWActive;
    private bool m_isFogCleared;

    /// <summary>
    /// With the fog active, only unlocked levels reveal it.
    /// </summary>
    public void SetFOWActive(bool isActive)
    {
        m_isFOWActive = isActive;
        m_revealer.enabled = isActive && IsUnlocked();
    }

    /// <summary>
    /// Reads the saved progress of the level; the stars are the total earned over all difficulties.
    /// </summary>
    public void UpdateState()
    {
        GameDataLevel levelData = GetLevelData();
        bool isUnlocked = IsUnlocked();
        bool isCompleted = levelData != null && levelData.IsLevelCompleted(m_levelID);
        int stars = (levelData != null) ? levelData.GetLevelTotalEarnedStars(m_levelID) : 0;

        m_locked.SetActive(!isUnlocked);
        m_unlocked.SetActive(isUnlocked && !isCompleted);
        m_completed.SetActive(isCompleted);

        for (int i = 0; i < m_stars.Length; i++)
        {
            m_stars[i].SetActive(i < stars);
        }

        SetFOWActive(m_isFOWActive);
    }

    /// <summary>
    /// The save can change while the map shows (a profile made, the dev menu's unlock), so the node
    /// follows it; once its revealer is on, the fog around it is cleared.
    /// </summary>
    private void Update()
    {
        UpdateState();
        if (m_revealer.enabled != m_isFogCleared)
        {
            m_isFogCleared = m_revealer.enabled;
            SGFOWManager.Instance.UpdateFOW();
        }
    }

    private bool IsUnlocked()
    {
        GameDataLevel levelData = GetLevelData();
        return levelData != null && levelData.IsLevelUnlocked(m_levelID);
    }

    private GameDataLevel GetLevelData()
    {
        GameData gameData = GameData.GetInstance();
        if (gameData == null)
        {
            return null;
        }

        return gameData.GetLevelData();
    }
}
