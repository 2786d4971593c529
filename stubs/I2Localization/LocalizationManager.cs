// Stand-in for I2 Localization's LocalizationManager: one language source read from Resources/Localisation/Terms.json, and the current language.
using System.Collections.Generic;
using System.IO;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		private static List<LanguageSource> s_sources;
		private static string s_currentLanguage;

		static LocalizationManager()
		{
			UnityEngine.EngineHost.OnReset += delegate
			{
				s_sources = null;
				s_currentLanguage = null;
			};
		}

		/// <summary>Loaded on first use; always holds one source (empty when the terms file is missing).</summary>
		public static List<LanguageSource> Sources
		{
			get
			{
				if (s_sources == null)
				{
					string file = Path.Combine(UnityEngine.Resources.RootFolder, "Localisation", "Terms.json");
					s_sources = new List<LanguageSource>();
					s_sources.Add(LanguageSource.FromFile(file));
				}
				return s_sources;
			}
		}

		/// <summary>Defaults to the source's English (or first) language.</summary>
		public static string CurrentLanguage
		{
			get
			{
				if (s_currentLanguage == null)
				{
					s_currentLanguage = Sources[0].GetDefaultLanguage();
				}
				return s_currentLanguage;
			}
			set
			{
				s_currentLanguage = value;
			}
		}
	}
}
