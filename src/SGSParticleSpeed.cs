/*
 * Holds a serialized speed and a previous speed, and runs in edit mode as well as in play mode.
 */
using UnityEngine;
using RENNOTIA.Debugging;

[ExecuteInEditMode()]
public class SGSParticleSpeed : MonoBehaviour {
	[SerializeField]
	private float m_speed = 1.0f;
	private float prevSpeed = 0.0f;
	
	void Update ()
	{
	}
	
	private void SetSpeedForShurikenSystems()
	{
	}
}
