/*
 * Resolves a pooled projectile's hits by hand each frame, after running the base class's Update. A
 * player-owned shot tests its position against the bounds of every enemy the game tracks, damages
 * the enemy it is inside, spawns its attached effects there, and is returned to the pool unless
 * penetration is on. An enemy-owned shot damages the castle once its bounds overlap the castle's.
 * OnEnable clears damage, owner and penetration, so they must be assigned after each spawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class Projectile : SGSProjectile
{
    [SerializeField]
    private float m_damage;

    [SerializeField]
    private string m_ownerTag;

    private AIEnemy m_hitEnemy;
    private bool m_canPenetrate;

    private Transform m_cachedTransform;
    private Renderer m_projectileRenderer;

    private Castle m_castle;

    /// <summary>
    /// Effects to spawn on the enemy hit; emptied on disable and when a hit returns the shot to the
    /// pool.
    /// </summary>
    private List<Effect> m_effects = new List<Effect>();

    #region Unity_Methods
    void OnEnable()
    {
        // A reused pool object must not carry values over; the owner tag has to be set again
        // before the next Update compares it.
        m_damage = 0;
        m_hitEnemy = null;
        m_ownerTag = null;
        m_canPenetrate = false;
        m_cachedTransform = transform;
        // Falls back to a child renderer when the root has none; with neither, the visibility
        // check is skipped.
        m_projectileRenderer = (renderer != null) ? renderer : transform.GetComponentInChildren<Renderer>();
    }

    void OnDisable()
    {
        m_effects.Clear();
    }

    void Update()
    {
        base.Update();

        // A shot that no camera renders is returned to the pool.
        if (m_projectileRenderer != null && !m_projectileRenderer.isVisible)
        {
            PoolBoss.Despawn(m_cachedTransform);
            return;
        }
        
        if (m_ownerTag.Equals(ThreeDefenders.TAG.PLAYER))
        {
            GameData data = GameData.GetInstance();
            List<GameObject> enemies = Game.GetInstance().GetEnemies();

            for (int i = 0; i < enemies.Count; i++)
            {
                GameObject enemyObj = enemies[i];

                if (enemyObj == null || !enemyObj.collider.enabled)
                    continue;

                AIEnemy enemy = enemyObj.GetComponent<AIEnemy>();

                if (enemy == null)
                    continue;

                Bounds bound = enemy.collider.bounds;

                // A hit means the projectile's pivot lies inside the enemy's collider bounds.
                if (bound.Contains(m_cachedTransform.position))
                {
                    // The first enemy hit is remembered and skipped on later frames, so a
                    // penetrating shot damages it once. Entering a second, different enemy turns
                    // penetration off, so that hit ends the shot: a penetrating shot hits at most
                    // two enemies.
                    if (m_hitEnemy == null)
                    {
                        m_hitEnemy = enemy;
                    }
                    else
                    {
                        if (m_hitEnemy == enemy)
                            continue;

                        m_canPenetrate = false;
                    }

                    GameDataPlayer playerData = data.GetPlayerData();

                    enemy.ApplyDamage(m_damage, true);
                    
                    if (m_effects != null && m_effects.Count > 0)
                    {
                        for (int x = 0; x < m_effects.Count; x++)
                        {
                            Effect effect = m_effects[x];

                            // Critical-hit effects are always spawned; other effects skip bosses
                            // and enemies flagged dead whose health is still above zero.
                            if (effect.GetEffectType() != Effect.EType.CriticalHit)
                            {
                                if (enemy.IsDead && enemy.CurrentHealth > 0)
                                    continue;

                                if (enemy.IsBoss())
                                    continue;
                            }
                            
                            GameObject effectObj = PoolBoss.SpawnInPool(effect.transform, enemy.gameObject.transform.position, Quaternion.identity).gameObject;
                            Effect boostEffect = effectObj.GetComponent<Effect>();
                            boostEffect.Enemy = enemy;
                        }   
                    }

                    // A penetrating shot keeps its effects, so they are spawned again on its
                    // second hit.
                    if (m_canPenetrate)
                        break;

                    m_effects.Clear();
                    PoolBoss.Despawn(m_cachedTransform);
                    break;
                }
            }
        }
        else if (m_ownerTag.Equals(ThreeDefenders.TAG.ENEMY))
        {
            // The castle is looked up once and kept across pool reuse, since OnEnable does not
            // clear it.
            if (m_castle == null)
                m_castle = Game.GetInstance().GetCastle();

            // Against the castle the shot's own collider bounds are used, not the point test used
            // against enemies.
            if (collider.bounds.Intersects(m_castle.collider.bounds))
            {
                m_castle.ApplyDamage(m_damage, m_cachedTransform.position);
                PoolBoss.Despawn(m_cachedTransform);
            }
        }
    }
    #endregion

    /// <summary>
    /// Compares effect types, not instances: true if any attached effect has the same type.
    /// </summary>
    public bool ContainsEffect(Effect effect)
    {
        for (int i = 0; i < m_effects.Count; i++)
        {
            if (m_effects[i].GetEffectType() == effect.GetEffectType())
                return true;
        }

        return false;
    }

    /// <summary>
    /// Adds without a duplicate check; ContainsEffect is the type test.
    /// </summary>
    public void AddEffect(Effect effect)
    {
        m_effects.Add(effect);
    }

    #region Properties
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

    /// <summary>
    /// Compared with the player and enemy tags; any other value leaves the shot with only the base
    /// update and the visibility check.
    /// </summary>
    public string OwnerTag
    {
        get
        {
            return m_ownerTag;
        }
        set
        {
            m_ownerTag = value;
        }
    }

    public AIEnemy HitEnemy
    {
        get
        {
            return m_hitEnemy;
        }
        set
        {
            m_hitEnemy = value;
        }
    }

    public bool CanPenetrate
    {
        get
        {
            return m_canPenetrate;
        }
        set
        {
            m_canPenetrate = value;
        }
    }

    #endregion
}
