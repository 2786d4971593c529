/*
 * Drives scene transitions through the loading screen: each entry point configures
 * UIScreen_Loading, queues scenes and callbacks, then shows it. The callbacks fire at loading
 * stages to initialise game data, open the main menu, or drop inactive scenes and preload the
 * popups the next context uses.
 */
using UnityEngine;

public class GameSceneManager : SGSceneManager
{
    private LevelDef m_levelToLoad;

    public void LoadMainMenu()
    {
        // Game data is loaded from the loading-started callback, so the work happens behind the
        // loading screen.
        UIScreen_Loading.SetOnLoadingStarted(new EventDelegate(LoadGame));
        UIScreen_Loading.SetShowTip(false);
        ShowLoadingScreen();
    }

    public void GoToGameplayScene(LevelDef levelDefinition, bool destroyInactiveScenes = true)
    {
        m_levelToLoad = levelDefinition;
        UIScreen_Loading.SetShowTip(true);
        UIScreen_Loading.SetClickToExit(true);

        // Loaded together: the shared gameplay scene, the level scene and its terrain scene.
        string[] scenes = { 
            "Gameplay_Base", 
            levelDefinition.SceneID, 
            levelDefinition.TerrainSceneID,
        };
        UIScreen_Loading.LoadScene(scenes, levelDefinition);


        // A restart passes false, so the hidden scenes are not destroyed again and the gameplay popups
        // are not preloaded again.
        if (destroyInactiveScenes)
        {
            UIScreen_Loading.SetOnLoadingFinished(new EventDelegate(OnGameplayLoadingFinished));
        }

        ShowLoadingScreen();
    }

    public void RestartGameplayScene(LevelDef levelDefinition)
    {
        GoToGameplayScene(levelDefinition, false);
    }

    public void GoToWorldScene()
    {
        UIScreen_Loading.SetShowTip(true);
        UIScreen_Loading.SetClickToExit(true);
        // The target is whichever world is current in the level data.
        string worldScene = GameData.GetInstance().GetLevelData().GetCurrentWorldID();
        UIScreen_Loading.LoadScene(worldScene);
        UIScreen_Loading.SetOnLoadingFinished(new EventDelegate(OnWorldLoadingStarted));
        ShowLoadingScreen();
    }

    /// <summary>
    /// Sets up data, assets and game data before preloading menus; a returning player's save is
    /// read before its current world is loaded, while a first player starts in Scene_Forest. The
    /// main menu opens only once the loading screen deactivates.
    /// </summary>
    private void LoadGame()
    {
        GameData gameData = GameData.GetInstance();
        gameData.Initialise();
        gameData.LoadAssets();
        gameData.LoadGameData();

        PreLoadScene("UIScreen_ShopSkills");
        PreLoadScene("UIScreen_ShopWeapons");
        PreLoadScene("UIScreen_Achievements");
        PreLoadScene("Popup_Dialog");
        PreLoadScene("Popup_LevelPreview");
        PreLoadScene("Popup_Settings");
        PreLoadScene("Popup_Simple");
        PreLoadScene("Popup_Rewards");
        PreLoadScene("Popup_ReceiveReward");

        UIScreen_Loading.SetOnScreenDeactive(new EventDelegate(OnMainMenuFinishedLoading));

        if (!gameData.IsFirstPlayer())
        {
            gameData.LoadGameSave();
            UIScreen_Loading.LoadScene(gameData.GetLevelData().GetCurrentWorldID());
        }
        else
        {
            UIScreen_Loading.LoadScene("Scene_Forest");
        }
    }

    /// <summary>
    /// Configures the shared reward popup before showing it, so its data is in place when it opens.
    /// </summary>
    public void ShowRewardPopup(ECurrencyType currencyRewardType, int currencyReward, string title, Popup_Base.OnClick onClickPositive = null)
    {
        Popup_ReceiveReward.SetUp(currencyRewardType, currencyReward, title, onClickPositive);
        ShowPopup("Popup_ReceiveReward");
    }

    /// <summary>
    /// Called when world loading finishes, despite the name; it drops the hidden scenes but the main
    /// menu and preloads the world's shops and popups.
    /// </summary>
    private void OnWorldLoadingStarted()
    {
        DestroyInactiveScenes("UIScreen_MainMenu");
        PreLoadScene("UIScreen_ShopSkills");
        PreLoadScene("UIScreen_ShopWeapons");
        PreLoadScene("Popup_Dialog");
        PreLoadScene("Popup_LevelPreview");
        PreLoadScene("Popup_Settings");
        PreLoadScene("Popup_Simple");
        PreLoadScene("Popup_Rewards");
        PreLoadScene("Popup_ReceiveReward");
    }

    /// <summary>
    /// Keeps only the main menu among inactive scenes and preloads the results, pause and dialog
    /// popups.
    /// </summary>
    private void OnGameplayLoadingFinished()
    {
        DestroyInactiveScenes("UIScreen_MainMenu");
        PreLoadScene("Popup_LevelResults");
        PreLoadScene("Popup_PauseMenu");
        PreLoadScene("Popup_Dialog");
    }

    private void OnMainMenuFinishedLoading()
    {
        LoadMenu("UIScreen_MainMenu");
    }

    /// <summary>
    /// Returns null when the shared instance is not a GameSceneManager.
    /// </summary>
    public static GameSceneManager GetInstance()
    {
        return m_Instance as GameSceneManager;
    }
}
