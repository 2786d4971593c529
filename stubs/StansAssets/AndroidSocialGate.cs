// Stand-in for Stan's Assets' AndroidSocialGate: there is no share sheet here, so it prints what would be shared, and the player leaves the app for it.
using System;

public static class AndroidSocialGate
{
	public static void StartShareIntent(string caption, string message, string packageNamePattern)
	{
		Console.WriteLine("[Share] " + caption + " via " + packageNamePattern + ": " + message);
		UnityEngine.EngineHost.LeaveApp();
	}
}
