/*
 * Defines a Freeze effect: damage, duration, the end particle time and the effect prefab. With
 * opt-in JSON, only members marked JsonProperty are written, which is why each private field
 * carries it.
 */
using FullInspector;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject(MemberSerialization.OptIn)]
public class EffectFreezeDef : EffectBaseDef
{
    [JsonProperty]
    [FullInspector.ShowInInspector]
    [SerializeField]
    private float m_damage;

    [FullInspector.ShowInInspector]
    [JsonProperty]
    [SerializeField]
    private float m_duration;

    [JsonProperty]
    [SerializeField]
    [FullInspector.ShowInInspector]
    private float m_endParticleTime;

    [JsonProperty]
    [FullInspector.ShowInInspector]
    [SerializeField]
    private GameObject m_effectPrefab;

    /// <summary>
    /// Overrides the base EffectPrefab, which would otherwise return null.
    /// </summary>
    public override GameObject EffectPrefab
    {
        get { return m_effectPrefab; }
    }

    public float Damage
    {
        get { return m_damage; }
    }

    public float Duration
    {
        get
        {
            return m_duration;
        }
    }

    public float EndParticleTime
    {
        get
        {
            return m_endParticleTime;
        }
    }
}
