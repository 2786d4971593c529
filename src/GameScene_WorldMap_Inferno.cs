/*
 * On enable, restores the saved camera position once the given level is unlocked in the loaded
 * save; otherwise the camera is left as it is.
 */
using UnityEngine;

public class GameScene_WorldMap_Inferno : GameScene_WorldMap
{
    // ----------
    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        GameData gameData  = GameData.GetInstance();
        if ( gameData == null || !gameData.IsGameSaveLoaded() )
        {
            return;
        }

        GameDataLevel levelData = gameData.GetLevelData();
        if ( levelData.IsLevelUnlocked( "S6I2" ) )
        {
            Vector3 resumePos = levelData.GetCameraPosition();
            // Only x and z come from the save; the scene's own height is kept.
            resumePos.y = m_cameraPosition.y;
            m_camera.transform.position = resumePos;
        }
    }

    #endregion
}
