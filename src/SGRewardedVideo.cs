/*
 * Drives rewarded video ads through the Supersonic SDK for the sibling SGAdvertising component,
 * and does nothing when that component reports rewarded videos disabled. Awake picks the
 * platform's ad unit, OnEnable and OnDisable attach and detach the SDK event handlers, and
 * Initialise starts SDK setup. The init events set the initialised flag. Show asks the SDK to play
 * a video, and the reward event runs the stored callback once.
 */
using UnityEngine;

public class SGRewardedVideo : MonoBehaviour
{
	private SGAdvertising m_advertising;
	[SerializeField] private string m_adUnitIdAndroid = string.Empty;
	[SerializeField] private string m_adUnitIdIOS = string.Empty;
	private string m_adUnitId;

	private bool m_isInitialised;

	private EventDelegate m_onReceiveReward;


	private void Awake()
	{
		m_advertising = GetComponent<SGAdvertising>();
		// iPhone builds use the iOS unit; every other platform, the editor included, uses the
		// Android one.
		m_adUnitId = Application.platform == RuntimePlatform.IPhonePlayer ? m_adUnitIdIOS : m_adUnitIdAndroid;
	}
	
	
	private void OnEnable()
	{
		if(!m_advertising.RewardedVideosEnabled)
			return;

		// Subscribing here and unsubscribing in OnDisable stops the static SDK events from calling
		// this component once it is disabled or destroyed.
		SupersonicEvents.onRewardedVideoInitSuccessEvent += RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent += RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoStartEvent += VideoStartEvent;
		SupersonicEvents.onVideoEndEvent += VideoEndEvent;
	}
	
	
	private void OnDisable()
	{
		if(!m_advertising.RewardedVideosEnabled)
			return;
		
		SupersonicEvents.onRewardedVideoInitSuccessEvent -= RewardedVideoInitSuccessEvent;
		SupersonicEvents.onRewardedVideoInitFailEvent -= RewardedVideoInitFailEvent;
		SupersonicEvents.onRewardedVideoAdOpenedEvent -= RewardedVideoAdOpenedEvent;
		SupersonicEvents.onRewardedVideoAdRewardedEvent -= RewardedVideoAdRewardedEvent;
		SupersonicEvents.onRewardedVideoAdClosedEvent -= RewardedVideoAdClosedEvent;
		SupersonicEvents.onVideoStartEvent -= VideoStartEvent;
		SupersonicEvents.onVideoEndEvent -= VideoEndEvent;
	}

	
	public void Initialise()
	{
		// Skips repeat setup once an init success has been reported; until then, each call asks
		// the SDK again.
		if(m_isInitialised || !m_advertising.RewardedVideosEnabled)	return;
		
		// The result arrives asynchronously through the init success or fail handler, not as a
		// return value.
		Supersonic.Agent.initRewardedVideo(m_adUnitId, m_advertising.GetUserID());
	}
	
	
	public void Load()
	{
		if(!m_advertising.RewardedVideosEnabled)
			return;
	}

	
	//-------------------
	// Show Functions
	//
	
	public void Show(EventDelegate onReceiveReward = null)
	{
		if(!m_advertising.RewardedVideosEnabled)
			return;
		
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Showing rewarded video.");
		
		// A null argument keeps any callback set earlier, such as one set through
		// SetOnReceiveReward.
		if(onReceiveReward != null)
			m_onReceiveReward = onReceiveReward;
		
		Supersonic.Agent.showRewardedVideo();
	}

	public void SetOnReceiveReward(EventDelegate onReceiveReward)
	{
		if(!m_advertising.RewardedVideosEnabled)
			return;
		
		m_onReceiveReward = onReceiveReward;
	}
	
	
	//-------------------
	// Utility Functions
	//
	
	public bool IsAvailable()
	{
		if(!m_advertising.RewardedVideosEnabled)
			return false;
		
		bool isAvailable = false;

		isAvailable = Supersonic.Agent.isRewardedVideoAvailable();
		
		// With no network the ad is reported unavailable, even if the SDK says one is ready.
		if(Application.internetReachability == NetworkReachability.NotReachable)
		{
			isAvailable = false;
		}
		
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] IsAvailable: "+isAvailable);

		return isAvailable;
	}

	
	public bool IsInitialised()
	{
		return m_isInitialised;
	}

	
	//-------------------
	// Events
	//
	
	
	private void RewardedVideoInitSuccessEvent()
	{
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Rewarded videos successfully initialised.");
		
		// This flag is what stops Initialise from calling the SDK again.
		m_isInitialised = true;
	}
	
	private void RewardedVideoInitFailEvent(SupersonicError error)
	{
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Failed to initialise rewarded videos with error code: "+error.getCode()+", description: "+error.getDescription());
		
		m_isInitialised = false;
	}
	
	
	private void RewardedVideoAdOpenedEvent()
	{
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Rewarded video is opened.");
	}
	
	
	private void RewardedVideoAdClosedEvent()
	{
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Rewarded video is closed.");
	}
	
	
	private void VideoStartEvent()
	{
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Rewarded video is started.");
	}
	
	
	private void VideoEndEvent()
	{	
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Rewarded video is ended.");
	}
	
	private void RewardedVideoAdRewardedEvent(SupersonicPlacement placement)
	{
		RENNOTIA.Debugging.Debug.Log("[SGAdvertising:SGRewardedVideo] Received reward.");
		
		if(m_onReceiveReward != null)
		{
			m_onReceiveReward.Execute();
			// Cleared after running, so one reward triggers the callback once; a later reward with
			// no new callback does nothing.
			m_onReceiveReward = null;
		}
	}
}
