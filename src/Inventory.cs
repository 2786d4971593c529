/*
 * Tracks owned weapons as a map from weapon ID to upgrade level, where level 1 is the base weapon
 * and level n uses upgrade n-2, plus the equipped weapon definition. Stat getters resolve the
 * owned level to either the base WeaponDef or the matching upgrade and return 0 or null for
 * unowned weapons. Load restores the map and equipped ID from a save file, equips through the
 * asset data, and clamps over-high levels for saves older than game data version 11.
 */
using System.Collections.Generic;

public class Inventory
{
    /// <summary>
    /// Weapon ID to level; only IDs present here can be equipped.
    /// </summary>
    private Dictionary<string, int> m_weapons = new Dictionary<string, int>();
    private WeaponDef m_equippedWeapon;

    public const string DEFAULT_BOW_ID = "bow_default";

    public void Clear()
    {
        m_weapons.Clear();
        m_equippedWeapon = null;
    }

    public void Save(SGSaveFile saveFile)
    {
        saveFile.Write("Inventory.Weapons", m_weapons);
        // An equipped weapon is required here, since its ID is read directly.
        saveFile.Write("Inventory.EquippedWeaponID", m_equippedWeapon.ID);
    }

    public void Load(SGSaveFile saveFile)
    {
        string equippedWeaponID = DEFAULT_BOW_ID;
        // The current map serves as the fallback when the key is absent; the equipped ID falls
        // back to the default bow.
        m_weapons = saveFile.ReadDictionary("Inventory.Weapons", m_weapons);
        equippedWeaponID = saveFile.Read("Inventory.EquippedWeaponID", DEFAULT_BOW_ID);
        
        GameData gameData = GameData.GetInstance();
        // Equipping does nothing when the asset lookup returns null or the weapon isn't owned,
        // leaving the previous equipped weapon in place.
        EquipWeapon(gameData.GetAssetsData().GetWeaponAsset(equippedWeaponID));

        if(GameData.GameDataVersion < 11)
        {
            CorrectWeaponLevels();
        }
    }

    public void AddWeapon(string id, int level = 1)
    {
        // Dictionary.Add throws if the ID is already owned.
        m_weapons.Add(id, level);
    }

    public bool HasWeapon(string id)
    {
        return m_weapons.ContainsKey(id);
    }


    public int GetWeaponLevel(string id)
    {
        if (m_weapons.ContainsKey(id))
        {
            return m_weapons[id];
        }

        // -1 marks a weapon that isn't owned; owned levels start at 1.
        return -1;
    }

    public void UpgradeWeapon(string id)
    {
        if (m_weapons.ContainsKey(id))
        {
            // No cap here; IsMaxLevel reports the upper bound.
            m_weapons[id] += 1;
        }
    }

    public bool IsMaxLevel(WeaponDef weapon)
    {
        // Max once the upgrades are used up, e.g. UpgradesCount 3 makes level 4 the maximum;
        // unowned weapons are never max.
        if (m_weapons.ContainsKey(weapon.ID) && m_weapons[weapon.ID] - 1 >= weapon.UpgradesCount)
        {
            return true;
        }

        return false;
    }

    public int GetWeaponMinDamage(WeaponDef weapon)
    {
       if (m_weapons.ContainsKey(weapon.ID))
        {
            int level = m_weapons[weapon.ID];

            // Level 1 reads the base definition and level n reads upgrade n-2 (level 3 gives
            // upgrade 1); a missing upgrade falls through to 0. The other stat getters below
            // follow the same mapping.
            if (level > 1)
            {
                WeaponDef.UpgradeDef upgrade = weapon.GetUpgradeDef(level - 2);

                if (upgrade != null)
                {
                    return upgrade.MinimumDamage;
                }
            }
            else
            {
                return weapon.MinimumDamage;
            }
        }

        return 0;
    }

    public int GetWeaponMaxDamage(WeaponDef weapon)
    {
        if (m_weapons.ContainsKey(weapon.ID))
        {
            int level = m_weapons[weapon.ID];

            if (level > 1)
            {
                WeaponDef.UpgradeDef upgrade = weapon.GetUpgradeDef(level - 2);

                if (upgrade != null)
                {
                    return upgrade.MaximumDamage;
                }
            }
            else
            {
                return weapon.MaximumDamage;
            } 
        } 

        return 0;
    }

    public EffectBaseDef GetWeaponEffect(WeaponDef weapon, int effectIndex)
    {
        if (m_weapons.ContainsKey(weapon.ID))
        {
            int level = m_weapons[weapon.ID];

            if (level > 1)
            {
                WeaponDef.UpgradeDef upgrade = weapon.GetUpgradeDef(level - 2);

                if (upgrade != null)
                {
                    return upgrade.GetEffect(effectIndex);
                }
            }
            else
            {
                return weapon.GetEffect(effectIndex);
            }
        }

        return null;
    }

    public float GetWeaponEffectValue(WeaponDef weapon, EffectBaseDef.EType effectType)
    {
        if (m_weapons.ContainsKey(weapon.ID))
        {
            int level = m_weapons[weapon.ID];

            if (level > 1)
            {
                WeaponDef.UpgradeDef upgrade = weapon.GetUpgradeDef(level - 2);

                if (upgrade != null)
                {
                    return upgrade.GetEffectValue(effectType);
                }
            }
            else
            {
                return weapon.GetEffectValue(effectType);
            }
        }

        return 0;
    }

    public void EquipWeapon(WeaponDef weapon)
    {
        if (weapon == null)
        {
            return;
        }

        if (m_weapons.ContainsKey(weapon.ID))
        {
            m_equippedWeapon = weapon;
        }
    }

    /// <summary>
    /// Unlike the WeaponDef overload, this assigns whatever the asset lookup returns once the ID is
    /// owned.
    /// </summary>
    public void EquipWeapon(string id)
    {
        if (m_weapons.ContainsKey(id))
        {
            GameDataAssets assets = GameData.GetInstance().GetAssetsData();
            WeaponDef weapon = assets.GetWeaponAsset(id);
            m_equippedWeapon = weapon;
        }
    }

    public WeaponDef GetEquippedWeapon()
    {
        return m_equippedWeapon;
    }

    public int GetWeaponsCount()
    {
        return m_weapons.Count;
    }
    
    /// <summary>
    /// Maps numeric weapon IDs to string IDs; 11, 15 and any value outside 0 to 26 have no entry
    /// and give null.
    /// </summary>
    public static string ParseWeaponID(int ID)
    {
        switch (ID)
        {
            case 0:
                return DEFAULT_BOW_ID;
            case 1:
                return "bow_simple";
            case 2:
                return "bow_bamboo";
            case 3:
                return "bow_archer";
            case 4:
                return "bow_willow";
            case 5:
                return "bow_mammoth";
            case 6:
                return "bow_composite";
            case 7:
                return "bow_cave";
            case 8:
                return "bow_hunting";
            case 9:
                return "bow_deserter";
            case 10:
                return "bow_elven";
            case 12:
                return "bow_ogre";
            case 13:
                return "bow_gandiva";
            case 14:
                return "bow_stahili";
            case 16:
                return "bow_spiky";
            case 17:
                return "bow_defense";
            case 18:
                return "bow_druid";
            case 19:
                return "bow_orc";
            case 20:
                return "bow_anaconda";
            case 21:
                return "bow_nordic";
            case 22:
                return "bow_gladiator";
            case 23:
                return "bow_amethyst";
            case 24:
                return "bow_mechanism";
            case 25:
                return "bow_paladin";
            case 26:
                return "bow_shadow";
            default:
                return null;
        }
    }

    /// <summary>
    /// Levels above a weapon's MaxLevel are reset to UpgradesCount + 1, its top level. New values
    /// are gathered into a separate map and copied back after the loop, so m_weapons isn't modified
    /// during its own enumeration.
    /// </summary>
    private void CorrectWeaponLevels()
    {
        GameDataAssets assets = GameData.GetInstance().GetAssetsData();
        Dictionary<string, int> newWeapons = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> pair in m_weapons)
        {
            WeaponDef weapon = assets.GetWeaponAsset(pair.Key);

            if (pair.Value > weapon.MaxLevel)
            {
                newWeapons.Add(pair.Key, weapon.UpgradesCount + 1);
            }
            else
            {
                newWeapons.Add(pair.Key,pair.Value);
            }
        }
        foreach (KeyValuePair<string, int> pair in newWeapons)
        {
            m_weapons[pair.Key] = pair.Value;
        }
    }
}
