/*
 * Base component for timed status effects that follow an enemy. Each frame it moves to the enemy's
 * position and adds the frame time to m_time. It ends the effect when the enemy's health reaches
 * zero and m_despawnOnEnemyDeath is set, or when a positive, non-infinite duration has run out.
 * Ending calls EffectEnd, clears state with Reset and returns the object to the PoolBoss pool.
 * Freeze, Poison, Stun and InstantDeath call this Update first and then act only while an enemy is
 * set.
 */
using UnityEngine;

public class Effect : MonoBehaviour {
    public enum EType {
        Default,
        Poison,
        Freeze,
        PushBack,
		Stun,
		InstantDeath,
		CriticalHit
    }

    [SerializeField]
    protected float     m_duration;

    protected EType     m_type;

    protected bool      m_infinite;
    protected bool      m_isInitialised;

    protected AIEnemy   m_enemy;
    protected float     m_time;
    [SerializeField]
    protected bool      m_despawnOnEnemyDeath = true;

    /// <summary>
    /// Pooled objects are reused, so enabling clears the enemy and timer left from the last use;
    /// Enemy has to be assigned after the object is enabled.
    /// </summary>
    protected void OnEnable() {
        Reset();
    }

    public virtual void Initialise() { }

    protected void Update() {
        if ( m_enemy != null ) {
            transform.position = m_enemy.transform.position;
        }

        if ( ( m_enemy.CurrentHealth <= 0.0f && m_despawnOnEnemyDeath ) ||
             ( m_time >= m_duration && m_duration > 0 && !m_infinite ) ) {
            EffectEnd();
            Reset();
            PoolBoss.Despawn(transform);
            return;
        }

        // Time is added only after the end check, so the frame that reaches the duration is the
        // last one counted.
        m_time += Time.deltaTime;
    }

    protected virtual void EffectEnd() { }
    protected virtual void Reset() {
        m_enemy = null;
        m_time = 0;
    }
    public virtual void SetEffectDef(EffectBaseDef effectDef) {
    }

    public EType GetEffectType() { return m_type; }
    public AIEnemy Enemy { get { return m_enemy; } set { m_enemy = value; } }
    public float Duration { get { return m_duration; } set { m_duration = value; } }
    public bool Infinite { get { return m_infinite; } set { m_infinite = value; } }
}
