/*
 * Slows enemies inside its trigger and damages them at a fixed interval while they stay.
 * OnTriggerEnter cuts an enemy's speed by a percentage and records the enemy in a list,
 * OnTriggerExit gives the speed back and removes it, and Update walks the list once per interval,
 * dropping enemies the damage killed.
 */
using UnityEngine;
using System.Collections.Generic;

public class LavaDyke : MonoBehaviour
{
    [SerializeField]
    private float m_speedReductionPct;

    [SerializeField]
    private float m_damage;

    private float m_currentTime;

    [SerializeField]
    private float m_damageTime = 1.0f;

    private List<AIEnemy> m_enemies = new List<AIEnemy>();
    /// <summary>
    /// Enemies killed during a tick are gathered here and removed after the damage loop, so
    /// m_enemies is not altered while it is being indexed.
    /// </summary>
    private List<AIEnemy> m_deadEnemies = new List<AIEnemy>();

    #region Trap_Methods
    void Update()
    {
        m_currentTime += Time.deltaTime;
        if (m_currentTime >= m_damageTime)
        {
            for (int i = 0; i < m_enemies.Count; i++)
            {
                m_enemies[i].ApplyDamage(m_damage, true);

                if (m_enemies[i].IsDead)
                    m_deadEnemies.Add(m_enemies[i]);
            }

            for (int i = 0; i < m_deadEnemies.Count; i++)
            {
                m_enemies.Remove(m_deadEnemies[i]);
            }

            m_deadEnemies.Clear();
            // Subtracting keeps the overshoot: with a 1 s interval, reaching 1.02 leaves 0.02
            // toward the next tick. At most one tick runs per frame.
            m_currentTime -= m_damageTime;
        }
    }
    #endregion

    #region Unity_Methods
    void OnTriggerEnter(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();

        if (enemy != null)
        {
            // Speed is the enemy's base speed, which the reduction leaves alone, so the exit gives
            // back what the entry took: 30% of 10 removes 3 and returns 3.
            float speedReduction = (m_speedReductionPct * enemy.Speed) / 100f;

            enemy.ReduceSpeed(speedReduction);
            m_enemies.Add(enemy);
        }
    }

    void OnTriggerExit(Collider collider)
    {
        AIEnemy enemy = collider.GetComponent<AIEnemy>();

        if (enemy != null)
        {
            float speedReduction = (m_speedReductionPct * enemy.Speed) / 100f;

            // The amount is recomputed from the current percentage, so it cancels the entry only
            // if SpeedReductionPct was not changed in between.
            enemy.ReduceSpeed(-speedReduction);
            m_enemies.Remove(enemy);
        }
    }
    #endregion

    #region Properties
    public float SpeedReductionPct
    {
        get
        {
            return m_speedReductionPct;
        }
        set
        {
            m_speedReductionPct = value;
        }
    }

    public float Damage
    {
        get
        {
            return m_damage;
        }
        set
        {
            m_damage = value;
        }
    }
    #endregion
}
