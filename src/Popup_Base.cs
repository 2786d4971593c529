/*
 * Generic confirm popup driven by static fields: callers set Title, Message, the two callbacks and
 * SingleButton before opening it, OnEnable copies them into the labels, and the press methods
 * record which button was hit and then close. The chosen callback fires from OnDisable after the
 * statics are cleared, so one popup's settings never carry into the next opening.
 */
using UnityEngine;

public class Popup_Base : Popup
{
    // ----------
    #region Exposed Variables

    [SerializeField] protected UILabel      m_title;
    [SerializeField] protected UILabel      m_message;
    [SerializeField] protected UIButton     m_positiveButton;
    [SerializeField] protected UIButton     m_negativeButton;

    // ----------
    #region Delegates

    public delegate void OnClick();

    #endregion


    // ----------
    #region Static


    // ----------
    public static string     Title;
    public static string     Message;
    public static Popup_Base.OnClick   OnClickPositive;
    public static Popup_Base.OnClick   OnClickNegative;
    public static bool  SingleButton;

    #endregion

    #endregion


    // ----------
    #region Local Variables

    protected bool m_positiveButtonPressed = false;
    protected bool m_negativeButtonPressed = false;

    #endregion


    // ----------
    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        if ( m_title != null && Title != null )
        {
            m_title.text = Title;
        }
        if ( m_message != null && Message != null )
        {
            m_message.text = Message;
        }

        // SingleButton hides the negative button; because OnDisable resets it to false, every
        // opening that wants a single button must set it again.
        if (SingleButton == true )
        {
            m_negativeButton.gameObject.SetActive(false);
        }
        else
        {
            m_negativeButton.gameObject.SetActive(true);
        }
    }

    public override void OnDisable()
    {
        base.OnDisable();

        // The callbacks are copied to locals and the statics are cleared before the call, so a
        // callback that opens another popup and sets fresh statics keeps them.
        Popup_Base.OnClick onClickPositive = OnClickPositive;
        Popup_Base.OnClick onClickNegative = OnClickNegative;

        OnClickPositive = null;
        OnClickNegative = null;

        SingleButton = false;

        // The positive press wins if both flags are somehow set; at most one callback runs per
        // closing.
        if( m_positiveButtonPressed && onClickPositive != null )
        {
            onClickPositive();
        }
        else if( m_negativeButtonPressed && onClickNegative != null )
        {
            onClickNegative();
        }

        onClickPositive = null;
        onClickNegative = null;

        m_positiveButtonPressed = false;
        m_negativeButtonPressed = false;
    }

    #endregion

    // ----------
    #region Callbacks

    public void PressPositiveButton()
    {
        // The flag is set only when a callback exists, so a press with no callback just closes the
        // popup.
        if( OnClickPositive != null )
        {
            m_positiveButtonPressed = true;
        }

        Close();
    }

    public void PressNegativeButton()
    {
        if( OnClickNegative != null )
        {
            m_negativeButtonPressed = true;
        }

        Close();
    }

    #endregion
}
