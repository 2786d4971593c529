using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Level progress of a profile: the highest unlocked difficulty and the best stars per difficulty
/// of each level, completed levels, the current world and the world map camera position. Written
/// to and read from the save file under "GameDataLevel." keys.
/// </summary>
public class GameDataLevel
{
    public const string FIRST_LEVEL_ID = "S1F1";
    public const string DEFAULT_WORLD_ID = "Scene_Forest";

    // Level id -> highest unlocked difficulty (EDifficulty as int).
    private Dictionary<string, int> m_unlockedLevels = new Dictionary<string, int>();
    // "LevelId.Difficulty" -> best stars earned on that difficulty.
    private Dictionary<string, int> m_earnedStars = new Dictionary<string, int>();
    private Dictionary<string, bool> m_completedLevels = new Dictionary<string, bool>();

    private string m_currentWorldID = DEFAULT_WORLD_ID;
    private Vector3 m_cameraPosition = Vector3.zero;

    /// <summary>
    /// A new profile starts with the first level unlocked on Normal.
    /// </summary>
    public GameDataLevel()
    {
        Reset();
    }

    public void Reset()
    {
        m_unlockedLevels = new Dictionary<string, int>();
        m_earnedStars = new Dictionary<string, int>();
        m_completedLevels = new Dictionary<string, bool>();

        m_currentWorldID = DEFAULT_WORLD_ID;
        m_cameraPosition = Vector3.zero;

        UnlockLevel(FIRST_LEVEL_ID, (int)EDifficulty.Normal);
    }

    public void Save(SGSaveFile saveFile)
    {
        saveFile.Write("GameDataLevel.UnlockedLevels", m_unlockedLevels);
        saveFile.Write("GameDataLevel.EarnedStars", m_earnedStars);
        saveFile.Write("GameDataLevel.CompletedLevels", m_completedLevels);
        saveFile.Write("GameDataLevel.CurrentWorldID", m_currentWorldID);
        saveFile.Write("GameDataLevel.CameraPosition", new float[] { m_cameraPosition.x, m_cameraPosition.y, m_cameraPosition.z });
    }

    /// <summary>
    /// Each Read passes the current value as the default, so a key missing from the save keeps the
    /// new-profile state.
    /// </summary>
    public void Load(SGSaveFile saveFile)
    {
        m_unlockedLevels = saveFile.ReadDictionary("GameDataLevel.UnlockedLevels", m_unlockedLevels);
        m_earnedStars = saveFile.ReadDictionary("GameDataLevel.EarnedStars", m_earnedStars);
        m_completedLevels = saveFile.ReadDictionary("GameDataLevel.CompletedLevels", m_completedLevels);
        m_currentWorldID = saveFile.Read("GameDataLevel.CurrentWorldID", m_currentWorldID);

        float[] cameraPosition = saveFile.ReadArray<float>("GameDataLevel.CameraPosition", null);
        if (cameraPosition != null && cameraPosition.Length == 3)
        {
            m_cameraPosition = new Vector3(cameraPosition[0], cameraPosition[1], cameraPosition[2]);
        }
    }

    public bool IsLevelUnlocked(string levelID, int difficulty = 1)
    {
        int unlockedDifficulty;
        return (levelID != null && m_unlockedLevels.TryGetValue(levelID, out unlockedDifficulty) && unlockedDifficulty >= difficulty);
    }

    public bool IsLevelCompleted(string levelID)
    {
        bool isCompleted;
        return (levelID != null && m_completedLevels.TryGetValue(levelID, out isCompleted) && isCompleted);
    }

    /// <summary>
    /// Unlocking a difficulty also unlocks the ones below it; a lower difficulty never relocks.
    /// </summary>
    public void UnlockLevel(string levelID, int difficulty)
    {
        if (string.IsNullOrEmpty(levelID))
        {
            return;
        }

        if (!IsLevelUnlocked(levelID, difficulty))
        {
            m_unlockedLevels[levelID] = difficulty;
        }
    }

    /// <summary>
    /// Unlocks each level on Normal.
    /// </summary>
    public void UnlockLevel(string[] levelIDs)
    {
        for (int i = 0; i < levelIDs.Length; i++)
        {
            UnlockLevel(levelIDs[i], (int)EDifficulty.Normal);
        }
    }

    /// <summary>
    /// Keeps the best stars earned on that difficulty.
    /// </summary>
    public void SetLevelCompleted(string levelID, int stars, int difficulty)
    {
        m_completedLevels[levelID] = true;

        if (stars > GetLevelEarnedStars(levelID, difficulty))
        {
            m_earnedStars[GetStarsKey(levelID, difficulty)] = stars;
        }
    }

    public int GetLevelEarnedStars(string levelID, int difficulty)
    {
        int stars;
        if (m_earnedStars.TryGetValue(GetStarsKey(levelID, difficulty), out stars))
        {
            return stars;
        }
        return 0;
    }

    /// <summary>
    /// The sum over all difficulties, so 3 stars on each of the 3 difficulties gives 9.
    /// </summary>
    public int GetLevelTotalEarnedStars(string levelID)
    {
        int totalStars = 0;
        for (int difficulty = (int)EDifficulty.Normal; difficulty <= (int)EDifficulty.VeryHard; difficulty++)
        {
            totalStars += GetLevelEarnedStars(levelID, difficulty);
        }
        return totalStars;
    }

    /// <summary>
    /// Follows the unlock chain from the first level and returns the unlocked level found last,
    /// i.e. the deepest one; null when no level asset is found.
    /// </summary>
    public LevelDef GetFurthestUnlockedLevel()
    {
        GameDataAssets assets = GameData.GetInstance().GetAssetsData();

        LevelDef furthestLevel = null;
        List<string> visited = new List<string>();
        Queue<string> toVisit = new Queue<string>();
        toVisit.Enqueue(FIRST_LEVEL_ID);
        visited.Add(FIRST_LEVEL_ID);

        while (toVisit.Count > 0)
        {
            string levelID = toVisit.Dequeue();
            LevelDef levelDef = assets.GetLevelAsset(levelID);
            if (levelDef == null || !IsLevelUnlocked(levelID))
            {
                continue;
            }

            furthestLevel = levelDef;

            string[] unlockLevels = levelDef.GetUnlockLevels();
            for (int i = 0; i < unlockLevels.Length; i++)
            {
                if (!string.IsNullOrEmpty(unlockLevels[i]) && !visited.Contains(unlockLevels[i]))
                {
                    visited.Add(unlockLevels[i]);
                    toVisit.Enqueue(unlockLevels[i]);
                }
            }
        }

        return furthestLevel;
    }

    /// <summary>
    /// Unlocks every level definition on every difficulty.
    /// </summary>
    public void UnlockAllLevels()
    {
        Object[] levelDefs = Resources.LoadAll("Levels", typeof(LevelDef));
        for (int i = 0; i < levelDefs.Length; i++)
        {
            UnlockLevel(((LevelDef)levelDefs[i]).GetID(), (int)EDifficulty.VeryHard);
        }
    }

    public string GetCurrentWorldID()
    {
        return m_currentWorldID;
    }

    public void SetCurrentWorldID(string worldID)
    {
        m_currentWorldID = worldID;
    }

    public Vector3 GetCameraPosition()
    {
        return m_cameraPosition;
    }

    public void SetCameraPosition(Vector3 cameraPosition)
    {
        m_cameraPosition = cameraPosition;
    }

    private static string GetStarsKey(string levelID, int difficulty)
    {
        return levelID + "." + difficulty;
    }
}
