/// <summary>
/// A count-based achievement that adds increments to a running total until the total reaches the
/// definition's target count, then unlocks the matching Google Play achievement by its Google ID.
/// The total is saved and loaded under a key derived from the definition's ID.
/// </summary>
public class SGAchievementCounter : SGAchievement
{
    private int m_currentCount = 0;

    public SGAchievementCounter(SGAchievementDefinition definition)
        : base(definition)
    {
    }

    public override void Save(SGSaveFile saveFile)
    {
        saveFile.Write(GetSaveKey(), m_currentCount);
    }

    public override void Load(SGSaveFile saveFile)
    {
        m_currentCount = saveFile.Read<int>(GetSaveKey(), m_currentCount);
    }

    public override void IncrementProgress(int count = 1)
    {
        // Once complete, further increments leave the count unchanged but request the unlock again
        // on every call.
        if (IsCompleted())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(m_definition.GetGoogleID());
            return;
        }

        m_currentCount = m_currentCount + count;

        if (IsCompleted())
        {
            SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(m_definition.GetGoogleID());
        }
    }

    /// <summary>
    /// Sets the count straight to the target without requesting an unlock, so the unlock is only
    /// sent by a later IncrementProgress call.
    /// </summary>
    public override void MarkCompleted()
    {
        m_currentCount = m_definition.GetCount();
    }

    public override bool IsCompleted()
    {
        // A target of zero or less makes the achievement complete from the start.
        return m_currentCount >= m_definition.GetCount();
    }

    public int GetCurrentCount()
    {
        return m_currentCount;
    }

    private string GetSaveKey()
    {
        // For a definition with ID "A1" the key is "SGAchievementsManager.A1.CurrentCount".
        return string.Format("{0}.{1}.CurrentCount", "SGAchievementsManager", m_definition.GetID());
    }
}
