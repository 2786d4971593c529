/*
 * Runs a world map scene. On enable it hides the HUD and resets its state, turns on fog of war for
 * each map level and places the camera at a configured position. It also caches the camera's
 * movement component in a static field and subscribes to three dispatcher messages. On disable it
 * unsubscribes and, when a save is loaded, stores the camera position and saves the game. Showing
 * or hiding the HUD plays an animation and sets a pending flag, and Update finishes the change
 * once the animation stops, switching map input and the shared static HUD-shown flag. Static
 * methods allow camera movement only when profile, level, intervention, tutorial and popup state
 * permit it, and they choose which tutorial or completion popup comes next.
 */
using com.ootii.Messages;
using UnityEngine;

public class GameScene_WorldMap : GameScene
{
    [SerializeField]
    protected Vector3 m_cameraPosition;

    [SerializeField]
    protected UITopBar m_topBar;

    [SerializeField]
    private GameObject m_devButton;

    [SerializeField]
    private GameObject m_hud;

    [SerializeField]
    private Animation m_hudAnim;

    [SerializeField]
    private string m_hudAnimShow;

    [SerializeField]
    private string m_hudAnimHide;

    [SerializeField]
    protected GameObject m_mapLevelsParent;
    [SerializeField]
    protected GameObject m_world;

    /// <summary>
    /// Filled once in Awake from the children of m_mapLevelsParent, so levels added under it later
    /// are not included.
    /// </summary>
    protected MapLevel[] m_mapLevels;

    /// <summary>
    /// Pending flags set by ShowHUD and HideHUD, each clearing the other, and cleared by Update
    /// once the HUD animation has stopped playing.
    /// </summary>
    private bool m_isHideHUD = false;
    private bool m_isShowHUD = false;

    /// <summary>
    /// Static so IsHUDShown works without an instance; it turns true at the end of a show animation
    /// and false at the end of a hide animation or on the next OnEnable.
    /// </summary>
    private static bool s_isWorldHUDShown = false;
    
    /// <summary>
    /// Shared with the static SetMapInputEnabled, which does nothing while this is null, that is,
    /// until an OnEnable has got past the GameData check.
    /// </summary>
    private static CameraMovement s_cameraMovement;

    public override void Awake()
    {
        base.Awake();
        // Done in Awake so the array exists before OnEnable loops over it.
        m_mapLevels = m_mapLevelsParent.GetComponentsInChildren<MapLevel>();
    }

    public override void OnEnable()
    {
        base.OnEnable();

        // Every enable starts with the HUD hidden and no animation pending; the HUD only appears
        // through ShowHUD.
        m_hud.SetActive(false);
        m_isHideHUD = false;
        m_isShowHUD = false;
        s_isWorldHUDShown = false;

        for (int i = 0; i < m_mapLevels.Length; ++i )
        {
            // Fog is switched on for every level before the GameData check, so this happens even
            // when no game data exists.
            m_mapLevels[i].SetFOWActive(true);
        }
        
        GameData gameData = GameData.GetInstance();
        // Without GameData the camera setup, dev button, top bar, level updates, listeners and fog
        // update below are all skipped.
        if (gameData == null) { return; }

        
        // Set camera position
        m_camera.transform.position = m_cameraPosition;
        s_cameraMovement = m_camera.GetComponent<CameraMovement>();

        // Input starts off and is turned back on by Update after the show animation, by
        // OnReturnToWorld or by OnInterventionEnded.
        SetMapInputEnabled(false);

        if (RENNOTIA.Debugging.Debug.IsDebugBuild() && !RENNOTIA.Debugging.Debug.IsScreenshotMode())
        {
            m_devButton.SetActive(true);
        }
        else
        {
            m_devButton.SetActive(false);
        }

        if (m_topBar != null && m_topBar.gameObject.activeInHierarchy)
        {
            m_topBar.SetInteractable(true);
        }

        for (int i = 0; i < m_mapLevels.Length; ++i)
        {
            m_mapLevels[i].UpdateState();
        }

        // Removed in OnDisable with the same arguments, so repeated enable and disable cycles do
        // not stack handlers.
        MessageDispatcher.AddListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        MessageDispatcher.AddListener("OnInterventionEnded", OnInterventionEnded, true);
        MessageDispatcher.AddListener("OnExitMenu", OnExitMenu, true);

        // Runs last, after each level has refreshed its state.
        SGFOWManager.Instance.UpdateFOW();
    }

    public override void OnDisable()
    {
        base.OnDisable();

        MessageDispatcher.RemoveListener("OnLoadingScreenFinished", OnLoadingScreenFinished, true);
        MessageDispatcher.RemoveListener("OnInterventionEnded", OnInterventionEnded, true);
        MessageDispatcher.RemoveListener("OnExitMenu", OnExitMenu, true);

        GameData gameData = GameData.GetInstance();

        // Without a loaded save, only the listeners are removed and nothing is written.
        if (gameData == null || !gameData.IsGameSaveLoaded())
        {
            return;
        }

        GameDataLevel gameDataLevel = gameData.GetLevelData();

        if (m_camera != null)
        {
            // GameScene_WorldMap_Forest.OnEnable reads this stored position back to resume the
            // camera.
            gameDataLevel.SetCameraPosition(m_camera.transform.position);
        }

        gameData.SaveGame();
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    private void Update()
    {
        // Finishes a hide once the animation is over: the HUD is deactivated, input is turned off
        // and the main menu is shown.
        if (m_isHideHUD && !m_hudAnim.isPlaying)
        {
            m_hud.SetActive(false);
            SetMapInputEnabled(false);
            ShowMainMenu();
            s_isWorldHUDShown = false;
            m_isHideHUD = false;
        }

        // Finishes a show: input is turned on and the top bar is registered, but
        // CheckForInterventions may turn input off again at once if an intervention or tutorial
        // starts.
        if (m_isShowHUD && !m_hudAnim.isPlaying)
        {
            SetMapInputEnabled(true);
            CheckForInterventions();
            UIScreen.SetTopBar(m_topBar);
            s_isWorldHUDShown = true;
            m_isShowHUD = false;
        }
    }

    ////////////////////////////////////////////////////////
    // EVENTS
    ////////////////////////////////////////////////////////

    public void GoToMainMenu()
    {
        // The main menu appears only after the hide animation ends, from Update.
        HideHUD();
    }

    public void GoToDevMenu()
    {
        // Input stays off while the dev menu is open; OnReturnToWorld turns it back on.
        SetMapInputEnabled(false);

        GameSceneManager.GetInstance().ShowPopup("UIScreen_DevMenu",
                                           null,
                                           null,
                                           OnReturnToWorld);
    }

    public void OpenSettings()
    {
        // OnReturnToWorld is handed to the popup, as with the dev menu, to refresh the top bar,
        // turn on input and check for interventions again.
        GameSceneManager.GetInstance().ShowPopup("Popup_Settings",
                                           null,
                                           null,
                                           OnReturnToWorld);
    }

    public void ShowHUD()
    {
        // The HUD is activated before the animation plays. The flag lets Update finish the show on
        // the first frame the animation is no longer playing.
        m_hud.SetActive(true);
        m_hudAnim.Play(m_hudAnimShow);
        m_isShowHUD = true;
        m_isHideHUD = false;
    }

    public void HideHUD()
    {
        // The HUD stays active during the hide animation; Update deactivates it afterwards.
        m_hudAnim.Play(m_hudAnimHide);
        m_isHideHUD = true;
        m_isShowHUD = false;
    }

    public void SetWorldVisible(bool isVisible)
    {
        m_world.SetActive(isVisible);
    }

    ////////////////////////////////////////////////////////
    // MESSAGES
    ////////////////////////////////////////////////////////

    private void OnLoadingScreenFinished(IMessage message)
    {
        // Map music starts on every loading-screen finish, even when the HUD stays hidden.
        MasterAudio.StartPlaylist("MapMusic");

        if (!GameSceneManager.GetInstance().IsMainMenuActive())
        {
            // A message with no data shows the HUD; a bool payload of false keeps it hidden.
            bool showHUD = true;
            if (message.Data != null)
            {
                showHUD = (bool)message.Data;
            }

            if (showHUD)
            {
                ShowHUD();
            }
        }
    }

    private void OnInterventionEnded(IMessage rMessage)
    {
        GameData gameData = GameData.GetInstance();
        GameDataLevel gameDataLevel = gameData.GetLevelData();
        TutorialManager tutMgr = TutorialManager.GetInstance();
        GameDataPlayer playerData = gameData.GetPlayerData();

        // Input is turned on first; of the branches below, only the CheckForTutorials branch turns
        // it off again.
        SetMapInputEnabled(true);

        // Branch order here: first forest tutorial, then the forest 1_2 tutorial, then the
        // one-time completion popup, then any other tutorial. CheckForInterventions checks other
        // tutorials before the popup.
        if (gameDataLevel.IsLevelCompleted("S1F1") == false)
        {
            // The sequence is reset before it starts, so it runs from its beginning each time this
            // branch is taken.
            TutorialSequence tut = tutMgr.GetTutorialSequence("tutorial1_forest1_enter_village1");
            tut.Reset();

            tutMgr.StartTutorial("tutorial1_forest1_enter_village1");
        }
        else if (gameDataLevel.IsLevelCompleted("S1F1_2") == false) // Tutorial2 was removed. Fix for people that already played it. 
        {
            TutorialSequence tut = tutMgr.GetTutorialSequence("tutorial3_forest1_2_enter_village");
            tut.Reset();

            tutMgr.StartTutorial("tutorial3_forest1_2_enter_village");
        }
        else if (playerData.IsGameCompleted == false && gameDataLevel.IsLevelCompleted("S6I11"))
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_TITLE");
            Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_MESSAGE");
            Popup_Base.SingleButton = true;

            GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
            // Set right after the popup is shown, so it appears only once per player.
            playerData.IsGameCompleted = true;
        }
        else if (TutorialManager.GetInstance().CheckForTutorials())
        {
            GameScene_WorldMap.SetMapInputEnabled(false);
        }
    }

    private void OnExitMenu(IMessage rMessage)
    {
        ShowHUD();
    }

    /// <summary>
    /// The parameter has a default of null, so the method also fits popup callbacks; the top bar's
    /// currency and experience are refreshed before input and interventions.
    /// </summary>
    private void OnReturnToWorld(SSController ctrl = null)
    {
        m_topBar.UpdateCurrency();
        m_topBar.UpdateExperience();

        SetMapInputEnabled(true);
        UIScreen.SetTopBar(m_topBar);
        CheckForInterventions();
    }

    public static void CheckForInterventions()
    {
        // A true result means an intervention is being handled, so map input is turned off.
        // Otherwise the tutorial and popup chain runs.
        if (InterventionManager.GetInstance().CheckForInterventions() == false)
        {
            GameData gameData = GameData.GetInstance();
            GameDataLevel gameDataLevel = gameData.GetLevelData();
            GameDataPlayer playerData = gameData.GetPlayerData();
            TutorialManager tutMgr = TutorialManager.GetInstance();

            if (gameDataLevel.IsLevelCompleted("S1F1") == false)
            {
                TutorialSequence tut = tutMgr.GetTutorialSequence("tutorial1_forest1_enter_village1");
                tut.Reset();

                tutMgr.StartTutorial("tutorial1_forest1_enter_village1");
            }
            else if (gameDataLevel.IsLevelCompleted("S1F1_2") == false) // Tutorial2 was removed. Fix for people that already played it. 
            {
                TutorialSequence tut = tutMgr.GetTutorialSequence("tutorial3_forest1_2_enter_village");
                tut.Reset();

                tutMgr.StartTutorial("tutorial3_forest1_2_enter_village");
            }
            else if (tutMgr.CheckForTutorials())
            {
                GameScene_WorldMap.SetMapInputEnabled(false);
            }
            else if (playerData.IsGameCompleted == false && gameDataLevel.IsLevelCompleted("S6I11"))
            {
                Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_TITLE");
                Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_GAME_COMPLETED_MESSAGE");
                Popup_Base.SingleButton = true;

                GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
                playerData.IsGameCompleted = true;
            }
        }
        else
        {
            SetMapInputEnabled(false);
        }
    }

    private void ShowMainMenu()
    {
        SGSceneManager.GetInstance().ShowMenu();
    }

    /// <summary>
    /// Turning input off works whenever the camera and GameData exist. Turning it on can be
    /// blocked, and when blocked the current state is kept rather than set off. For example, a call
    /// with true while UIScreen_ShopWeapons is open changes nothing.
    /// </summary>
    public static void SetMapInputEnabled(bool isEnabled)
    {
        GameData gameData = GameData.GetInstance();

        if (s_cameraMovement == null || gameData == null)
        {
            return;
        }

        // With no current profile, camera movement is forced off whatever isEnabled says.
        if (gameData.GetCurrentProfile() == null)
        {
            s_cameraMovement.SetEnabled(false);
            return;
        }

        if (isEnabled)
        {
            GameDataLevel gameDataLevel = gameData.GetLevelData();
            InterventionManager interventionMgr = InterventionManager.GetInstance();
            TutorialManager tutorialMgr = TutorialManager.GetInstance();

            bool eligibleForMapInput = true;

            // The map stays locked until level S1F2 is unlocked. An unfinished forest1_dialog9_seq
            // also blocks it, but only while the intervention manager is enabled.
            if (gameDataLevel != null && !gameDataLevel.IsLevelUnlocked("S1F2", 1))
            {
                eligibleForMapInput = false;
            }
            else if (interventionMgr != null && !interventionMgr.IsInterventionCompleted("forest1_dialog9_seq") && interventionMgr.IsEnabled)
            {
                eligibleForMapInput = false;
            } 

            GameSceneManager gameSceneMgr = GameSceneManager.GetInstance();

            if (gameSceneMgr != null)
            {
                if (gameSceneMgr.IsMainMenuActive() ||
                    gameSceneMgr.IsPopUpActive("UIScreen_ShopSkills") ||  
                    gameSceneMgr.IsPopUpActive("UIScreen_ShopWeapons"))
                {
                    eligibleForMapInput = false;
                }
            }

            // && binds tighter than ||, so this is (an intervention is active and its manager
            // enabled) or (a tutorial is active and its manager enabled).
            if (interventionMgr != null && interventionMgr.IsIntereventionActive() && interventionMgr.IsEnabled ||
                tutorialMgr != null && tutorialMgr.IsTutorialActive() && tutorialMgr.IsEnabled)
            {
                eligibleForMapInput = false;
            }

            if (eligibleForMapInput)
            {
                s_cameraMovement.SetEnabled(true);
            }
        }
        else
        {
            s_cameraMovement.SetEnabled(false);
        }
    }

    public static bool IsHUDShown()
    {
        // Reads the static flag, so it reflects whichever world map instance last changed it.
        return s_isWorldHUDShown;
    }

}
