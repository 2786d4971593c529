// Stand-in for Unity's Random: seedable pseudo-random numbers.
namespace UnityEngine
{
	public static class Random
	{
		/// <summary>
		/// Seeded with 0 at startup, so runs repeat unless reseeded; Unity picks a varying seed.
		/// </summary>
		static System.Random s_rng = new System.Random(0);
		static int s_seed;

		public static void SetSeed(int seed) { s_seed = seed; s_rng = new System.Random(seed); }
		public static int seed { get { return s_seed; } set { SetSeed(value); } }
		public static void InitState(int seed) { SetSeed(seed); }

		public static int Range(int min, int max) { return max <= min ? min : s_rng.Next(min, max); }
		public static float Range(float min, float max) { return min + (max - min) * value; }
		public static float value { get { return (float)(s_rng.Next(0, (1 << 24) + 1) / (double)(1 << 24)); } }
		public static Vector2 insideUnitCircle
		{
			get { while (true) { Vector2 v = new Vector2(Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1) return v; } }
		}
		public static Vector3 insideUnitSphere
		{
			get { while (true) { Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f)); if (v.sqrMagnitude <= 1) return v; } }
		}
		public static Vector3 onUnitSphere { get { Vector3 v; do v = insideUnitSphere; while (v.sqrMagnitude < 1e-6f); return v.normalized; } }
	}
}
