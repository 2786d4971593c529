/*
 * Counts time while enabled and hands its own transform to PoolBoss.Despawn once m_delay seconds
 * have passed, restarting the count on each enable.
 */
using UnityEngine;

public class SGDespawnWithTime : MonoBehaviour 
{
	[SerializeField] float m_delay = 1.0f;


	float m_delayTime;

	void OnEnable ()
	{
		m_delayTime = 0.0f;
	}

	void Update ()
	{
		m_delayTime += Time.deltaTime;

		if (m_delayTime >= m_delay)
		{
			PoolBoss.Despawn(transform);
			m_delayTime = 0.0f;
		}
	}

	public float Delay
	{
		get{ return m_delay; }
		set{ m_delay = value; }
	}
}
