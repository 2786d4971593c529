/*
 * Asset describing a purchasable skill: texts, base value and cost, currency, required level,
 * prerequisite skills, effect object and an ordered list of upgrades. Level 0 has value 0, level 1
 * uses the base value, and level n above 1 uses the upgrade at index n-2. Cost lookups run one
 * step ahead: level 0 gives the base cost and level n the upgrade at index n-1. Levels past the
 * end of the list use its last entry.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

[System.Serializable]
public class SkillDef : BaseScriptableObject {
    public enum EValueType {
        Generic,
        Percentage,
        Damage,
        Health,
        Mana
    }

    /// <summary>
    /// With opt-in serialization, Json.NET writes only the members marked JsonProperty.
    /// </summary>
    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class Upgrade
    {
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        float m_value;
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        int m_cost;

        public float Value { get { return m_value; } }
        public int Cost { get { return m_cost; } }
    }

    [Newtonsoft.Json.JsonObject(Newtonsoft.Json.MemberSerialization.OptIn)]
    public class SkillRequired
    {
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        string m_id;
        [Newtonsoft.Json.JsonProperty, SerializeField, ShowInInspector]
        int m_level;

        public string ID { get { return m_id; } }
        public int Level { get { return m_level; } }
    }

    [SerializeField, ShowInInspector]
    protected string         m_id;
    [SerializeField, ShowInInspector]
    protected string       m_name;
    [SerializeField, ShowInInspector]
    protected string m_description;
    [SerializeField, ShowInInspector]
    protected string    m_valueText;
    [SerializeField, ShowInInspector]
    protected float         m_value;
    [SerializeField, ShowInInspector]
    protected int              m_cost;
    [SerializeField, ShowInInspector]
    protected bool         m_showValue = true;
    [SerializeField, ShowInInspector]
    protected EValueType   m_valueType;
    [SerializeField, ShowInInspector]
    protected ECurrencyType m_currencyType;
    [SerializeField, ShowInInspector]
    protected List<Upgrade> m_upgrades;
    [SerializeField, ShowInInspector]
    protected int    m_levelRequired;
    [SerializeField, ShowInInspector]
    protected List<SkillRequired> m_requiredSkills;
    [SerializeField, ShowInInspector]
    protected GameObject m_effect;

    /// <summary>
    /// Cost at a given level; with two upgrades, level 0 gives m_cost, level 1 gives
    /// upgrades[0].Cost, and level 5 falls back to upgrades[1].Cost.
    /// </summary>
    public virtual int GetCost(int level)
    {
        if (level == 0)
        {
            return m_cost;
        }
        else
        {
            if (m_upgrades != null)
            {
                if ((level - 1) < m_upgrades.Count)
                    return m_upgrades[level - 1].Cost;
                else
                    return m_upgrades[m_upgrades.Count - 1].Cost;
            }
        }

        // Reached only when the upgrade list is null and the level is not 0.
        return m_cost;
    }
    /// <summary>
    /// Value at a given level; with one upgrade, level 1 gives m_value and both level 2 and level 3
    /// give upgrades[0].Value.
    /// </summary>
    public float GetValue(int level)
    {
        if (level == 0)
        {
            return 0.0f;
        }
        else if (level == 1)
        {
            return m_value;
        }
        else
        {
            if (m_upgrades != null)
            {
                if ((level - 2) < m_upgrades.Count)
                    return m_upgrades[level - 2].Value;
                else
                    return m_upgrades[m_upgrades.Count - 1].Value;
            }
        }

        // With no upgrade list, every level above 1 has the value 0.
        return 0.0f;
    }
    /// <summary>
    /// True when the level exceeds the upgrade count; with two upgrades, level 3 is the maximum and
    /// level 2 is not, matching MaxLevel of 3.
    /// </summary>
    public bool IsMaxValue(int level)
    {
        if (m_upgrades != null)
        {
            if (level > m_upgrades.Count)
                return true;
        }
        else
        {
            if (level > 1)
                return true;
        }

        return false;
    }


    /// <summary>
    /// The base definition counts as one level, and each upgrade adds one more.
    /// </summary>
    public int MaxLevel { get { if (m_upgrades != null) { return m_upgrades.Count + 1; } return 1; } }
    public string ID { get { return m_id; } }
    public string SkillName { get { return m_name; } }
    public ECurrencyType CurrencyType { get { return m_currencyType; } }
    public int LevelRequired { get { return m_levelRequired; } }
    public GameObject Effect { get { return m_effect; } }
    public string ValueText { get { return m_valueText; } }
    public string Description { get { return m_description; } }
    /// <summary>
    /// Derived from m_valueType; no separate flag is stored.
    /// </summary>
    public bool IsValuePercentage { get { return m_valueType == EValueType.Percentage; } }
    public bool IsShowValue { get { return m_showValue; } }
    public EValueType ValueType { get { return m_valueType; } }
    public List<SkillRequired> GetRequiredSkills() { return m_requiredSkills; }
    public virtual bool IsSpell() { return false; }
}
