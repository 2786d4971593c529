using UnityEngine;

/// <summary>
/// The gameplay scene.
/// </summary>
public class GameScene_Gameplay : SGScene
{
    /// <summary>
    /// Classic camera.
    /// </summary>
    [SerializeField]
	[Header("Cameras")]
    private Camera m_classicCamera;

    /// <summary>
    /// TPS camera.
    /// </summary>
    [SerializeField]
    private Camera m_TPSCamera;


    /// <summary>
    /// Player.
    /// </summary>
    [SerializeField]
	[Header("Gameplay")]
    private Player m_player;

    /// <summary>
    /// The game.
    /// </summary>
    [SerializeField]
    private Game m_game;

    /// <summary>
    /// HUD animation.
    /// </summary>
    [SerializeField]
    [Header("HUD")]
    private Animation m_hudAnim;

    /// <summary>
    /// The HUD show animation name.
    /// </summary>
    [SerializeField]
    private string m_hudAnimShow;

    /// <summary>
    /// The HUD hide animation name.
    /// </summary>
    [SerializeField]
    private string m_hudAnimHide;

    /// <summary>
    /// The HUD gameobject.
    /// </summary>
    [SerializeField]
    private GameObject m_hud;

    /// <summary>
    /// The spell slots.
    /// </summary>
    [SerializeField]
    private UISpellSlot[] m_spellSlot;
   
    /// <summary>
    /// Horizontal wave progress slider.
    /// </summary>
    [SerializeField]
    private UISlider m_waveProgressClassic;

    /// <summary>
    /// Vertical wave progress slider.
    /// </summary>
    [SerializeField]
    private UISlider m_waveProgressTPS;

    /// <summary>
    /// Intervention for the first spell.
    /// </summary>
    [SerializeField]
    private UITutorial m_firstSpellTutorial;

    /// <summary>
    /// Intervention for the mana tutorial.
    /// </summary>
    [SerializeField]
    private UITutorial m_manaTutorial;

    /// <summary>
    /// The pause button.
    /// </summary>
    [SerializeField]
    private UIButton m_pauseButton;

    /// <summary>
    /// The current camera.
    /// </summary>
    private Camera m_currentCamera;

    /// <summary>
    /// The audio listener of the current camera.
    /// </summary>
    private AudioListener m_audioListener;

    /// <summary>
    /// Flag indicating if the HUD should be hidden.
    /// </summary>
    private bool m_isHideHUD;

    /// <summary>
    /// Flag indicating if the HUD should be shown.
    /// </summary>
    private bool m_isShowHUD;

    /// <summary>
    /// Flag indicating if the mana tutorial can be shown.
    /// </summary>
    private bool m_canShowManaTutorial;

    /// <summary>
    /// The total number of enemies to kill.
    /// </summary>
    private int m_enemiesToKillTotal;

    /// <summary>
    /// The progress value.
    /// </summary>
    private float m_progressValue;

    /// <summary>
    /// The time of one wave.
    /// </summary>
    private float m_waveSpawnTime;

    /// <summary>
    /// The wave progress slider depending on the camera mode.
    /// </summary>
    private UISlider m_currentWaveProgressSlider;

    #region SCENE_PROCESSES

    public override void OnEnable()
    {
        base.OnEnable();

        // If we do not have game save, then we might have forsed opened the gameplay
        GameData gameData = GameData.GetInstance();
        // With no game data the cameras are both kept and m_currentCamera stays null, so OnShow
        // would then fail on its depth assignment.
        if (gameData == null)
        {
            return;
        }

        GameDataSettings settings = gameData.GetSettings();

        // Select camera depending on game mode
        if (settings.IsTPSCameraMode)
        {
            // The unused camera and its slider are destroyed, not just disabled, so only one
            // camera and one progress slider exist for the rest of the scene.
            Destroy(m_classicCamera.gameObject);
            Destroy(m_waveProgressClassic.gameObject);
            m_currentCamera = m_TPSCamera;
            m_currentWaveProgressSlider = m_waveProgressTPS;
        }
        else
        {
            Destroy(m_TPSCamera.gameObject);
            Destroy(m_waveProgressTPS.gameObject);
            m_currentCamera = m_classicCamera;
            m_currentWaveProgressSlider = m_waveProgressClassic;
        }

        // Cached once here because the other camera no longer exists; may be null, which OnShow
        // and OnHide check.
        m_audioListener = m_currentCamera.GetComponent<AudioListener>();


        // Register for needed messages
        com.ootii.Messages.MessageDispatcher.AddListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        // Each listener added here is removed with the same arguments in OnDisable; keep the two
        // lists matching or handlers fire on a disabled scene.
        com.ootii.Messages.MessageDispatcher.AddListener("OnShowGameResults", OnShowGameResults, true);
        com.ootii.Messages.MessageDispatcher.AddListener("OnInterventionEnded", OnInterventionEnded, true);


        // Hide hud at the beginning
        m_hud.SetActive(false);
    }

    public override void OnDisable()
    {
        com.ootii.Messages.MessageDispatcher.RemoveListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        com.ootii.Messages.MessageDispatcher.RemoveListener("OnShowGameResults", OnShowGameResults, true);
        com.ootii.Messages.MessageDispatcher.RemoveListener("OnInterventionEnded", OnInterventionEnded, true);


        // Runs after the listeners are removed, so cancelling here does not trigger
        // OnInterventionEnded on this scene.
        InterventionManager interventionManager = InterventionManager.GetInstance();

        // If we are still here, it means game is forced closed, cancel any active interventions
        if (interventionManager.IsIntereventionActive())
        {
            interventionManager.CancelActiveIntervention();
        }

        base.OnDisable();
    }

    public override void OnSet(object data)
    {
        base.OnSet(data);

        // If we do not have game save, then we might have forced opened the gameplay
        if (!GameData.GetInstance().IsGameSaveLoaded())
        {
            // Returning here also skips m_game.OnEnter and Initialise, so the slider, spell slots
            // and mana tutorial flag keep their previous values.
            return;
        }


        // levelDef is null if data is not a LevelDef, and GetID below would then throw.
        LevelDef levelDef = data as LevelDef;

        InterventionManager interventionManager = InterventionManager.GetInstance();
        TutorialManager tutorialManager = TutorialManager.GetInstance();


        // Disable the pause button if user is on first lvl and did not completed the first forest dialog
        if (!interventionManager.IsInterventionCompleted("forest1_dialog2_seq") && levelDef.GetID() == "S1F1" && interventionManager.IsEnabled)
        {
            m_pauseButton.enabled = false;
        }

        else
        {
            m_pauseButton.enabled = true;
        }


        // If user completed the first forest dialog, but did not completed the spell tutorial, complete it

        if (interventionManager.IsInterventionCompleted("forest2_dialog1_seq") && !tutorialManager.IsTutorialCompleted("tutorial10_forest2_cast_first_spell"))
        {
            // Marking these tutorials completed when their dialog is already done stops Initialise
            // and OnInterventionEnded from starting them again on a later level.
            tutorialManager.SetTutorialCompleted("tutorial10_forest2_cast_first_spell");
        }


        // If user completed the third forest dialog, but did not completed the mana tutorial, complete it

        if (interventionManager.IsInterventionCompleted("forest4_dialog1_seq") && !tutorialManager.IsTutorialCompleted("tutorial13_forest4_refill_mana"))
        {
            tutorialManager.SetTutorialCompleted("tutorial13_forest4_refill_mana");
        }


        // Game must enter the level before Initialise, which reads enemy count and wave time from
        // it.
        m_game.OnEnter(levelDef);

        Initialise();
    }

    public override void OnShow()
    {
        // Need to increase camera depth in order to render behind loader
        m_currentCamera.depth = 1;

        // Depth is set before the base show so the camera already has its order when the scene
        // becomes visible.
        base.OnShow();

        // Enable current cameras audio listener
        if (m_audioListener != null)
        {
            m_audioListener.enabled = true;
        }
    }

    public override void OnHide()
    {
        base.OnHide();

        // Disable current cameras audio listener
        if (m_audioListener != null)
        {
            m_audioListener.enabled = false;
        }
    }

    /// <summary>
    /// Called when the applications gets paused.
    /// </summary>
    /// <param name="pauseStatus">Indicates if app is paused.</param>
    private void OnApplicationPause(bool pauseStatus)
    {
        // Pause the gameplay
        if (pauseStatus && !UIActions.GetInstance().IsAnyPopUpActive() && m_game.IsGameRunning())
        {
            PauseGame();
        }
    }
		
	private void Update()
	{
        // Check if HUD should be hidden and if animation has ended
        if (m_isHideHUD && !m_hudAnim.isPlaying)
        {
            // The HUD is deactivated only once the hide animation has finished; deactivating
            // earlier would cut the animation off.
            m_hud.SetActive(false);

            // Cancel active intervention
            InterventionManager interventionManager = InterventionManager.GetInstance();
            if (interventionManager.IsIntereventionActive())
            {
                interventionManager.CancelActiveIntervention();
            }

            // Cleared so this block runs once per HideHUD call.
            m_isHideHUD = false;
        }

        // Check if HUD should be shown
        if (m_isShowHUD && !m_hudAnim.isPlaying)
        {
            // Interventions are checked only after the show animation ends, so dialogs do not open
            // over a half-shown HUD.
            CheckForInterventions();
            m_isShowHUD = false;
        }


        if (m_game != null && m_game.IsGameRunning())
        {
            UpdateWaveProgress();

            if (CanShowManaTutorial())
            {
                // Reached at most once per level, because m_canShowManaTutorial is cleared right
                // after.
                InterventionManager im = InterventionManager.GetInstance();

                // Show the forest4_dialog1_seq dialog
                im.StartDialog("forest4_dialog1_seq");

                // Add callback for when the intervention is completed
                im.AddOnInterventionEnd(StartManaTutorial);

                m_canShowManaTutorial = false;
            }                
        }
	}

    #endregion // SCENE_PROCESSES


    #region HUD_EVENTS

    /// <summary>
    /// Called when pause button is touched.
    /// </summary>
    public void PauseGame()
    {
        // Show the pause menu window
        GameSceneManager.GetInstance().ShowPopup("Popup_PauseMenu", m_game.GetSelectedLevelDef(), null, null);

        m_game.PauseGame(null);
    }

    /// <summary>
    /// Called when a spell is selected from hud.
    /// </summary>
    /// <param name="spellSlot">Spell slot.</param>
    public void OnSpellSlotTouched(UISpellSlot spellSlot)
    {
        // Tapping while on cooldown or short of mana does nothing; mana is not spent here.
        if (spellSlot.IsCooldown() || m_player.CurrentMana < spellSlot.SpellDef.ManaCost)
        {
            return;
        }

        // Disable shooting
        m_player.SetShootingEnabled(false);

        // Create new marker with selected spell
        Transform spellMarker = PoolBoss.SpawnInPool(spellSlot.SpellDef.SpellMarker.transform, Vector3.zero, Quaternion.identity);
        SpellMarker marker = spellMarker.GetComponent<SpellMarker>();
        marker.SpellSlot = spellSlot;

        // Finish the intervention if part of it
        m_firstSpellTutorial.FinishTutorial();
    }

    /// <summary>
    /// Called when the mana refill is touched: once the feature is unlocked, mana that is not full
    /// is filled for its price in hard currency, if the player has that much.
    /// </summary>
    public void OnManaRefillTouched()
    {
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();
        int cost = m_player.GetManaRefillCost();

        if (!gameData.IsFeatureUnlocked("ManaRefill") || m_player.IsMaxMana() || playerData.GetCurrency(ECurrencyType.HardCurrency) < cost)
        {
            return;
        }

        playerData.AddCurrency(ECurrencyType.HardCurrency, -cost);
        gameData.SaveGame();
        m_player.RefillMana();

        // Finish the tutorial that teaches it, if it is running
        m_manaTutorial.FinishTutorial();
    }

    #endregion // HUD_EVENTS


    #region HUD
		
	/// <summary>
	/// Show the HUD 
	/// </summary>
	public void ShowHUD()
	{
        // Show the gameobject HUD
        m_hud.SetActive(true);

        // Play show animation
        m_hudAnim.Play(m_hudAnimShow);

        m_isShowHUD = true;
	}
		
	/// <summary>
	/// Hide the HUD 
	/// </summary>
	public void HideHUD()
	{
        // Play hide animation
        m_hudAnim.Play(m_hudAnimHide);

        m_isHideHUD = true;
        // Clearing the show flag stops a pending show from running CheckForInterventions after a
        // hide was requested.
        m_isShowHUD = false;
	}

    #endregion // HUD

    #region UTILITY

    /// <summary>
    /// Initialise the gameplay scene.
    /// </summary>
    private void Initialise()
    {
        // If we do not have game save, then we might have forced opened the gameplay
        GameData gameData = GameData.GetInstance();
        if (!gameData.IsGameSaveLoaded())
        {
            return;
        }

        GameDataPlayer playerData = gameData.GetPlayerData();


        // Setup the equipped spells
        for (int i=0; i<m_spellSlot.Length; ++i)
        {
            SkillDef spellDef = playerData.GetEquippedSpell(i);
            if (spellDef != null)
            {
                m_spellSlot[i].gameObject.SetActive(true);
                // Slot i shows the spell equipped in position i, so slots beyond the equipped
                // spells stay hidden.
                m_spellSlot[i].SetSpell(playerData.GetEquippedSpell(i));
            }
            // Deavtivate the spell slot if we don't have equipped spell
            else
            {
                m_spellSlot[i].gameObject.SetActive(false);
            }

        }


        // The total must be above zero, since UpdateWaveProgress divides by it.
        m_enemiesToKillTotal = m_game.GetNumberEnemiesToKill();
        m_waveSpawnTime = m_game.GetWaveSpawnTime();


        // Set wave progress to 100%
        m_currentWaveProgressSlider.value = 1;
        m_progressValue = 1;
        LeanTween.cancel(m_currentWaveProgressSlider.gameObject);

        TutorialManager tutorialManager = TutorialManager.GetInstance();
        m_canShowManaTutorial = !tutorialManager.IsTutorialCompleted("tutorial13_forest4_refill_mana");
    }

    /// <summary>
    /// Update the wave progress.
    /// </summary>
    private void UpdateWaveProgress()
    {
        int spawnedEnemies = m_game.GetNumberSpawnedEnemies();
        
        // Example: 6 of 20 enemies spawned gives 0.3, which becomes 0.7 below, the share still to
        // spawn.
        float progressValue = (float)spawnedEnemies / (float)m_enemiesToKillTotal;

        // Abs keeps the value at or above zero if more enemies spawn than the total.
        progressValue = Mathf.Abs(progressValue - 1);

        // A new tween starts only when the value drops, so the bar is never redrawn for the same
        // count on every frame.
        if (progressValue < m_progressValue)
        {
            m_progressValue = progressValue;
            LeanTween.cancel(m_currentWaveProgressSlider.gameObject);
            // Tweens from the slider's current value so an interrupted tween carries on smoothly,
            // taking one wave spawn time.
            LeanTween.value(m_currentWaveProgressSlider.gameObject, m_currentWaveProgressSlider.value, m_progressValue, m_waveSpawnTime).setOnUpdate(
                (float val) => { m_currentWaveProgressSlider.value = val; }
            );
        }
    }

    /// <summary>
    /// Start the mana tutorial.
    /// </summary>
    private void StartManaTutorial()
    {
        // Start mana refill tutorial
        TutorialManager tutorialManager = TutorialManager.GetInstance();
        tutorialManager.StartTutorial("tutorial13_forest4_refill_mana");

        // Remove mana refill tutorial check callback
        InterventionManager interventionManager = InterventionManager.GetInstance();
        // The callback removes itself so a later intervention end does not start the tutorial
        // again.
        interventionManager.RemoveOnInterventionEnd(StartManaTutorial);
    }

    /// <summary>
    /// Check if any interventions should be started.
    /// </summary>
    private void CheckForInterventions()
    {
        // Tutorials are checked only when no intervention started, so two never open together.
        if (!InterventionManager.GetInstance().CheckForInterventions())
        {
            TutorialManager.GetInstance().CheckForTutorials();
        }
    }

    /// <summary>
    /// Indicates if the mana tutorial can be shown.
    /// </summary>
    private bool CanShowManaTutorial()
    {
        // Mana tutorial cannot be shown
        if (!m_canShowManaTutorial)
        {
            return false;
        }

        // We need to wait for active intervention to end before start tutorial
        InterventionManager interventionManager = InterventionManager.GetInstance();
        if (interventionManager.IsIntereventionActive())
        {
            return false;
        }

        // Check for some elapsed delay condition depending on current level
        string levelID = m_game.GetSelectedLevelDef().GetID();
        // On these two levels the tutorial waits until that level's own dialog has been seen.
        if (levelID == "S1F7A")
        {
            // Wait to see the forest7a_dialog1_seq before start tutorial
            if (!interventionManager.IsInterventionCompleted("forest7a_dialog1_seq"))
            {
                return false;
            }
        }
        else if (levelID == "S1F7B")
        {
            // Wait to see the forest7b_dialog1_seq before start tutorial
            if (!interventionManager.IsInterventionCompleted("forest7b_dialog1_seq"))
            {
                return false;
            }
        }

        // We can show tutorial only if mana drops to 10 or below
        if (m_player.CurrentMana > 10)
        {
            return false;
        }

        // We can show tutorial only if at least 10 enemies are left to kill
        if (m_game.GetNumberKilledEnemies() > m_game.GetNumberEnemiesToKill() - 10)
        {
            return false;
        }

        // We can show tutorial only if health is at least 15
        if (m_player.CurrentHealth < 15)
        {
            return false;
        }
        
        // We can show tutorial only if we have enough hard currency
        GameData gameData = GameData.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();
        // The tutorial teaches buying a mana refill, so it is offered only if the player can
        // afford one.
        if (playerData.GetCurrency(ECurrencyType.HardCurrency) < m_player.GetManaRefillCost())
        {
            return false;
        }

        return true;
    }




    #endregion // UTILITY


    #region MESSAGES

    /// <summary>
    /// OnLoadingScreenFinished event
    /// Called when in game loading screen has finished
    /// </summary>
    private void OnLoadingScreenFinished(com.ootii.Messages.IMessage rMessage)
    {
        ShowHUD();
        m_game.OnGameStarted();
    }

    /// <summary>
    /// OnShowGameResults event
    /// Called when game is finished 
    /// </summary>
    private void OnShowGameResults(com.ootii.Messages.IMessage rMessage)
    {
        // Chech if there is any opened tutorial, if it so, then finish it
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        // Only one tutorial is finished, with the first-spell tutorial checked first.
        if (tutorialManager.IsTutorialActive(m_firstSpellTutorial.name))
        {
            m_firstSpellTutorial.FinishTutorial();
        }
        else if (tutorialManager.IsTutorialActive(m_manaTutorial.name))
        {
            m_manaTutorial.FinishTutorial();
        }

        HideHUD();
    }

    /// <summary>
    /// OnInterventionEnded event
    /// Called when any dialog is closed
    /// </summary>
    private void OnInterventionEnded(com.ootii.Messages.IMessage rMessage)
    {
        InterventionManager interventionManager = InterventionManager.GetInstance();
        TutorialManager tutorialManager = TutorialManager.GetInstance();

        LevelDef selectedLevelDef = m_game.GetSelectedLevelDef();
        if (selectedLevelDef == null)
        {
            return;
        }

        bool checkIfTutorial = true;

        // For last level, we need to wait for the forest4_dialog1_seq, delaying the tutorial check
        string selectedLevelID = selectedLevelDef.GetID();
        // On these levels the general tutorial check waits until forest4_dialog1_seq has finished.
        if (selectedLevelID == "S1F7A" || selectedLevelID == "S1F7B")
        {
            if (!interventionManager.IsInterventionCompleted("forest4_dialog1_seq"))
            {
                checkIfTutorial = false;
            }
        }


        // If the first dialog is completed, re-enable the pause button
        if (interventionManager.IsInterventionCompleted("forest1_dialog2_seq"))
        {
            m_pauseButton.enabled = true;
        }


        // If the dialog for the forest2_level1 is completed, start tutorial for first spell
        if (interventionManager.IsInterventionCompleted("forest2_dialog1_seq") && !tutorialManager.IsTutorialCompleted("tutorial10_forest2_cast_first_spell"))
        {
            tutorialManager.StartTutorial("tutorial10_forest2_cast_first_spell");
            // Skips the general check so a second tutorial does not start over the first-spell
            // one.
            checkIfTutorial = false;
        }


        // Check if we actually need to show any new tutorial
        if (checkIfTutorial)
        {
            tutorialManager.CheckForTutorials();
        }
    }

    #endregion // MESSAGES
}
