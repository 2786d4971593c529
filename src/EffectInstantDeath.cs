/*
 * Kills the attached enemy once, applying damage equal to its Health on the first frame an enemy
 * is set; the base death check then despawns it.
 */
using UnityEngine;

public class EffectInstantDeath : Effect {
    private bool m_isEffectApplied;

    void Awake() {
        m_type = EType.InstantDeath;
    }

    void OnEnable() {
        base.OnEnable();
        // Reset on enable, so a reused pooled copy kills its next enemy too.
        m_isEffectApplied = false;
    }

    void Update() {
        base.Update();
        if ( m_enemy == null ) { return; }

        if (!m_isEffectApplied) {
            m_enemy.ApplyDamage(m_enemy.Health, true);
            m_isEffectApplied = true;
        }
    }
}
