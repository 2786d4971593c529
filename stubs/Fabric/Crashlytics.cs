// Stand-in for Fabric's Crashlytics: prints what it would record and keeps the log lines and keys.
using System;
using System.Collections.Generic;

namespace Fabric.Crashlytics
{
	public static class Crashlytics
	{
		public static readonly List<string> Logs = new List<string>();
		public static readonly Dictionary<string, string> Keys = new Dictionary<string, string>();
		public static bool DebugMode { get; private set; }

		static Crashlytics()
		{
			UnityEngine.EngineHost.OnReset += delegate
			{
				Logs.Clear();
				Keys.Clear();
				DebugMode = false;
			};
		}

		public static void Log(string message)
		{
			Logs.Add(message);
			Console.WriteLine("[Crashlytics] log: " + message);
		}

		public static void SetKeyValue(string key, string value)
		{
			Keys[key] = value;
			Console.WriteLine("[Crashlytics] key: " + key + " = " + value);
		}

		public static void SetDebugMode(bool debugMode)
		{
			DebugMode = debugMode;
			Console.WriteLine("[Crashlytics] debug mode: " + debugMode);
		}
	}
}
