/*
 * Name-entry popup that fills in a default name, focuses the input when shown, and creates the
 * profile from the name label's text. The back key counts as a negative press, so any negative
 * callback runs when the popup closes.
 */
using UnityEngine;

public class Popup_CreateNewProfile : Popup_Base
{
    [SerializeField] private UILabel m_playerNameLabel;
    [SerializeField] private UIInput m_input;


    // ----------
    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        m_input.defaultText = "Agorai";
        m_input.value = "Agorai";
    }

    public override void OnShow()
    {
        base.OnShow();

        m_input.isSelected = true;
    }

    #endregion


    // ----------
    #region Scene Management

    public override void OnKeyBack()
    {
        m_negativeButtonPressed = true;
        Close();
    }

    #endregion


    // ----------
    #region Callbacks

    public void CreateNewProfile()
    {
        GameData gameData = GameData.GetInstance();
        gameData.CreateNewProfile( m_playerNameLabel.text );
    }

    #endregion
}
