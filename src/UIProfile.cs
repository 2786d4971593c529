using UnityEngine;

/// <summary>
/// One saved profile in Popup_Profiles: the player's name and level, a button that plays it and a
/// button that asks to delete it.
/// </summary>
public class UIProfile : MonoBehaviour
{
    [SerializeField]
    private UILabel m_nameLabel;
    [SerializeField]
    private UILabel m_levelLabel;
    [SerializeField]
    private GameObject m_deleteButton;

    private GameDataProfile m_profileData;

    public void SetUp(GameDataProfile profileData)
    {
        m_profileData = profileData;

        m_nameLabel.text = profileData.GetPlayerName();
        m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), profileData.GetPlayerLevel().ToString());

        ShowDeleteButton(true);
    }

    public void ShowDeleteButton(bool isShown)
    {
        m_deleteButton.SetActive(isShown);
    }

    public GameDataProfile GetProfileData()
    {
        return m_profileData;
    }

    /// <summary>
    /// Play button.
    /// </summary>
    public void SelectProfile()
    {
        Popup_Profiles popup = GetPopup();
        if (popup != null)
        {
            popup.SelectProfile(this);
        }
    }

    /// <summary>
    /// Delete button.
    /// </summary>
    public void DisplayDeleteWarning()
    {
        Popup_Profiles popup = GetPopup();
        if (popup != null)
        {
            popup.DisplayDeleteWarning(this);
        }
    }

    /// <summary>
    /// The entry is created under the popup's grid, so the popup is one of its parents.
    /// </summary>
    private Popup_Profiles GetPopup()
    {
        Transform parent = transform.parent;

        while (parent != null)
        {
            Popup_Profiles popup = parent.GetComponent<Popup_Profiles>();
            if (popup != null)
            {
                return popup;
            }

            parent = parent.parent;
        }

        return null;
    }
}
