// Stand-in for Unity's Application: level loading through EngineHost.SceneLoader, data path, settable platform/language/reachability, OpenURL (the player leaves the app), Quit.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, WebGLPlayer = 17
	}

	public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

	public enum SystemLanguage
	{
		Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
		Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
		Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
		Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
	}

	public static class Application
	{
		internal static string s_loadedLevelName = "";

		// Host side: the URLs OpenURL was given, and whether Quit was called.
		public static readonly List<string> OpenedUrls = new List<string>();
		public static bool QuitRequested { get; private set; }

		/// <summary>
		/// Platform, language and reachability can be set here so the host can choose them; in
		/// Unity these properties are read-only and report the running device.
		/// </summary>
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
		public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
		public static string loadedLevelName { get { return s_loadedLevelName; } }

		// GAME_DATA_PATH if set, else "persistent" next to the program; created if missing.
		public static string persistentDataPath
		{
			get
			{
				string p = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(p)) p = Path.Combine(AppContext.BaseDirectory, "persistent");
				Directory.CreateDirectory(p);
				return p;
			}
		}

		public static void LoadLevel(string name) { EngineHost.LoadScene(name, false); }
		public static void LoadLevelAdditive(string name) { EngineHost.LoadScene(name, true); }

		public static void OpenURL(string url)
		{
			Console.WriteLine("OpenURL: " + url);
			OpenedUrls.Add(url);
			EngineHost.LeaveApp();
		}

		/// <summary>
		/// Unity ends the player here, but this stub only sets QuitRequested and returns, so code
		/// after Quit keeps running.
		/// </summary>
		public static void Quit()
		{
			Console.WriteLine("Application.Quit");
			QuitRequested = true;
		}

		internal static void ResetState()
		{
			OpenedUrls.Clear();
			QuitRequested = false;
			s_loadedLevelName = "";
			platform = RuntimePlatform.Android;
			systemLanguage = SystemLanguage.English;
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}
}
