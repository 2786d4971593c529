// Stand-in for I2 Localization's LanguageSource: terms and their translations, from a JSON file
// {"languages": ["English (United Kingdom)", ...], "terms": {"TERM": {"English (United Kingdom)": "...", ...}}}.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace I2.Loc
{
	public class LanguageSource
	{
		private class FileData
		{
			public List<string> languages = new List<string>();
			public Dictionary<string, Dictionary<string, string>> terms = new Dictionary<string, Dictionary<string, string>>();
		}

		private FileData m_data = new FileData();

		internal static LanguageSource FromFile(string file)
		{
			LanguageSource source = new LanguageSource();
			if (File.Exists(file))
			{
				FileData data = JsonConvert.DeserializeObject<FileData>(File.ReadAllText(file));
				if (data != null)
				{
					source.m_data.languages = data.languages ?? new List<string>();
					source.m_data.terms = data.terms ?? new Dictionary<string, Dictionary<string, string>>();
				}
			}
			return source;
		}

		/// <summary>The translation in the current language, else in English; null for an unknown term.</summary>
		public string GetTermTranslation(string term)
		{
			Dictionary<string, string> translations;
			if (term == null || !m_data.terms.TryGetValue(term, out translations) || translations == null)
			{
				return null;
			}
			string text;
			if (translations.TryGetValue(LocalizationManager.CurrentLanguage, out text) && !string.IsNullOrEmpty(text))
			{
				return text;
			}
			if (translations.TryGetValue(GetDefaultLanguage(), out text) && !string.IsNullOrEmpty(text))
			{
				return text;
			}
			return null;
		}

		internal string GetDefaultLanguage()
		{
			foreach (string language in m_data.languages)
			{
				if (language.StartsWith("English"))
				{
					return language;
				}
			}
			return m_data.languages.Count > 0 ? m_data.languages[0] : "English (United Kingdom)";
		}
	}
}
