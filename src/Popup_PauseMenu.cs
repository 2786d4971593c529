/*
 * Pause popup built on the settings popup: it keeps the level handed to it when set, shows
 * developer buttons only in debug builds, and turns resume, restart and exit into calls on the
 * game and scene manager singletons before closing itself.
 */
using UnityEngine;
using UnityEngine.UI;

public class Popup_PauseMenu : Popup_Settings
{

    [SerializeField] private GameObject[] m_devButtons;

    //Object to restart game
    private LevelDef m_levelDef;

    public override void OnEnable()
    {
        base.OnEnable();

        if (RENNOTIA.Debugging.Debug.IsDebugBuild())
        {
            for (int i = 0; i < m_devButtons.Length; ++i)
                m_devButtons[i].SetActive(true);
        }
        else for (int i = 0; i < m_devButtons.Length; ++i) m_devButtons[i].SetActive(false);

    }

    public override void OnSet(object data)
    {
        base.OnSet(data);

        // The data must be a LevelDef or this cast throws; RestartGame later reloads this stored
        // level.
        m_levelDef = (LevelDef)data;
    }

    /// <summary>
    /// The back key acts like the resume button.
    /// </summary>
    public override void OnKeyBack()
    {
        ResumeGame();
    }

    public void ResumeGame()
    {
        //Resume game
        Game.GetInstance().ResumeGame();

        //Close menu
        Close();
    }

    public void RestartGame()
    {
        //Fire restart
        Game.GetInstance().OnRestart();

        //Restart level scene
        GameSceneManager.GetInstance().GoToGameplayScene(m_levelDef, true);

        //Close menu
        Close();
    }

    public void ExitGame()
    {
        //Exit game
        Game.GetInstance().OnExit();

        //Close menu
        Close();

        //Go back to world scene
        GameSceneManager.GetInstance().GoToWorldScene();
    }

    public void WinLevel()
    {
    }

}
