// Stand-in for the Supersonic ads agent: keeps what was started, initialised and loaded; nothing is available or shown outside a test.
public class SupersonicAgent
{
	internal bool TestAdsAvailable;
	private bool m_interstitialLoaded;

	public bool IsStarted { get; private set; }
	public bool IsPaused { get; private set; }
	public string RewardedVideoAppKey { get; private set; }
	public string InterstitialAppKey { get; private set; }
	public string UserId { get; private set; }

	public void start()
	{
		IsStarted = true;
	}

	public void validateIntegration()
	{
	}

	public void onPause()
	{
		IsPaused = true;
	}

	public void onResume()
	{
		IsPaused = false;
	}

	public void initRewardedVideo(string appKey, string userId)
	{
		RewardedVideoAppKey = appKey;
		UserId = userId;
		if (TestAdsAvailable)
		{
			SupersonicEvents.RaiseRewardedVideoInitSuccess();
		}
	}

	public bool isRewardedVideoAvailable()
	{
		return TestAdsAvailable;
	}

	public void showRewardedVideo()
	{
		if (!TestAdsAvailable)
		{
			return;
		}
		SupersonicEvents.RaiseRewardedVideoShown(new SupersonicPlacement("DefaultRewardedVideo", "Virtual Item", 1));
	}

	public void initInterstitial(string appKey, string userId)
	{
		InterstitialAppKey = appKey;
		UserId = userId;
		if (TestAdsAvailable)
		{
			SupersonicEvents.RaiseInterstitialInitSuccess();
		}
	}

	public void loadInterstitial()
	{
		if (TestAdsAvailable)
		{
			m_interstitialLoaded = true;
			SupersonicEvents.RaiseInterstitialReady();
		}
	}

	public bool isInterstitialReady()
	{
		return TestAdsAvailable && m_interstitialLoaded;
	}

	public void showInterstitial()
	{
		if (!isInterstitialReady())
		{
			return;
		}
		m_interstitialLoaded = false;
		SupersonicEvents.RaiseInterstitialShown();
	}
}
