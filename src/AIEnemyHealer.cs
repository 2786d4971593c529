using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Heals the nearest wounded enemy within its heal range instead of attacking; Damage is the
/// amount healed per cycle (see AIStateHeal). With nobody to heal it walks to the castle and waits
/// there.
/// </summary>
public class AIEnemyHealer : AIEnemy
{
    [SerializeField]
    private float m_healRange = 5.0f;
    [SerializeField]
    private GameObject m_healingFX;

    private AIEnemy m_targetToHeal;

    void OnDisable()
    {
        m_targetToHeal = null;
    }

    protected override bool HasReachedTarget()
    {
        return FindTargetToHeal() != null || base.HasReachedTarget();
    }

    protected override AIState GetAttackState(AIStatesContainer states)
    {
        m_targetToHeal = FindTargetToHeal();

        if (m_targetToHeal == null)
        {
            return null;
        }

        return states.StateHeal;
    }

    /// <summary>
    /// The nearest live enemy, other than this one, that has lost health and is within range.
    /// </summary>
    private AIEnemy FindTargetToHeal()
    {
        Game game = Game.GetInstance();
        if (game == null)
        {
            return null;
        }

        AIEnemy result = null;
        float closestDistance = float.MaxValue;
        List<AIEnemy> enemies = game.GetClosestEnemies(transform.position, m_healRange);

        for (int i = 0; i < enemies.Count; i++)
        {
            AIEnemy enemy = enemies[i];

            if (enemy == null || enemy == this || enemy.IsDead || enemy.CurrentHealth <= 0 || enemy.CurrentHealth >= enemy.Health)
            {
                continue;
            }

            float distance = Vector3.Distance(transform.position, enemy.transform.position);
            if (distance < closestDistance)
            {
                closestDistance = distance;
                result = enemy;
            }
        }

        return result;
    }

    public GameObject GetHealingFX()
    {
        return m_healingFX;
    }

    public AIEnemy TargetToHeal
    {
        get { return m_targetToHeal; }
    }
}
