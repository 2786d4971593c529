/*
 * Holds off a legacy particle emitter for a delay, then fades its emission rates to zero, and
 * restarts this sequence each time the component is enabled.
 */
using UnityEngine;
using RENNOTIA.Debugging;

public class SGSRampDownParticle : MonoBehaviour
{
	[SerializeField]
	private float m_delayIncremenetTime = 0;
	[SerializeField]
	private float m_rampDownTime;
	private float m_delayTime = 0.0f;
	private float m_origMinEmission = 0;
	private float m_origMaxEmission = 0;
	private float m_rampDownStateTime = 0.0f;
	 
	
    void Awake()
	{
        // Captures the emitter's starting rates; a stored value already above zero is kept.
        if (m_origMinEmission <= 0)
		{
            m_origMinEmission = particleEmitter.minEmission;
        }
        if (m_origMaxEmission <= 0)
		{
            m_origMaxEmission = particleEmitter.maxEmission;
        }
	}
	
	// Use this for initialization
	void OnEnable ()
	{
        if (m_origMinEmission > 0)
		{
			particleEmitter.minEmission = m_origMinEmission;
        }
		
        if (m_origMaxEmission > 0)
		{
			particleEmitter.maxEmission = m_origMaxEmission;
		}
        m_rampDownStateTime = m_rampDownTime;
        m_delayTime = 0;
		particleEmitter.emit = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_delayTime+m_delayIncremenetTime > 0)
		{
			m_delayTime -= Time.deltaTime;
		}
		if ((m_delayTime <=0) && (particleEmitter.emit == false))
		{
			particleEmitter.emit = true;
		}
        if (m_delayTime + m_delayIncremenetTime <= 0)
        {
            // Rates scale by the seconds left, not by a fraction: with a ramp time of 2 and an
            // original maximum of 10, the maximum starts at 20, is 10 after one second and reaches
            // 0 after two.
            particleEmitter.minEmission = m_origMinEmission * m_rampDownStateTime;
            particleEmitter.maxEmission = m_origMaxEmission * m_rampDownStateTime;
            m_rampDownStateTime -= Time.deltaTime;
            if (m_rampDownStateTime < 0)
            {
                m_rampDownStateTime = 0;
            }

        }
	}
}
