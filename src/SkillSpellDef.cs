/*
 * Skill definition for castable spells that adds cooldown, mana cost, slot sprite name, particle
 * prefab and marker object to SkillDef. IsSpell returns true, so callers holding a SkillDef can
 * tell spells apart.
 */
using UnityEngine;
using FullInspector;

/// <summary>
/// Opt-in Json.NET serialization writes only members marked JsonProperty: the five fields here and
/// none of the inherited SkillDef fields.
/// </summary>
[Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
public class SkillSpellDef : SkillDef
{
    [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
    float m_cooldown;
    [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
    float m_manaCost;
    [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
    string m_slotSpriteName;
    [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
    GameObject m_particlePrefab;
    [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
    GameObject m_marker;

    public override bool IsSpell() { return true; }
    public float Cooldown { get { return m_cooldown; } }
    public float ManaCost { get { return m_manaCost; } }
    public string SlotSpriteName { get { return m_slotSpriteName; } }
    public GameObject ParticlePrefab { get { return m_particlePrefab; } }
    public GameObject SpellMarker { get { return m_marker; } }
}
