using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Finds tutorials whose conditions hold and shows them by activating the UITutorial object named
/// like the tutorial on its screen; the UITutorial reports the end through SetTutorialCompleted.
/// </summary>
public class TutorialManager : MonoBehaviour
{
    private static TutorialManager s_instance;

    private List<TutorialSequence> m_activeTutorials = null;
    private TutorialSequence m_currentSequence = null;
    private UITutorial m_currentTutorial = null;
    private bool m_isEnabled = true;

    #region unity methods
    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;

            // This object is the container no need to destroy it.
            DontDestroyOnLoad(this);
        }
    }
    #endregion

    public void Initialise()
    {
        m_activeTutorials = GameData.GetInstance().GetTutorialsData().GetActiveTutorials();
        m_currentSequence = null;
        m_currentTutorial = null;
    }

    /// <summary>
    /// Starts the first tutorial, not unlocked by the game, whose conditions hold on the shown
    /// screen; one tutorial at a time.
    /// </summary>
    public bool CheckForTutorials()
    {
        if (m_activeTutorials == null)
        {
            return false;
        }
        if (!m_isEnabled || IsTutorialActive())
        {
            return false;
        }
        for (int i = 0; i < m_activeTutorials.Count; ++i)
        {
            TutorialSequence sequence = m_activeTutorials[i];
            // Tutorials unlocked by the game are skipped here and start only through StartTutorial.
            if (sequence.IsUnlockByGame())
            {
                continue;
            }
            if (CheckTutorialRequirements(sequence) && DisplayTutorial(sequence))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The caller picks the moment, so only the tutorial's own state is checked, not the screen
    /// state.
    /// </summary>
    public void StartTutorial(string tutorialID)
    {
        if (m_activeTutorials == null)
        {
            return;
        }
        if (!m_isEnabled || IsTutorialActive())
        {
            return;
        }
        TutorialSequence sequence = GetTutorialSequence(tutorialID);
        if (sequence != null && sequence.IsUnlocked())
        {
            DisplayTutorial(sequence);
        }
    }

    private bool CheckTutorialRequirements(TutorialSequence tutorialSequence)
    {
        if (tutorialSequence == null)
        {
            return false;
        }
        if (!m_isEnabled)
        {
            return false;
        }

        if (!tutorialSequence.IsUnlocked())
        {
            return false;
        }

        if (!tutorialSequence.IsUnlockedAt())
        {
            return false;
        }

        string completeTutorialID = tutorialSequence.GetCompleteTutorialID();
        if (!string.IsNullOrEmpty(completeTutorialID))
        {
            if (!IsTutorialCompleted(completeTutorialID))
            {
                return false;
            }
        }

        SGSceneManager sceneManager = SGSceneManager.GetInstance();
        if (sceneManager.IsMainMenuActive())
        {
            return false;
        }

        // The tutorial may target a popup, a screen or a world scene's root; on anything but a
        // popup, any open popup blocks it.
        string screenID = tutorialSequence.GetScreenID();
        if (string.IsNullOrEmpty(screenID))
        {
            return false;
        }
        if (!sceneManager.IsPopUpActive(screenID))
        {
            if (!sceneManager.IsScreenActive(screenID) && GameObject.Find(screenID) == null)
            {
                return false;
            }
            if (sceneManager.IsAnyPopUpActive())
            {
                return false;
            }
        }

        return true;
    }

    /// <summary>
    /// Activates the tutorial's UITutorial object; nothing starts when none is on a shown screen.
    /// </summary>
    private bool DisplayTutorial(TutorialSequence sequence)
    {
        UITutorial tutorial = FindTutorialObject(sequence);
        if (tutorial == null)
        {
            return false;
        }

        m_currentSequence = sequence;
        m_currentTutorial = tutorial;
        tutorial.gameObject.SetActive(true);
        return true;
    }

    /// <summary>
    /// Looks under the tutorial's screen first, then under every active root object; inactive
    /// UITutorial objects are found too.
    /// </summary>
    private UITutorial FindTutorialObject(TutorialSequence sequence)
    {
        string tutorialID = sequence.GetID();

        if (!string.IsNullOrEmpty(sequence.GetScreenID()))
        {
            GameObject screen = GameObject.Find(sequence.GetScreenID());
            if (screen != null)
            {
                UITutorial tutorial = FindTutorialObject(screen.transform, tutorialID);
                if (tutorial != null)
                {
                    return tutorial;
                }
            }
        }

        Transform[] transforms = FindObjectsOfType<Transform>();
        for (int i = 0; i < transforms.Length; ++i)
        {
            if (transforms[i].parent == null)
            {
                UITutorial tutorial = FindTutorialObject(transforms[i], tutorialID);
                if (tutorial != null)
                {
                    return tutorial;
                }
            }
        }
        return null;
    }

    private UITutorial FindTutorialObject(Transform root, string tutorialID)
    {
        UITutorial[] tutorials = root.GetComponentsInChildren<UITutorial>(true);
        for (int i = 0; i < tutorials.Length; ++i)
        {
            if (tutorials[i].name == tutorialID)
            {
                return tutorials[i];
            }
        }
        return null;
    }

    /// <summary>
    /// An ID not in the list counts as completed, because locked once-only tutorials are not
    /// loaded into it.
    /// </summary>
    public bool IsTutorialCompleted(string tutorialID)
    {
        if (string.IsNullOrEmpty(tutorialID))
        {
            return false;
        }

        TutorialSequence sequence = GetTutorialSequence(tutorialID);
        return ((sequence == null) || !sequence.IsUnlocked());
    }

    /// <summary>
    /// Locks the tutorial in the saved data, ends it if it is the one shown, and saves.
    /// </summary>
    public void SetTutorialCompleted(string tutorialID)
    {
        TutorialSequence sequence = GetTutorialSequence(tutorialID);
        if (sequence == null)
        {
            return;
        }

        GameData gameData = GameData.GetInstance();
        gameData.GetTutorialsData().SetTutorialUnlocked(sequence, false);
        if (m_currentSequence == sequence)
        {
            m_currentSequence = null;
            m_currentTutorial = null;
        }
        gameData.SaveGame();
    }

    public TutorialSequence GetTutorialSequence(string tutorialID)
    {
        if (m_activeTutorials == null)
        {
            return null;
        }
        for (int i = 0; i < m_activeTutorials.Count; ++i)
        {
            if (m_activeTutorials[i].GetID() == tutorialID)
            {
                return m_activeTutorials[i];
            }
        }
        return null;
    }

    public bool IsTutorialActive(string tutorialID)
    {
        return (IsTutorialActive() && m_currentSequence.GetID() == tutorialID);
    }

    /// <summary>
    /// A tutorial whose object was destroyed or hidden (its screen too) without completing is no
    /// longer active.
    /// </summary>
    public bool IsTutorialActive()
    {
        if (m_currentSequence != null && (m_currentTutorial == null || !m_currentTutorial.gameObject.activeInHierarchy))
        {
            m_currentSequence = null;
            m_currentTutorial = null;
        }
        return (m_currentSequence != null);
    }

    #region singleton
    public static TutorialManager GetInstance()
    {
        return s_instance;
    }

    public bool IsEnabled
    {
        get { return m_isEnabled; }
        set { m_isEnabled = value; }
    }
    #endregion
}
