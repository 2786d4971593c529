using UnityEngine;

/// <summary>
/// Achievement which is completed when count reaches the target value, within the target time limit.
/// Resets if the time limit is reached. 
/// </summary>
public class SGAchievementTimed : SGAchievement
{
	// is completed
	private bool m_isCompleted;
	
	// current count
	private int m_currentCount;
	
	// constructor
	public SGAchievementTimed(SGAchievementDefinition definition) : base(definition)
	{
		
	}
	
	// called when data is to be saved
	public override void Save(SGSaveFile saveFile)
	{
		// Only the completed flag is saved; the running count always restarts at zero after a
		// reload, so a timed goal must be reached within one session.
		saveFile.Write<bool>(GetSaveKey(), m_isCompleted);
	}
	
	// called when data is to be loaded
	public override void Load(SGSaveFile saveFile)
	{
		m_isCompleted = saveFile.Read<bool>(GetSaveKey(), m_isCompleted);
	}
	
	// called when progress is to be incremented within the elapsed time
	public override void IncrementProgress(int count, float elapsedTime)
	{
		// Once completed, further calls do nothing, so the unlock below is sent only on the call
		// that completes it.
		if(IsCompleted())
		{
			return;
		}
		
		// if we are still within the time limit
		if(elapsedTime < m_definition.GetTimeLimit())
		{
			// increment count
			m_currentCount += count;
			
			// check if completed
			if(m_currentCount >= m_definition.GetCount())
			{
				m_isCompleted = true;
			}
		}
		else if(m_currentCount < m_definition.GetCount()) // else, time limit reached, and we didn't reach the count requirement. reset the counter
		{
			// The count resets only when the time limit has passed without reaching the target;
			// with elapsed time equal to the limit the call counts as late. For a target of 10 and
			// a limit of 60, a call at 60 with a count of 7 resets it to 0.
			m_currentCount = 0;
		}
		
		// Reached on the completing call only, because completed achievements return early above.
		if(IsCompleted())
		{
			// unlock achievement
		    SA_Singleton<GooglePlayManager>.Instance.UnlockAchievementById(m_definition.GetGoogleID());
		}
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
		return string.Format("SGAchievementsManager.{0}.IsCompleted", m_definition.GetID());
	}
}
