/*
 * Extends the world map scene for the forest. After the base enable it hides the swamp gate. When
 * a save is loaded, it restores the saved camera position once S1F2 is unlocked and shows the gate
 * once S2S1 is unlocked and S1F7A is completed. It then resets whichever shop-entry tutorial still
 * has its purchase tutorial unfinished.
 */
using UnityEngine;

public class GameScene_WorldMap_Forest : GameScene_WorldMap
{
    [SerializeField]
    private GameObject m_gateSwamp;

    public override void OnEnable()
    {
        base.OnEnable();

        // The gate is hidden first, so it stays hidden when no save is loaded.
        m_gateSwamp.SetActive(false);

        GameData gameData = GameData.GetInstance();

        if (gameData == null || !gameData.IsGameSaveLoaded())
        {
            return;
        }

        GameDataLevel gameDataLevel = gameData.GetLevelData();

        if (gameDataLevel.IsLevelUnlocked("S1F2", 1)) 
        {
            Vector3 resumePos = gameDataLevel.GetCameraPosition();
            // Only x and z come from the save. For example, saved (12, 3, -4) with a configured y
            // of 20 gives (12, 20, -4).
            resumePos.y = m_cameraPosition.y;

            m_camera.transform.position = resumePos;
        }

        if (gameDataLevel.IsLevelUnlocked("S2S1", 1) && gameDataLevel.IsLevelCompleted("S1F7A"))
        {
            m_gateSwamp.SetActive(true);
        }
        TutorialManager tutMgr = TutorialManager.GetInstance();

        // Only the first unfinished purchase tutorial in this chain is handled.
        if (!tutMgr.IsTutorialCompleted("tutorial8_forest1_buy_first_spell"))
        {
            TutorialSequence tut = tutMgr.GetTutorialSequence("tutorial5_forest1_enter_skills");
            tut.Reset();
        }
        else if (!tutMgr.IsTutorialCompleted("tutorial12_forest3_buy_first_bow"))
        {
            TutorialSequence tut = tutMgr.GetTutorialSequence("tutorial11_forest3_enter_weapons_shop");
            // If the simple bow is already owned, the shop-entry step is marked completed through
            // InterventionManager instead of being replayed.
            if (!GameData.GetInstance().GetInventory().HasWeapon("bow_simple"))
            {
                tut.Reset();
            }
            else 
            {
                InterventionManager.GetInstance().SetInterventionCompleted("tutorial11_forest3_enter_weapons_shop");
            }
        }
    }
}
