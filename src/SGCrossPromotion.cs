using UnityEngine;
using System;
using RENNOTIA.Debugging;
using Debug = RENNOTIA.Debugging.Debug;

/// <summary>
/// Handles the appropriate logic for controlling cross promotion.
/// </summary>
public class SGCrossPromotion : MonoBehaviour {

	// position enum
	public enum BannerPosition
	{
		Top = 0,
		Bottom = 1
	}

	[SerializeField]
	private string m_iOSKey;
	[SerializeField]
	private string m_androidKey;

	[Header("General")]
	[Tooltip("If set to true, it will always show interstitials when connected to WiFi. It will ignore a daily cap.")]
	[SerializeField]
	private bool m_alwaysShowOnWiFi = true;
	[Tooltip("How often should it show cross promotion, 1 means all the time, 2 means every second time and so on")]
	[SerializeField]
	private int m_frequency = 1;

	[Header("Interstitials")]
	[SerializeField]
	private bool m_enableInterstitials = false;
	[Tooltip("If set to 0, daily cap will be disabled.")]	
	[SerializeField]
	private int m_dailyCap = 0;

	[Header("Banners")]
	[SerializeField]
	private bool m_enableBanners = false;
	[SerializeField]
	private BannerPosition m_bannerPosition;


	// advertising instance
	private SGAdvertising m_advertising;
	
	// if we've initialised
	private bool m_isInitialised = false;

	// banner/int checks
	private bool m_isBannerAvailable = false;
	private bool m_isInterstitialAvailable = false;
	private int m_frequencyCount;

	// daily cap
	private int m_watchedInterstitials;
	private DateTime m_lastDailyCapDate;

	// awake
	void Awake()
	{
		// component caching
		m_advertising = GetComponent<SGAdvertising>();

		// load last daily cap date 
		long lastDailyCapDateBinary = Convert.ToInt64(PlayerPrefs.GetString("SGCrossPromotion.LastDailyCapDate", DateTime.Today.ToBinary().ToString()));
		// When the key is missing, the default string encodes today, so a first run starts with
		// today as the cap date.
		m_lastDailyCapDate = DateTime.FromBinary(lastDailyCapDateBinary);
		
		// load watched interstitials
		m_watchedInterstitials = PlayerPrefs.GetInt("SGCrossPromotion.WatchedInterstitials", 0);
		
		// log
		Debug.Log("[SGAdvertising:SGCrossPromotion] Today date: " + DateTime.Today.ToString());
		Debug.Log("[SGAdvertising:SGCrossPromotion] Start Last daily cap date: " + m_lastDailyCapDate.ToString());
		Debug.Log("[SGAdvertising:SGCrossPromotion] Start Watched interstitials last time: " + m_watchedInterstitials);

		// resets daily cap if needed
		if (DateTime.Today > m_lastDailyCapDate.Date)
		{
			// The reset runs only when a new day starts after the stored date, writing today and a
			// zero count together.
			PlayerPrefs.SetString("SGCrossPromotion.LastDailyCapDate", DateTime.Today.ToBinary().ToString());
			PlayerPrefs.SetInt("SGCrossPromotion.WatchedInterstitials", 0);
			PlayerPrefs.Save();
			m_watchedInterstitials = 0;
			Debug.Log("[SGAdvertising:SGCrossPromotion] Daily cap is reseted.");
		}

		// update frequencys
		m_frequencyCount = m_frequency;
	}

	void OnEnable()
	{
		// check if we're enabled
		if(!m_advertising.InterstitialsEnabled)
		{
			return;
		}

		if(m_enableBanners)
		{

		}

		if(m_enableInterstitials)
		{

		}
	}

	void OnDisable()
	{
		// check if we're enabled
		if(!m_advertising.InterstitialsEnabled)
		{
			return;
		}

		if(m_enableBanners)
		{

		}
		
		if(m_enableInterstitials)
		{

		}
	}

	/// <summary>
	/// Initialises cross promotion.
	/// </summary>
	public void Initialise()
	{
		// check if already init
		// if advertising not enabled
		if(m_isInitialised || !m_advertising.CrossPromotionEnabled)
		{
			return;
		}

		m_isInitialised = true;
	}

	/// <summary>
	/// Requests the cross promotion interstitial ad from the back-end.
	/// </summary>
	public void LoadInterstitial()
	{
		if(IsInterstitialAllowed())
		{
			if(!IsInterstitialAvailable())
			{

			}
		}
	}

	/// <summary>
	/// Shows the cross promotion interstitial ad.
	/// </summary>
	public bool ShowInterstitial()
	{
		// check if we're enabled
		if(!IsInterstitialsEnabled())
		{
			return false;
		}

		// check if ok to show and we have one available
		if(IsInterstitialAllowed() && IsInterstitialAvailable())
		{
			Debug.Log("[SGAdvertising:SGCrossPromotion] Showing cross promotion advert.");
			m_isInterstitialAvailable = false;
			// The show counts as the first attempt, so with a frequency of 3 the next two attempts
			// are refused and the third is allowed.
			m_frequencyCount = 1;
			// Counted toward the daily cap as SGInterstitials counts its own, not on Wi-Fi with
			// always-show.
			if(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork
			   || !m_alwaysShowOnWiFi)
			{
				m_watchedInterstitials++;
				PlayerPrefs.SetInt("SGCrossPromotion.WatchedInterstitials", m_watchedInterstitials);
			}
			return true;
		}

		Debug.Log("[SGAdvertising:SGCrossPromotion] Cross Promotion advert is not available.");
		// Each refused or unavailable attempt moves one step closer to the frequency threshold.
		m_frequencyCount++;
		return false;
	}

	/// <summary>
	/// Determines if an cross promotion interstitial is available.
	/// Return false if interstitials are not enabled.
	/// </summary>
	public bool IsInterstitialAvailable()
	{
		// check if we're enabled
		if(!IsInterstitialsEnabled())
		{
			return false;
		}

		Debug.Log("[SGAdvertising:SGCrossPromotion] Is interstitial available: " +  m_isInterstitialAvailable);
		return m_isInterstitialAvailable;
	}

	public bool CanShowInterstitial()
	{
		return IsInterstitialAllowed();
	}

	/// <summary>
	/// Shows a Cross Promotion Banner.
	/// </summary>
	public void ShowBanner()
	{
		// check if we're enabled
		if(!IsBannersEnabled())
		{
			return;
		}

		if(IsBannerAvailable())
		{

		}
	}

	/// <summary>
	/// Determines if Cross Promotion banner is available.
	/// Return false if banners are not enabled.
	/// </summary>
	public bool IsBannerAvailable()
	{
		// check if we're enabled
		if(!IsBannersEnabled())
		{
			return false;
		}

		Debug.Log("[SGAdvertising:SGCrossPromotion] Is banner available: " +  m_isBannerAvailable);
		return m_isBannerAvailable;
	}

	/// <summary>
	/// Determines whether this cross promotion instance is initialised.
	/// </summary>
	public bool IsInitialised()
	{
		return m_isInitialised;
	}

	/// <summary>
	/// Determines if it is allowed to show an interstitial.
	/// Interstitial is allowed, if it hasn't exceeded frequency and daily cap.
	/// Returns false if advertising or interstitial isn't enabled.  
	/// </summary>
	private bool IsInterstitialAllowed()
	{
		if(!IsInterstitialsEnabled())
		{
			return false;
		}
		
		// With a frequency of 1 or less, this check never blocks a request.
		if(m_frequencyCount < m_frequency)
		{
			Debug.Log("[SGAdvertising:SGCrossPromotion] Frequency count not reached! Frequency: " + m_frequency + ", Count: " + m_frequencyCount);
			Debug.Log("[SGAdvertising:SGCrossPromotion] Interstitial is not allowed.");
			return false;
		}
		
		// Wi-Fi with the always-show setting skips the daily cap entirely.
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
		   && m_alwaysShowOnWiFi)
		{
			return true;
		}
		else if(m_watchedInterstitials < m_dailyCap || m_dailyCap <= 0)
		{
			return true;
		}
		
		Debug.Log("[SGAdvertising:SGCrossPromotion] A daily cap has been exceeded! Daily Cap: " + m_dailyCap + ", Watched Ads: " + m_watchedInterstitials);	
		return false;
	}

	/// <summary>
	/// Determines whether interstitials are enabled.
	/// </summary>
	private bool IsInterstitialsEnabled()
	{
		return m_advertising.CrossPromotionEnabled && m_enableInterstitials;
	}

	/// <summary>
	/// Determines whether banners are enabled.
	/// </summary>
	private bool IsBannersEnabled()
	{
		return m_advertising.CrossPromotionEnabled && m_enableBanners;
	}	
}
