/*
 * Writes a debug-level message, tagged with the kit name, to the Android system log through
 * android.util.Log.
 */
using UnityEngine;
 
namespace Fabric.Internal.Runtime
{
	public static class Utils
	{
		public static void Log(string kit, string message)
		{
			using (AndroidJavaClass cls_Log = new AndroidJavaClass("android.util.Log"))
			{
				cls_Log.CallStatic<int>("d", kit, message);
			}
		}
	}
}
