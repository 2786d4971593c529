/*
 * Defines an attribute-type effect with a numeric value and a flag for whether that value is a
 * percentage. Both are serialized for JSON and the inspector.
 */
using UnityEngine;
using FullInspector;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public class EffectAttributeDef : EffectBaseDef
{
    [SerializeField]
    [FullInspector.ShowInInspector]
    [JsonProperty]
    private float m_value;

    [SerializeField]
    [FullInspector.ShowInInspector]
    [JsonProperty]
    private bool m_isPercentage;

    public float Value 
    { 
        get { return m_value; } 
    }

    public bool IsPercentage
    {
        get { return m_isPercentage; }
    }

    /// <summary>
    /// Identifies this definition as an attribute effect, overriding the base default of false.
    /// </summary>
    public override bool IsAttributeEffect
    {
        get { return true; }
    }
}
