/*
 * Decides when intervention dialogs appear and tracks the single sequence being shown. Initialise
 * loads the active sequences from game data. CheckForInterventions or StartDialog then picks a
 * sequence whose requirements pass, stores it as current and starts DisplayIntervention, which
 * waits out loading and the step's delay before it shows the dialog. When the dialog ends,
 * OnInterventionEnd locks the sequence in game data, drops it from the active list, clears the
 * current slot, saves, broadcasts and runs the registered listeners. While a current sequence is
 * set, no other sequence can start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using com.ootii.Messages;

public class InterventionManager : MonoBehaviour
{
    public delegate void OnInterventionEndDelegate();

    /// <summary>
    /// Set only by the first instance to run Awake; later instances do not replace it.
    /// </summary>
    private static InterventionManager s_instance;

    /// <summary>
    /// Null until Initialise runs; while it is null, CheckForInterventions and StartDialog do
    /// nothing.
    /// </summary>
    private List<InterventionSequence> m_activeInterventions = null;
    /// <summary>
    /// Sequence picked for display. While it is non-null, other sequences are blocked from starting
    /// and IsIntereventionActive returns true.
    /// </summary>
    private InterventionSequence m_currentSequence = null;
    /// <summary>
    /// Multicast listeners that run after each dialog ends.
    /// </summary>
    private OnInterventionEndDelegate m_onInterventionEnd = null;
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
        m_activeInterventions = GameData.GetInstance().GetInterventionsData().GetActiveInterventions();
        // Clears any sequence left over from an earlier run.
        m_currentSequence = null;
    }

    public bool CheckForInterventions()
    {
        if (m_activeInterventions == null)
        {
            return false;
        }
        if (!m_isEnabled)
        {
            return false;
        }
        // Scans in list order and acts on the first sequence that passes, so the list order sets
        // priority.
        for (int i = 0; i < m_activeInterventions.Count; ++i)
        {
            InterventionSequence sequence = m_activeInterventions[i];
            // Sequences flagged as unlocked by the game are skipped here; StartDialog can still
            // start them by ID.
            if (sequence.IsUnlockByGame())
            {
                continue;
            }
            if (CheckInterventionRequirements(sequence))
            {
                // One sequence at a time: while another waits to show, this match starts nothing.
                if (m_currentSequence != null)
                {
                    return true;
                }
                m_currentSequence = sequence;
                // The coroutine runs on this object, so CancelActiveIntervention can stop it
                // before the dialog appears.
                StartCoroutine(DisplayIntervention(sequence.GetCurrentIntervention()));
                return true;
            }
        }
        return false;
    }

    public void StartDialog(string dialogID)
    {
        if (m_activeInterventions == null)
        {
            return;
        }
        if (!m_isEnabled || m_currentSequence != null)
        {
            return;
        }
        // An unknown ID gives null, which CheckInterventionRequirements rejects.
        InterventionSequence sequence = GetInterventionSequence(dialogID);
        if (CheckInterventionRequirements(sequence))
        {
            m_currentSequence = sequence;
            StartCoroutine(DisplayIntervention(sequence.GetCurrentIntervention()));
        }
    }

    private bool CheckInterventionRequirements(InterventionSequence interventionSequence)
    {
        if (interventionSequence == null)
        {
            return false;
        }
        if (!m_isEnabled)
        {
            return false;
        }

        GameData gameData = GameData.GetInstance();
        // Both the sequence's own flag and the unlock state saved in game data must allow it.
        if (!interventionSequence.IsUnlocked() || !gameData.GetInterventionsData().IsInterventionUnlocked(interventionSequence.GetID()))
        {
            return false;
        }

        if (interventionSequence.IsEnded())
        {
            return false;
        }

        // Needs a listed mission to be unlocked and, on gameplay screens, needs that mission to be
        // the selected level.
        if (!interventionSequence.IsUnlockedAt())
        {
            return false;
        }

        string completeInterventionID = interventionSequence.GetCompleteInterventionID();
        // A prerequisite sequence must be finished first. IsInterventionCompleted also counts a
        // sequence as done once it is no longer in the active list.
        if (!string.IsNullOrEmpty(completeInterventionID))
        {
            if (!IsInterventionCompleted(completeInterventionID))
            {
                return false;
            }
        }

        SGSceneManager sceneManager = SGSceneManager.GetInstance();
        if (sceneManager.IsMainMenuActive())
        {
            return false;
        }

        // Passes when the sequence's screen is active with no popup open, or when its screen ID is
        // itself an open popup. For example, if the screen is active but an unrelated popup is
        // open, the check fails.
        if (!sceneManager.IsScreenActive(interventionSequence.GetScreenID()))
        {
            if (!sceneManager.IsPopUpActive(interventionSequence.GetScreenID()))
            {
                return false;
            }
        }
        else if (sceneManager.IsAnyPopUpActive())
        {
            return false;
        }

        return true;
    }

    public bool IsInterventionCompleted(string interventionID)
    {
        if (string.IsNullOrEmpty(interventionID))
        {
            return false;
        }

        InterventionSequence sequence = GetInterventionSequence(interventionID);
        // A sequence missing from the active list counts as completed, because ended sequences are
        // removed from that list.
        return ((sequence == null) || sequence.IsEnded());
    }

    public void SetInterventionCompleted(string interventionID)
    {
        InterventionSequence sequence = GetInterventionSequence(interventionID);
        if (sequence == null)
        {
            return;
        }

        // Does the same locking, removal and save as OnInterventionEnd for a sequence named by ID,
        // but sends no broadcast and calls no listeners.
        GameData gameData = GameData.GetInstance();
        GameDataInterventions interventionsData = gameData.GetInterventionsData();
        interventionsData.SetInterventionUnlocked(sequence, false);
        m_activeInterventions.Remove(sequence);
        if (m_currentSequence == sequence)
        {
            m_currentSequence = null;
        }
        gameData.SaveGame();
    }

    public void CancelActiveIntervention()
    {
        if (s_instance.gameObject != null)
        {
            // Stops any pending DisplayIntervention before its dialog shows and frees the slot for
            // another sequence.
            StopAllCoroutines();
            m_currentSequence = null;
        }
    }

    public InterventionSequence GetInterventionSequence(string interventionID)
    {
        for (int i = 0; i < m_activeInterventions.Count; ++i)
        {
            if (m_activeInterventions[i].GetID() == interventionID)
            {
                return m_activeInterventions[i];
            }
        }
        return null;
    }

    /// <summary>
    /// End callback given to ShowDialog. It retires the whole current sequence: the sequence is
    /// locked and removed, not just advanced one step.
    /// </summary>
    void OnInterventionEnd(SSController ctrl = null)
    {
        GameData gameData = GameData.GetInstance();
        GameDataInterventions interventionsData = gameData.GetInterventionsData();
        // The sequence is locked, removed and the slot cleared before the broadcast and listeners
        // run, so listeners see no active intervention and can start another one.
        interventionsData.SetInterventionUnlocked(m_currentSequence, false);
        m_activeInterventions.Remove(m_currentSequence);
        m_currentSequence = null;
        gameData.SaveGame();

        MessageDispatcher.SendMessage("OnInterventionEnded");

        if (m_onInterventionEnd != null)
        {
            m_onInterventionEnd();
        }
    }

    void OnPopupClosed()
    {
        MessageDispatcher.SendMessage("OnInterventionEnded");

        if (m_onInterventionEnd != null)
        {
            m_onInterventionEnd();
        }
    }

    public IEnumerator DisplayIntervention(Intervention intervention)
    {
        // Polls every 0.05 seconds until no loading screen is active, so the dialog never appears
        // underneath it.
        while (UIActions.GetInstance().IsLoadingScreenActive())
        {
            yield return new WaitForSeconds(0.05f);
        }

        InterventionDef definition = intervention.GetDefinition();
        yield return new WaitForSeconds(definition.GetDelay());

        GameSceneManager sceneManager = GameSceneManager.GetInstance();
        // The dialog receives the whole current sequence rather than only the intervention that
        // was passed in.
        sceneManager.ShowDialog("Popup_Dialog", m_currentSequence, null, OnInterventionEnd);
    }

    public void AddOnInterventionEnd(OnInterventionEndDelegate onInterventionEnd)
    {
        // Null is ignored. Adding the same delegate twice makes it run twice for each end.
        if (onInterventionEnd != null)
        {
            m_onInterventionEnd += onInterventionEnd;
        }
    }

    public void RemoveOnInterventionEnd(OnInterventionEndDelegate onInterventionEnd)
    {
        if (onInterventionEnd != null)
        {
            m_onInterventionEnd -= onInterventionEnd;
        }
    }

    /// <summary>
    /// Attaches a callback to one step, found by ID across all active sequences; if no active
    /// sequence holds that ID, nothing happens.
    /// </summary>
    public void AddOnInterventionEnd(string interventionID, Intervention.OnInterventionEnd onInterventionEnd)
    {
        Intervention intervention = GetIntervention(interventionID);
        if (intervention != null)
        {
            intervention.AddOnInterventionEnd(onInterventionEnd);
        }
    }

    public Intervention GetIntervention(string interventionID)
    {
        // If several sequences hold the same intervention ID, the first match in list order wins.
        for (int i = 0; i < m_activeInterventions.Count; ++i)
        {
            Intervention interv = m_activeInterventions[i].GetIntervention(interventionID);
            if (interv != null)
            {
                return interv;
            }
        }
        return null;
    }

    public bool IsIntereventionActive()
    {
        return (m_currentSequence != null);
    }

    #region singleton
    public static InterventionManager GetInstance()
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
