using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A cast spell that travels across the field, hitting each enemy it passes once. GameBorder
/// returns it to the pool when it leaves the play area.
/// </summary>
public class SpellMovable : MonoBehaviour
{
    [SerializeField]
    private float m_speed = 5.0f;
    [SerializeField]
    private Vector3 m_direction = Vector3.right;
    [SerializeField]
    private float m_hitRadius = 2.0f;

    private float m_damage;
    private GameObject m_effect;
    private List<AIEnemy> m_hitEnemies = new List<AIEnemy>();

    void OnEnable()
    {
        m_damage = 0.0f;
        m_effect = null;
        m_hitEnemies.Clear();
    }

    /// <summary>
    /// Set right after the spell is spawned.
    /// </summary>
    public void Initialise(float damage, GameObject effect)
    {
        m_damage = damage;
        m_effect = effect;
    }

    void Update()
    {
        transform.position = transform.position + m_direction * (m_speed * Time.deltaTime);

        Game game = Game.GetInstance();
        if (game == null)
        {
            return;
        }

        List<AIEnemy> enemies = game.GetClosestEnemies(transform.position, m_hitRadius);

        for (int i = 0; i < enemies.Count; i++)
        {
            AIEnemy enemy = enemies[i];

            if (enemy == null || enemy.IsDead || m_hitEnemies.Contains(enemy))
            {
                continue;
            }

            m_hitEnemies.Add(enemy);
            HitEnemy(enemy, m_damage, m_effect);
        }
    }

    /// <summary>
    /// Damages the enemy and puts the spell's effect on it; as with arrows, bosses get no effects.
    /// </summary>
    public static void HitEnemy(AIEnemy enemy, float damage, GameObject effect)
    {
        enemy.ApplyDamage(damage, true);

        if (effect == null || enemy.IsBoss() || enemy.CurrentHealth <= 0.0f)
        {
            return;
        }

        Transform effectObj = PoolBoss.SpawnInPool(effect.transform, enemy.transform.position, Quaternion.identity);
        Effect effectScript = effectObj.GetComponent<Effect>();
        if (effectScript != null)
        {
            effectScript.Enemy = enemy;
        }
    }
}
