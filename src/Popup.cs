/*
 * Base for popups: while a popup is enabled, world-map input is turned off, and both Close and the
 * back key go through the scene manager's ClosePopup.
 */
using UnityEngine;

public class Popup : SGScene
{
    // ----------
    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        GameScene_WorldMap.SetMapInputEnabled( false );
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // Turned back on in OnDisable, so input returns however the popup goes away.
        GameScene_WorldMap.SetMapInputEnabled( true );
    }

    #endregion


    // ----------
    #region Scene Management

    public override void OnSet( object data )
    {
        base.OnSet( data );
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();
    }

    public override void Close()
	{
        GameSceneManager.GetInstance().ClosePopup();
	}

	public override void OnKeyBack()
	{
        GameSceneManager.GetInstance().ClosePopup();
	}

    #endregion
}
