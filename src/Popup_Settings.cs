/*
 * Keeps the settings popup's music and sound-effect sliders, on/off icons and language list in
 * step with GameSettings and SGLocalisation. Between OnEnable and OnShow, m_isInitialised is
 * false: Update forces the sliders to refresh and the change handlers ignore events, so filling
 * the controls from saved values writes nothing back. A toggle button sets a one-shot flag before
 * moving its slider, so the value-change event that follows is skipped and the toggle alone
 * changes the mute state. A muted channel shows its slider at 0 while the stored volume is kept
 * for unmuting.
 */
using System;
using UnityEngine;

public class Popup_Settings : Popup
{
	// Called when the popup is enabled.
	public override void OnEnable()
	{
		base.OnEnable();

		GameData gameData = GameData.GetInstance();
		// Without game data it returns before touching any control.
		if (gameData == null)
		{
			return;
		}

		// Reset toggles.
		this.m_isInitialised = false;
		this.m_isMusicTogglePressed = false;
		this.m_isSfxTogglePressed = false;

		// Set sliders.
		if (GameSettings.IsMusicMuted() == true)
		{
			// Only the slider shows 0; the stored volume is kept so that unmuting can restore it.
			this.m_musicSlider.value = 0.0f;
		}
		else
		{
			this.m_musicSlider.value = GameSettings.GetMusicVolume();
		}
		if (GameSettings.IsSfxMuted() == true)
		{
			this.m_sfxSlider.value = 0.0f;
		}
		else
		{
			this.m_sfxSlider.value = GameSettings.GetSfxVolume();
		}

		// A stored volume of 0 is forced to muted so the icons agree with the empty slider.
		if (GameSettings.GetMusicVolume() == 0.0f)
		{
			GameSettings.SetMusicMuted(true);
		}
		if (GameSettings.GetSfxVolume() == 0.0f)
		{
			GameSettings.SetSfxMuted(true);
		}

		this.DisplayMusicMuted(GameSettings.IsMusicMuted());
		this.DisplaySfxMuted(GameSettings.IsSfxMuted());

		if (this.m_languageLabel != null)
		{
			string language = this.ParseLanguage(SGLocalisation.GetInstance().GetLanguage());
			this.m_languagePopup.value = language;
			this.m_languageLabel.text = language;
		}
	}

	// Called on hide.
	public override void OnHide()
	{
		base.OnHide();
	}

	// Called on show.
	public override void OnShow()
	{
		base.OnShow();

		this.m_isInitialised = true;
	}

	private void Update()
	{
		// Until OnShow sets the flag, both sliders are refreshed every frame.
		if (this.m_isInitialised == false)
		{
			this.m_musicSlider.ForceUpdate();
			this.m_sfxSlider.ForceUpdate();
		}
	}

	// Toggle Music
	public void ToggleMusic()
	{
		// Must be set before the slider value changes below, because that change fires
		// OnMusicSliderValueChange, which sees this flag, clears it and returns.
		this.m_isMusicTogglePressed = true;

		if (GameSettings.IsMusicMuted() == true)
		{
			// If the volume is below 0 set it to max volume.
			if (GameSettings.GetMusicVolume() <= 0)
			{
				GameSettings.SetMusicVolume(1.0f);
			}

			this.m_musicSlider.value = GameSettings.GetMusicVolume();
		}
		else
		{
			this.m_musicSlider.value = 0.0f;
		}

		// Set local & save.
		this.DisplayMusicMuted(GameSettings.IsMusicMuted() == false);
		GameSettings.SetMusicMuted(GameSettings.IsMusicMuted() == false);
	}

	// Toggle Sfx
	public void ToggleSfx()
	{
		this.m_isSfxTogglePressed = true;

		if (GameSettings.IsSfxMuted() == true)
		{
			// If the volume is below 0 set it to max volume.
			if (GameSettings.GetSfxVolume() <= 0)
			{
				GameSettings.SetSfxVolume(1);
			}

			this.m_sfxSlider.value = GameSettings.GetSfxVolume();
		}
		else
		{
			this.m_sfxSlider.value = 0.0f;
		}

		// Set local & save.
		this.DisplaySfxMuted(GameSettings.IsSfxMuted() == false);
		GameSettings.SetSfxMuted(GameSettings.IsSfxMuted() == false);
	}

	// Music slider drag end.
	public void OnMusicSliderDragFinished()
	{
	}

	// Music slider value change.
	public void OnMusicSliderValueChange()
	{
		if (this.m_isInitialised == false)
		{
			return;
		}

		// Toggle already sets the values.
		if (this.m_isMusicTogglePressed == true)
		{
			this.m_isMusicTogglePressed = false;
			return;
		}

		// Example: 0.004 × 100 = 0.4 rounds to 0, so music is muted even though a volume of 0.004
		// is stored.
		int value = Mathf.RoundToInt(this.m_musicSlider.value * 100);

		// Toggle music state.
		if (value > 0)
		{
			this.DisplayMusicMuted(false);
			GameSettings.SetMusicMuted(false);
		}
		else
		{
			this.DisplayMusicMuted(true);
			GameSettings.SetMusicMuted(true);
		}

		GameSettings.SetMusicVolume(this.m_musicSlider.value);
	}

	// Sfx slider drag end.
	public void OnSfxSliderDragFinished()
	{
	}

	// Sfx slider value change.
	public void OnSfxSliderValueChange()
	{
		if (this.m_isInitialised == false)
		{
			return;
		}

		// Toggle already sets the values.
		if (this.m_isSfxTogglePressed == true)
		{
			this.m_isSfxTogglePressed = false;
			return;
		}

		// The same rounding as for music: anything under 0.005 counts as muted.
		int value = Mathf.RoundToInt(this.m_sfxSlider.value * 100);

		// Toggle sfx state.
		if (value > 0)
		{
			this.DisplaySfxMuted(false);
			GameSettings.SetSfxMuted(false);
		}
		else
		{
			this.DisplaySfxMuted(true);
			GameSettings.SetSfxMuted(true);
		}

		GameSettings.SetSfxVolume(this.m_sfxSlider.value);
	}

	// Language change.
	public void OnLanguageChanged()
	{
		if (this.m_isInitialised == false || this.m_languageLabel == null)
		{
			return;
		}

		string value = this.m_languagePopup.value;
		this.m_languageLabel.text = value;

		SystemLanguage language = this.ParseLanguage(value);
		SGLocalisation.GetInstance().SetLanguage(language);
	}

	// Display music muted.
	private void DisplayMusicMuted(bool isMuted)
	{
		this.m_musicOff.SetActive(isMuted);
		this.m_musicOn.SetActive(isMuted == false);
	}

	// Display sfx muted.
	private void DisplaySfxMuted(bool isMuted)
	{
		this.m_sfxOff.SetActive(isMuted);
		this.m_sfxOn.SetActive(isMuted == false);
	}

	// Parse language from string to system language enum.
	private SystemLanguage ParseLanguage(string language)
	{
		// Matched by substring, and any unrecognized text falls back to English.
		if (language.Contains("English") == true)
		{
			return SystemLanguage.English;
		}
		else if (language.Contains("Deutsch") == true)
		{
			return SystemLanguage.German;
		}
		else if (language.Contains("Polski") == true)
		{
			return SystemLanguage.Polish;
		}
		else if (language.Contains("Pусский") == true)
		{
			return SystemLanguage.Russian;
		}
		else if (language.Contains("Español") == true)
		{
			return SystemLanguage.Spanish;
		}
		else
		{
			return SystemLanguage.English;
		}
	}

	// Parse language to a string.
	private string ParseLanguage(SystemLanguage language)
	{
		// Returns the same literals the string overload matches, so a round trip through the popup
		// lands on the same language; unlisted languages show as English.
		if (language == SystemLanguage.English)
		{
			return "English";
		}
		else if (language == SystemLanguage.German)
		{
			return "Deutsch";
		}
		else if (language == SystemLanguage.Polish)
		{
			return "Polski";
		}
		else if (language == SystemLanguage.Russian)
		{
			return "Pусский";
		}
		else if (language == SystemLanguage.Spanish)
		{
			return "Español";
		}
		else
		{
			return "English";
		}
	}

	[SerializeField]
	private GameObject m_musicOn;

	[SerializeField]
	private GameObject m_musicOff;

	[SerializeField]
	private GameObject m_sfxOn;

	[SerializeField]
	private GameObject m_sfxOff;

	[SerializeField]
	private UISlider m_musicSlider;

	[SerializeField]
	private UISlider m_sfxSlider;

	[SerializeField]
	private UILabel m_languageLabel;

	[SerializeField]
	private UIPopupList m_languagePopup;

	private bool m_isInitialised;
	private bool m_isMusicTogglePressed;
	private bool m_isSfxTogglePressed;
}
