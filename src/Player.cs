using UnityEngine;
using com.ootii.Messages;

public class Player : MonoBehaviour
{
    public const int BASE_CRITICAL_DAMAGE   = 100;

    public const int BASE_MANA = 25;
    public const float BASE_MANA_REGEN_TIME = 0.11f;
    public const float MANA_REGEN_INCREASE_PER_LEVEL = 0.0002f;

    public const float BASE_ATTACK_SPEED    = 1.5f;
    public const float BASE_HEALTH          = 50.0f;

    [SerializeField]
    private GameObject m_manaRegenEffect;

    [SerializeField]
    private Transform m_manaRegenLocation;

    private float m_maxHealth               = 50.0f;
    private float m_currentHealth;

    private float m_maxMana                 = 25.0f;
    private float m_currentMana;
    private float m_manaRegenAmount         = 0.03f;
    private float m_manaRegenTime           = BASE_MANA_REGEN_TIME;
    private float m_manaRegenTimeState;

    private float m_attackSpeed             = BASE_ATTACK_SPEED;

    private static float s_healthBoost;

    //  ==================================================

    public float CurrentHealth { get { return m_currentHealth; } }
    public float CurrentMana { get { return m_currentMana; } }
    public float MaxHealth { get { return m_maxHealth; } }
    public float MaxMana { get { return m_maxMana; } }
    public float ManaRegenAmount { get { return m_manaRegenAmount; } }
    public float ManaRegenTime { get { return m_manaRegenTime; } }
    public float AttackSpeed { get { return m_attackSpeed; } }

    private PlayerShooting m_shootingScript;

    //  PUBLIC  -----------------------------------

    private void Awake()
    {
        var gameDataInstance = GameData.GetInstance();

        if (gameDataInstance == null)
            return;

        m_maxHealth = GetMaxHealth(BASE_HEALTH);
        m_maxMana = GetMaxMana(BASE_MANA);

        m_currentHealth = m_maxHealth;
        m_currentMana = m_maxMana;

        m_manaRegenTime = GetManaRegenTime(BASE_MANA_REGEN_TIME);

        // Implements skill "Haste"
        m_attackSpeed = GetAttackSpeed(BASE_ATTACK_SPEED);

        m_shootingScript = GetComponent<PlayerShooting>();
        m_shootingScript.SetShootingEnabled(false);

        m_manaRegenTimeState = 0.0f;
    }

    void OnEnable()
    {
        MessageDispatcher.AddListener("OnGameExit", OnGameExit, true);
    }

    void OnDisable()
    {
        MessageDispatcher.RemoveListener("OnGameExit", OnGameExit, true);
    }

    void Update()
    {
        if (!Game.GetInstance().IsGameRunning())
            return;

        // Leftover time is carried over instead of being zeroed, so regeneration keeps an even
        // rate when frames overshoot the interval.
        m_manaRegenTimeState += Time.deltaTime;
        if (m_manaRegenTimeState >= m_manaRegenTime)
        {
            RegenerateMana();
            m_manaRegenTimeState -= m_manaRegenTime;
        }
    }

    private void OnGameExit(IMessage message)
    {
        // The boost is static and survives scene changes, so it is cleared only when the game
        // exits.
        s_healthBoost = 0f;
    }
    
    public void ApplyDamage(float damage, out bool isDamageDeflected)
    {
        isDamageDeflected = IsDamageDeflected();

        if (isDamageDeflected)
            return;

        // Reduction is a percentage of the incoming damage; 20% of 10 leaves 8, and a total over
        // 100% is clamped to 0.
        damage -= GetDamageReduction(damage);

        if (damage < 0.0f)
            damage = 0.0f;

        m_currentHealth -= damage;

        if (m_currentHealth < 0.0f)
            m_currentHealth = 0.0f;
    }

    public void SpendMana(float manaCost)
    {
        manaCost -= GetSpellManaCostReduction(manaCost);

        m_currentMana -= manaCost;
        
        if (m_currentMana < 0.0f)
            m_currentMana = 0.0f;
    }

    public void RegenerateMana()
    {
        if (m_currentMana < m_maxMana)
        {
            // Adds a fixed amount while below the maximum; the last tick stops at m_maxMana.
            m_currentMana = Mathf.Min(m_currentMana + m_manaRegenAmount, m_maxMana);
        }
    }

    public void RefillMana()
    {
        m_currentMana = m_maxMana;
        PoolBoss.SpawnInPool(m_manaRegenEffect.transform, m_manaRegenLocation.position, Quaternion.identity);
    }
    
    public int GetManaRefillCost()
    {
        // NOTE:    Multiplied by 2 since the earlier spells don't cost much mana and most of the time
		//          the max mana that has to be filled (-1) is too cheaply filled.
        var cost = (int)(m_maxMana / Player.BASE_MANA) * 2;
        cost += (int)(GameData.GetInstance().GetPlayerData().GetLevel() * 0.5f);
        return cost;
    }

    public void SetShootingEnabled(bool isEnabled)
    {
        m_shootingScript.SetShootingEnabled(isEnabled);
    }

    /// <summary>
    /// Returns a damage value found by a random range between the min
    /// and max damage value allowed by the weapon, then combined
    /// with the powers of the player's skills.
    /// </summary>
    /// <param name="isCriticalDamage">Specify whether to return a critical damage value</param>
    /// <returns></returns>
    public float GetDamage(bool isCriticalDamage = false)
    {
        var gameData = GameData.GetInstance();
        var playerData = GameData.GetInstance().GetPlayerData();
        var weaponData = gameData.GetInventory();
        var currentWeapon = weaponData.GetEquippedWeapon();
        // The int Range overload excludes its maximum, so the +1 makes the weapon's max damage
        // reachable.
        float damage = Random.Range(weaponData.GetWeaponMinDamage(currentWeapon), weaponData.GetWeaponMaxDamage(currentWeapon) + 1);

        if (playerData.HasSkill("skill_transcendency"))
        {
            damage += (int)SkillSystem.GetSkillValue("skill_transcendency");
        }

        if (isCriticalDamage)
        {
            // Critical damage is added on top, so a base of 100 plus skill bonuses at least
            // doubles the hit; at 150 total, 10 becomes 25.
            damage += GetCriticalDamage(damage);
        }

        return damage;
    }

    /// <summary>
    /// Return a damage value that takes into account the EType.SpellDamage
    /// addition to the base input damage.
    /// </summary>
    public float GetSpellDamage(float baseDamage)
    {
        var inventory = GameData.GetInstance().GetInventory();
        var weapon = inventory.GetEquippedWeapon();
        var spellModifier = 0.0f;

        if (weapon.HasEffect(EffectBaseDef.EType.SpellDamage))
        {
            spellModifier += inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.SpellDamage);
        }

        baseDamage += baseDamage * spellModifier / 100.0f;

        return baseDamage;
    }

    public bool IsArrowPenetrate()
    {
        var playerData = GameData.GetInstance().GetPlayerData();

        if (playerData.HasSkill("skill_penetration"))
        {
            var penetrationKickInCondition = SkillSystem.GetSkillValue("skill_penetration");
            // Range(0, 100) yields 0 to 99 and the test uses <=, so a skill value of 0 still
            // triggers one time in 100.
            var randomValue = Random.Range(0, BASE_CRITICAL_DAMAGE);
            
            if (randomValue <= penetrationKickInCondition)
            {
                return true;
            }
        }
        
        return false;
    }

    public bool IsSingleShot()
    {
        var playerData = GameData.GetInstance().GetPlayerData();

        if (playerData.HasSkill("skill_singleshot"))
        {
            var singleShotKickInCondition = SkillSystem.GetSkillValue("skill_singleshot");
            var randomValue = Random.Range(0, BASE_CRITICAL_DAMAGE);
            
            if (randomValue <= singleShotKickInCondition)
            {
                return true;
            }
        }
        
        return false;
    }

    public bool IsArrowStun()
    {
        var playerData = GameData.GetInstance().GetPlayerData();

        if (playerData.HasSkill("skill_stunningarrow"))
        {
            var stunningArrowKickInCondition = SkillSystem.GetSkillValue("skill_stunningarrow");
            var randomValue = Random.Range(0, BASE_CRITICAL_DAMAGE);
            
            if (randomValue <= stunningArrowKickInCondition)
            {
                return true;
            }
        }
        
        return false;
    }

    #region Stats helper methods

    public static void SetHealthBoost(float healthBoost)
    {
        s_healthBoost = healthBoost;
    }

    public float GetMaxHealth(float baseHealth = BASE_HEALTH)
    {
        var gameData = GameData.GetInstance();
        var gameDataPlayer = gameData.GetPlayerData();

        if (gameDataPlayer == null)
            return baseHealth;

        // Only the highest owned wall skill is applied; the tiers do not stack.
        if (gameDataPlayer.HasSkill("skill_wall5"))
        {
            baseHealth += SkillSystem.GetSkillValue("skill_wall5");
        }
        else if (gameDataPlayer.HasSkill("skill_wall4"))
        {
            baseHealth += SkillSystem.GetSkillValue("skill_wall4");
        }
        else if (gameDataPlayer.HasSkill("skill_wall3"))
        {
            baseHealth += SkillSystem.GetSkillValue("skill_wall3");
        }
        else if (gameDataPlayer.HasSkill("skill_wall2"))
        {
            baseHealth += SkillSystem.GetSkillValue("skill_wall2");
        }
        else if (gameDataPlayer.HasSkill("skill_wall1"))
        {
            baseHealth += SkillSystem.GetSkillValue("skill_wall1");
        }

        var inventory = gameData.GetInventory();
        var weapon = inventory.GetEquippedWeapon();

        if (weapon.HasEffect(EffectBaseDef.EType.Health))
        {
            baseHealth += (int)inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.Health);
        }
        
        baseHealth += s_healthBoost;
        return baseHealth;
    }

    private float GetMaxMana(float baseMana)
    {
        var gameData = GameData.GetInstance();
        var gameDataPlayer = gameData.GetPlayerData();

        // No player data gives 0 mana here, unlike health which falls back to the base value.
        if (gameDataPlayer == null)
            return 0;

        if (gameDataPlayer.HasSkill("skill_mana"))
        {
            baseMana += SkillSystem.GetSkillValue("skill_mana");
        }

        // Equipment effects are checked afterwards since they are
        // guaranteed to boost skills by some extent and not against it.
        var inventory = gameData.GetInventory();
        var weapon = inventory.GetEquippedWeapon();

        if (weapon.HasEffect(EffectBaseDef.EType.Mana))
        {
            baseMana += (int)inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.Mana);
        }

        return baseMana;
    }

    /// <summary>
    /// Returns whether the player's current mana is at the maximum.
    /// </summary>
    /// <returns></returns>
    public bool IsMaxMana()
    {
        // Regeneration, a refill and Awake all stop mana exactly at the maximum.
        return m_currentMana == m_maxMana;
    }

    private float GetManaRegenTime(float baseTime)
    {
        var gameData = GameData.GetInstance();

        // Dirty "fix" for the debugger tests where the key-value pairs in the
        // dictionary may not be found.
        if (gameData == null)
            return baseTime;

        var playerData = gameData.GetPlayerData();

        // If there is no player data, then the base time is used.
        if (playerData == null)
            return baseTime;

        var manaRegenerationTime = baseTime;

        // Each level shortens the interval by 0.0002 seconds; at level 50 that is 0.11 - 0.01 =
        // 0.10 before the skill bonus.
        manaRegenerationTime -= playerData.GetLevel() * MANA_REGEN_INCREASE_PER_LEVEL;

        // Implements skill "Mana Regeneration"
        if (playerData.HasSkill("skill_manaregeneration"))
        {
            var skillValue = SkillSystem.GetSkillValue("skill_manaregeneration");
            // The skill is a percentage of the base time, so 10 shortens it by 0.011 seconds
            // regardless of level.
            var boostInTicks = skillValue * baseTime / 100;
            manaRegenerationTime -= boostInTicks;
        }

        return manaRegenerationTime;
    }

    private float GetSpellManaCostReduction(float baseManaCost)
    {
        var gameDataPlayer = GameData.GetInstance().GetPlayerData();
        var manaCostReduction = 0f;

        // Implements skill "Improved Formula"
        if (gameDataPlayer.HasSkill("skill_improvedformula"))
        {
            manaCostReduction += SkillSystem.GetSkillValue("skill_improvedformula");
        }

        var reducedAmount = manaCostReduction * baseManaCost / 100;
        return reducedAmount;
    }

    private float GetDamageReduction(float baseDamage)
    {
        var gameData = GameData.GetInstance();
        var gameDataPlayer = gameData.GetPlayerData();
        var damageReduction = 0f;

        // Implements skill "Damage Reduction"
        if (gameDataPlayer.HasSkill("skill_damagereduction"))
        {
            damageReduction += SkillSystem.GetSkillValue("skill_damagereduction");
        }

        // Equipped weapon effects are checked after the adding/removal of the base skills,
        // since they must be additive and can only boost the skills' base value.
        var inventory = gameData.GetInventory();
        var weapon = inventory.GetEquippedWeapon();

        if (weapon.HasEffect(EffectBaseDef.EType.DamageReduction))
        {
            damageReduction += inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.DamageReduction);
        }

        var reducedAmount = damageReduction * baseDamage / 100;
        return reducedAmount;
    }

    /// <summary>
    /// Returns whether the skill should deflect damage.
    /// </summary>
    /// <returns></returns>
    public bool IsDamageDeflected()
    {
        var gameData = GameData.GetInstance();
        var gameDataPlayer = gameData.GetPlayerData();
        var deflectionValue = 0f;

        // Implements skill "Deflection"
        if (gameDataPlayer.HasSkill("skill_deflection"))
        {
            deflectionValue += SkillSystem.GetSkillValue("skill_deflection");
        }

        var inventory = GameData.GetInstance().GetInventory();
        var weapon = inventory.GetEquippedWeapon();

        if (weapon.HasEffect(EffectBaseDef.EType.DamageDeflection))
        {
            deflectionValue += inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.DamageDeflection);
        }

        var randomValue = Random.Range(0, BASE_CRITICAL_DAMAGE);

        // Here the test is strict, so a value of 25 deflects for rolls 0 to 24, exactly 25 in 100.
        if (randomValue < deflectionValue)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns whether the damage to the enemy should be critical.
    /// </summary>
    /// <returns></returns>
    public bool IsCriticalDamage()
    {
        var gameData = GameData.GetInstance();
        var gameDataPlayer = gameData.GetPlayerData();
        var criticalChance = 0f;

        // Implements skill "Critical Shot"
        if (gameDataPlayer.HasSkill("skill_criticalshot"))
        {
            criticalChance += SkillSystem.GetSkillValue("skill_criticalshot");
        }

        // Equipped weapon effects are checked after the adding/removal of the base skills,
        // since they must be additive and can only boost the skills' base value.
        var inventory = gameData.GetInventory();
        var weapon = inventory.GetEquippedWeapon();

        if (weapon.HasEffect(EffectBaseDef.EType.CriticalChance))
        {
            criticalChance += (int)inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.CriticalChance);
        }
        
        var randomValue = Random.Range(0, BASE_CRITICAL_DAMAGE);

        if (randomValue < criticalChance)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns a modified damage based on skills that apply.
    /// </summary>
    /// <returns></returns>
    private float GetCriticalDamage(float damage)
    {
        var gameData = GameData.GetInstance();
        var gameDataPlayer = gameData.GetPlayerData();
        float criticalDamage = BASE_CRITICAL_DAMAGE;

        // Implements skill "Critical Power"
        if (gameDataPlayer.HasSkill("skill_criticalpower"))
        {
            criticalDamage += SkillSystem.GetSkillValue("skill_criticalpower");
        }

        // Equipped weapon effects are checked after the adding/removal of the base skills,
        // since they must be additive and can only boost the skills' base value.
        var inventory = GameData.GetInstance().GetInventory();
        var weapon = inventory.GetEquippedWeapon();

        if (weapon.HasEffect(EffectBaseDef.EType.CriticalDamage))
        {
            criticalDamage += inventory.GetWeaponEffectValue(weapon, EffectBaseDef.EType.CriticalDamage);
        }

        var increasedAmount = criticalDamage * damage / BASE_CRITICAL_DAMAGE;
        return increasedAmount;
    }

    /// <summary>
    /// Returns the attack speed that factors in the skill increases.
    /// </summary>
    /// <returns></returns>
    public float GetAttackSpeed(float baseSpeed)
    {
        var gameDataPlayer = GameData.GetInstance().GetPlayerData();

        if (gameDataPlayer == null)
            return 0;
        
        // Implements skill "Haste"
        if (gameDataPlayer.HasSkill("skill_haste"))
        {
            var hasteBoost = SkillSystem.GetSkillValue("skill_haste");
            // Haste is a percentage increase; 20 turns 1.5 into 1.8.
            baseSpeed += hasteBoost * baseSpeed / 100;
        }

        return baseSpeed;
    }

    #endregion
}
