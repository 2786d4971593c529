using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages achievements by saving and loading them.
/// Achievement definitions are defined in inspector.
/// </summary>
public class SGAchievementsManager : MonoBehaviour
{
	// achievement definitions
	[SerializeField]
	private SGAchievementDefinition[] m_achievements;
	
	// mapping of achievement ID -> achievement
	private Dictionary<string, SGAchievement> m_achievementsDict = new Dictionary<string, SGAchievement>();
	/// <summary>
	/// Keyed by Google ID so results from Google Play can be matched to local achievements; each
	/// Google ID must be unique, or Add throws in Awake.
	/// </summary>
	private Dictionary<string, SGAchievement> m_achievementsPlatformDict = new Dictionary<string, SGAchievement>();

	// completed achievements count
	private int m_completedAchievementsCount = 0;
	
	// singleton instance
	private static SGAchievementsManager s_instance; 

	// awake;
	void Awake()
	{
		// A second instance does not replace the singleton, but it still builds its own
		// dictionaries below.
		if(s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(this);
		}

		// reset count
		m_completedAchievementsCount = 0;

		// create all achievements
		for(int i = 0; i < m_achievements.Length; i++)
		{
			// check for empty ids
			if(string.IsNullOrEmpty(m_achievements[i].GetID()))
			{
				// Definitions with an empty ID are skipped, so the dictionary can hold fewer
				// entries than the definitions array.
				continue;
			}
			
			// determine achievement type
			if(m_achievements[i].GetAchievementType() == SGAchievementDefinition.AchievementType.Count)
			{
				SGAchievementCounter counter = new SGAchievementCounter(m_achievements[i]);
				// Add throws on a duplicate ID, which stops the build of every later achievement.
				m_achievementsDict.Add(m_achievements[i].GetID(), counter);
				m_achievementsPlatformDict.Add(m_achievements[i].GetGoogleID(), counter);
			}
			else if(m_achievements[i].GetAchievementType() == SGAchievementDefinition.AchievementType.Task)
			{
				SGAchievementTask task = new SGAchievementTask(m_achievements[i]);
				m_achievementsDict.Add(m_achievements[i].GetID(), task);
				m_achievementsPlatformDict.Add(m_achievements[i].GetGoogleID(), task);
			}
			else if(m_achievements[i].GetAchievementType() == SGAchievementDefinition.AchievementType.Timed)
			{
				SGAchievementTimed timed = new SGAchievementTimed(m_achievements[i]);
				m_achievementsDict.Add(m_achievements[i].GetID(), timed);
				m_achievementsPlatformDict.Add(m_achievements[i].GetGoogleID(), timed);
			}
		}
	}

	// saves the achievements into the provided save file
	public void SaveAchievements(SGSaveFile saveFile)
	{
		// loop through and save ALL achievements
		foreach(KeyValuePair<string, SGAchievement> achievement in m_achievementsDict)
		{
			achievement.Value.Save(saveFile);
		}
	}
	
	// loads the achievements from the providied save file
	public void LoadAchievements(SGSaveFile saveFile)
	{
		// reset count
		m_completedAchievementsCount = 0;

		// loop through and load ALL achievements
		foreach(KeyValuePair<string, SGAchievement> achievement in m_achievementsDict)
		{
			achievement.Value.Load(saveFile);
			// The platform entry is the same object as the local one when IDs map one to one, so
			// this line only matters when two definitions share a Google ID. It throws if the
			// Google ID is missing from the platform map.
			if(!achievement.Value.IsCompleted() && m_achievementsPlatformDict[achievement.Value.GetDefinition().GetGoogleID()].IsCompleted()) achievement.Value.MarkCompleted();
			// The count is rebuilt from scratch on every load, so it is zeroed first.
			if(achievement.Value.IsCompleted()) m_completedAchievementsCount++;
		}
	}
	
	// if an achievement exists for this ID, increment the achievement's progress.
	// we do not let the call know what the achievements current progress is.
	public void IncrementProgress(string achievementID, int amount=1)
	{
		if(m_achievementsDict.ContainsKey(achievementID))
		{
			SGAchievement achievementObject = m_achievementsDict[achievementID];		
			bool wasCompleted = achievementObject.IsCompleted();

			achievementObject.IncrementProgress(amount);

			// The completed count rises only on a not-completed to completed change, so repeat
			// calls never count twice.
			if(!wasCompleted && achievementObject.IsCompleted()) m_completedAchievementsCount++;
		}
	}
	
	// if an achievement exists for this ID, increment the achievement's progress.
	// this variant of method requires providing the elapsed time.
	// we do not let the call know what the achievements current progress is.
	public void IncrementProgress(string achievementID, int amount, float elapsedTime)
	{
		if(m_achievementsDict.ContainsKey(achievementID))
		{
			SGAchievement achievementObject = m_achievementsDict[achievementID];		
			bool wasCompleted = achievementObject.IsCompleted();

			achievementObject.IncrementProgress(amount, elapsedTime);

			// Same transition check as the untimed overload, applied after the timed progress
			// step.
			if(!wasCompleted && achievementObject.IsCompleted()) m_completedAchievementsCount++;
		}
	}
	
	// returns the achievement at the provided index
	public SGAchievement GetAchievement(int index)
	{
		// The index reads the definitions array; a definition with an empty ID was skipped and has
		// no achievement.
		if(index < m_achievements.Length && m_achievementsDict.ContainsKey(m_achievements[index].GetID()))
		{
			return m_achievementsDict[m_achievements[index].GetID()];
		}
		else 
		{
			return null;
		}
	}
	
	// returns the number of achievements we have
	public int GetAchievementsCount()
	{
		return m_achievements.Length;
	}

	// returns the count of completed achievements
	public int GetCompletedAchievementsCount()
	{
		return m_completedAchievementsCount;
	}

	public void OnGooglePlayServicesLoadedAchievements(List<GPAchievement> achievements)
	{
		for (int i = 0; i < achievements.Count; i++)
		{
			if(achievements[i].State == GooglePlayAchievementState.STATE_UNLOCKED && m_achievementsPlatformDict.ContainsKey(achievements[i].Id))
			{
				// Counted before marking, so an achievement already completed locally is not
				// counted again.
				if (!m_achievementsPlatformDict[achievements[i].Id].IsCompleted()) m_completedAchievementsCount++;
				m_achievementsPlatformDict[achievements[i].Id].MarkCompleted();
			}
		}
	}

	// return instance
	public static SGAchievementsManager Instance
	{
		get
		{
			return s_instance;
		}
	}
}
