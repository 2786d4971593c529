using UnityEngine;

/// <summary>
/// Screen base that publishes its top bar through a static and runs interventions, then tutorials,
/// when shown.
/// </summary>
public class UIScreen : SGScene
{
	// Called when the screen is enabled.
	public override void OnEnable()
	{
		base.OnEnable();

		if (this.m_topBar != null)
		{
            UIScreen.s_topBar = this.m_topBar;
		}
	}

	// Called when the screen is disabled.
	public override void OnDisable()
	{
		base.OnDisable();

		InterventionManager interventionManager = InterventionManager.GetInstance();
		// Pairs with the add in OnShow so a disabled screen does not get end callbacks.
		interventionManager.RemoveOnInterventionEnd(new InterventionManager.OnInterventionEndDelegate(this.OnInterventionEnd));
	}

	// Called always when scene is set.
	public override void OnSet(object data)
	{
		base.OnSet(data);
	}

	// Called once when the scene is showing.
	// Only scene triggered by another scene will show.
	public override void OnShow()
	{
		base.OnShow();

		// Special case ignoring main menu intervention.
		if (UIActions.GetInstance().IsScreenActive("UIScreen_MainMenu") == false)
		{
            // Check for any available interventions, post tutorials.
			InterventionManager interventionManager = InterventionManager.GetInstance();
            interventionManager.AddOnInterventionEnd(new InterventionManager.OnInterventionEndDelegate(this.OnInterventionEnd));
			interventionManager.CheckForInterventions();

			// When an intervention is running, tutorials wait for OnInterventionEnd instead.
			if (interventionManager.IsIntereventionActive() == false)
			{
                // Check for any available tutorials, after interventions are done.
				TutorialManager.GetInstance().CheckForTutorials();
			}
		}
	}

	// Called once when the scene is hiding.
	// Only scene triggered by another scene will hide.
	public override void OnHide()
	{
		base.OnHide();

		if (this.m_topBar != null && UIScreen.s_topBar == this.m_topBar)
		{
            // Clears the shared top bar only while it is still this screen's own.
            UIScreen.s_topBar = null;
		}
	}

    // Intervention end.
	protected virtual void OnInterventionEnd()
	{
		TutorialManager.GetInstance().CheckForTutorials();
	}

    // Get the topbar.
    public static UITopBar GetTopBar()
    {
        return s_topBar;
    }

    // Set topbar.
    public static void SetTopBar(UITopBar topBar)
    {
        s_topBar = topBar;
    }

    // Public variables.
    [SerializeField]
    protected UITopBar m_topBar;

    // Private variables.
    private static UITopBar s_topBar;
}
