/*
 * One upgrade step for a weapon, holding a damage range, a cost and a list of effect definitions;
 * it is nested in WeaponDef and returned by its GetUpgradeDef.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

public partial class WeaponDef : BaseScriptableObject {
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class UpgradeDef {
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        int m_minDamage;
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        int m_maxDamage;
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        int m_cost;
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        List<EffectBaseDef> m_effects;

        /// <summary>
        /// Returns null when the list is absent or the index is at or past its end.
        /// </summary>
        public EffectBaseDef GetEffect(int index) {
            if ( m_effects != null && index < m_effects.Count ) {
                return m_effects[index];
            }
            return null;
        }

        /// <summary>
        /// Returns the Value of the first entry that both matches the type and is an
        /// EffectAttributeDef. A matching entry of another class is skipped and the search goes on,
        /// and the result is 0 when nothing qualifies.
        /// </summary>
        public float GetEffectValue(EffectBaseDef.EType effectType) {
            for ( int i = 0; i < m_effects.Count; ++i ) {
                if ( m_effects[i].EffectType == effectType &&
                     m_effects[i] is EffectAttributeDef ) {
                    EffectAttributeDef effect = m_effects[i] as EffectAttributeDef;
                    if ( effect != null ) {
                        return effect.Value;
                    }
                }
            }
            return 0;
        }

        public int MinimumDamage { get { return m_minDamage; } }
        public int MaximumDamage { get { return m_maxDamage; } }
        public int Cost { get { return m_cost; } }
    }
}
