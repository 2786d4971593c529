using UnityEngine;

/// <summary>
/// Stops at its attack distance and fires projectiles at the castle (see AIStateAttackRange).
/// </summary>
public class AIEnemyRange : AIEnemy
{
    [SerializeField]
    private Transform m_projectileOrigin;
    [SerializeField]
    private GameObject m_projectilePrefab;

    protected override AIState GetAttackState(AIStatesContainer states)
    {
        return states.StateAttackRange;
    }

    public Transform ProjectileOrigin
    {
        get { return m_projectileOrigin; }
    }

    public GameObject ProjectilePrefab
    {
        get { return m_projectilePrefab; }
    }
}
