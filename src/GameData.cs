/*
 * A persistent singleton component that owns all saved state, split between one main save file
 * shared by every profile and one game save file per profile. The main file holds the data
 * version, the profile list, the current profile, settings, the premium and rated flags, and
 * achievements. The profile's file holds player, inventory, level, intervention and tutorial data.
 * LoadGameData must run first; it picks the current profile, LoadGameSave then reads that
 * profile's file, and SaveGame writes both files only once a game save has been loaded or created.
 * Profiles are kept sorted newest first, so index 0 is the fallback profile.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

// GameData class, singleton
public class GameData : MonoBehaviour
{
	/// <summary>
	/// Written into both save files by every SaveGame; a game save missing its version key is read
	/// as this value.
	/// </summary>
	public const int GAMEDATA_VERSION = 11;
	public const int PREMIUM_KEY_SOFT_CURRENCY_BOOST = 20;
	public const int PREMIUM_KEY_HARD_CURRENCY_BOOST = 20;
	public const int PREMIUM_KEY_XP_BOOST = 20;
	
	/// <summary>
	/// Set only by the first instance's Awake; GetInstance returns null before that.
	/// </summary>
	private static GameData s_instance = null;
	
	/// <summary>
	/// Holds the version read from the current profile's save until the next SaveGame stamps both
	/// fields with GAMEDATA_VERSION.
	/// </summary>
	private static int s_gameDataVersion = GAMEDATA_VERSION;
	private static int s_mainDataVersion = GAMEDATA_VERSION;
	
    private SGSaveFile m_mainSaveFile = new SGSaveFile("save_main");
	/// <summary>
	/// Created per profile and named by the profile's GetSaveFileName; null until a profile's save
	/// is loaded or created.
	/// </summary>
	private SGSaveFile m_gameSaveFile = null; // save data for current profile (when a player was choosed)
    
    /// <summary>
    /// Stays null until LoadGameData runs; after each SaveProfiles it is sorted by descending
    /// timestamp.
    /// </summary>
    private List<GameDataProfile> m_profilesData = null; // all profiles of the player
    private GameDataProfile m_currentProfile = null; // the last profile the player chose
	private GameDataPlayer m_playerData = null; // the last profile data that a player chose
    private GameDataLevel m_levelData = null;
    private GameDataAssets m_assets = null; // all assets
    private GameDataSettings m_settings = null; // game settings
	private GameDataInterventions m_interventionsData = null; // the player's interventions state
    private GameDataTutorials m_tutorialsData = null; // the player's tutorials state
	
	/// <summary>
	/// Cleared whenever a game save is loaded or a profile is created; AddRewardForKill adds earned
	/// currency and experience to it.
	/// </summary>
	private GameDataLevelResult m_levelResultData = new GameDataLevelResult(); // temporary data for collected items for a level
    private Inventory m_inventory = new Inventory(); // temporary data for character

	private bool m_isMainSaveLoaded = false;
	/// <summary>
	/// Gates SaveGame; only LoadGameSave and CreateNewProfile set it.
	/// </summary>
	private bool m_isGameSaveLoaded = false;
    private bool m_isInitialised = false;
	/// <summary>
	/// LoadGameData reads the stored flag only while this is false, so a key granted through
	/// SetHasPremiumKey before loading is not replaced by a stored false.
	/// </summary>
	private bool m_hasPremiumKey = false;
	private bool m_hasRatedGame = false;
	
	/// <summary>
	/// Maps a feature id to the level that must be unlocked for it; ids that are not keys here are
	/// never reported unlocked.
	/// </summary>
	private Dictionary<string, string> m_featureUnlocks = new Dictionary<string, string> {
		{ "SkillsShop", "S1F2" },
		{ "WeaponsShop", "S1F3" },
        { "ManaRefill", "S1F3_2A" },
        { "RewardedVideos", "S1F3_2A" },
		{ "FacebookLike", "S1F5A" },
		{ "FacebookLike2", "S1F5B" },
		{ "FacebookInvite", "BLOCKED" },
		{ "TwitterFollow", "S1F5A" },
		{ "TwitterFollow2", "S1F5B" },
		{ "TellFBFriend1", "S2S1" },
		{ "TellFBFriend2", "S3D1" },
        { "RateGame", "S1F5A" },
        { "RateGame2", "S1F5B" },
	};
	
	// this is used for easy debugging, in order to NOT save game data
	private bool m_enableSave = true;
	
	// constructor
	public GameData()
    {
		
	}
	
	/// <summary>
	/// Awake this instance.
	/// </summary>
    void Awake()
    {
		// Only the first instance becomes the singleton and survives scene loads; a later instance
		// still runs Initialise on itself.
		if (GameData.s_instance == null)
		{
			GameData.s_instance = this;
			GameObject.DontDestroyOnLoad(this);
		}
		
		// allow the player to use the device without affecting the game screen
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
        Initialise();
    }
	
	void OnApplicationQuit()
	{
		// SaveGame returns at once if no game save is loaded, so quitting from profile selection
		// writes nothing.
		SaveGame();
	}

	void OnApplicationPause(bool paused)
	{
		if (paused == true)
		{
			// Saves only when the app is paused, not when it resumes.
			SaveGame();
		}
	}

    /// <summary>
    /// Initialise this instance.
    /// </summary>
    public void Initialise()
    {
        // Repeat calls do nothing, so ES2 and SkillSystem are set up at most once per instance.
        if (m_isInitialised == true)
        {
            return;
        }

        if (m_assets == null)
        {
            m_assets = new GameDataAssets();
        }

		if (ES2.initialised == false)
		{
			ES2.Init();
		}

        SkillSystem.Initialise();        

        m_isInitialised = true;
    }

    public void LoadAssets()
    {
        // Creates the assets holder if Initialise has not already done so.
        if (m_assets == null)
        {
            m_assets = new GameDataAssets();
        }

        m_assets.LoadAllAssets();
    }
	
	/// <summary>
	/// Loads all the game data.
	/// </summary>
	public void LoadGameData()
	{
		// With zero stored profiles this stays null and IsFirstPlayer reports true.
		m_currentProfile = null;

		// load the main save file
        m_mainSaveFile.StartRead();

		// If the key is missing, the previous static value is kept.
		s_mainDataVersion = m_mainSaveFile.Read<int>("GameData.MainDataVersion", s_mainDataVersion);

		// load all save files from all player profiles
		int playerProfilesCount = m_mainSaveFile.Read<int>("GameData.ProfilesCount", 0);
		m_profilesData = new List<GameDataProfile>();

		// Reads profiles under the keys Profile0 through Profile(count-1), the same keys
		// SaveProfiles writes.
		for (int i = 0; i < playerProfilesCount; i++)
		{
			GameDataProfile profile = new GameDataProfile();
			profile.Load(m_mainSaveFile, "GameData.Profile" + i);
			m_profilesData.Add(profile);
		}

		// try to load the last played profile
		if (m_profilesData.Count > 0)
		{
			// This is the same object as list entry 0, so reloading it from the CurrentProfile key
			// changes that list entry in place.
			m_currentProfile = m_profilesData[0];
			m_currentProfile.Load(m_mainSaveFile, "GameData.CurrentProfile");
		}

		m_settings = new GameDataSettings();
		m_settings.Load(m_mainSaveFile);

		// check if the player has already unlocked all levels
		if (m_hasPremiumKey == false)
		{
			m_hasPremiumKey = m_mainSaveFile.Read<bool>("GameData.HasPremiumKey", m_hasPremiumKey);
		}

		m_hasRatedGame = m_mainSaveFile.Read<bool>("GameData.HasRatedGame", m_hasRatedGame);

		// Achievements must be read before EndRead closes the main file.
		SGAchievementsManager.Instance.LoadAchievements(m_mainSaveFile);

        m_mainSaveFile.EndRead();
		
		// set background music and sfx volume
		if (MasterAudio.Instance != null)
		{
			// Settings reach the audio only if a MasterAudio instance exists at load time.
			MasterAudio.PlaylistMasterVolume = m_settings.MusicVolume;
			
			if (m_settings.IsMusicMuted == true)
			{
				MasterAudio.MutePlaylist();
			}
			
			if (m_settings.IsSfxMuted == true)
			{
				// SFX mute is done by zeroing the master level; the stored SFXVolume is left
				// unchanged.
				MasterAudio.MasterVolumeLevel = 0.0f;
			}
			else
			{
				MasterAudio.MasterVolumeLevel = m_settings.SFXVolume;
			}
		}

		m_isMainSaveLoaded = true;
	}
	
	/// <summary>
	/// Loads the game save.
	/// </summary>
	public void LoadGameSave()
	{
		// Needs m_currentProfile to be set; LoadGameData sets it only when at least one profile
		// exists.
		m_inventory.Clear();
		m_levelResultData.Clear();

		// load the game save file
		m_gameSaveFile = new SGSaveFile(m_currentProfile.GetSaveFileName());
        m_gameSaveFile.StartRead();

		s_gameDataVersion = m_gameSaveFile.Read<int>("GameData.GameDataVersion", GAMEDATA_VERSION);

		// New objects are made on each load so no data from the previous profile carries over.
		m_playerData = new GameDataPlayer();
        m_levelData = new GameDataLevel();
		m_interventionsData = new GameDataInterventions();
        m_tutorialsData = new GameDataTutorials();

		// read all data from game save file into variables
		m_playerData.Load(m_gameSaveFile);
		m_inventory.Load(m_gameSaveFile);
		m_levelData.Load(m_gameSaveFile);
		m_interventionsData.Load(m_gameSaveFile);
		m_tutorialsData.Load(m_gameSaveFile);
		
        m_gameSaveFile.EndRead();
		
		// Runs only after the intervention and tutorial data for this save have been loaded.
		InterventionManager.GetInstance().Initialise();
		TutorialManager.GetInstance().Initialise();

		m_isGameSaveLoaded = true;
	}
	
	/// <summary>
	/// Creates the default.
	/// </summary>
	public void CreateDefault()
	{
		// Gives new and reset profiles the starting bow, already equipped.
		m_inventory.AddWeapon("bow_default", 1);
		m_inventory.EquipWeapon("bow_default");
	}
	
	/// <summary>
	/// Saves the game.
	/// </summary>
	public void SaveGame()
	{
		// Nothing is written while saving is off or before any game save exists.
		if (m_enableSave == false || m_isGameSaveLoaded == false)
		{
			return;
		}

		// Both versions are stamped as current, since everything written below uses the current
		// format.
		s_gameDataVersion = GAMEDATA_VERSION;
		s_mainDataVersion = GAMEDATA_VERSION;

		// don't attempt to save game if it's null
		if (m_gameSaveFile != null)
		{
			// Skipped when the last profile was deleted and the file was cleared; the main file is
			// still written.
			m_gameSaveFile.StartWrite();

			m_gameSaveFile.Write<int>("GameData.GameDataVersion", s_gameDataVersion);

			m_playerData.Save(m_gameSaveFile);
			m_inventory.Save(m_gameSaveFile);
			m_levelData.Save(m_gameSaveFile);
			m_interventionsData.Save(m_gameSaveFile);
			m_tutorialsData.Save(m_gameSaveFile);

            m_gameSaveFile.EndWrite();
		}

        m_mainSaveFile.StartWrite();

		m_mainSaveFile.Write<int>("GameData.MainDataVersion", s_mainDataVersion);
		
		// SaveProfiles opens no write span of its own, so it must run between StartWrite and
		// EndWrite, as it does here and in DeleteProfile and SelectProfile.
		SaveProfiles();

		m_mainSaveFile.Write<bool>("GameData.HasPremiumKey", m_hasPremiumKey);
		m_mainSaveFile.Write<bool>("GameData.HasRatedGame", m_hasRatedGame);
		
		SGAchievementsManager.Instance.SaveAchievements(m_mainSaveFile);
		
        m_mainSaveFile.EndWrite();
	}
	
	public void SaveSettings()
	{
        // Writes only the settings and ignores the game save loaded flag.
        m_mainSaveFile.StartWrite();

		m_settings.Save(m_mainSaveFile);
		
		m_mainSaveFile.EndWrite();
	}
	
	/// <summary>
	/// Saves the game profiles.
	/// </summary>
	private void SaveProfiles()
    {
        // store data for the profile that player already chose
        if (m_currentProfile != null)
        {
			if (m_playerData != null)
			{
				// Copies the player's level into the profile summary shown in the list.
				m_currentProfile.SetPlayerLevel(m_playerData.GetLevel());
			}

			// LoadGameData reads this key back into list entry 0.
			m_currentProfile.Save(m_mainSaveFile, "GameData.CurrentProfile");

            // update the info about the current profile for multiple profiles
            for (int i = 0; i < m_profilesData.Count; i++)
            {
                // Profiles are matched by save file name. The indexed write here comes before the
                // sort, so the full rewrite below can replace it.
                if (m_currentProfile.GetSaveFileName() == m_profilesData[i].GetSaveFileName())
                {
					if (m_playerData != null)
					{
						m_profilesData[i].SetPlayerLevel(m_playerData.GetLevel());
					}
                    m_profilesData[i].Save(m_mainSaveFile, "GameData.Profile" + i);
                }
            }
        }
		
		// sort profiles from the last played to the first one played 
		m_profilesData.Sort(delegate(GameDataProfile profile1, GameDataProfile profile2) {
			// Arguments are swapped to give descending order; timestamps 5 and 9 sort as 9 then 5.
			return profile2.GetTimeStamp().CompareTo(profile1.GetTimeStamp());
		});

        // write all game profiles that the player played
		m_mainSaveFile.Write<int>("GameData.ProfilesCount", m_profilesData.Count);

        for (int i = 0; i < m_profilesData.Count; i++)
        {
            m_profilesData[i].Save(m_mainSaveFile, "GameData.Profile" + i);
        }
    }
	
	/// <summary>
	/// Needs m_profilesData, so LoadGameData must have run. The new profile becomes current, gets
	/// fresh default data and is saved at once.
	/// </summary>
	public void CreateNewProfile(string playerName)
	{
		GameDataProfile newProfile = new GameDataProfile(playerName);
		m_profilesData.Add(newProfile);
		
		m_profilesData.Sort(delegate(GameDataProfile profile1, GameDataProfile profile2) {
			return profile2.GetTimeStamp().CompareTo(profile1.GetTimeStamp());
		});
		
		m_currentProfile = newProfile;

		m_gameSaveFile = new SGSaveFile(m_currentProfile.GetSaveFileName());

		m_playerData = new GameDataPlayer(playerName);
		m_levelData = new GameDataLevel();
		m_interventionsData = new GameDataInterventions();
		m_tutorialsData = new GameDataTutorials();

		m_interventionsData.Initialise();
		m_interventionsData.CreateDefault();
		m_tutorialsData.Initialise();
		m_tutorialsData.CreateDefault();

		InterventionManager.GetInstance().Initialise();
		TutorialManager.GetInstance().Initialise();

		m_inventory.Clear();
		m_levelResultData.Clear();
		
		CreateDefault();
		// Set before SaveGame so that the save is not skipped.
		m_isGameSaveLoaded = true;
		SaveGame();
	}
	
	public void DeleteProfile(GameDataProfile profile)
	{
		// Removed first so the fallback below cannot pick the deleted profile.
		m_profilesData.Remove(profile);
		
		if (m_currentProfile == profile)
		{
			m_currentProfile = null;
			
			if (m_profilesData.Count > 0)
			{
				// Falls back to the most recently played profile, whose own save is loaded in place
				// of the deleted player's; with none left, nothing is written for the deleted one.
				m_currentProfile = m_profilesData[0];
				LoadGameSave();
			}
			else
			{
				m_gameSaveFile = null;
			}
		}

		// Runs after any fallback save has been loaded.
		profile.Delete();

		// Rewrites the profile list without the deleted entry.
		m_mainSaveFile.StartWrite();
		SaveProfiles();
		m_mainSaveFile.EndWrite();
	}
	
	private void DeleteAllProfiles()
	{
		// Each call removes entry 0, so the loop ends. Each remaining profile's save is loaded as
		// the fallback and then deleted in turn.
		while (m_profilesData.Count > 0)
		{
			DeleteProfile(m_profilesData[0]);
		}
	}
	
	public void SelectProfile(GameDataProfile profile)
	{
		// Only records the choice and rewrites the profile list; LoadGameSave is still needed to
		// read this profile's data.
		m_currentProfile = profile;

		m_mainSaveFile.StartWrite();
		SaveProfiles();
		m_mainSaveFile.EndWrite();
	}
	
	public GameDataProfile GetCurrentProfile()
	{
		return m_currentProfile;
	}

	/// <summary>
	/// Resets this instance.
	/// </summary>
	public void Reset()
	{
		// Intervention and tutorial progress are kept; player, level and inventory return to their
		// defaults and are then saved.
		m_playerData.Reset();
		m_levelData.Reset();
		m_inventory.Clear();
		
		CreateDefault();
		SaveGame();
	}
	
	public void WinGame(LevelDef levelDef, EDifficulty difficulty)
	{
		
	}
	
	private void AddRewardForKill(AIEnemy enemy)
	{
		// Adds one kill's reward to the level result. With reward 50 and a gold hunter skill value
		// of 20, the reward is 50 + 10 = 60. The cast truncates, so 7 at 15% gives 7 + 1 = 8.
		GameDataPlayer playerData = GameData.GetInstance().GetPlayerData();
		GameDataLevelResult levelResultData = GameData.GetInstance().GetLevelResultData();
		
		bool hasSkillGoldHunter = playerData.HasSkill("skill_goldhunter");
		
		int currencyReward = enemy.CurrencyReward;
		
		// if player has goldHunter skill, increase more the reward
		if (hasSkillGoldHunter == true)
		{
			float skillGoldValue = SkillSystem.GetSkillValue("skill_goldhunter");
			currencyReward += (int)(currencyReward * skillGoldValue / 100.0f);
		}
		
		levelResultData.EarnedSoftCurrency += currencyReward;
		levelResultData.EarnedExperience += enemy.ExpReward;
	}
    
    public bool IsFeatureUnlocked(string featureId)
    {
		// Before any game save is loaded, no feature is unlocked.
		if (m_levelData == null)
		{
			return false;
		}
        return (m_featureUnlocks.ContainsKey(featureId) && m_levelData.IsLevelUnlocked(m_featureUnlocks[featureId], 1));
    }
	
	public void SetHasPremiumKey(bool hasPremiumKey)
	{
		m_hasPremiumKey = hasPremiumKey;
	}
	
	public bool HasPremiumKey()
	{
		return m_hasPremiumKey;
	}
	
	public bool HasRatedGame
	{
		get
		{
			return m_hasRatedGame;
		}
		set
		{
			m_hasRatedGame = value;
		}
	}
	
	public bool CanShowInterstitials()
	{
		if (m_levelData == null)
		{
			return false;
		}
		// Interstitials need a game save loaded, no premium key, and a current world other than
		// "Scene_Forest".
		return (HasPremiumKey() == false && m_levelData.GetCurrentWorldID() != "Scene_Forest");
	}
	
	public bool CanShowCrossPromotion()
	{
		if (m_levelData == null)
		{
			return false;
		}
		// Cross promotion needs no premium key and level "S1F3_2A" unlocked.
		return (HasPremiumKey() == false && m_levelData.IsLevelUnlocked("S1F3_2A", 1) == true);
	}
	
	public bool IsFirstPlayer()
	{
		// True before LoadGameData runs, or when no profiles exist.
		return (m_profilesData == null || m_profilesData.Count == 0);
	}
	
	public float GetDifficultyTotalUnitsMultiplier(LevelDef levelDef, EDifficulty difficulty)
	{
		// Any difficulty not listed falls back to the Normal multiplier.
		switch (difficulty)
		{
			case EDifficulty.Normal:
			{
				return levelDef.NormalTotalUnitsMultiplier;
			}
			case EDifficulty.Hard:
			{
				return levelDef.HardTotalUnitsMultiplier;
			}
			case EDifficulty.VeryHard:
			{
				return levelDef.VeryHardTotalUnitsMultiplier;
			}
		}
		return levelDef.NormalTotalUnitsMultiplier;
	}
	
	public float GetDifficultyTimeSpawnMultiplier(LevelDef levelDef, EDifficulty difficulty)
	{
		switch (difficulty)
		{
			case EDifficulty.Normal:
			{
				return levelDef.NormalTimeSpawnMultiplier;
			}
			case EDifficulty.Hard:
			{
				return levelDef.HardTimeSpawnMultiplier;
			}
			case EDifficulty.VeryHard:
			{
				return levelDef.VeryHardTimeSpawnMultiplier;
			}
		}
		return levelDef.NormalTimeSpawnMultiplier;
	}

	public bool IsGameSaveLoaded()
	{
		return m_isGameSaveLoaded;
	}
	
	public int GetProfilesCount()
	{
		if (m_profilesData == null)
		{
			return 0;
		}
		return m_profilesData.Count;
	}
	
	public GameDataProfile GetProfile(int index)
	{
		// The List indexer throws when the index is out of range.
		return m_profilesData[index];
	}
	
	public Inventory GetInventory()
    {
        return m_inventory;
    }
	
	public GameDataPlayer GetPlayerData()
	{
		return m_playerData;
	}
	
    public GameDataAssets GetAssetsData()
    {
        return m_assets;
    }
    
    public GameDataSettings GetSettings()
    {
        return m_settings;
    }
	
	public bool EnableSave
	{
		get
		{
			return m_enableSave;
		}
		set
		{
			m_enableSave = value;
		}
	}
    
	public GameDataInterventions GetInterventionsData()
	{
		return m_interventionsData;
	}
	
    public GameDataTutorials GetTutorialsData()
    {
        return m_tutorialsData;
    }
	
    public GameDataLevel GetLevelData()
    {
        return m_levelData;
    }
	
	public GameDataLevelResult GetLevelResultData()
	{
		return m_levelResultData;
	}
	
	public static int GameDataVersion
	{
		get
		{
			// This is the version read from the current profile's save, or GAMEDATA_VERSION after
			// any save.
			return s_gameDataVersion;
		}
	}

    public static GameData GetInstance()
	{
		return s_instance;
	}
}
