/*
 * Breaks a wall section apart chunk by chunk as its health drops, knocking out one fractured chunk
 * per health slice lost.
 */
using UnityEngine;
using SG.FracturedDestruction;

public class CastleWallSection : MonoBehaviour 
{
	[SerializeField]
	private FracturedChunk[] m_chunks;

    public float radius = 50;
    public float force = 10;

    private float m_wallMaxHealth;
    private float m_wallCurrentHealth;
    private float m_chunkHealth;
    private int m_currentStep;

	public void Initilise(float wallHealthPoints)
	{
		m_wallMaxHealth = wallHealthPoints;
        m_wallCurrentHealth = m_wallMaxHealth;
        m_chunkHealth = m_wallMaxHealth / m_chunks.Length;
        m_currentStep = 1;
	}

	public void ApplyDamage(float damage)
	{
        if(m_currentStep >= m_chunks.Length)
        {
            return;
        }

        m_wallCurrentHealth -= damage;

        // E.g. 250 health over 5 chunks gives 50-point slices: health 190 is below 200, so chunk 0
        // is hit. Only one chunk breaks per hit, and once health reaches 0 every further hit
        // breaks the next one.
        if (m_wallCurrentHealth < m_wallMaxHealth - (m_currentStep * m_chunkHealth) ||
            m_wallCurrentHealth <= 0)
        {
            m_chunks[m_currentStep - 1].Impact(m_chunks[m_currentStep - 1].transform.position, force, radius);
            m_currentStep++;
        }

        if(m_wallCurrentHealth <= 0)
        {
            m_wallCurrentHealth = 0;
        }
	}
}
