/*
 * Defines a Poison effect with damage, speed reduction, wait time, duration and an effect prefab.
 * The fields are private and read-only from code; their values come from the inspector or from
 * opt-in JSON, since each carries JsonProperty.
 */
using UnityEngine;
using FullInspector;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class EffectPoisonDef : EffectBaseDef
{
    [FullInspector.ShowInInspector]
    [JsonProperty]
    [SerializeField]
    private float m_damage;

    [JsonProperty]
    [SerializeField]
    [FullInspector.ShowInInspector]
    private float m_speedReduction;

    [JsonProperty]
    [SerializeField]
    [FullInspector.ShowInInspector]
    private float m_waitTime;

    [FullInspector.ShowInInspector]
    [JsonProperty]
    [SerializeField]
    private float m_duration;

    [FullInspector.ShowInInspector]
    [SerializeField]
    [JsonProperty]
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

    public float SpeedReduction
    {
        get { return m_speedReduction; }
    }

    public float WaitTime
    {
        get
        {
            return m_waitTime;
        }
    }
    
    public float Duration
    {
        get
        {
            return m_duration;
        }
    }
}
