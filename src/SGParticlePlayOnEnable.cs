/*
 * Restarts the assigned particle system, along with its child systems, whenever this component is
 * enabled.
 */
using UnityEngine;

public class SGParticlePlayOnEnable : MonoBehaviour
{
	
	[SerializeField]
	private ParticleSystem m_particle;

	void OnEnable ()
	{
		m_particle.Stop(true);
		m_particle.Play(true);
	}
}
