/*
 * Turns a tap on this object's collider into a world-map popup: the press records the pointer
 * position, and the release opens a popup only if the pointer moved five pixels or less. When the
 * gate is enabled, the popup's positive button sets the stored world ID as current and loads the
 * world scene. When it is disabled, a single-button notice is shown instead.
 */
using UnityEngine;

public class GateToNextRegion : MonoBehaviour 
{
    /// <summary>
    /// Largest pointer travel, in screen pixels, between press and release that still counts as a
    /// tap; for example, a 12-pixel drag across the map opens nothing.
    /// </summary>
    private const float TAP_RADIUS = 5.0f;

    [SerializeField]
    private string m_messageEnterMap = null;

    [SerializeField]
    private string m_worldID = null;

    private Vector3 m_tapPosition;

    [SerializeField]
    private bool m_isEnabled = true;

    private void OnMouseDown()
    {
        m_tapPosition = Input.mousePosition;
    }

    private void OnMouseUp()
    {
        if (Vector3.Distance(m_tapPosition, Input.mousePosition) <= TAP_RADIUS)
        {
            OpenPopup();
        }
    }

    private void OpenPopup()
    {
        GameSceneManager sceneManager = GameSceneManager.GetInstance();

        // Nothing opens while another popup or an intervention is showing, or while the world-map
        // HUD is hidden, so the gate never stacks a popup on top of them.
        if ((sceneManager.IsAnyPopUpActive()) || (InterventionManager.GetInstance().IsIntereventionActive()) || (!GameScene_WorldMap.IsHUDShown()))
        {
            return;
        }

        if (m_isEnabled)
        {
            DisplayGoToNextRegionInfo();
        }
        else
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("GATE_TO_NEXT_REGION_NEXT_UPDATE_TITLE");
            Popup_Base.Message = SGLocalisation.GetLocalisedString("GATE_TO_NEXT_REGION_NEXT_UPDATE_MESSAGE");
            Popup_Base.SingleButton = true;
            sceneManager.ShowPopup("Popup_Simple", null, null, null);
        }
    }

    private void DisplayGoToNextRegionInfo()
    {
        Popup_Base.Title = SGLocalisation.GetLocalisedString("GATE_TO_NEXT_REGION_ENTER_TITLE");
        Popup_Base.Message = SGLocalisation.GetLocalisedString(m_messageEnterMap);
        // GoToNextMap runs only when the player confirms with the popup's positive button.
        Popup_Base.OnClickPositive = GoToNextMap;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple", null, null, null);
    }

    private void GoToNextMap()
    {
        GameData gameData = GameData.GetInstance();
        GameDataLevel levelData = gameData.GetLevelData();
        levelData.SetCurrentWorldID(m_worldID);
        GameScene_WorldMap.SetMapInputEnabled(true);
        GameSceneManager.GetInstance().GoToWorldScene();
    }
}
