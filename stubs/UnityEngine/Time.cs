// Stand-in for Unity's Time: a fixed 1/30 s frame step scaled by timeScale, advanced by EngineHost.Step.
namespace UnityEngine
{
	public static class Time
	{
		public const float FrameStep = 1f / 30f;
		internal static double s_time, s_unscaledTime;
		internal static int s_frameCount;
		static float s_timeScale = 1f;
		public static float timeScale { get { return s_timeScale; } set { s_timeScale = value < 0 ? 0 : value; } }
		public static float deltaTime { get { return FrameStep * s_timeScale; } }
		public static float unscaledDeltaTime { get { return FrameStep; } }
		/// <summary>
		/// No smoothing here, so this equals deltaTime, where Unity averages recent frames.
		/// </summary>
		public static float smoothDeltaTime { get { return deltaTime; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float time { get { return (float)s_time; } }
		public static float timeSinceLevelLoad { get { return (float)s_time; } }
		public static float unscaledTime { get { return (float)s_unscaledTime; } }
		/// <summary>
		/// This is stepped frame time, not the wall-clock time Unity reads.
		/// </summary>
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static int frameCount { get { return s_frameCount; } }
		internal static void Reset() { s_time = 0; s_unscaledTime = 0; s_frameCount = 0; s_timeScale = 1f; }
		internal static void Advance() { s_time += deltaTime; s_unscaledTime += FrameStep; s_frameCount++; }
	}
}
