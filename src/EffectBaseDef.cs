/*
 * Base for effect definitions; it stores the effect type for JSON and inspector serialization.
 * Subclasses override EffectPrefab and IsAttributeEffect.
 */
using UnityEngine;
using FullInspector;
using Newtonsoft.Json;

[JsonObject(MemberSerialization.OptIn)]
public abstract class EffectBaseDef
{
    /// <summary>
    /// The first seven values are attribute effects and the last two are timed effects.
    /// </summary>
    public enum EType
    { 
        //Attributes Max
        CriticalDamage,
        CriticalChance,
        Health,
        Mana,
        DamageReduction,
        DamageDeflection,
        SpellDamage,

        //Attributes timed
        Poison,
        Freeze
    }

    [FullInspector.ShowInInspector]
    [JsonProperty]
    [SerializeField]
    EType m_type;

    public EType EffectType
    {
        get
        {
            return m_type;
        }
    }

    /// <summary>
    /// The default is null; only the definitions that have a visual override this.
    /// </summary>
    public virtual GameObject EffectPrefab
    {
        get
        {
            return null;
        }
    }

    public virtual bool IsAttributeEffect
    {
        get
        {
            return false;
        }
    }
}
