/*
 * Popup subclass that holds a serialized top bar reference and passes OnShow straight to the base
 * Popup.
 */
using UnityEngine;
using RENNOTIA.Debugging;

public class Popup_PremiumKeyPurchased : Popup
{
	#region Classes

	#endregion
	#region Member Types

	#endregion
	#region Member Variables
    [SerializeField]
    UITopBar m_topBar = null;

	#endregion

	#region Member Methods

    public override void OnShow()
    {
        base.OnShow();
    }

	#endregion
}
