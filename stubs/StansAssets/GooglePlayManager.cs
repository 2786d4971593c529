// Stand-in for Stan's Assets' GooglePlayManager: the achievements list holds what was unlocked in this run; the achievements UI is printed.
using System;
using System.Collections.Generic;

public enum GooglePlayAchievementState
{
	STATE_UNLOCKED,
	STATE_REVEALED,
	STATE_HIDDEN
}

public class GPAchievement
{
	public string Id;
	public string Name;
	public GooglePlayAchievementState State = GooglePlayAchievementState.STATE_REVEALED;

	public GPAchievement(string id, string name)
	{
		Id = id;
		Name = name;
	}
}

public class GooglePlayResult
{
	public bool IsSucceeded;
	public string Message;

	public GooglePlayResult(bool isSucceeded, string message)
	{
		IsSucceeded = isSucceeded;
		Message = message;
	}
}

public class GooglePlayManager : SA_Singleton<GooglePlayManager>
{
	public static event Action<GooglePlayResult> ActionAchievementsLoaded;

	private static readonly List<GPAchievement> s_achievements = new List<GPAchievement>();

	static GooglePlayManager()
	{
		UnityEngine.EngineHost.OnReset += delegate
		{
			s_achievements.Clear();
			ActionAchievementsLoaded = null;
		};
	}

	public List<GPAchievement> Achievements
	{
		get { return s_achievements; }
	}

	public GPAchievement GetAchievement(string achievementId)
	{
		return s_achievements.Find(a => a.Id == achievementId);
	}

	public void UnlockAchievementById(string achievementId)
	{
		GPAchievement achievement = GetAchievement(achievementId);
		if (achievement == null)
		{
			// An unknown id is added with the id as its name, where the real service only knows
			// achievements set up for the game, so a mistyped id still shows as unlocked here.
			achievement = new GPAchievement(achievementId, achievementId);
			s_achievements.Add(achievement);
		}
		achievement.State = GooglePlayAchievementState.STATE_UNLOCKED;
	}

	/// <summary>Answers at once: succeeds while connected, fails otherwise.</summary>
	public void LoadAchievements()
	{
		bool connected = GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
		GooglePlayResult result = new GooglePlayResult(connected, connected ? "Achievements loaded" : "Not connected");
		if (ActionAchievementsLoaded != null)
		{
			ActionAchievementsLoaded(result);
		}
	}

	public void ShowAchievementsUI()
	{
		Console.WriteLine("[GooglePlay] achievements UI: " + s_achievements.Count + " unlocked");
		foreach (GPAchievement achievement in s_achievements)
		{
			Console.WriteLine("[GooglePlay]   " + achievement.Id + " " + achievement.State);
		}
	}
}
