using UnityEngine;

/// <summary>
/// The on-screen part of a tutorial; its GameObject is named like the tutorial's id.
/// </summary>
public class UITutorial : MonoBehaviour
{
    /// <summary>
    /// Marks the tutorial completed if it is the active one, and hides this object. Safe to call
    /// when the tutorial is not running.
    /// </summary>
    public void FinishTutorial()
    {
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        if (tutorialManager != null && tutorialManager.IsTutorialActive(name))
        {
            tutorialManager.SetTutorialCompleted(name);
        }

        gameObject.SetActive(false);
    }
}
