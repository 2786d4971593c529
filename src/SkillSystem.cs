/// <summary>
/// Skill values at the player's skill levels, and the player's experience curve: level n needs
/// n * EXPERIENCE_PER_LEVEL experience to reach level n + 1, up to MAX_PLAYER_LEVEL.
/// </summary>
public static class SkillSystem
{
    public const int MAX_PLAYER_LEVEL = 50;
    public const int EXPERIENCE_PER_LEVEL = 100;

    /// <summary>
    /// Nothing to prepare: values are read from the skill assets and the player data on each call.
    /// </summary>
    public static void Initialise()
    {
    }

    /// <summary>
    /// The value of the skill at the level the player owns it; 0 when not owned or with no player
    /// or skill asset.
    /// </summary>
    public static float GetSkillValue(string skillID)
    {
        GameData gameData = GameData.GetInstance();
        if (gameData == null || gameData.GetPlayerData() == null || gameData.GetAssetsData() == null)
        {
            return 0.0f;
        }

        int level = gameData.GetPlayerData().GetSkillLevel(skillID);
        SkillDef skillDef = gameData.GetAssetsData().GetSkillAssetByID(skillID);
        if (level <= 0 || skillDef == null)
        {
            return 0.0f;
        }

        // A level above the skill's maximum (older saves) reads the maximum level's value.
        return skillDef.GetValue(UnityEngine.Mathf.Min(level, skillDef.MaxLevel));
    }

    public static bool HasReachedMaxLevel(int level)
    {
        return (level >= MAX_PLAYER_LEVEL);
    }

    /// <summary>
    /// Experience needed at this level to reach the next one, e.g. 100 at level 1, 200 at level 2.
    /// </summary>
    public static int GetNextLevelExperience(int level)
    {
        return level * EXPERIENCE_PER_LEVEL;
    }
}
