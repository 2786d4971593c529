/*
 * Keeps the player's persistent state: name, level, experience, soft and hard currency, skill
 * levels keyed by string id, social flags, and the last time rewards were visited. Save and Load
 * write and read each value under a fixed "GameDataPlayer." key. When the static
 * GameData.GameDataVersion is below 11, Load also caps each loaded skill level at that skill's
 * MaxLevel from the asset data. AddExperience levels up against SkillSystem thresholds. The three
 * reward multipliers add a skill value and a premium-key boost as percentages. Spell slots resolve
 * to the highest owned tier of each spell family, looked up through the GameData singleton's asset
 * data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class GameDataPlayer {
    public const string DEFAULT_PLAYER_NAME = "Agorai";

    private string m_playerName = DEFAULT_PLAYER_NAME;
    private int m_level = 1;
    private int m_experience = 0;

    private int m_invitedFriendsCount = 0;
    private bool m_isLikedFBPage = false;
    private bool m_isFollowedTwitter = false;
    private bool m_isToldFBFriend = false;
    private bool m_isGameCompleted = false;

    private int m_softCurrency = 0;
    private int m_hardCurrency = 0;

    /// <summary>
    /// Starts at DateTime.MinValue, and Reset returns it there.
    /// </summary>
    private DateTime m_lastTimeVisitedRewards = DateTime.MinValue;

    /// <summary>
    /// A skill counts as owned whenever its id is a key here, whatever level is stored. HasSkill,
    /// the spell lookups and the multipliers all test only for the key.
    /// </summary>
    private Dictionary< string, int > m_skillLevels = new Dictionary<string, int>();

    public GameDataPlayer() {
    }

    public GameDataPlayer( string playerName ) {
        m_playerName = playerName;
    }

    /// <summary>
    /// Leaves the player name as it is and returns every other field to its constructor default,
    /// including emptying the skill dictionary.
    /// </summary>
    public void Reset() {
        m_level = 1;
        m_experience = 0;

        m_softCurrency = 0;
        m_hardCurrency = 0;

        m_invitedFriendsCount = 0;
        m_isLikedFBPage = false;
        m_isFollowedTwitter = false;
        m_isToldFBFriend = false;
        m_isGameCompleted = false;

        m_skillLevels.Clear();

        m_lastTimeVisitedRewards = DateTime.MinValue;
    }

    /// <summary>
    /// Each key here must match its key in Load exactly. Renaming one on one side only means that
    /// value is not read back.
    /// </summary>
    public void Save( SGSaveFile saveFile ) {
        saveFile.Write("GameDataPlayer.PlayerName", m_playerName);
        saveFile.Write("GameDataPlayer.PlayerLevel", m_level);
        saveFile.Write("GameDataPlayer.PlayerExperience", m_experience);

        saveFile.Write("GameDataPlayer.SoftCurrency", m_softCurrency);
        saveFile.Write("GameDataPlayer.HardCurrency", m_hardCurrency);

        saveFile.Write("GameDataPlayer.SkillLevels", m_skillLevels);

        saveFile.Write("GameDataPlayer.InvitedFriendsCount", m_invitedFriendsCount);
        saveFile.Write("GameDataPlayer.IsLikedFBPage", m_isLikedFBPage);
        saveFile.Write("GameDataPlayer.IsFollowedTwitter", m_isFollowedTwitter);
        saveFile.Write("GameDataPlayer.IsToldFBFriend", m_isToldFBFriend);
        saveFile.Write("GameDataPlayer.IsGameCompleted", m_isGameCompleted);

        saveFile.WriteDateTime("GameDataPlayer.LastTimeVisitedRewards", m_lastTimeVisitedRewards);
    }

    /// <summary>
    /// Each read is handed the field's current value as its second argument. So whatever the object
    /// holds before Load, whether freshly built or after Reset, is what gets passed for every key.
    /// </summary>
    public void Load( SGSaveFile saveFile ) {
        m_playerName = saveFile.Read("GameDataPlayer.PlayerName", m_playerName);
        m_level = saveFile.Read("GameDataPlayer.PlayerLevel", m_level);
        m_experience = saveFile.Read("GameDataPlayer.PlayerExperience", m_experience);

        m_softCurrency = saveFile.Read("GameDataPlayer.SoftCurrency", m_softCurrency);
        m_hardCurrency = saveFile.Read("GameDataPlayer.HardCurrency", m_hardCurrency);

        m_skillLevels = saveFile.ReadDictionary( "GameDataPlayer.SkillLevels", m_skillLevels );

        // Runs after the skill dictionary has been read, so the cap applies to the loaded levels.
        // GameData.GameDataVersion must already hold the loaded data's version when Load is
        // called.
        if( GameData.GameDataVersion < 11 )
        {
            CorrectSkillLevels();
        }

        m_invitedFriendsCount = saveFile.Read("GameDataPlayer.InvitedFriendsCount", m_invitedFriendsCount);
        m_isLikedFBPage = saveFile.Read("GameDataPlayer.IsLikedFBPage", m_isLikedFBPage);
        m_isFollowedTwitter = saveFile.Read("GameDataPlayer.IsFollowedTwitter", m_isFollowedTwitter);
        m_isToldFBFriend = saveFile.Read("GameDataPlayer.IsToldFBFriend", m_isToldFBFriend);
        m_isGameCompleted = saveFile.Read("GameDataPlayer.IsGameCompleted", m_isGameCompleted);

        m_lastTimeVisitedRewards = saveFile.ReadDateTime("GameDataPlayer.LastTimeVisitedRewards", m_lastTimeVisitedRewards);
    }

    /// <summary>
    /// Other currency types are ignored. A negative amount subtracts and nothing stops the total
    /// going below zero: 50 soft plus -80 gives -30.
    /// </summary>
    public void AddCurrency( ECurrencyType type, int amount ) {
        if( type == ECurrencyType.SoftCurrency ) {
            m_softCurrency += amount;
        }
        else if( type == ECurrencyType.HardCurrency ) {
            m_hardCurrency += amount;
        }
    }

    /// <summary>
    /// Returns 0 for any type other than the two stored currencies.
    /// </summary>
    public int GetCurrency( ECurrencyType type ) {
        if( type == ECurrencyType.SoftCurrency ) {
            return m_softCurrency;
        }
        else if( type == ECurrencyType.HardCurrency ) {
            return m_hardCurrency;
        }

        return 0;
    }

    /// <summary>
    /// Once SkillSystem reports the max level, experience is no longer added at all. Otherwise at
    /// most one level is gained per call. Say the threshold is 100 and the player has 90: adding
    /// 250 gives 340, then 240 after the subtraction, and the level rises by one even if 240
    /// already passes the next level's threshold.
    /// </summary>
    public void AddExperience( int experience ) {
        if( !SkillSystem.HasReachedMaxLevel( m_level ) ) {
            m_experience += experience;

            if( m_experience >= SkillSystem.GetNextLevelExperience( m_level ) ) {
                // This still reads the threshold for the current level, because the increment
                // comes after it. The subtraction therefore removes exactly the amount that was
                // just compared.
                m_experience -= SkillSystem.GetNextLevelExperience( m_level );

                m_level++;
            }
        }
    }

    /// <summary>
    /// The multiplier is 1 plus the skill value plus the premium boost, divided by 100. With a
    /// skill value of 10 and a boost of 20, that gives 1.3. Only the skill id is passed to
    /// GetSkillValue, not this player's stored level for it.
    /// </summary>
    public float GetHardCurrencyRewardMultiplier() {
        float reward_multiplier = 1f;

        float extra_reward = 0f;

        if ( HasSkill( "skill_transmutation" ) )
        {
            extra_reward += SkillSystem.GetSkillValue( "skill_transmutation" );
        }

        if ( GameData.GetInstance().HasPremiumKey() )
        {
            extra_reward += GameData.PREMIUM_KEY_HARD_CURRENCY_BOOST;
        }

        // With no skill and no premium key the multiplier stays exactly 1.
        if( extra_reward != 0f )
        {
            reward_multiplier += extra_reward / 100f;
        }

        return reward_multiplier;
    }

    /// <summary>
    /// Same formula as the hard-currency multiplier, using the goldhunter skill and the
    /// soft-currency premium boost.
    /// </summary>
    public float GetSoftCurrencyRewardMultiplier() {
        float reward_multiplier = 1f;

        float extra_reward = 0f;

        if ( HasSkill( "skill_goldhunter" ) )
        {
            extra_reward += SkillSystem.GetSkillValue( "skill_goldhunter" );
        }

        if ( GameData.GetInstance().HasPremiumKey() )
        {
            extra_reward += GameData.PREMIUM_KEY_SOFT_CURRENCY_BOOST;
        }

        if( extra_reward != 0f )
        {
            reward_multiplier += extra_reward / 100f;
        }

        return reward_multiplier;
    }

    /// <summary>
    /// Same formula again, using the raven skill and the experience premium boost.
    /// </summary>
    public float GetExperienceRewardMultiplier() {
        float reward_multiplier = 1f;

        float extra_reward = 0f;

        if ( HasSkill( "skill_raven" ) )
        {
            extra_reward += SkillSystem.GetSkillValue( "skill_raven" );
        }       

        if ( GameData.GetInstance().HasPremiumKey() )
        {
            extra_reward += GameData.PREMIUM_KEY_XP_BOOST;
        }

        if( extra_reward != 0f )
        {
            reward_multiplier += extra_reward / 100f;
        }

        return reward_multiplier;
    } 

    public int GetLevel() {
        return m_level;
    }

    /// <summary>
    /// Sets the level directly and leaves experience untouched, so the carried-over experience may
    /// not fit the new level's threshold.
    /// </summary>
    public void SetCheatLevel( int level ) {
        m_level = level;
    }

    public int GetExperience() {
        return m_experience;
    }

    public string GetPlayerName() {
        return m_playerName;
    }

    public void SetPlayerName( string playerName ) {
        m_playerName = playerName;
    }

    /// <summary>
    /// Adds the skill, or overwrites its stored level if already owned. Calling this with the
    /// default of 1 on a skill at level 3 lowers it to 1.
    /// </summary>
    public void GiveSkill( string id, int level = 1 ) {
        if( !m_skillLevels.ContainsKey( id ) ) {
            m_skillLevels.Add( id, level );
        }
        else {
            m_skillLevels[ id ] = level;
        }
    }

    /// <summary>
    /// The id must already be owned; otherwise the dictionary indexer throws KeyNotFoundException.
    /// No MaxLevel cap is applied here.
    /// </summary>
    public void UpgradeSkill( string id ) {
        m_skillLevels[ id ] = m_skillLevels[ id ] + 1;
    }

    /// <summary>
    /// Slots 0, 1 and 2 map to the explosion, lightning-strike and tornado families. Tiers are
    /// checked from 3 down, so a player owning tiers 1 and 3 gets tier 3. Any other slot, or a
    /// family with no tier owned, gives null.
    /// </summary>
    public SkillDef GetEquippedSpell(int slot) {

        switch( slot ){

        case 0:
            if( HasSkill( "spell_explosion3" ) ) {
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_explosion3" );
            }
            else if( HasSkill( "spell_explosion2" ) ) {
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_explosion2" );
            }
            else if( HasSkill( "spell_explosion1" ) ) {
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_explosion1" );
            }
            break;
        case 1:
            if( HasSkill( "spell_lightingstrike3" ) ){
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_lightingstrike3" );
            }
            else if( HasSkill( "spell_lightingstrike2" ) ){
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_lightingstrike2" );
            }
            else if( HasSkill( "spell_lightingstrike1" ) ){
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_lightingstrike1" );
            }
            break;
        case 2:
            if( HasSkill( "spell_tornado3" ) ){
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_tornado3" );
            }
            else if( HasSkill( "spell_tornado2" ) ){
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_tornado2" );
            }
            else if( HasSkill( "spell_tornado1" ) ){
                return GameData.GetInstance().GetAssetsData().GetSkillAssetByID( "spell_tornado1" );
            }

            break;

        }
        return null;
    }

    /// <summary>
    /// Counts a family only when its tier-1 id is owned. A player holding only a family's tier-2 id
    /// adds nothing here, even though GetEquippedSpell would return that spell.
    /// </summary>
    public int GetEquippedSpellsCount(){
        int count = 0;
        if( HasSkill( "spell_explosion1" ) ){
            count++;
        }

        if( HasSkill( "spell_lightingstrike1" ) ){
            count++;
        }
        
        if( HasSkill( "spell_tornado1" ) ){
            count++;
        }
        return count;
    }

    public bool HasSkill( string id ) {
        return m_skillLevels.ContainsKey( id );
    }

    /// <summary>
    /// Returns 0 for a skill that isn't owned. To tell that apart from an owned skill stored at
    /// level 0, use HasSkill.
    /// </summary>
    public int GetSkillLevel( string id ) {
        if( m_skillLevels.ContainsKey( id ) ) {
            return m_skillLevels[ id ];
        }

        return 0;
    }

    /// <summary>
    /// Collects the capped values in a separate dictionary first, because a Dictionary cannot be
    /// changed while it is being enumerated. They are then written back. A stored 7 against a
    /// MaxLevel of 5 becomes 5. Every stored id needs a skill asset, because the lookup's MaxLevel
    /// is read without a null check.
    /// </summary>
    private void CorrectSkillLevels()
    {
        GameDataAssets assets = GameData.GetInstance().GetAssetsData();

        Dictionary< string, int > correctedSkillLevels = new Dictionary<string, int>();
        foreach (KeyValuePair<string, int> level in m_skillLevels)
        {
            SkillDef skill = assets.GetSkillAssetByID(level.Key);
            if ( level.Value > skill.MaxLevel )
            {
                correctedSkillLevels.Add( level.Key, skill.MaxLevel );
            }
            else
            {
                correctedSkillLevels.Add( level.Key, level.Value );
            }
        }

        // Update into the actual object
        foreach (KeyValuePair<string, int> level in correctedSkillLevels)
        {
            m_skillLevels[ level.Key ] = level.Value;
        }    
    }
    
    public int GetSkillsCount() {
        return m_skillLevels.Count;
    }
        
    public int GetInvitedFriendsCount() {
        return m_invitedFriendsCount;
    }

    public void SetInvitedFriendsCount( int invitedFriendsCount ) {
        m_invitedFriendsCount = invitedFriendsCount;
    }

    public bool IsLikedFBPage {
        get {
            return m_isLikedFBPage;
        }

        set {
            m_isLikedFBPage = value;
        }
    }

    public bool IsFollowedTwitter {
        get {
            return m_isFollowedTwitter;
        }

        set {
            m_isFollowedTwitter = value;
        }
    }

    public bool IsToldFBFriend {
        get {
            return m_isToldFBFriend;
        }

        set {
            m_isToldFBFriend = value;
        }
    }

    public bool IsGameCompleted {
        get {
            return m_isGameCompleted;
        }

        set {
            m_isGameCompleted = value;
        }
    }

    public DateTime LastTimeVisitedRewards {
        get {
            return m_lastTimeVisitedRewards;
        }

        set {
            m_lastTimeVisitedRewards = value;
        }
    }

    /// <summary>
    /// Maps an ESkillIDs value to the string id used as a key in the skill dictionary, and returns
    /// null for any unmapped value. The returned strings must match character for character the
    /// literals tested in GetEquippedSpell, GetEquippedSpellsCount and the reward multipliers, or
    /// those checks never see the skill.
    /// </summary>
    public static string ParseSkillID( int ID ) {
        switch( ID ){
            case (int)ESkillIDs.criticalShot: return "skill_criticalshot";
            case (int)ESkillIDs.criticalPower: return "skill_criticalpower";
            case (int)ESkillIDs.goldHunter: return "skill_goldhunter";
            case (int)ESkillIDs.transcendency: return "skill_transcendency";

            case (int)ESkillIDs.transmutation: return "skill_transmutation";
            case (int)ESkillIDs.repeal: return "skill_repeal";
            case (int)ESkillIDs.haste: return "skill_haste";
            case (int)ESkillIDs.bargain: return "skill_bargain";

            case (int)ESkillIDs.stunningArrow: return "skill_stunningarrow";
            case (int)ESkillIDs.raven: return "skill_raven";
            case (int)ESkillIDs.penetration: return "skill_penetration";
            case (int)ESkillIDs.multipleArrows: return "skill_multiplearrows";
            case (int)ESkillIDs.singleShot: return "skill_singleshot";

            case (int)ESkillIDs.wall1: return "skill_wall1";
            case (int)ESkillIDs.deflection: return "skill_deflection";
            case (int)ESkillIDs.wall2: return "skill_wall2";
            case (int)ESkillIDs.wall3: return "skill_wall3";
            case (int)ESkillIDs.mines1: return "skill_mines1";
            case (int)ESkillIDs.moat: return "skill_moat";
            case (int)ESkillIDs.damageReduction: return "skill_damagereduction";
            case (int)ESkillIDs.mines2: return "skill_mines2";
            case (int)ESkillIDs.wall4: return "skill_wall4";
            case (int)ESkillIDs.mines3: return "skill_mines3";
            case (int)ESkillIDs.lavaDyke: return "skill_lavadyke";
            case (int)ESkillIDs.wall5: return "skill_wall5";

            case (int)ESkillIDs.spellExplosion1: return "spell_explosion1";
            case (int)ESkillIDs.mana: return "skill_mana";
            case (int)ESkillIDs.manaRegeneration: return "skill_manaregeneration";

            case (int)ESkillIDs.spellLightningStrike1: return "spell_lightingstrike1";
            case (int)ESkillIDs.spellTornado1: return "spell_tornado1";
            case (int)ESkillIDs.improvedFormula: return "skill_improvedformula";

            case (int)ESkillIDs.spellExplosion2: return "spell_explosion2";
            case (int)ESkillIDs.spellLightningStrike2: return "spell_lightingstrike2";
            case (int)ESkillIDs.spellTornado2: return "spell_tornado2";

            case (int)ESkillIDs.spellExplosion3: return "spell_explosion3";
            case (int)ESkillIDs.spellLightningStrike3: return "spell_lightingstrike3";
            case (int)ESkillIDs.spellTornado3: return "spell_tornado3";
            
            case (int)ESkillIDs.ballista1: return "skill_ballista1";
            case (int)ESkillIDs.ballista2: return "skill_ballista2";

            default: return null;
        }
    }
}
