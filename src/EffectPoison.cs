/*
 * Poison effect that slows the enemy by m_speedReduction on the first frame an enemy is set. It
 * then deals m_damage every m_interval seconds until the base timer ends it, and EffectEnd gives
 * the speed back by reducing it by the negated amount. SetEffectDef stores a definition that
 * Initialise copies into damage, slow, interval and duration.
 */
using UnityEngine;

public class EffectPoison : Effect {
	[SerializeField]
	private float	m_damage;
	[SerializeField]
	private float	m_speedReduction;
	[SerializeField]
	private float	m_interval;
	private float	m_intervalTime;
	private bool	m_speedReduced;
    private EffectPoisonDef m_effectDef;

    void Awake() {
		m_type = EType.Poison;
	}

    public override void Initialise() {
        base.Initialise();
        if (m_effectDef != null) {
            m_damage = m_effectDef.Damage;
            m_speedReduction = m_effectDef.SpeedReduction;
            m_interval = m_effectDef.WaitTime;
            // SetEffectDef has to come first, because Initialise only uses the stored definition
            // and otherwise keeps the serialized values.
            m_duration = m_effectDef.Duration;
        }

        Reset();
        m_isInitialised = true;
	}

    void OnEnable() {
		base.OnEnable();
	}

	void Update () {
		base.Update();
		if ( m_enemy == null ) { return; }

		if ( !m_speedReduced ) {
			m_enemy.ReduceSpeed( m_speedReduction );
			m_speedReduced = true;
		}

		m_intervalTime += Time.deltaTime;
		if ( m_intervalTime >= m_interval ) {
			m_enemy.ApplyDamage( m_damage, false );
			// Subtracting the interval instead of zeroing keeps the overshoot: with an interval of
			// 1 and an accumulated 1.03, one tick is dealt and 0.03 carries over.
			m_intervalTime -= m_interval;
		}
	}

	protected override void Reset() {
		base.Reset ();
		m_intervalTime = 0;
		// Clearing the flag makes the next enemy slowed once again after reuse.
		m_speedReduced = false;
	}

	protected override void EffectEnd() {
		base.EffectEnd();
        // Speed is restored only if this effect actually applied the slow.
        if (m_enemy != null && m_speedReduced) {
            m_enemy.ReduceSpeed(-m_speedReduction);
        }
	}

    public override void SetEffectDef(EffectBaseDef effectDef) {
        if (effectDef.EffectType == EffectBaseDef.EType.Poison) {
            m_effectDef = effectDef as EffectPoisonDef;
        }
    }
    public float Damage { get { return m_damage; } set { m_damage = value; } }
    public float SpeedReduction { get { return m_speedReduction; } set { m_speedReduction = value; } }
    public float Interval { get { return m_interval; } set { m_interval = value; } }
}
