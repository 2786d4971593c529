/*
 * Effect with no behaviour of its own beyond the base timer, tagged CriticalHit in Awake.
 */
using UnityEngine;

public class EffectCriticalHit : Effect {

    void Awake() {
        m_type = EType.CriticalHit;
    }
}
