// Stand-in for Unity's ParticleSystem (Shuriken): holds its play state; no particles are simulated.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		[SerializeField] bool m_isPlaying;

		public bool isPlaying { get { return m_isPlaying; } }

		public void Play() { Play(true); }
		public void Stop() { Stop(true); }

		/// <summary>
		/// Only the flag changes; Unity's Play also starts emitting particles.
		/// </summary>
		public void Play(bool withChildren)
		{
			foreach (ParticleSystem system in Targets(withChildren))
			{
				system.m_isPlaying = true;
			}
		}

		public void Stop(bool withChildren)
		{
			foreach (ParticleSystem system in Targets(withChildren))
			{
				system.m_isPlaying = false;
			}
		}

		ParticleSystem[] Targets(bool withChildren)
		{
			return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		}
	}
}
