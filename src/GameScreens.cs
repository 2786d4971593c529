/*
 * Exposes the names of the game's screens and dialogs as read-only properties on a Singleton-based
 * class. The backing fields carry SerializeField, so Unity can store values for them that replace
 * these initial strings. GetInstance hands back the instance held by the Singleton base.
 */
using UnityEngine;

public class GameScreens : Singleton< GameScreens > {
    /// <summary>
    /// Each getter returns its field unchanged, so whatever value is stored here is the name every
    /// caller receives.
    /// </summary>
    [SerializeField]
    private string m_shopWeapons = "Shop_Weapons";
    [SerializeField]
    private string m_shopSkills = "Shop_Skills";
    [SerializeField]
    private string m_devMenu = "UIScreenGroup_DevMenu";
    [SerializeField]
    private string m_worldHUD = "UIScreenGroup_WorldHUD";     
    [SerializeField]
    private string m_homeScreen = "Home";

    [SerializeField]
    private string m_dialogPauseMenu = "UIDialog_PauseMenu";
    [SerializeField]
    private string m_dialogStagePreview = "UIDialog_StagePreview";
    [SerializeField]
    private string m_dialogLevelResults = "UIDialog_LevelResults";

    public string DialogPauseMenu {
        get { return m_dialogPauseMenu; }
    }

    public string DialogStagePreview {
        get { return m_dialogStagePreview; }
    }

    public string DialogLevelResults {
        get { return m_dialogLevelResults; }
    }

    public string ScreenShopWeapons {
        get { return m_shopWeapons; }
    }

    public string ScreenShopSkills {
        get { return m_shopSkills; }
    }

    public string ScreenDevMenu {
        get { return m_devMenu; }
    }

    public string ScreenHome {
        get { return m_homeScreen; }
    }

    public string ScreenWorldHUD {
        get { return m_worldHUD; }
    }

    /// <summary>
    /// Returns the shared instance held by the Singleton base.
    /// </summary>
    public static GameScreens GetInstance() {
        return mInstance;
    }
}
