/*
 * Loading screen that fades in, then carries out a scene change described by static fields set
 * beforehand through LoadScene and the Set methods. OnEnable resets the fade, shows a tip and
 * initialises ads and purchases. When the fade-in tween ends, the start callback runs and Update
 * takes over: it goes to the first scene, adds the rest as extra screens, waits until all are
 * active, then hides itself or, in click-to-exit mode, waits for OnClickScreen. OnDisable runs the
 * deactivation callback and resets most static settings, so they apply to one loading pass.
 */
using UnityEngine;
using System.Collections;

public class UIScreen_Loading : SGScene 
{
	[SerializeField]
	private float m_fadeDuration = 0.5f;


	[SerializeField]
	private GameObject m_fade;

	[SerializeField]
	private TweenAlpha m_fadeTween;

	[SerializeField]
	private UILabel m_tipLabel;

	[SerializeField]
	private UILabel m_continueLabel;

	[SerializeField]
	private UILabel m_loadingLabel;

	/// <summary>
	/// The static setters fill these without an instance; this instance reads them in Update and
	/// clears most of them in OnDisable.
	/// </summary>
	private static EventDelegate s_onLoadingStarted = null;
	private static EventDelegate s_onLoadingFinished = null;
	private static EventDelegate s_onScreenDeactive = null;
	private static bool s_isShowTip = true;
	private static bool s_isClickToExit = false;
	private static bool s_isLoadScene = false;
	private static bool s_isLoadAdditiveScenes = false;
	private static bool s_isSceneLoaded = false;
	private static string[] s_scenesToLoad;
	private static Object s_data = null;
	private static SSCallBackDelegate s_onSceneActive = null;
	private static SSCallBackDelegate s_onSceneDeactive = null;

	private GameSceneManager m_sceneManager;

	private bool m_isFadeInFinished;

	public override void OnEnable()
	{
		// Starts fully opaque with the tween off until FadeIn restarts it.
		m_fadeTween.alpha = 1f;
		m_fade.SetActive(true);
		m_fadeTween.enabled = false;
		m_isFadeInFinished = false;

		s_isSceneLoaded = false;

		m_sceneManager = GameSceneManager.GetInstance();

		if (s_isShowTip)
		{
			m_tipLabel.gameObject.SetActive(true);

			TipsManager tipsManager = TipsManager.GetInstance();

			if (tipsManager != null)
			{
				m_tipLabel.text = tipsManager.GetRandomTip();
			}
		}
		else
		{
			m_tipLabel.gameObject.SetActive(false);
		}

		m_continueLabel.gameObject.SetActive(false);
		m_loadingLabel.gameObject.SetActive(true);

		FadeIn();

		if (MasterAudio.Instance != null)
		{
			MasterAudio.StopPlaylist();
		}

		IAPManager iapManager = IAPManager.GetInstance();
		GameData data = GameData.GetInstance();

		if (data.IsFeatureUnlocked("RewardedVideos"))
		{
			SGAdvertising.RewardedVideo.Initialise();
		}

		if (data.CanShowInterstitials())
		{
			SGAdvertising.Interstitials.Initialise();
		}

		if (!iapManager.IsInitialised())
		{
			iapManager.Initialise();
		}
	}

	public override void OnDisable()
	{
		base.OnDisable();

		if (s_onScreenDeactive != null)
		{
			s_onScreenDeactive.Execute();
		}

		s_isSceneLoaded = false;
		s_scenesToLoad = null;
		s_onLoadingStarted = null;
		s_onScreenDeactive = null;
		s_data = null;
		s_onSceneActive = null;
		s_onSceneDeactive = null;
		s_isShowTip = true;
		s_isClickToExit = false;
		s_isLoadScene = false;

		com.ootii.Messages.MessageDispatcher.SendMessage("OnLoadingScreenFinished");
	}

	private void Update()
	{
		// Nothing happens until the fade-in is done, a load is pending and unfinished, and the
		// first scene ID is non-empty.
		if (m_isFadeInFinished && !s_isSceneLoaded && s_scenesToLoad != null && !string.IsNullOrEmpty(s_scenesToLoad[0]))
		{
			// The first pass switches to the main screen once and arms the additive step; later
			// frames wait for that screen to be active.
			if (s_isLoadScene)
			{
				m_sceneManager.GoToScreen(s_scenesToLoad[0], s_data, s_onSceneActive, s_onSceneDeactive);
				s_isLoadScene = false;
				s_isLoadAdditiveScenes =true;
			}
			else if (m_sceneManager.IsScreenActive(s_scenesToLoad[0]))
			{
				if(s_isLoadAdditiveScenes)
				{
					if(s_scenesToLoad.Length > 1)
					{
						for(int i = 1; i < s_scenesToLoad.Length; i++)
						{
							m_sceneManager.AddScreen(s_scenesToLoad[i]);
						}
					}
					
					s_isLoadAdditiveScenes = false;
				}
				
				// Every extra screen is checked each frame; with a single scene ID the loop is
				// skipped and the load is complete once the first is active.
				bool areAllScreensLoaded = true;
				
				if(s_scenesToLoad.Length > 1)
				{
					for(int i = 1; i < s_scenesToLoad.Length; i++)
					{
						if(!m_sceneManager.IsScreenActive(s_scenesToLoad[i]))
						{
							areAllScreensLoaded = false;
						}
					}
				}
				
				if(areAllScreensLoaded)
				{
					if (!s_isClickToExit)
					{
						m_sceneManager.HideLoadingScreen();
					}
					else
					{
						m_continueLabel.gameObject.SetActive(true);
						m_loadingLabel.gameObject.SetActive(false);
					}
					
					if (s_onLoadingFinished != null)
					{
						s_onLoadingFinished.Execute();
						s_onLoadingFinished = null;
					}
					
					// Marks the pass done, which stops Update and lets OnClickScreen hide the
					// screen.
					s_isSceneLoaded = true;
				}
			}
		}
	}

	public void OnClickScreen()
	{
		// Clicks before loading ends, or outside click-to-exit mode, are ignored.
		if (s_isClickToExit && s_isSceneLoaded)
		{
			m_sceneManager.HideLoadingScreen();
		}
	}

	public static void LoadScene(string sceneID, Object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		// The first ID is the main scene; any others are added on top of it.
		LoadScene(new string[]{sceneID}, data, onActive, onDeactive);
	}

	public static void LoadScene(string[] sceneIDs, Object data = null, SSCallBackDelegate onActive = null, SSCallBackDelegate onDeactive = null)
	{
		s_scenesToLoad = sceneIDs;
		s_data = data;
		s_onSceneActive = onActive;
		s_onSceneDeactive = onDeactive;
		s_isSceneLoaded = false;
		// Only arms the load; Update performs it after the fade-in.
		s_isLoadScene = true;
	}

	public static void SetOnLoadingStarted(EventDelegate onLoadingStarted)
	{
		s_onLoadingStarted = onLoadingStarted;
	}

	public static void SetOnLoadingFinished(EventDelegate onLoadingFinished)
	{
		s_onLoadingFinished = onLoadingFinished;
	}

	public static void SetOnScreenDeactive(EventDelegate onScreenDeactive)
	{
		s_onScreenDeactive = onScreenDeactive;
	}

	public static void SetShowTip(bool isShowTip)
	{
		s_isShowTip = isShowTip;
	}

	public static void SetClickToExit(bool isClickToExit)
	{
		s_isClickToExit = isClickToExit;
	}

	private void OnFadeTweenInFinished()
	{
		if (s_onLoadingStarted != null)
		{
			s_onLoadingStarted.Execute();
			// The start callback runs once, then is cleared.
			s_onLoadingStarted = null;
		}


		m_isFadeInFinished = true;
	}

	private void FadeIn()
	{
		m_fadeTween.from = 1f;
		m_fadeTween.to = 0f;
		m_fadeTween.duration = m_fadeDuration;
		// With the default 0.5 s duration, the fade ends about 0.6 s after it starts, counting
		// this 0.1 s delay.
		m_fadeTween.delay = 0.1f;
		m_fadeTween.SetOnFinished(new EventDelegate(OnFadeTweenInFinished));
		m_fadeTween.enabled = true;

		m_fadeTween.ResetToBeginning();
		m_fadeTween.PlayForward();

		m_isFadeInFinished = false;
	}

	private IEnumerator GoToScreenCoroutine(float delay)
	{
		// After the delay, swaps the loading label for the continue prompt.
		yield return new WaitForSeconds(delay);

		m_loadingLabel.gameObject.SetActive(false);
		m_continueLabel.gameObject.SetActive(true);
	}
}
