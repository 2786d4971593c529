// Stand-in for the Supersonic SDK's event hub: the static events the game subscribes to; only the test-ads path raises them.
using System;

public class SupersonicEvents
{
	public static event Action onInterstitialInitSuccessEvent;
	public static event Action<SupersonicError> onInterstitialInitFailedEvent;
	public static event Action onInterstitialReadyEvent;
	public static event Action<SupersonicError> onInterstitialLoadFailedEvent;
	public static event Action onInterstitialShowSuccessEvent;
	public static event Action<SupersonicError> onInterstitialShowFailedEvent;
	public static event Action onInterstitialClickEvent;
	public static event Action onInterstitialOpenEvent;
	public static event Action onInterstitialCloseEvent;

	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;

	static SupersonicEvents()
	{
		UnityEngine.EngineHost.OnReset += delegate
		{
			onInterstitialInitSuccessEvent = null;
			onInterstitialInitFailedEvent = null;
			onInterstitialReadyEvent = null;
			onInterstitialLoadFailedEvent = null;
			onInterstitialShowSuccessEvent = null;
			onInterstitialShowFailedEvent = null;
			onInterstitialClickEvent = null;
			onInterstitialOpenEvent = null;
			onInterstitialCloseEvent = null;
			onRewardedVideoInitSuccessEvent = null;
			onRewardedVideoInitFailEvent = null;
			onRewardedVideoAdOpenedEvent = null;
			onRewardedVideoAdRewardedEvent = null;
			onRewardedVideoAdClosedEvent = null;
			onVideoStartEvent = null;
			onVideoEndEvent = null;
		};
	}

	internal static void RaiseRewardedVideoInitSuccess()
	{
		Raise(onRewardedVideoInitSuccessEvent);
	}

	/// <summary>
	/// All five rewarded-video events fire in this fixed order inside showRewardedVideo, where the
	/// real SDK raises them later as the ad plays and closes, so the reward handler runs before the
	/// show call returns.
	/// </summary>
	internal static void RaiseRewardedVideoShown(SupersonicPlacement placement)
	{
		Raise(onRewardedVideoAdOpenedEvent);
		Raise(onVideoStartEvent);
		Raise(onVideoEndEvent);
		if (onRewardedVideoAdRewardedEvent != null)
		{
			onRewardedVideoAdRewardedEvent(placement);
		}
		Raise(onRewardedVideoAdClosedEvent);
	}

	internal static void RaiseInterstitialInitSuccess()
	{
		Raise(onInterstitialInitSuccessEvent);
	}

	internal static void RaiseInterstitialReady()
	{
		Raise(onInterstitialReadyEvent);
	}

	internal static void RaiseInterstitialShown()
	{
		Raise(onInterstitialOpenEvent);
		Raise(onInterstitialShowSuccessEvent);
		Raise(onInterstitialCloseEvent);
	}

	private static void Raise(Action handler)
	{
		if (handler != null)
		{
			handler();
		}
	}
}
