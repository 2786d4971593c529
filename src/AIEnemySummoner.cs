using UnityEngine;

/// <summary>
/// Stops at its attack distance and summons a unit at SpawnPosition on every attack cycle (see
/// AIStateSummon).
/// </summary>
public class AIEnemySummoner : AIEnemy
{
    [SerializeField]
    private Transform m_spawnPosition;
    [SerializeField]
    private GameObject m_summonUnit;
    [SerializeField]
    private ParticleSystem m_spawnEffect;

    protected override AIState GetAttackState(AIStatesContainer states)
    {
        return states.StateSummon;
    }

    public void PlaySpawnEffect()
    {
        if (m_spawnEffect == null)
        {
            return;
        }

        m_spawnEffect.gameObject.SetActive(true);
        // Stop before Play restarts the effect even if it is still running.
        m_spawnEffect.Stop(true);
        m_spawnEffect.Play(true);
    }

    public Transform SpawnPosition
    {
        get { return m_spawnPosition; }
    }

    public GameObject SummonUnit
    {
        get { return m_summonUnit; }
    }
}
