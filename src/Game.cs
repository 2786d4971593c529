/*
 * Runs one level session from setup to results. OnEnter configures the enemy spawner, mine spawner
 * and spell collider from the level definition, the static difficulty and the player's skills, and
 * leaves the state at Started. OnGameStarted starts mines at once and, after a short delay, starts
 * enemy spawning and switches to Running. While Running, Update ends the game as a loss when
 * player health drops below 1, or as a win when the enemy list is empty and the spawner reports it
 * is finished. OnGameEnd writes rewards, stars and stats into the shared level result, then shows
 * the results popup, while Reset clears everything back to None.
 */
using System;
using System.Collections;
using UnityEngine;
using com.ootii.Messages;

using System.Collections.Generic;

public class Game : MonoBehaviour
{
    /// <summary>
    /// Session lifecycle: None until OnEnter, Started until DelayedInit, Running while play is
    /// live, Paused through PauseGame, Ended once OnGameEnd has run.
    /// </summary>
    private enum EState
    {
        None,
        Started,
        Running,
        Paused,
        Ended,
    }

    [SerializeField] EnemySpawner       m_spawner;
    [SerializeField] Castle             m_castle;
    [SerializeField] MineSpawner        m_mineSpawner;
    [SerializeField] Player             m_player;
    [SerializeField] GameObject         m_spellsColider;
    [SerializeField] Vector3            m_spell1ColliderPosition;
    [SerializeField] Vector3            m_spell2ColliderPosition;
    [SerializeField] Vector3            m_spell3ColliderPosition;

    private LevelDef                    m_selectedLevelDef;
    /// <summary>
    /// Static, so the difficulty can be set through SetSelectedLevelDifficulty before any Game
    /// exists, and it stays the same across instances.
    /// </summary>
    private static EDifficulty          s_selectedDifficulty;
    private EState                      m_state;
    /// <summary>
    /// Starts at the spawner's difficulty-scaled TotalUnits and grows by one for each summoned
    /// enemy; only read through GetNumberEnemiesToKill.
    /// </summary>
    private int                         m_enemiesToKill;
    private int                         m_killedEnemies;
    private float                       m_elapsedTime;
    private bool                        m_usedSpell;
    private bool                        m_shootingTutorialEnded;
    private bool                        m_isBossFight;
    /// <summary>
    /// Set in Awake, so the most recently woken Game is the one GetInstance returns.
    /// </summary>
    private static Game                 s_instance = null;
    /// <summary>
    /// Live enemies: added by the spawner callback and by summons, removed on death; the win check
    /// in Update needs this list empty.
    /// </summary>
    private List<GameObject>            m_enemies = new List<GameObject>();
    private GameDataPlayer              m_playerData = null;
    private SGAchievementsManager       m_achievementManager = null;

    #region UNITY METHODS

    void Awake()
    {
        s_instance = this;
    }

    // Update is called once per frame
    void Update()
    {
        // Nothing runs before OnEnter, after Reset (which nulls the spawner and level) or while
        // paused; in Started and Ended the timer still advances.
        if (m_spawner == null || m_selectedLevelDef == null || m_state == EState.Paused || m_state == EState.None)
        {
            return;
        }

        m_elapsedTime += Time.deltaTime;

        // End checks only run while Running, and loss is tested first, so if health falls below 1
        // in the same frame as the last kill, the result is a loss.
        if (m_state != EState.Ended && m_state == EState.Running)
        {
            if (m_player.CurrentHealth < 1.0f)
            {
                OnGameEnd(false);
            }
            else if(m_enemies.Count <= 0 && m_spawner.IsFinished())
            {
                OnGameEnd(true);
            }
        }
    }

    #endregion

    #region GAME EVENTS
    /// <summary>
    /// Prepares a session; ResetStats runs first so enemies and counters from a previous run are
    /// dropped before the new level is configured.
    /// </summary>
    public void OnEnter(LevelDef levelDef)
    {
        ResetStats();
        m_selectedLevelDef = levelDef;

        m_castle.Initialise();

        GameData gameData = GameData.GetInstance();

        m_playerData = gameData.GetPlayerData();
        m_achievementManager = SGAchievementsManager.Instance;

        // Scales the level's unit count and spawn interval by difficulty; the int cast truncates,
        // e.g. 25 units at 1.3 gives 32.5, stored as 32.
        float difficultyTotalUnitsMultiplier = gameData.GetDifficultyTotalUnitsMultiplier(levelDef, s_selectedDifficulty);
        float timeSpawnMultiplier = gameData.GetDifficultyTimeSpawnMultiplier(levelDef, s_selectedDifficulty);

        m_spawner.EasyUnits  = m_selectedLevelDef.EasyUnits;
        m_spawner.MediumUnits = m_selectedLevelDef.MediumUnits;
        m_spawner.HardUnits = m_selectedLevelDef.HardUnits;
        m_spawner.TotalUnits = (int)(m_selectedLevelDef.TotalUnits * difficultyTotalUnitsMultiplier);
        m_spawner.SpawnTime = m_selectedLevelDef.SpawnTime * timeSpawnMultiplier;
        m_spawner.SetEnemySpawnedCallback(OnEnemySpawned);

        m_enemiesToKill = m_spawner.TotalUnits;

        GameObject bossPrefab = m_selectedLevelDef.GetBossPrefab();

        // A boss appears only while the level is still uncompleted, so on replays m_isBossFight is
        // false and the reward falls back to the difficulty reward.
        if (bossPrefab != null && !gameData.GetLevelData().IsLevelCompleted(m_selectedLevelDef.GetID()))
        {
            m_spawner.SetBoss(bossPrefab, m_selectedLevelDef.GetBossTimeToSpawn());
            m_isBossFight = true;
        }
        else
        {
            m_isBossFight = false;
        }

        // Tiers are checked from highest down, so only the best owned mine skill applies; with
        // none, the mine spawner keeps its current settings. Damage is written to the prefab's
        // script, so it applies to mines spawned from it.
        if (m_playerData.HasSkill("skill_mines3"))
        {
            m_mineSpawner.MinesPerSpawn = 4;
            m_mineSpawner.MaxMines = 24;
            m_mineSpawner.SpawnTime = 11.0f;
            m_mineSpawner.GetMinePrefabScript().Damage = SkillSystem.GetSkillValue("skill_mines3");
        }
        else if(m_playerData.HasSkill("skill_mines2"))
        {
            m_mineSpawner.MinesPerSpawn = 3;
            m_mineSpawner.MaxMines = 22;
            m_mineSpawner.SpawnTime = 12.0f;
            m_mineSpawner.GetMinePrefabScript().Damage = SkillSystem.GetSkillValue("skill_mines2");
        }
        else if (m_playerData.HasSkill("skill_mines1"))
        {
            m_mineSpawner.MinesPerSpawn = 2;
            m_mineSpawner.MaxMines = 20;
            m_mineSpawner.SpawnTime = 13.0f;
            m_mineSpawner.GetMinePrefabScript().Damage = SkillSystem.GetSkillValue("skill_mines1");
        }

        // With no spells equipped the collider is hidden; counts 1 to 3 pick a preset position,
        // and any other count keeps its current position.
        int equippedSpellsCount = m_playerData.GetEquippedSpellsCount();

        if (equippedSpellsCount == 0)
        {
            m_spellsColider.SetActive(false);
        }
        else
        {
            m_spellsColider.SetActive(true);
        }

        switch (equippedSpellsCount)
        {
            case 1:
                m_spellsColider.transform.localPosition = m_spell1ColliderPosition;
                break;
            case 2:
                m_spellsColider.transform.localPosition = m_spell2ColliderPosition;
                break;
            case 3:
                m_spellsColider.transform.localPosition = m_spell3ColliderPosition;
                break;
        }

        // Running is reached only through OnGameStarted and DelayedInit.
        m_state = EState.Started;
    }
    /// <summary>
    /// Time scale is restored because pausing leaves it at 0; StopAllCoroutines cancels a pending
    /// DelayedInit or DisplayResults.
    /// </summary>
    public void OnExit()
    {
        Reset();
        Time.timeScale = 1.0f;

        StopAllCoroutines();

        MessageDispatcher.SendMessage("OnGameExit");
    }

    /// <summary>
    /// Unlike OnExit, this keeps coroutines running and sends no message.
    /// </summary>
    public void OnRestart()
    {
        Reset();
        Time.timeScale = 1.0f;
    }

    /// <summary>
    /// The SSController parameter is not read; the signature lets this method be passed to
    /// ShowPopup in DisplayResults. Any state other than None, including Ended, becomes Paused.
    /// </summary>
    public void PauseGame(SSController ctrl = null)
    {
        if (m_state == EState.None)
        {
            return;
        }

        m_spawner.PauseSpawning();
        m_state      = EState.Paused;
        Time.timeScale = 0.0f;
    }

    /// <summary>
    /// Sets Running from any state except None, including Started and Paused.
    /// </summary>
    public void ResumeGame()
    {
        if(m_state == EState.None)
        {
            return;
        }

        m_state = EState.Running;
        Time.timeScale = 1.0f;
        m_spawner.ResumeSpawning();
    }

    /// <summary>
    /// Only a Running session can end, so a second call in the same session returns early once the
    /// state is Ended.
    /// </summary>
    public void OnGameEnd(bool succeeded)
    {
        if (m_state == EState.Ended || m_state != EState.Running)
        {
            return;
        }

        GameData gameData = GameData.GetInstance();
        GameDataLevelResult result = gameData.GetLevelResultData();
        GameDataLevel level = gameData.GetLevelData();

        m_mineSpawner.StopSpawning();

        result.GameSucceeded = succeeded;

        //LEVEL REWARD BASED ON DIFFICULTY SELECTED
        if (m_isBossFight && succeeded == true)
        {
            result.BaseReward = m_selectedLevelDef.BossReward;
        }
        else
        {
            if (s_selectedDifficulty == EDifficulty.Normal)
            {
                result.BaseReward = m_selectedLevelDef.NormalReward;
            }
            else if (s_selectedDifficulty == EDifficulty.Hard)
            {
                result.BaseReward = m_selectedLevelDef.HardReward;
            }
            else
            {
                result.BaseReward = m_selectedLevelDef.VeryHardReward;
            }
        }

        //EXTRA REWARD BASED ON HEALTH REMAINING
        int healtPercentage = (int)((m_player.CurrentHealth / m_player.MaxHealth) * 100.0f);
        int stars           = 0;
        // The percentage is truncated, e.g. 74.9% becomes 74. With base 200 and 60% health, the
        // 50% tier gives HealthReward 100; at 0% there is no health reward and the base is cut,
        // 200 / 2.5 = 80.
        if (healtPercentage == 100)
        {
            result.HealthReward = result.BaseReward;
        }
        else if (healtPercentage >= 75)
        {
            result.HealthReward = (int)((75.0f * result.BaseReward) / 100.0f);
            stars               = 3;
        }
        else if (healtPercentage >= 50)
        {
            result.HealthReward = (int)((50.0f * result.BaseReward) / 100.0f);
        }
        else if (healtPercentage >= 25)
        {
            result.HealthReward = (int)((25.0f * result.BaseReward) / 100.0f);
        }
        else if (healtPercentage > 0)
        {
            result.HealthReward = (int)((10.0f * result.BaseReward) / 100.0f);
        }
        else
        {
            result.HealthReward = 0;
            result.BaseReward   = (int)(result.BaseReward / 2.5f);

            if(result.BaseReward < 0)
            {
                result.BaseReward = 0;
            }
        }

        // Final stars: 80% or more gives three, 40% or more gives two, otherwise one only on
        // success; a loss below 40% earns none.
        if (healtPercentage >= 80)
        {
            stars = 3;
        }
        else if (healtPercentage >= 40)
        {
            stars = 2;
        }
        else if(succeeded)
        {
            stars = 1;
        }

        result.CurrentHealth                = m_player.CurrentHealth;
        result.MaxHealth                    = m_player.MaxHealth;
        result.PreviousExperience           = m_playerData.GetExperience();
        result.PreviousPlayerLevel          = m_playerData.GetLevel();
        // Experience and soft currency were added up kill by kill in OnEnemyDied and are scaled by
        // the player's multipliers only here. RewardTotal is, e.g., (200 + 100) * 1.5 = 450.
        result.EarnedExperience             = (int)(result.EarnedExperience * m_playerData.GetExperienceRewardMultiplier());
        result.EarnedStars                  = stars;
        result.EnemiesKilled                = m_killedEnemies;
        result.RewardMultiplier             = m_playerData.GetHardCurrencyRewardMultiplier();
        result.RewardTotal                  = (int)((result.BaseReward + result.HealthReward) * result.RewardMultiplier);
        result.PreviousSoftCurrency         = m_playerData.GetCurrency(ECurrencyType.SoftCurrency);
        result.EarnedSoftCurrency           = (int)(result.EarnedSoftCurrency * m_playerData.GetSoftCurrencyRewardMultiplier());
        result.PreviousHardCurrency         = m_playerData.GetCurrency(ECurrencyType.HardCurrency);
        result.IsLevelCompleted             = level.IsLevelCompleted(m_selectedLevelDef.GetID());

        // Ended is set before the results coroutine starts, so any later OnGameEnd call returns
        // early.
        m_state = EState.Ended;

        StartCoroutine(DisplayResults(true));

        MessageDispatcher.SendMessage("OnGameEnded");
    }
         
    /// <summary>
    /// Called after OnEnter. Mines start immediately, while enemy spawning waits in DelayedInit;
    /// WaitForSeconds uses scaled time, so a pause during that wait delays it.
    /// </summary>
    public void OnGameStarted()
    {
        StartCoroutine(DelayedInit(0.5f));

        m_mineSpawner.StartSpawning();

        MasterAudio.FireCustomEvent("OnGameStarted", transform.position);

        SGAdvertising.RewardedVideo.Load();
        
        MessageDispatcher.SendMessage("OnGameStarted");
    }

    #endregion

    /// <summary>
    /// Waits, decides whether shooting is enabled now or after the tutorial dialog, then starts
    /// enemy spawning.
    /// </summary>
    private IEnumerator DelayedInit(float delay)
    {
        yield return new WaitForSeconds(delay);

        InterventionManager im = InterventionManager.GetInstance();

        // Only on S1F1, with dialogs on and that intervention not completed, does shooting wait for
        // the dialog callback. Everywhere else it is enabled straight away. The flag is not cleared by
        // ResetStats, so it lasts for this instance.
        if (!m_shootingTutorialEnded && im != null && im.IsEnabled && !im.IsInterventionCompleted("forest1_dialog2_seq") && m_selectedLevelDef.GetID() == "S1F1")
        {
            im.AddOnInterventionEnd("forest1_dialog2b_adonia", OnInterventionEnd);
            m_shootingTutorialEnded = true;
        }
        else
        {
            OnInterventionEnd();
        }

        // Running is set only after spawning starts, so the empty enemy list at the start cannot
        // trigger a win in Update.
        m_spawner.StartSpawning(0.0f);
        m_state = EState.Running;
    }   
    
    private void OnInterventionEnd()
    {
        m_player.SetShootingEnabled(true);
    }

    /// <summary>
    /// Registered as the spawner's callback in OnEnter; it tracks enemies without changing
    /// m_enemiesToKill, which already counts them.
    /// </summary>
    public void OnEnemySpawned(GameObject enemy)
    {
        m_enemies.Add(enemy);
    }

    /// <summary>
    /// Summoned enemies are outside the spawner's TotalUnits, so they raise the kill target here.
    /// </summary>
    public void OnEnemySummoned(GameObject enemy)
    {
        m_enemies.Add(enemy);
        m_enemiesToKill++;
    }

    /// <summary>
    /// Adds this enemy's rewards to the shared level result; removing it from the list can let
    /// Update declare a win on its next frame.
    /// </summary>
    public void OnEnemyDied(AIEnemy enemy)
    {
        UpdateKillAchievements(enemy);
        
        GameData gameData                   = GameData.GetInstance();
        GameDataLevelResult result          = gameData.GetLevelResultData();

        result.EarnedSoftCurrency           += enemy.CurrencyReward;
        result.EarnedExperience             += enemy.ExpReward;

        m_enemies.Remove(enemy.gameObject);
        m_killedEnemies++;
    }

    /// <summary>
    /// Announces the results, waits half a second of scaled time, then opens the results popup with
    /// PauseGame passed as its callback.
    /// </summary>
    public IEnumerator DisplayResults(bool succeeded)
    {
        MessageDispatcher.SendMessage("OnShowGameResults");
        yield return new WaitForSeconds(0.5f);
        
        GameSceneManager.GetInstance().ShowPopup("Popup_LevelResults", null, PauseGame);
    }

    /// <summary>
    /// Clears the shared result, returns to None and drops the spawner and level references, which
    /// makes Update return early.
    /// </summary>
    private void Reset()
    {
        GameData gameData           = GameData.GetInstance();
        GameDataLevelResult result  = gameData.GetLevelResultData();

        result.Clear();
        ResetStats();

        m_state = EState.None;

        m_spawner.StopSpawning();
        m_spawner = null;
        m_selectedLevelDef = null;
    }

    /// <summary>
    /// Leaves m_isBossFight and m_shootingTutorialEnded untouched; OnEnter sets the first again.
    /// </summary>
    private void ResetStats()
    {
        //RESET STATS
        m_enemies.Clear();
        m_enemiesToKill         = 0;
        m_killedEnemies         = 0;
        m_elapsedTime           = 0.0f;
        m_usedSpell             = false;
    }
    
    /// <summary>
    /// Matches the enemy object's name against substrings in order and increments only the first
    /// match; names with no match count toward nothing.
    /// </summary>
    private void UpdateKillAchievements(AIEnemy enemy)
    {
        if (enemy.gameObject.name.Contains("Bug"))
        {
            m_achievementManager.IncrementProgress("kill_bugs1", 1);
        }
        else if (enemy.gameObject.name.Contains("Larva1"))
        {
            m_achievementManager.IncrementProgress("kill_larvas1", 1);
        }
        else if (enemy.gameObject.name.Contains("Wasp"))
        {
            m_achievementManager.IncrementProgress("kill_wasps1", 1);
        }
        else if (enemy.gameObject.name.Contains("Ent"))
        {
            m_achievementManager.IncrementProgress("kill_ents1", 1);
        }
        else if (enemy.gameObject.name.Contains("Skeleton"))
        {
            m_achievementManager.IncrementProgress("kill_skeletons1", 1);
        }
        else if (enemy.gameObject.name.Contains("Ghoul"))
        {
            m_achievementManager.IncrementProgress("kill_ghouls1", 1);
        }
        else if (enemy.gameObject.name.Contains("EvilWatcher"))
        {
            m_achievementManager.IncrementProgress("kill_evil_watchers1", 1);
        }
        else if (enemy.gameObject.name.Contains("Elemental"))
        {
            m_achievementManager.IncrementProgress("kill_elementals1", 1);
        }
        else if (enemy.gameObject.name.Contains("Demon"))
        {
            m_achievementManager.IncrementProgress("kill_demons1", 1);
        }
    }

    #region GETTERS/SETTERS
    public LevelDef GetSelectedLevelDef()
    {
        return m_selectedLevelDef;
    }

    public static EDifficulty GetSelectedLevelDifficulty()
    {
        return s_selectedDifficulty;
    }

    /// <summary>
    /// Returns the live list itself, so changes made by callers affect the win check in Update.
    /// </summary>
    public List<GameObject> GetEnemies()
    {
        return m_enemies;
    }

    /// <summary>
    /// Gathers AIEnemy components within the distance (inclusive), in list order and not sorted;
    /// destroyed objects still in the list are skipped.
    /// </summary>
    public List<AIEnemy> GetClosestEnemies(Vector3 point, float distance)
    {
        List<AIEnemy> enemies = new List<AIEnemy>();

        for (int i = 0; i < m_enemies.Count; ++i)
        {
            GameObject e = m_enemies[i];

            if (e == null)
            {
                continue;
            }

            if (Vector3.Distance(point, e.transform.position) <= distance)
            {
                enemies.Add(e.GetComponent<AIEnemy>());
            }
        }

        return enemies;
    }

    public bool IsGamePaused()
    {
        return m_state == EState.Paused;
    }

    public bool IsGameRunning()
    {
        return m_state == EState.Running;
    }

    public bool IsGameEnded()
    {
        return m_state == EState.Ended;
    }

    public bool IsGameStarted()
    {
        return m_state == EState.Started;
    }

    public Castle GetCastle()
    {
        return m_castle;
    }

    public int  GetNumberEnemiesToKill()
    {
        return m_enemiesToKill;
    }

    public int GetNumberKilledEnemies()
    {
        return m_killedEnemies;
    }

    public int GetNumberSpawnedEnemies()
    {
        return m_spawner.GetAmountSpawnedUnits();
    }

    public float GetWaveSpawnTime()
    {
        return m_spawner.SpawnTime;
    }

    public Player GetPlayer()
    {
        return m_player;
    }

    public static void SetSelectedLevelDifficulty(EDifficulty difficulty)
    {
        s_selectedDifficulty = difficulty;
    }

    public bool UsedSpell
    {
        get
        {
            return m_usedSpell;
        }
        set
        {
            m_usedSpell = value;
        }
    }

    /// <summary>
    /// Returns the Game set in Awake, or null before any Game has woken.
    /// </summary>
    public static Game GetInstance()
    {
        return s_instance;
    }
    #endregion
}
