using UnityEngine;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

[RequireComponent(typeof(SGRewardedVideo))]
[RequireComponent(typeof(SGInterstitials))]
[RequireComponent(typeof(SGCrossPromotion))]
/// <summary>
/// Handles the appropriate logic for controlling advertising.
/// </summary>
public class SGAdvertising : MonoBehaviour {

	[SerializeField]
	[Tooltip("If unchecked, you will need to manually initialise rewarded videos.")]
	private bool m_initialiseRewardedVideos = true;

	[SerializeField]
	[Tooltip("If unchecked, you will need to manually initialise interstitials.")]
	private bool m_initialiseInterstitials = true;

	[Tooltip("If unchecked, you will need to manually initialise cross promotion.")]
	[SerializeField]
	private bool m_initialiseCrossPromotion = true;

	// singleton instance
	private static SGAdvertising s_instance;

	// rewarded videos
	[SerializeField]
	[Header("Rewarded Videos")]
	private bool m_enableRewardedVideos = false;
	private SGRewardedVideo m_rewardedVideos;

	// interstitials
	[SerializeField]
	[Header("Interstitials")]
	private bool m_enableInterstitials = false;
	private SGInterstitials m_interstitials;

	// cross promotion
	[Header("Cross Promotion")]
	[SerializeField]
	private bool m_enableCrossPromotion = false;
	private SGCrossPromotion m_crossPromotion;

	// uid
	private string m_userID;

	[Header("Debugging")]
	[SerializeField]
	private bool m_validateIntegration;

	// awake
	void Awake()
	{
		// A second instance (its scene loaded again) is destroyed, so the ad agent starts once.
		if(s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(this);
		}
		else
		{
			Destroy(gameObject);
			return;
		}
		
		m_rewardedVideos = GetComponent<SGRewardedVideo>();
		m_interstitials = GetComponent<SGInterstitials>();
		m_crossPromotion = GetComponent<SGCrossPromotion>();
		
		// initialise
		m_userID = GetUserID();
		// The user ID is read before the agent starts, and the ad components later pass it to
		// their own initialisation calls.
		Supersonic.Agent.start();
	
		// validate integration
		if (m_validateIntegration && Debug.IsDebugBuild())
		{
			Supersonic.Agent.validateIntegration();
		}
	}

	// start
	void Start()
	{
		// Runs in Start, after every component's Awake has cached its references.
		Initialise(m_initialiseRewardedVideos, m_initialiseInterstitials, m_initialiseCrossPromotion);
	}

    // pause/resume events
	void OnApplicationPause(bool isPaused) 
	{
		if (isPaused)
			Supersonic.Agent.onPause();
		else
			Supersonic.Agent.onResume();
	}

	/// <summary>
	/// Initialises advertising.
	/// This method must be called before anyone attempts to request ads.
	/// You can skip this multi-platform call in favour of calling initialisation manually,
	/// however you may risk null references if any other systems have not been initialised.
	/// </summary>
	public void Initialise(bool initialiseRewardedVideos=true, bool initialiseInterstitials=true, bool initialiseCrossPromotion=true)
	{
		// if rewarded videos are enabled, and we want to initialise
		if(m_enableRewardedVideos)
		{
			// Each system is initialised only if it is enabled, requested and not yet initialised,
			// so repeat calls are harmless.
			if(initialiseRewardedVideos && !m_rewardedVideos.IsInitialised())
			{
				m_rewardedVideos.Initialise();
			}
		}
		
		// if interstitials are enabled, and we want to initialise
		if(m_enableInterstitials)
		{
			if(initialiseInterstitials && !m_interstitials.IsInitialised())
			{
				m_interstitials.Initialise();
			}
		}
		
		// if cross promotion are enabled, and we want to initialise
		if(m_enableCrossPromotion)
		{
			if(initialiseCrossPromotion && !m_crossPromotion.IsInitialised())
			{
				m_crossPromotion.Initialise();
			}
		}
	}

	/// <summary>
	/// Determines whether this Advertising instance is initialised.
	/// It returns true if and only if all other advertising systems have been initialised.
	/// </summary>
	public bool IsInitialised()
	{
		// Disabled systems are ignored, so with nothing enabled this returns true.
		if(m_enableRewardedVideos && !m_rewardedVideos.IsInitialised())
		{
			return false;
		}
		if(m_enableInterstitials && !m_interstitials.IsInitialised())
		{
			return false;
		}
		if(m_enableCrossPromotion && !m_crossPromotion.IsInitialised())
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Returns the unique ID of the user.
	/// </summary>
	public string GetUserID()
	{
		// Cached after the first read, so PlayerPrefs is touched at most once per instance.
		if(m_userID == null)
		{
			m_userID = PlayerPrefs.GetString("SGAdvertisingManager.UserID");
			if(string.IsNullOrEmpty(m_userID))
			{
				m_userID = GenerateUserID();
				PlayerPrefs.SetString("SGAdvertisingManager.UserID", m_userID);
				// Saved at once so the same ID survives a crash before the next automatic save.
				PlayerPrefs.Save();
			}
		}
		return m_userID;
	}

	/// <summary>
	/// Generates the user ID.
	/// Date/Time + 0-99
	/// </summary>
	private string GenerateUserID()
	{
		// create date/time string
		string uid = System.DateTime.Now.ToString();
		
		// remove slashes
		uid = uid.Replace("/", string.Empty);
		
		// remove spaces
		uid = uid.Replace(" ", string.Empty);
		
		// remove colons
		uid = uid.Replace(":", string.Empty);
		
		// remove seconds
		uid = uid.Remove(uid.Length-2);
		
		// add random numbers
		uid += Random.Range(0, 100);
		
		// Example: a local time string of "3/14/2024 9:05:27 AM" loses slashes, spaces and colons,
		// then its last two characters, and gains a number from 0 to 99. The resulting format
		// depends on the device culture.
		return uid; 
	}

	/// <summary>
	/// Gets singleton instance of the advertising manager.
	/// </summary>
	public static SGAdvertising GetInstance()
	{
		return s_instance;
	}

	/// <summary>
	/// Gets rewarded videos ad instance.
	/// </summary>
	public static SGRewardedVideo RewardedVideo
	{
		get
		{
			if(s_instance != null)
			{
				return s_instance.m_rewardedVideos;
			}
			return null;
		}
	}

	/// <summary>
	/// Gets interstitial ad instance.
	/// </summary>
	public static SGInterstitials Interstitials
	{
		get
		{
			if(s_instance != null)
			{
				return s_instance.m_interstitials;
			}
			return null;
		}
	}	

	/// <summary>
	/// Gets cross promotion ad instance.
	/// </summary>
	public static SGCrossPromotion CrossPromotion
	{
		get
		{
			if(s_instance != null)
			{
				return s_instance.m_crossPromotion;
			}
			return null;
		}
	}

	/// <summary>
	/// Gets a value indicating whether rewarded videos are enabled.
	/// </summary>
	public bool RewardedVideosEnabled
	{
		get { return m_enableRewardedVideos; }
	}

	/// <summary>
	/// Gets a value indicating whether interstitials are enabled.
	/// </summary>
	public bool InterstitialsEnabled
	{
		get { return m_enableInterstitials; }
	}

	/// <summary>
	/// Gets a value indicating whether cross promotion is enabled.
	/// </summary>
	public bool CrossPromotionEnabled
	{
		get { return m_enableCrossPromotion; }
	}
}
