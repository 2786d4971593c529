/*
 * Shows a sequence of character interventions as a dialog popup. OnSet takes the
 * InterventionSequence, fills the labels for the current intervention and plays a show animation;
 * Update waits for that animation to end before pausing the game, and clicks step through the
 * intervention's messages. After the last message, the intervention ends, the sequence advances
 * and a hide animation plays; Update then either starts the next intervention or closes the
 * dialog. The flags m_isShowCharacter and m_isHideCharacter mark which animation is running and
 * block clicks meanwhile.
 */
using UnityEngine;

public class Popup_Dialog : Popup
{
    // ----------
    #region Exposed Variables

    [SerializeField] private UILabel            m_characterNameLabel;
    [SerializeField] private UILabel            m_textLabel;
    /// <summary>
    /// Indexed by ECharacter values, so the element order must match: Adonia at 0, Peasant at 1,
    /// Diri at 2.
    /// </summary>
    [SerializeField] private GameObject[]       m_characters;
    [SerializeField] private Animation          m_anim;
    [SerializeField] private string             m_animShowLeft;
    [SerializeField] private string             m_animHideLeft;
    [SerializeField] private string             m_animShowRight;
    [SerializeField] private string             m_animHideRight;

    #endregion


    // ----------
    #region Enums

    enum ECharacter
    {
        Adonia      = 0,
        Peasant     = 1,
        Diri        = 2,
    };

    #endregion


    private InterventionSequence                        m_interventionSeq;
    private InterventionDef                             m_currentIntervention;
    /// <summary>
    /// Index of the message shown for the current intervention; StartDialog resets it to 0.
    /// </summary>
    private int                                         m_messageIndex;

    private bool                                        m_isShowCharacter;
    private bool                                        m_isHideCharacter;
    private bool                                        m_isClicked;

    #region Unity Events

    public override void OnEnable()
    {
        base.OnEnable();

        // Every portrait starts hidden; StartDialog later shows the matching one.
        for( int i = 0; i < m_characters.Length; ++i )
        {
            m_characters[ i ].SetActive( false );
        }

        m_interventionSeq = null;
        m_currentIntervention = null;

        m_isHideCharacter = false;
        m_isClicked = false;
        m_messageIndex = 0;
    }

    public override void OnSet( object data )
    {
        base.OnSet( data );

        // With a null payload, nothing is shown and no animation starts.
        if( data == null )
        {
            return;
        }

        // The cast requires an InterventionSequence whose current intervention is not null.
        m_interventionSeq = (InterventionSequence)data;
        m_currentIntervention = m_interventionSeq.GetCurrentIntervention().GetDefinition();
        StartDialog();

        m_isShowCharacter = true;

        InterventionDef.ScreenPosition position = m_currentIntervention.GetScreenPosition();
        if( position == InterventionDef.ScreenPosition.Left )
        {
            m_anim.Play( m_animShowLeft );
        }
        else
        {
            m_anim.Play( m_animShowRight );
        }
    }

    public override void OnShow()
    {
        base.OnShow();
    }

    public override void OnHide()
    {
        base.OnHide();

        //Resume the game
        Game game = Game.GetInstance();
        if( game != null )
        {
            Game.GetInstance().ResumeGame();
        }
    }

    void Update()
    {
        if( m_isShowCharacter )
        {
            // The game is paused only after the show animation has finished, so the character
            // slides in while play continues.
            if( m_anim.isPlaying == false )
            {
                // Pause the game
                Game game = Game.GetInstance();
                if( game != null )
                {
                    Game.GetInstance().PauseGame( null );
                }

                m_isShowCharacter = false;
            }
        }
        else if( m_isHideCharacter )
        {
            if( m_anim.isPlaying == false )
            {
                // Try to set the next dialog
                Intervention currentIntervention = m_interventionSeq.GetCurrentIntervention();
                if( currentIntervention != null )
                {
                    m_currentIntervention = currentIntervention.GetDefinition();
                    StartDialog();

                    InterventionDef.ScreenPosition position = m_currentIntervention.GetScreenPosition();
                    if( position == InterventionDef.ScreenPosition.Left )
                    {
                        m_anim.Play( m_animShowLeft );
                    }
                    else
                    {
                        m_anim.Play( m_animShowRight );
                    }

                    m_isShowCharacter = true;
                }
                else
                {
                    GameSceneManager.GetInstance().CloseDialog( null );
                }

                m_isHideCharacter = false;
            }
        }
    }

    #endregion


    // ----------
    #region Callbacks

    public void OnClick()
    {
        if( m_isHideCharacter || m_isShowCharacter )
        {
            return;
        }

        // Guards against the handler re-entering while it is still running.
        if( m_isClicked )
        {
            return;
        }
        m_isClicked = true;

        // Example: with three messages, clicks move the index from 0 to 1 to 2, and the third
        // click makes it 3, which fails the check and ends the intervention.
        ++m_messageIndex;
        if( m_messageIndex < m_currentIntervention.GetMessagesCount() )
        {
            // Display the next dialog line
            m_textLabel.text = SGLocalisation.GetLocalisedString( m_currentIntervention.GetMessage( m_messageIndex ) );
        }
        else
        {
            // Close the dialog
            m_interventionSeq.GetCurrentIntervention().EndIntervention();
            m_interventionSeq.SetNextIntervention();

            // Resume the game
            Game game = Game.GetInstance();
            if( game != null )
            {
                Game.GetInstance().ResumeGame();
            }

            // The hide animation uses the side of the intervention that just ended, matching the
            // side it was shown on.
            InterventionDef.ScreenPosition position = m_currentIntervention.GetScreenPosition();
            if( position == InterventionDef.ScreenPosition.Left )
            {
                m_anim.Play( m_animHideLeft );
            }
            else
            {
                m_anim.Play( m_animHideRight );
            }

            m_isHideCharacter = true;
        }

        m_isClicked = false;
    }

    #endregion


    // ----------
    #region Local methods

    private void StartDialog()
    {
        m_characterNameLabel.text = SGLocalisation.GetLocalisedString( m_currentIntervention.GetTitle() );
        m_textLabel.text = SGLocalisation.GetLocalisedString( m_currentIntervention.GetMessage( 0 ) );

        // Hide all characters
        for( int i = 0; i < m_characters.Length; ++i )
        {
            m_characters[ i ].SetActive( false );
        }

        // Show the good character
        string characterName = m_currentIntervention.CharacterID;
        if( characterName == "Adonia" )
        {
            m_characters[ (int)ECharacter.Adonia ].SetActive( true );
        }
        else if( characterName == "Peasant" )
        {
            m_characters[ (int)ECharacter.Peasant ].SetActive( true );
        }
        else if( characterName == "Diri" )
        {
            m_characters[ (int)ECharacter.Diri ].SetActive( true );
        }

        // Resets the index so the next click shows message 1.
        m_messageIndex = 0;
    }

    #endregion
}
