using UnityEngine;

/// <summary>
/// Represents a SGAchievement which requires a single task to be achieved.
/// For example, watch a video, or rate the game.
/// This class handles the appropriate saving and loading.
/// </summary>
public class SGAchievementTask : SGAchievement
{
	// is completed
	private bool m_isCompleted;

	// constructor
	public SGAchievementTask(SGAchievementDefinition definition) : base(definition)
	{
		
	}
	
	// called when data is to be saved.
	public override void Save(SGSaveFile saveFile)
	{
		// Only the completed flag is persisted, so a task is either done or not and carries no
		// partial progress between sessions.
		saveFile.Write<bool>(GetSaveKey(), m_isCompleted);
	}
	
	// called when data is to be loaded.
	public override void Load(SGSaveFile saveFile)
	{
		m_isCompleted = saveFile.Read<bool>(GetSaveKey(), m_isCompleted);
	}
	
	// called when progress is to be incremented, regardless of time
	public override void IncrementProgress(int count=1)
	{
	    // The platform unlock is sent on every call, even when the task is already completed,
	    // before the local flag is set.
	    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(m_definition.GetGoogleID());
		m_isCompleted = true;
	}
	
	public override void MarkCompleted()
	{
		m_isCompleted = true;
	}
	
	// check if i'm completed
	public override bool IsCompleted()
	{
		return m_isCompleted;
	}
	
	// returns the key to use for saving this achievement.
	private string GetSaveKey()
	{
		// The key shares its format with the timed achievement, so two definitions with the same
		// ID would read and write the same saved flag.
		return string.Format("SGAchievementsManager.{0}.IsCompleted", m_definition.GetID());
	}
}
