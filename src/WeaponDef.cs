/*
 * Asset describing a purchasable weapon: name, description, base damage range, cost and currency,
 * required level, prefab, base effects and an ordered list of UpgradeDef steps. MaxLevel counts
 * the base definition as one level plus one per upgrade. The effect and upgrade getters return
 * null for an index at or past the end of the list, and the count properties treat a missing list
 * as empty.
 */
using UnityEngine;
using System.Collections.Generic;
using FullInspector;

[System.Serializable]
public partial class WeaponDef : BaseScriptableObject {
    [SerializeField, ShowInInspector]
    private string  m_id;
    [SerializeField, ShowInInspector]
    private string  m_name;
    [SerializeField, ShowInInspector]
    private string  m_description;
    [SerializeField, ShowInInspector]
    private int     m_minDamage;
    [SerializeField, ShowInInspector]
    private int     m_maxDamage;
    [SerializeField, ShowInInspector]
    private int     m_cost;
    [SerializeField, ShowInInspector]
    private ECurrencyType m_currencyType;
    [SerializeField, ShowInInspector]
    private int     m_levelRequired;
    [SerializeField, ShowInInspector]
    private GameObject  m_weaponPrefab;
    [SerializeField, ShowInInspector]
    private List<EffectBaseDef> m_effects;
    [SerializeField, ShowInInspector]
    private List<UpgradeDef>    m_upgrades;

    public EffectBaseDef GetEffect(int index) {
        if ( m_effects != null && index < m_effects.Count ) {
            return m_effects[index];
        }
        return null;
    }
    public UpgradeDef GetUpgradeDef(int index) {
        if ( m_upgrades != null && index < m_upgrades.Count ) {
            return m_upgrades[index];
        }
        return null;
    }
    /// <summary>
    /// Matches on effect type alone, so this can be true while GetEffectValue returns 0 when the
    /// matching entry is not an EffectAttributeDef.
    /// </summary>
    public bool HasEffect(EffectBaseDef.EType effectType) {
		for ( int i = 0; i < m_effects.Count; ++i ) {
			if ( m_effects[i].EffectType == effectType ) {
				return true;
			}
		}
		return false;
    }
    /// <summary>
    /// Same rule as the upgrade version: the first entry of the matching type that is an
    /// EffectAttributeDef supplies the value, otherwise 0.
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

	public int EffectsCount { get { if ( m_effects != null ) { return m_effects.Count; } return 0; } }
	public int UpgradesCount { get { if ( m_upgrades != null ) { return m_upgrades.Count; } return 0; } }
    /// <summary>
    /// With two upgrades this is 3.
    /// </summary>
    public int MaxLevel { get { if ( m_upgrades != null ) { return m_upgrades.Count + 1; } return 1; } }
    public string ID { get { return m_id; } }
    public string WeaponName { get { return m_name; } }
    public string Description { get { return m_description; } }
    public int MinimumDamage { get { return m_minDamage; } }
    public int MaximumDamage { get { return m_maxDamage; } }
    public int Cost { get { return m_cost; } }
    public ECurrencyType CurrencyType { get { return m_currencyType; } }
    public GameObject WeaponPrefab { get { return m_weaponPrefab; } }
    public int LevelRequired { get { return m_levelRequired; } }
}
