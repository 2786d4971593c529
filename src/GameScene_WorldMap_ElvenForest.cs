/*
 * On enable, restores the saved camera position and shows the gate according to the loaded save's
 * level unlocks; with no save loaded, the gate stays hidden.
 */
using UnityEngine;

public class GameScene_WorldMap_ElvenForest : GameScene_WorldMap
{
    [SerializeField]  private GameObject m_gate;


    // ----------
    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        m_gate.SetActive( false );

        GameData gameData  = GameData.GetInstance();
        if ( gameData == null || !gameData.IsGameSaveLoaded() )
        {
            return;
        }

        GameDataLevel levelData = gameData.GetLevelData();
        if ( levelData.IsLevelUnlocked( "S4EF2A" ) || levelData.IsLevelUnlocked( "S4EF2B" ) )
        {
            Vector3 resumePos = levelData.GetCameraPosition();
            // Keeps the scene's own camera height and takes only the saved x and z, so a stored y
            // never shifts the view.
            resumePos.y = m_cameraPosition.y;
            m_camera.transform.position = resumePos;
        }

        if ( levelData.IsLevelUnlocked( "S5DF1" ) )
        {
            m_gate.SetActive(true);
        }
    }

    #endregion
}
