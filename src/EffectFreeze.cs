/*
 * Freeze effect that stops the enemy's animation and holds it in the stunned state every frame.
 * Once m_endParticleTime has passed, it swaps the start particle object for the end one. When the
 * base timer ends it, the enemy takes m_damage and returns to its previous state. SetEffectDef
 * stores a definition that Initialise then copies into damage, particle time and duration, so
 * SetEffectDef has to be called first.
 */
using UnityEngine;

public class EffectFreeze : Effect {

	[SerializeField]
	private float m_damage;
    [SerializeField]
    private float m_endParticleTime;
    [SerializeField]
    private GameObject m_startEffect;
    [SerializeField]
    private GameObject m_endEffect;

    private bool           m_isEndEffectPlayed;
    private EffectFreezeDef m_effectDef;

    void Awake() {
		m_type = EType.Freeze;
	}
    void OnEnable() {
        base.OnEnable();
        m_startEffect.SetActive(true);
        m_endEffect.SetActive(false);
        // Clearing the flag lets a reused pooled copy play its end particles again.
        m_isEndEffectPlayed = false;
    }

    public override void Initialise() {
        base.Initialise();
        if (m_effectDef != null) {
            m_damage = m_effectDef.Damage;
            m_endParticleTime = m_effectDef.EndParticleTime;
            m_duration = m_effectDef.Duration;
        }

        Reset();
        m_isInitialised = true;
	}

	void Update() {
        base.Update();
		if ( m_enemy == null ) { return; }

        // With a duration of 3 and an end particle time of 2.5, the particles switch half a second
        // before the freeze ends.
        if (m_time >= m_endParticleTime && !m_isEndEffectPlayed) {
            m_startEffect.SetActive(false);
            m_endEffect.SetActive(true);
            m_isEndEffectPlayed = true;
        }

        m_enemy.AnimationController.StopAnimation();
        m_enemy.SetState(AIStatesContainer.GetInstance().StateStuned);
	}

	protected override void EffectEnd() {
		base.EffectEnd();
		m_enemy.ApplyDamage (m_damage, true);
		m_enemy.GoToPreviousState();
	}

    public override void SetEffectDef(EffectBaseDef effectDef) {
        if (effectDef.EffectType == EffectBaseDef.EType.Freeze) {
            // If the definition is not an EffectFreezeDef, the cast gives null and Initialise
            // keeps the serialized values.
            m_effectDef = effectDef as EffectFreezeDef;
        }
    }
    public float Damage {
        get{ return m_damage; }
    }
}
