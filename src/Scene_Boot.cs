/*
 * Boot splash: Awake sets the crash-reporting debug mode and immersive mode, OnEnable resets the
 * logo to hidden and sets up its alpha tween for a fade-in, and OnShow starts the tween. When the
 * fade-in finishes, the same tween is set up again for a fade-out after a hold, and when that ends
 * the main menu is loaded.
 */
using UnityEngine;

public class Scene_Boot : SGScene
{
    [SerializeField]  private GameObject m_logo;
    [SerializeField]  private float m_duration = 1.5f;
    [SerializeField]  private float m_fadeInDuration = 1.0f;
    [SerializeField]  private float m_fadeOutDuration = 1.0f;

    private TweenAlpha m_logoTween;


    public override void Awake()
    {
        Fabric.Crashlytics.Crashlytics.SetDebugMode(RENNOTIA.Debugging.Debug.IsDebugBuild()); // changes the behaviour when the app crashes.

        SA_Singleton<ImmersiveMode>.Instance.EnableImmersiveMode();

        base.Awake();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // The tween is looked up once and reused on later enables.
        if ( m_logoTween == null )
        {
            m_logoTween = m_logo.GetComponent<TweenAlpha>();
        }

        m_logo.GetComponent<UITexture>().alpha = 0.0f;
        m_logo.SetActive(false);

        m_logoTween.enabled = false;
        m_logoTween.from = 0.0f;
        m_logoTween.to = 1.0f;
        m_logoTween.duration = m_fadeInDuration;
        m_logoTween.delay = 1.5f;
        m_logoTween.SetOnFinished( new EventDelegate( new EventDelegate.Callback( OnLogoTweenIntroFinished ) ) );

        Time.timeScale = 1.0f;
    }

    public override void OnShow()
    {
        base.OnShow();

        m_logo.SetActive(true);
        m_logoTween.enabled = true;
        m_logoTween.PlayForward();
        SGGooglePlayServicesManager.Instance.AutoConnect ();
    }

    private void OnLogoTweenIntroFinished()
    {
        m_logoTween.from = 1.0f;
        m_logoTween.to = 0.0f;
        m_logoTween.duration = m_fadeOutDuration;
        // The delay is the hold time the logo stays fully visible before fading; with the
        // defaults, it holds for 1.5 s and then fades over 1.0 s.
        m_logoTween.delay = m_duration;
        m_logoTween.ResetToBeginning();
        m_logoTween.PlayForward();
        m_logoTween.SetOnFinished( new EventDelegate( new EventDelegate.Callback( OnLogoTweenOutroFinished ) ) );

    }

    private void OnLogoTweenOutroFinished()
    {
        // The tween is stopped and the logo hidden before the main menu loads.
        m_logoTween.enabled = false;
        m_logo.SetActive(false);

        GameSceneManager.GetInstance().LoadMainMenu();
    }
}
