// Stand-in for Unity's RenderSettings and FogMode: the scene's fog, ambient light and skybox, held as set.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential = 2, ExponentialSquared = 3 }

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
		public static float fogDensity { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static Color ambientLight { get; set; }
		public static Material skybox { get; set; }
		public static float haloStrength { get; set; }
		public static float flareStrength { get; set; }
	}
}
