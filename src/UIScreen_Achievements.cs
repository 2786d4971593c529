/*
 * Builds one grid entry per achievement from the achievements manager when the screen wakes, and
 * on each enable refreshes their progress and the completed/total counter. Close and the back key
 * dismiss it as a popup. OpenAchievements shows the Google Play Services achievements view,
 * connecting first when needed and showing it from the connection callback.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIScreen_Achievements : UIScreen
{
	[SerializeField]
	private GameObject m_achievementsGrid;

	[SerializeField]
	private GameObject m_achievementPrefab;
	
	[SerializeField]
	private UILabel m_counter;

	private SGAchievementsManager m_achievementsManager = null;

	private List<UIAchievement> m_achievements = new List<UIAchievement>();

	public override void Awake()
	{
		base.Awake();

		m_achievementsManager = SGAchievementsManager.Instance;

		// With no manager the grid and the counter stay empty.
		if (m_achievementsManager == null)
		{
			return;
		}

		for(int i = 0; i < m_achievementsManager.GetAchievementsCount(); i++)
		{
			GameObject achievementObj = NGUITools.AddChild(m_achievementsGrid, m_achievementPrefab);
			UIAchievement achievement = achievementObj.GetComponent<UIAchievement>();
			achievement.Populate(m_achievementsManager.GetAchievement(i));
			m_achievements.Add(achievement);
		}
	}

	public override void OnEnable()
	{
		base.OnEnable();

		// Awake left the list empty when the manager was missing, so there is nothing to refresh.
		if (m_achievementsManager == null)
		{
			return;
		}

		for(int i = 0; i < m_achievements.Count; i++)
		{
			m_achievements[i].UpdateProgress();
		}

		// For example, 3 completed out of 12 shows "3/12".
		m_counter.text = string.Format ("{0}/{1}", m_achievementsManager.GetCompletedAchievementsCount(), m_achievementsManager.GetAchievementsCount());
	}

	public override void OnKeyBack()
	{
		Close();
	}

	public void Close()
	{
		GameSceneManager.GetInstance().ClosePopup(null);
	}

	public void OpenAchievements()
	{
		SGGooglePlayServicesManager manager = SGGooglePlayServicesManager.Instance;

		if (!manager.IsConnected())
		{
			manager.Connect(OnConnected);
		}
		else
		{
			manager.ShowAchievements();
		}
	}

	private void OnConnected()
	{
		SGGooglePlayServicesManager.Instance.ShowAchievements();
	}
}
