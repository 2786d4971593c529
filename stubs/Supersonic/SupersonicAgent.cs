// Stand-in for the Supersonic ads agent: serves a blank ad. Init succeeds; once loaded, a rewarded video and an
// interstitial are available; showing one prints a line and raises its events. A test may switch ads off.
public class SupersonicAgent
{
	internal bool AdsAvailable = true;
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
		if (AdsAvailable)
		{
			SupersonicEvents.RaiseRewardedVideoInitSuccess();
		}
	}

	public bool isRewardedVideoAvailable()
	{
		return AdsAvailable;
	}

	public void showRewardedVideo()
	{
		if (!AdsAvailable)
		{
			return;
		}
		System.Console.WriteLine("[Ads] rewarded video shown");
		SupersonicEvents.RaiseRewardedVideoShown(new SupersonicPlacement("DefaultRewardedVideo", "Virtual Item", 1));
	}

	public void initInterstitial(string appKey, string userId)
	{
		InterstitialAppKey = appKey;
		UserId = userId;
		if (AdsAvailable)
		{
			SupersonicEvents.RaiseInterstitialInitSuccess();
		}
	}

	public void loadInterstitial()
	{
		if (AdsAvailable)
		{
			m_interstitialLoaded = true;
			SupersonicEvents.RaiseInterstitialReady();
		}
	}

	public bool isInterstitialReady()
	{
		return AdsAvailable && m_interstitialLoaded;
	}

	public void showInterstitial()
	{
		if (!isInterstitialReady())
		{
			return;
		}
		m_interstitialLoaded = false;
		System.Console.WriteLine("[Ads] interstitial shown");
		SupersonicEvents.RaiseInterstitialShown();
	}
}
