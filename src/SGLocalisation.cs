/*
 * Chooses the I2 Localization language at start-up and remembers it in PlayerPrefs. Awake restores
 * the saved language name if there is one; otherwise it maps the device's system language, and
 * each change is stored back. The two ParseLanguage overloads translate between Unity's
 * SystemLanguage and I2 language names for five languages, falling back to English for anything
 * else.
 */
using UnityEngine;

public class SGLocalisation : MonoBehaviour 
{
	const string PLAYER_PREFS_DEFAULT_LANGUAGE = "SGLocalisation.DefaultLanguage";
	static SGLocalisation s_instance; 

	void Awake()
	{
		// Only the first instance becomes the static instance, but every instance still applies
		// the language below.
		if (s_instance == null)
		{
			s_instance = this;
			DontDestroyOnLoad(this);
		}

		// Figure out and set language
		if (PlayerPrefs.HasKey(PLAYER_PREFS_DEFAULT_LANGUAGE))
		{
			SetLanguage(PlayerPrefs.GetString(PLAYER_PREFS_DEFAULT_LANGUAGE));
		}
		else
		{
			SetLanguage(Application.systemLanguage);
		}
	}

	public static string GetLocalisedString(string localisationID)
	{
		string str = string.Empty;

		if (I2.Loc.LocalizationManager.Sources != null)
		{
				// Reads from the first source only; the result stays empty when Sources is null.
				str = I2.Loc.LocalizationManager.Sources[0].GetTermTranslation(localisationID);
		}

		return str;
	}

	public void SetLanguage(SystemLanguage language)
	{
		string lang = ParseLanguage(language);
		SetLanguage(lang);
	}

	public SystemLanguage GetLanguage()
	{
		return ParseLanguage(I2.Loc.LocalizationManager.CurrentLanguage);
	}

	public static SGLocalisation GetInstance()
	{
		return s_instance;
	}

	private void SetLanguage(string language)
	{
		I2.Loc.LocalizationManager.CurrentLanguage = language;
		// Saved on every change, including the first automatic pick, so later launches take the
		// saved-name branch in Awake.
		PlayerPrefs.SetString(PLAYER_PREFS_DEFAULT_LANGUAGE, language);
	}

	private string ParseLanguage(SystemLanguage language)
	{
		switch(language)
		{
		case SystemLanguage.English: return "English (United Kingdom)";
		case SystemLanguage.German: return "German (Germany)";
		case SystemLanguage.Polish: return "Polish";
		case SystemLanguage.Russian: return "Russian (Russia)";
		case SystemLanguage.Spanish: return "Spanish (Spain)";
		}

		// Default language
		return "English (United Kingdom)";
	}

	private SystemLanguage ParseLanguage(string languageStr)
	{
		switch(languageStr)
		{
		case "English (United Kingdom)": return SystemLanguage.English;
		case "German (Germany)": return SystemLanguage.German;
		case "Polish": return SystemLanguage.Polish;
		case "Russian (Russia)": return SystemLanguage.Russian;
		case "Spanish (Spain)": return SystemLanguage.Spanish;
		}

		// Default language
		return SystemLanguage.English;
	}

}
