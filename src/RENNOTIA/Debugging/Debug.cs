/*
 * Writes prefixed messages to the Unity console only when the debug check passes, and passes
 * messages and key-value pairs to Crashlytics without that check.
 */
using System.Diagnostics;
using UnityEngine;

namespace RENNOTIA.Debugging
{
    public class Debug
    {
        public Debug()
        {

        }

        public static void Log(string message)
        {
            // IsDebugBuild returns false, so this branch does not run.
            if( IsDebugBuild() )
            {
                UnityEngine.Debug.Log("(SGDebug) " + message);
            }
        }

        public static void LogCrashlytics(string message)
        {
            // Unlike Log, this call is not gated by IsDebugBuild.
            Fabric.Crashlytics.Crashlytics.Log(message);
        }

        public static void SetCrashlyticsKeyValue(string key, string value)
        {
            Fabric.Crashlytics.Crashlytics.SetKeyValue(key, value);
        }

        public static bool IsDebugBuild()
        {
            return false;
        }

        public static bool IsScreenshotMode()
        {
            return false;
        }
    }
}
