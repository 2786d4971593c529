using UnityEngine;
using RENNOTIA.Debugging;
using System;
using Debug = RENNOTIA.Debugging.Debug;

/// <summary>
/// Handles the appropriate logic for controlling interstitials.
/// </summary>
public class SGInterstitials : MonoBehaviour
{
	[SerializeField]
	[Tooltip("If set to true, it will always show interstitials when connected to WiFi. It will ignore a daily cap.")]
	private bool m_alwaysShowOnWiFi = true;
	[SerializeField]
	[Tooltip("If set to 0, daily cap will be disabled.")]
	private int m_dailyCap = 0;

	[SerializeField]
	private string m_adUnitIdAndroid = string.Empty;
	[SerializeField]
	private string m_adUnitIdIOS = string.Empty;
	
	// advertising instance
	private SGAdvertising m_advertising;
	
	// if we've initialised
	private bool m_isInitialised = false;
	
	// the ad unit ID for this advertising platform
	private string m_adUnitId;
	
	// daily cap
	private int m_watchedInterstitials;
	private DateTime m_lastDailyCapDate;

	// awake
	void Awake()
	{
		// component caching
		m_advertising = GetComponent<SGAdvertising>();
		
		// ad unit id
		m_adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? m_adUnitIdIOS : m_adUnitIdAndroid;
		
		// load last daily cap date 
		long lastDailyCapDateBinary = Convert.ToInt64(PlayerPrefs.GetString("SGInterstitials.LastDailyCapDate", DateTime.Today.ToBinary().ToString()));
		// A missing key falls back to today and is written below, so the count resets when a later
		// day begins.
		m_lastDailyCapDate = DateTime.FromBinary(lastDailyCapDateBinary);
		
		// load watched interstitials
		m_watchedInterstitials = PlayerPrefs.GetInt("SGInterstitials.WatchedInterstitials", 0);
		
		// log
		Debug.Log("[SGAdvertising:SGInterstitials] today date: " + DateTime.Today.ToString());
		Debug.Log("[SGAdvertising:SGInterstitials] Last daily cap date: " + m_lastDailyCapDate.ToString());
		Debug.Log("[SGAdvertising:SGInterstitials] Watched interstitials last time: " + m_watchedInterstitials);

		// resets daily cap if needed
		if (DateTime.Today > m_lastDailyCapDate.Date || !PlayerPrefs.HasKey("SGInterstitials.LastDailyCapDate"))
		{
			PlayerPrefs.SetString("SGInterstitials.LastDailyCapDate", DateTime.Today.ToBinary().ToString());
			PlayerPrefs.SetInt("SGInterstitials.WatchedInterstitials", 0);
			PlayerPrefs.Save();
			m_watchedInterstitials = 0;
			Debug.Log("[SGAdvertising:SGInterstitials] Daily cap is reseted.");
		}
	}

	// see supersonic events for more details of conditions
	void OnEnable()
	{
		// check if we're enabled
		if(!m_advertising.InterstitialsEnabled)
		{
			return;
		}
		
		// interstitial
		SupersonicEvents.onInterstitialInitSuccessEvent += InterstitialInitSuccessEvent;
		SupersonicEvents.onInterstitialInitFailedEvent += InterstitialInitFailedEvent;
		SupersonicEvents.onInterstitialReadyEvent += InterstitialReadyEvent;
		SupersonicEvents.onInterstitialLoadFailedEvent += InterstitialLoadFailedEvent;
		SupersonicEvents.onInterstitialShowSuccessEvent += InterstitialShowSuccessEvent;
		SupersonicEvents.onInterstitialShowFailedEvent += InterstitialShowFailEvent;
		SupersonicEvents.onInterstitialClickEvent += InterstitialAdClickedEvent;
		SupersonicEvents.onInterstitialOpenEvent += InterstitialAdOpenedEvent;
		SupersonicEvents.onInterstitialCloseEvent += InterstitialAdClosedEvent;
	}

	// see supersonic events for more details of conditions
	void OnDisable()
	{
		// check if we're enabled
		if(!m_advertising.InterstitialsEnabled)
		{
			return;
		}
		
		// interstitial
		SupersonicEvents.onInterstitialInitSuccessEvent -= InterstitialInitSuccessEvent;
		SupersonicEvents.onInterstitialInitFailedEvent -= InterstitialInitFailedEvent;
		SupersonicEvents.onInterstitialReadyEvent -= InterstitialReadyEvent;
		SupersonicEvents.onInterstitialLoadFailedEvent -= InterstitialLoadFailedEvent;
		SupersonicEvents.onInterstitialShowSuccessEvent -= InterstitialShowSuccessEvent;
		SupersonicEvents.onInterstitialShowFailedEvent -= InterstitialShowFailEvent;
		SupersonicEvents.onInterstitialClickEvent -= InterstitialAdClickedEvent;
		SupersonicEvents.onInterstitialOpenEvent -= InterstitialAdOpenedEvent;
		SupersonicEvents.onInterstitialCloseEvent -= InterstitialAdClosedEvent;
	}

	/// <summary>
	/// Initialises interstitials.
	/// </summary>
	public void Initialise()
	{
		// check if already init
		// if advertising not enabled
		if(m_isInitialised || !m_advertising.InterstitialsEnabled)
		{
			return;
		}
		
		// The initialised flag is not set here; it turns true only when the SDK raises the
		// init-success event.
		Supersonic.Agent.initInterstitial(m_adUnitId, m_advertising.GetUserID());
	}

	/// <summary>
	/// Requests an interstitial ad from the back-end.
	/// </summary>
	public void Load()
	{
		if(IsInterstitialAllowed())
		{
			if(!IsAvailable())
			{
				// A new load is requested only when no ad is ready and showing is still allowed.
				Supersonic.Agent.loadInterstitial();
			}
		}
	}

	/// <summary>
	/// Shows the interstitial ad.
	/// </summary>
	public void Show()
	{
		// check if ok to show
		if(IsInterstitialAllowed())
		{
			Debug.Log("[SGAdvertising:SGInterstitials] Showing interstitial advert.");
			// Only the cap is checked here, not whether an ad is ready; callers should check
			// IsAvailable first.
			Supersonic.Agent.showInterstitial();		
		}
		else
		{
			Debug.Log("[SGAdvertising:SGInterstitials] Interstitial advert is not available.");
		}
	}

	/// <summary>
	/// Determines if an interstitial is available.
	/// Return false if interstitials are not enabled.
	/// </summary>
	public bool IsAvailable()
	{
		// check if we're enabled
		if(!m_advertising.InterstitialsEnabled)
		{
			return false;
		}
		
		bool result = false;
		// Ready means allowed by the cap and loaded in the SDK.
		result = (IsInterstitialAllowed() && Supersonic.Agent.isInterstitialReady());
		Debug.Log("[SGAdvertising:SGInterstitials] Is available: " +  result);
		return result;
	}

	/// <summary>
	/// Determines whether this interstitial instance is initialised.
	/// </summary>
	public bool IsInitialised()
	{
		return m_isInitialised;
	}

	/// <summary>
	/// Determines if it is allowed to show an interstitial.
	/// Interstitial is allowed, if it hasn't exceeded daily cap.
	/// Returns false if advertising or interstitial isn't enabled.  
	/// </summary>
	private bool IsInterstitialAllowed()
	{
		if(!m_advertising.InterstitialsEnabled)
		{
			return false;
		}
		
		if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork
		   && m_alwaysShowOnWiFi)
		{
			return true;
		}
		else if(m_watchedInterstitials < m_dailyCap || m_dailyCap <= 0)
		{
			return true;
		}
		
		Debug.Log("[SGAdvertising:SGInterstitials] A daily cap has been exceeded! Daily Cap: " + m_dailyCap + ", Watched Ads: " + m_watchedInterstitials);	
		return false;
	}

	// see supersonic documentation for more details on conditions for these functions
	// Init successfully
	private void InterstitialInitSuccessEvent()
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial successfully initialised");
		m_isInitialised = true;
	}

	// Init failure
	private void InterstitialInitFailedEvent(SupersonicError error)
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial failed to initialise with code: " + error.getCode() + ", description: " + error.getDescription());
		m_isInitialised = false;
	}

	// Interstitial load fail
	private void InterstitialLoadFailedEvent(SupersonicError error)
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial failed to load with code: " + error.getCode() + ", description: " + error.getDescription());
	}

	// Interstitial is ready
	private void InterstitialReadyEvent()
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial is ready.");
	}

	// Interstitial was successfully displayed
	private void InterstitialShowSuccessEvent()
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial successfully displayed.");
	}

	// Interstitial was failed to display
	private void InterstitialShowFailEvent(SupersonicError error)
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial failed to display with code:  " + error.getCode() + ", description: " + error);		
	}

	// Interstitial was clicked
	private void InterstitialAdClickedEvent()
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial is clicked.");
	}

	// Interstitial was opened
	private void InterstitialAdOpenedEvent()
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial is opened.");
	}

	// Interstitial was close and about to return to application
	private void InterstitialAdClosedEvent()
	{
		Debug.Log("[SGAdvertising:SGInterstitials] Interstitial is closed.");
		
		// Ads closed on Wi-Fi with always-show do not count toward the daily cap, mirroring the
		// cap bypass in IsInterstitialAllowed.
		if(Application.internetReachability != NetworkReachability.ReachableViaLocalAreaNetwork
		   || !m_alwaysShowOnWiFi)
		{
			m_watchedInterstitials++;
			// The count is written to PlayerPrefs without an explicit save call here.
			PlayerPrefs.SetInt("SGInterstitials.WatchedInterstitials", m_watchedInterstitials);
			Debug.Log("[SGAdvertising:SGInterstitials] Watched Ads: " + m_watchedInterstitials);
		}
	}
}
