/*
 * Keeps one persistent manager that connects the player to Google Play Games and loads
 * achievements once per session. AutoConnect or Connect starts a connection. The connection result
 * clears the in-progress flag, and a successful player connection persists a logged-in flag, runs
 * the caller's one-shot callback and requests achievements. The loaded list is then passed to
 * SGAchievementsManager. Two PlayerPrefs flags, logged-in and first-time, survive restarts and
 * decide whether AutoConnect tries at all, so a player who disconnects is not reconnected
 * automatically on later launches.
 */
using System;
using UnityEngine;

public class SGGooglePlayServicesManager : MonoBehaviour 
{
    public delegate void OnConnected();

    /// <summary>
    /// Set by the first instance to wake; later copies are destroyed in Awake, so Instance keeps
    /// pointing at the first one.
    /// </summary>
    private static SGGooglePlayServicesManager s_instance = null;

    /// <summary>
    /// One-shot callback from the latest Connect that actually started a connection; cleared after
    /// it runs in OnPlayerConnected.
    /// </summary>
    private OnConnected m_onConnected = null;

    /// <summary>
    /// Stops Connect from starting a second connection before a result arrives; it is reset only in
    /// OnConnectionResultReceived.
    /// </summary>
    private bool m_isConnecting = false;
    private bool m_hasLoggedIn = false;
    private bool m_loadedAchievements = false;

    /// <summary>
    /// True until the first connection result is ever received; it is persisted in PlayerPrefs with
    /// a default of 1, so a fresh install counts as a first connection.
    /// </summary>
    private bool m_firstTimeConnection = true;

    public static SGGooglePlayServicesManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    void Awake() 
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
        else
        {
            // A scene loaded again brings a copy; the persistent manager alone handles the events.
            Destroy(gameObject);
            return;
        }

        m_hasLoggedIn = PlayerPrefs.GetInt("SGGooglePlayServicesManager.HasLoggenIn", 0) == 1;
        m_firstTimeConnection = PlayerPrefs.GetInt("SGGooglePlayServicesManager.FirstTimeConnection", 1) == 1;

    }

    void OnEnable() 
    {
        GooglePlayConnection.ActionConnectionResultReceived     += new Action<GooglePlayConnectionResult>(OnConnectionResultReceived);
        GooglePlayConnection.ActionPlayerConnected              += new Action(OnPlayerConnected);
        GooglePlayConnection.ActionPlayerDisconnected           += new Action(OnPlayerDisconnected);
        GooglePlayManager.ActionAchievementsLoaded              += new Action<GooglePlayResult>(OnAchievementsLoaded);
    }

    void OnDisable() 
    {
        GooglePlayConnection.ActionConnectionResultReceived     -= new Action<GooglePlayConnectionResult>(OnConnectionResultReceived);
        GooglePlayConnection.ActionPlayerConnected              -= new Action(OnPlayerConnected);
        GooglePlayConnection.ActionPlayerDisconnected           -= new Action(OnPlayerDisconnected);
        GooglePlayManager.ActionAchievementsLoaded              -= new Action<GooglePlayResult>(OnAchievementsLoaded);
    }

    /// <summary>
    /// On a fresh install the first-time flag is true, so this connects. Afterwards it connects
    /// only while the persisted logged-in flag is set, so after a disconnect it stays idle until
    /// Connect is called directly.
    /// </summary>
    public void AutoConnect()
    {
        // Only auto connect if we are logged in or it is the first time
        if(m_firstTimeConnection || m_hasLoggedIn)
        {
            Connect();
        }
    }

	/// <summary>
	/// A call made while a connection is in progress is ignored, and its callback is never run.
	/// </summary>
	public void Connect(OnConnected callback = null)
    {
        if(!m_isConnecting)
        {
            m_isConnecting = true;
            m_onConnected = callback;

            GooglePlayConnection.Instance.Connect();
        }
	}

    public bool IsConnected() 
    {
        return GooglePlayConnection.State == GPConnectionState.STATE_CONNECTED;
    }

    public void LoadAchievements()
    {
        if(!m_loadedAchievements) 
        {
            GooglePlayManager.Instance.LoadAchievements();
        }
    }

    public void ShowAchievements()
    {
        GooglePlayManager.Instance.ShowAchievementsUI();
    }

	void OnConnectionResultReceived(GooglePlayConnectionResult result) 
	{
		if(!result.IsSuccess) 
        {
            RENNOTIA.Debugging.Debug.Log("[SGGooglePlayServicesManager] Failed to connect with code = " + result.code.ToString());
        }

        // The first-time flag is cleared on any result, success or failure. A failed first attempt
        // therefore also stops later automatic attempts unless the player has logged in before.
        if(m_firstTimeConnection)
        {
            PlayerPrefs.SetInt("SGGooglePlayServicesManager.FirstTimeConnection", 0);
            PlayerPrefs.Save();
        }

        m_firstTimeConnection = false;
        m_isConnecting = false;
    }
	
	void OnPlayerConnected() 
	{
        RENNOTIA.Debugging.Debug.Log("[SGGooglePlayServicesManager] Player connected.");

        if(!m_hasLoggedIn) 
        {
            PlayerPrefs.SetInt("SGGooglePlayServicesManager.HasLoggenIn", 1);
            PlayerPrefs.Save();
        }

        m_hasLoggedIn = true;

        if(m_onConnected != null) // Notify caller that they are logged in
        {
            // The callback is dropped after one call, so later reconnections do not run it again.
            m_onConnected();
            m_onConnected = null;
        }

        // Only load achievements once
        if(!m_loadedAchievements)
        {
            LoadAchievements();      
        }
	}
	
	void OnPlayerDisconnected() 
	{
        RENNOTIA.Debugging.Debug.Log("[SGGooglePlayServicesManager] Player disconnected.");

        // Clearing the persisted flag means AutoConnect will not connect on the next launch.
        if(m_hasLoggedIn) 
        {
            PlayerPrefs.SetInt("SGGooglePlayServicesManager.HasLoggenIn", 0);
            PlayerPrefs.Save();
        }

        m_hasLoggedIn = false;
	}
	
	void OnAchievementsLoaded(GooglePlayResult result) 
	{
        if(result.IsSucceeded)
        {
            RENNOTIA.Debugging.Debug.Log("[SGGooglePlayServicesManager] Loaded achievements");

            // We don't want this called twice
            GooglePlayManager.ActionAchievementsLoaded -= new Action<GooglePlayResult>(OnAchievementsLoaded);

			// Give the achievement manager the latest achievements
			SGAchievementsManager achievementManager = SGAchievementsManager.Instance;

            // Set before the list is handed over, so later requests are skipped even when no
            // achievement manager exists to receive it.
            m_loadedAchievements = true;

			if(achievementManager != null) 
			{
				achievementManager.OnGooglePlayServicesLoadedAchievements(GooglePlayManager.Instance.Achievements);
			}
        } 
        else 
        {
            RENNOTIA.Debugging.Debug.Log("[SGGooglePlayServicesManager] Failed to load achievements with error = " + result.Message);
            // Left false on failure, so the next player connection requests achievements again;
            // the handler stays subscribed in this case.
            m_loadedAchievements = false;
        }
	}

}
