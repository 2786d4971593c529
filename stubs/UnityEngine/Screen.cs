// Stand-in for Unity's Screen: a screen size the host sets (1280x720 by default) and the sleep setting.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; set; } = 1280;
		public static int height { get; set; } = 720;
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
	}
}
