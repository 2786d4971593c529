// Stand-in for Unity 4's legacy ParticleEmitter: holds its emission settings; no particles are simulated.
namespace UnityEngine
{
	public class ParticleEmitter : Component
	{
		public bool emit = true;
		public float minEmission = 50f;
		public float maxEmission = 50f;
	}
}
