/*
 * Runs the profile-selection popup. OnSet fills a grid with one panel per stored profile plus
 * empty new-profile slots, and OnDisable destroys those panels. Selecting a panel makes it the
 * current profile, loads its save and goes to the world scene. Creating or deleting a profile goes
 * through other popups: Popup_Base's static callbacks are set before each one is shown, and a
 * deletion rebuilds the grid afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

public class Popup_Profiles : Popup 
{
	[SerializeField]
	GameObject m_profilesGrid;
	[SerializeField]
	GameObject m_profileTemplate;
	[SerializeField]
	GameObject m_newProfileTemplate;
	[SerializeField]
	UIScrollBar m_scrollBar;
	[SerializeField]
	UIScrollView m_scrollView;

	/// <summary>
	/// Every panel instantiated by CreateProfilePanel, kept so DestroyProfilePanels can remove
	/// them. It is only created in OnSet, so it stays null until the first OnSet.
	/// </summary>
	List<GameObject> m_createdProfiles;
	/// <summary>
	/// Set to the chosen panel in DisplayDeleteWarning and read by DeleteProfile when the
	/// confirmation popup's positive callback fires.
	/// </summary>
	UIProfile m_profileToDelete = null;

    public SSCallBackDelegate m_onDeactivate = null;

    public override void OnSet(System.Object data)
    {
        base.OnSet(data);

        if(m_createdProfiles == null)
        {
            m_createdProfiles = new List<GameObject>();
        }

        if(m_onDeactivate == null)
        {
            m_onDeactivate = OnDeactive;
        }

		CreateProfilePanels();

		m_scrollBar.alpha = 0f;
    }

    public override void OnDisable()
    {
        base.OnDisable();

		DestroyProfilePanels();
		m_scrollBar.alpha = 0f;
    }

	public void GoBackToMainMenu()
	{
        if(OnDeactive == null)
        {
            OnDeactive = m_onDeactivate;
        }
        m_onDeactivate = null;

		UIScreen_MainMenu.SetIsCreatingProfile(false);
		SGSceneManager.GetInstance().ClosePopup();

		return;
	}

	public void CreateNewProfile()
	{
		UIScreen_MainMenu.SetIsCreatingProfile(true);

		SGSceneManager.GetInstance().ClosePopup();

		// These callbacks are set after this popup closes and before the creation popup opens.
		// Positive enters the game with the new profile; negative reopens this profile list.
		Popup_Base.OnClickPositive = OnNewProfileCreated;
		Popup_Base.OnClickNegative = BackToProfiles;

		GameSceneManager.GetInstance().ShowPopup("Popup_CreateNewProfile");

		return;
	}

	private void OnNewProfileCreated()
	{
		UIScreen_MainMenu.SetIsCreatingProfile(false);
		PlayGame();

		return;
	}

	private void PlayGame()
	{
		GameSceneManager gsm = GameSceneManager.GetInstance();
	
		gsm.HideMenu();
		gsm.ClosePopup();
		gsm.GoToWorldScene();

		return;
	}

    public void DisplayDeleteWarning(UIProfile profile)
    {
		m_profileToDelete = profile;

		Popup_Base.OnClickPositive = DeleteProfile;
		Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_DELETE_PROFILE_TITLE");
		Popup_Base.Message = SGLocalisation.GetLocalisedString("POPUP_DELETE_PROFILE_MESSAGE");

		GameSceneManager.GetInstance().ShowPopup("Popup_Simple");
    }

    private void DeleteProfile()
    {
		GameData.GetInstance().DeleteProfile(m_profileToDelete.GetProfileData());
        // Rebuilds the whole grid, rather than removing one panel, so the list matches the stored
        // profiles again.
        CreateProfilePanels();
    }

    public void BackToProfiles()
    {
        GameSceneManager.GetInstance().ShowPopup("Popup_Profiles");
    }

	public void SelectProfile(UIProfile uiProfile)
	{
		GameData gd = GameData.GetInstance();
		gd.SelectProfile(uiProfile.GetProfileData());

		// The popup closes first, then the newly selected profile's save is loaded before PlayGame
		// switches to the world scene.
		SGSceneManager.GetInstance().ClosePopup();

		gd.LoadGameSave();
		PlayGame();

		return;
	}

	private void CreateProfilePanels()
	{
		UIGrid grid = m_profilesGrid.GetComponent<UIGrid>();

		// Clearing first keeps repeated calls, such as the one after a deletion, from duplicating
		// panels.
		DestroyProfilePanels();
		GameData gd = GameData.GetInstance();
		m_scrollView.ResetPosition();

		for(int i = 0; i < gd.GetProfilesCount(); ++i)
		{
			CreateProfilePanel(m_profileTemplate, i);
		}

		// Adds empty slots after the real profiles: 0 profiles give 3 new-profile buttons, 1 gives
		// 2, and 2 or more give 1. At least three panels and one free slot show; for example, 4
		// profiles yield 5 panels.
		int numNewPlayerButtons = 0;

		if(m_createdProfiles.Count == 0)
		{
			numNewPlayerButtons = 3;
		}
		else if(m_createdProfiles.Count == 1)
		{
			numNewPlayerButtons = 2;
		}
		else if(m_createdProfiles.Count > 1)
		{
			numNewPlayerButtons = 1;
		}

		for(int i = 0; i < numNewPlayerButtons; ++i)
		{
			CreateProfilePanel(m_newProfileTemplate);
		}

		// Layout and scroll position are reset once all panels have been added.
		grid.Reposition();
		m_scrollView.ResetPosition();
	}

	/// <summary>
	/// The default index of -1 marks a new-profile slot; the index is only used when the instance
	/// has a UIProfile component.
	/// </summary>
	private void CreateProfilePanel(GameObject template, int profileDataIndex = -1)
	{
        GameData gd = GameData.GetInstance();

        var go = (GameObject)Object.Instantiate(template);
        go.transform.SetParent(m_profilesGrid.transform);
		go.transform.localScale = Vector3.one;
		go.transform.localPosition = Vector3.one;
        go.gameObject.SetActive(true);

        var uiProfile = go.GetComponent<UIProfile>();

        if (uiProfile != null)
        {
            var profileData = gd.GetProfile(profileDataIndex);
            uiProfile.SetUp(profileData);

            // The current profile, matched by save file name, gets no delete button.
            if(gd.GetCurrentProfile().GetSaveFileName() == profileData.GetSaveFileName())
            {
                uiProfile.ShowDeleteButton(false);
            }
        }

        m_createdProfiles.Add(go.gameObject);
	}

	private void DestroyProfilePanels()
	{
		if(m_createdProfiles != null)
		{
			for(int i = 0; i < m_createdProfiles.Count; ++i)
			{
				Destroy(m_createdProfiles[i]);
				m_createdProfiles[i] = null;
			}

			m_createdProfiles.Clear();
		}

		return;
	}
}
