/*
 * Main menu that plays vignette and button animations and holds back actions until the buttons
 * have finished hiding. A button that opens another screen stores its follow-up in
 * m_onButtonsHidden and starts the hide animation; Update waits for that animation to stop,
 * deactivates the buttons and runs the follow-up once. Popups opened this way pass ShowButtons as
 * their close callback so the buttons return, unless a profile is being created. Playing closes
 * the whole menu: both hide animations run, and once both stop Update hides the menu and sends an
 * exit message.
 */
using UnityEngine;

public class UIScreen_MainMenu : UIScreen 
{
	[SerializeField]
	private Animation m_vignetteAnim;

	[SerializeField]
	private string m_vignetteAnimShow;
	
	[SerializeField]
	private string m_vignetteAnimHide;
	
	[SerializeField]
	private Animation m_buttonsAnim;

	[SerializeField]
	private string m_buttonsAnimShow;
	
	[SerializeField]
	private string m_buttonsAnimHide;

	[SerializeField]
	private GameObject m_vignetteContent;

	[SerializeField]
	private GameObject m_buttonsContent;

	[SerializeField]
	private GameObject m_profilesButton;

	private bool m_isHideButtons = false;

	private bool m_isCloseMenu = false;

	private static bool s_isCreatingProfile = false;

	private OnHidden m_onButtonsHidden = null;

	private OnHidden m_onMenuHidden = null;

	private delegate void OnHidden();

	public override void OnEnable()
	{
		base.OnEnable();

		GameData data = GameData.GetInstance();

		if (data == null)
		{
			return;
		}

		// The profiles button shows only when at least one profile exists.
		if (data.GetProfilesCount() == 0)
		{
			m_profilesButton.SetActive(false);
		}
		else
		{
			m_profilesButton.SetActive(true);
		}

		m_isCloseMenu = false;
		m_isHideButtons = false;
		m_vignetteAnim.Play(m_vignetteAnimShow);
		ShowButtons();
	}

	public override void OnDisable()
	{
		base.OnDisable();
	}

	public override void OnShow()
	{
		base.OnShow();
	}
	
	public override void OnHide()
	{
		base.OnHide();
	}

	private void Update()
	{
		// The stored follow-up is cleared after it runs, so it fires once per hide.
		if (m_isHideButtons && !m_buttonsAnim.isPlaying)
		{
			m_buttonsContent.SetActive(false);

			if (m_onButtonsHidden != null)
			{
				m_onButtonsHidden();
				m_onButtonsHidden = null;
			}

			m_isHideButtons = false;
		}

		// Waits for both the vignette and the button animations to stop before hiding the menu.
		if (m_isCloseMenu && !m_buttonsAnim.isPlaying && !m_vignetteAnim.isPlaying)
		{
			SGSceneManager.GetInstance().HideMenu();

			if (m_onMenuHidden != null)
			{
				m_onMenuHidden();
				m_onMenuHidden = null;
			}

			com.ootii.Messages.MessageDispatcher.SendMessage("OnExitMenu");

			m_isCloseMenu = false;
		}
	}

	public void OnPressedPlay()
	{
		GameData data = GameData.GetInstance();

		// A first-time player must create a profile before playing.
		if (data.IsFirstPlayer()) 
		{
			m_onButtonsHidden = DisplayCreateNewProfile;
			HideButtons();
		} 
		else
		{
			PlayGame();
		}
	}

	public void GoToCredits()
	{
		m_onButtonsHidden = DisplayCredits;
		HideButtons();
	}

	private void DisplayCredits()
	{
		GameSceneManager.GetInstance().ShowPopup("UIScreen_Credits", null, null, ShowButtons);
	}

	public void ShowProfiles()
	{
		m_onButtonsHidden = DisplayProfiles;
		HideButtons();
	}

	private void DisplayProfiles()
	{
		GameSceneManager.GetInstance().ShowPopup("Popup_Profiles", null, null, ShowButtons);
	}

	public void GoToAchievements()
	{
		// Without a network connection a message shows and the buttons stay visible.
		if(SGServices.IsNetworkConnectionUp())
		{
			m_onButtonsHidden = OnShowAchievements;
			HideButtons();
		}
		else
		{
			Popup_Message.PopupMessage("Connection down", "Please check your network connection.");
		}
	}

	private void OnShowAchievements()
	{
		GameSceneManager.GetInstance().ShowPopup("UIScreen_Achievements", null, null, ShowButtons);
	}

	private void OnReturnFromAchievements(SSController ctrl = null)
	{
		m_buttonsContent.SetActive(true);
		m_vignetteContent.SetActive(true);
	}

	public void OpenSettings()
	{
		GameSceneManager.GetInstance().ShowPopup("Popup_Settings");
	}

	public void OpenTwitter()
	{
		Application.OpenURL("https://twitter.com/ExampleDev");
	}

	public void OpenFacebook()
	{
		Application.OpenURL("https://www.facebook.com/ExampleDevPage/");
	}

	private void PlayGame()
	{
		CloseMenu();
	}

	private void HideButtons()
	{
		m_buttonsAnim.Play(m_buttonsAnimHide);
		m_isHideButtons = true;
	}

	private void ShowButtons(SSController ctrl = null)
	{
		// While a profile is being created, popup close callbacks leave the buttons hidden.
		if (s_isCreatingProfile)
		{
			return;
		}

		m_buttonsContent.SetActive(true);
		m_buttonsAnim.Play(m_buttonsAnimShow);
		m_isHideButtons = false;
	}

	private void CloseMenu()
	{
		m_vignetteAnim.Play(m_vignetteAnimHide);
		m_buttonsAnim.Play(m_buttonsAnimHide);
		m_isCloseMenu = true;
	}

	private void DisplayCreateNewProfile()
	{
		// Cancelling the profile popup brings the buttons back; confirming starts the game.
		Popup_Base.OnClickNegative = () => ShowButtons();
		Popup_Base.OnClickPositive = PlayGame;
		SGSceneManager.GetInstance().ShowPopup("Popup_CreateNewProfile");
	}

	public static void SetIsCreatingProfile(bool isCreatingProfile)
	{
		s_isCreatingProfile = isCreatingProfile;
	}

	/// <summary>
	/// The back key does nothing on the main menu.
	/// </summary>
	public override void OnKeyBack()
	{
	}
}
