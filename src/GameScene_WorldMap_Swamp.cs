/*
 * On enable, restores the saved camera position and shows the gate according to the loaded save's
 * level unlocks; with no save loaded, the gate stays hidden.
 */
using UnityEngine;

public class GameScene_WorldMap_Swamp : GameScene_WorldMap
{
    [SerializeField]  private GameObject m_gate;


    // ----------
    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        // Hidden first so that the gate shows only when the save shows the unlock below.
        m_gate.SetActive(false);

        GameData gameData  = GameData.GetInstance();
        if ( gameData == null || !gameData.IsGameSaveLoaded() )
        {
            return;
        }

        GameDataLevel levelData = gameData.GetLevelData();

        if ( levelData.IsLevelUnlocked( "S2S2" ) )
        {
            Vector3 resumePos = levelData.GetCameraPosition();
            resumePos.y = m_cameraPosition.y;
            m_camera.transform.position = resumePos;
        }

        if ( levelData.IsLevelUnlocked( "S4EF1" ) )
        {
            m_gate.SetActive(true);
        }
    }

    #endregion
}
