// Stand-in for Unity's SleepTimeout constants (used with Screen.sleepTimeout).
namespace UnityEngine
{
	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
