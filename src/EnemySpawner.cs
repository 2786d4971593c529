using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Responsible for spawning of enemies within a level.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_easyUnits;

    [SerializeField]
    private GameObject[] m_mediumUnits;

    [SerializeField]
    private GameObject[] m_hardUnits;

    [SerializeField]
    private int m_totalUnits;

    [SerializeField]
    private float m_spawnTime;

    [SerializeField]
    private bool m_spawnOnStart;

    [SerializeField]
    private GameObject[] m_spawnPoints = null;

    [SerializeField]
    private GameObject[] m_bossSpawnPoints = null;

    /// <summary>
    /// Keeps track of how many units are spawned from each difficulty GameObject set.
    /// </summary>
    private int[] m_numberSpawnedUnits = new int[3];

    /// <summary>
    /// The number of units that need to spawn for each difficulty GameObject set.
    /// </summary>
    private int[] m_numberUnitsToSpawn = new int[3];

    private List<int> m_prefabsToChoose = new List<int>();

    private List<Vector3> m_availableLocations = new List<Vector3>();

    private Vector3[] m_pickedLocations;

    private EState m_state;

    private bool m_isInitialised;

    /// <summary>
    /// Indicates whether there is a boss for the current level.
    /// </summary>
    private bool m_bossSpawned;

    /// <summary>
    /// The boss prefab to spawn. This is dynamically set based on the settings.
    /// </summary>
    private GameObject m_bossPrefab;

    /// <summary>
    /// The amount of time required before the boss should be spawned.
    /// </summary>
    private float m_bossTimeToSpawn;

    /// <summary>
    /// Keeps track of how much time has passed to determine whether the boss
    /// should be spawned.
    /// </summary>
    private float m_bossTime;

    private AIEnemy m_bossEnemy;

    private bool m_firstSpawn = true;

    private EnemySpawnedCallback m_enemySpawnedCallback;

    private WaitForSeconds m_waitToSpawn;

    //  ==================================================

    public delegate void EnemySpawnedCallback(GameObject spawnedEnemy);

    //  ==================================================

    public GameObject[] EasyUnits
    {
        get { return m_easyUnits; }
        set { m_easyUnits = value; }
    }

    public GameObject[] MediumUnits
    {
        get { return m_mediumUnits; }
        set { m_mediumUnits = value; }
    }

    public GameObject[] HardUnits
    {
        get { return m_hardUnits; }
        set { m_hardUnits = value; }
    }

    public int TotalUnits
    {
        get { return m_totalUnits; }
        set { m_totalUnits = value; }
    }

    public float SpawnTime
    {
        get { return m_spawnTime; }
        set { m_spawnTime = value; }
    }

    public bool SpawnOnStart
    {
        get { return m_spawnOnStart; }
        set { m_spawnOnStart = value; }
    }

    /// <summary>
    /// Return whether the spawner has done spawning.
    /// </summary>
    /// <returns></returns>
    public bool IsFinished()
    {
        return m_state == EState.Finished;
    }

    /// <summary>
    /// Set the enemy spawned callback, to be used when a level wants to track enemies that are spawned..
    /// </summary>
    /// <param name="callback"></param>
    public void SetEnemySpawnedCallback(EnemySpawnedCallback callback)
    {
        m_enemySpawnedCallback = callback;
    }

    /// <summary>
    /// Sets the boss to spawn at a specific point in time, to be used by levels
    /// that have a boss.
    /// </summary>
    /// <param name="prefab"></param>
    /// <param name="timeToSpawn"></param>
    public void SetBoss(GameObject prefab, float timeToSpawn)
    {
        m_bossPrefab = prefab;
        m_bossTimeToSpawn = timeToSpawn;
    }

    //  ==================================================

    #region MonoBehaviours

    // Use this for initialization
    void Start ()
    {
        if (m_spawnPoints == null || m_spawnPoints.Length == 0)
            return;

        // Sized to the spawn points once, so spawn points changed after Start are not reflected in
        // GetRandomLocations.
        m_pickedLocations = new Vector3[m_spawnPoints.Length];
        m_waitToSpawn = new WaitForSeconds(m_spawnTime);

        // By default, the enemies are automatically spawned after a bit, 
        // otherwise, a call to start spawning needs to be made. This
        // is to facilitate the player's readiness to accept the first batch of enemies.
        if (!m_spawnOnStart)
            return;

        StartSpawning();
    }

    void Update()
    {
        if (m_state == EState.Paused)
            return;

        // Boss logic setup.
        if (m_state == EState.Running && m_bossPrefab != null && !m_bossSpawned)
        {
            if (m_bossTime >= m_bossTimeToSpawn)
            {
                // The boss only spawns while Running and only after m_bossTime has built up across
                // frames; clearing the prefab afterwards stops a second boss in the same run.
                m_bossEnemy = CreateEnemyInstance(m_bossPrefab, GetRandomLocation(m_bossSpawnPoints));

                m_bossSpawned = true;
                m_bossPrefab = null;
                m_bossTimeToSpawn = 0;
            }
            else
            {
                m_bossTime += Time.deltaTime;
            }
        }
    }

    #endregion

    //  PUBLIC  -----------------------------------

    /// <summary>
    /// Resets the state, and starts the spawner.
    /// </summary>
    public void StartSpawning(float delay = 0)
    {
        Reset();

        // With no easy units nothing is set up and the state stays Idle, because easy is the
        // fallback difficulty for every pick and for boss waves.
        if (m_easyUnits.Length == 0)
            return;
        
        // By default, always add easy units as a possibility.
        m_prefabsToChoose.Add(0);

        // Determine the total number of units per difficulty.
        m_numberUnitsToSpawn = GetAmountUnitsToSpawn(true, !(m_mediumUnits.Length == 0), !(m_hardUnits.Length == 0), m_totalUnits);

        if (m_mediumUnits.Length != 0)
            m_prefabsToChoose.Add(1);

        if (m_hardUnits.Length != 0)
            m_prefabsToChoose.Add(2);
        // m_isInitialised is set only after the coroutine starts; ResumeSpawning relies on it so a
        // resume never runs before a start.
        StartCoroutine(DoSpawning(delay));
        m_isInitialised = true;
    }

    /// <summary>
    /// Stop all spawning immediately.
    /// </summary>
    public void StopSpawning()
    {
        // Stopping coroutines before Reset keeps a running loop from spawning against cleared
        // state.
        StopAllCoroutines();
        Reset();
    }

    /// <summary>
    /// Stop all spawning immediately and set the state to `Pausing`.
    /// </summary>
    public void PauseSpawning()
    {
        m_state = EState.Paused;
        StopAllCoroutines();
    }

    /// <summary>
    /// If the spawner is paused, this will resume the spawning.
    /// </summary>
    public void ResumeSpawning()
    {
        if (!m_isInitialised || m_state != EState.Paused)
            return;

        m_state = EState.Running;
        // Resuming starts a fresh coroutine with no delay; m_firstSpawn is still false, so the
        // first wave waits the normal interval.
        StartCoroutine(DoSpawning());
    }

    /// <summary>
    /// Reset all counters to zero. 
    /// </summary>
    private void Reset()
    {
        m_firstSpawn = true;
        m_isInitialised = false;
        Array.Clear(m_numberSpawnedUnits, 0, m_numberSpawnedUnits.Length);

        m_prefabsToChoose.Clear();

        m_bossTime = 0;
        m_bossSpawned = false;

        m_state = EState.Idle;
    }

    private IEnumerator DoSpawning(float delay = 0)
    {
        yield return new WaitForSeconds(delay);

        // Dirty check since the pausing routine can be called immediately,
        // before this easy, therefore, overwriting the state compared to
        // the desired than setting the state before this coroutine
        // is called in the `StartSpawning()` method.
        if (m_state != EState.Paused)
            m_state = EState.Running;

        // NOTE:    Game behaviour changed to always spawn all units even 
        //          if the player does not manage to kill the first units.
        // NOTE:    This results in possibly overloading the level with monsters
        //          which might be impossible for the player to reach.
        while (GetAmountSpawnedUnits() < m_totalUnits || (m_bossEnemy != null && !m_bossEnemy.IsDead))
        {
            if (m_state == EState.Paused)
                break;

            // The first spawn bypasses a the wait time, as this
            // needs to be immediate compared to subsequent spawning.
            if (m_firstSpawn)
            {
                SpawnWave();
                m_firstSpawn = false;
            }

            // Tests if the "normal" quota of units has been reached.
            // If not, then the wait time is test in the normal fashion (and repeats),
            // but if so, the boss waits still spawned subsequently.
            if (GetAmountSpawnedUnits() >= m_totalUnits)
            {
                if (m_bossEnemy != null)
                {
                    if (m_bossEnemy.IsDead)
                    {
                        m_state = EState.Finished;
                        break;
                    }

                    yield return m_waitToSpawn;
                    SpawnBossWave();
                }
                else
                {
                    m_state = EState.Finished;
                    break;
                }
            }
            else
            {
                yield return m_waitToSpawn;
                SpawnWave();
            }
        }

        // Reached after a pause break as well, so a pause taken once the quota was met still ends
        // as Finished.
        if (GetAmountSpawnedUnits() >= m_totalUnits)
            m_state = EState.Finished;

        yield return new WaitForEndOfFrame();
    }

    private void SpawnWave()
    {
        int maxUnits = GetRandomMaxUnits();
        Vector3[] locations = GetRandomLocations(maxUnits);

        // maxUnits is capped at the spawn point count, which keeps locations[i] in range.
        for (int i = 0; i < maxUnits; i++)
        {
            if (GetAmountSpawnedUnits() >= m_totalUnits)
                break;

            GameObject prefab = GetRandomPrefab();

            if (prefab == null)
                continue;

            CreateEnemyInstance(prefab, locations[i]);
        }
    }

    private void SpawnBossWave()
    {
        int maxUnits = GetRandomMaxUnits();
        Vector3[] locations = GetRandomLocations(maxUnits);

        for (int i = 0; i < maxUnits; i++)
        {
            if (m_bossEnemy != null && m_bossEnemy.IsDead)
                break;

            GameObject prefab = GetRandomEasyPrefab();

            if (prefab == null)
                continue;

            CreateEnemyInstance(prefab, locations[i]);
        }
    }

    private AIEnemy CreateEnemyInstance(GameObject prefab, Vector3 location)
    {
        Transform instance = PoolBoss.SpawnInPool(prefab.transform, location, Quaternion.identity);
        // Every enemy, boss included, faces world left after spawning.
        instance.transform.LookAt(instance.position + Vector3.left);
        // The callback is invoked without a null check, so SetEnemySpawnedCallback has to be
        // called before any spawning starts.
        m_enemySpawnedCallback(instance.gameObject);

        return instance.GetComponent<AIEnemy>();
    }

    /// <summary>
    /// Return the amount of spawn locations specified by `numberLocations`, that are distinct
    /// from one another.
    /// </summary>
    /// <param name="numberLocations"></param>
    /// <returns></returns>
    private Vector3[] GetRandomLocations(int numberLocations)
    {
        m_availableLocations.Clear();

        for (int i = 0; i < m_spawnPoints.Length; i++)
            m_availableLocations.Add(m_spawnPoints[i].transform.position);

        // Fills one position per spawn point, not per requested unit, so callers only read the
        // first maxUnits entries; the returned array is reused on every call and is overwritten by
        // the next one.
        for (int i = 0; i < m_pickedLocations.Length; i++)
        {
            // The uppper end is exclusive; wished this was just supplied as an index
            // for me to do manually... alas...
            var randomIndex = UnityEngine.Random.Range(0, m_availableLocations.Count);

            m_pickedLocations[i] = m_availableLocations[randomIndex];
            m_availableLocations.RemoveAt(randomIndex);
        }

        return m_pickedLocations;
    }

    /// <summary>
    /// Return a random location from the specified list of locations.
    /// </summary>
    /// <returns></returns>
    private Vector3 GetRandomLocation(GameObject[] locations)
    {
        return locations[UnityEngine.Random.Range(0, locations.Length)].transform.position;
    }

    /// <summary>
    /// Return a random Prefab GameObject from the `EasyUnits`, `MediumUnits`
    /// and `HardUnits` GameObject array which have been determined from settings.
    /// The return value is null if there are none specified.
    /// NOTE:    Number of units per (attack) wave gets increased with bigger amount of units.
    /// </summary>
    /// <returns></returns>
    private GameObject GetRandomPrefab()
    {
        // Selects a random difficulty level from the list of available
        // difficulty levels. The amount of each difficulty type is setup
        // at the start of the spawning process.
        var difficultyLevel = m_prefabsToChoose[UnityEngine.Random.Range(0, m_prefabsToChoose.Count)];

        // This clauses re-allocates the enemy to spawn based on which amount
        // is higher; the amount already spawned or amount total.
        // For example, if there are 10 easy enemies, the level has set
        // to have 80% easy enemies, 20% medium enemies, making the game unbalanced;
        // since the user gets bombarded by easy enemies when he perhaps intended
        // to mow them down in preparation for the medium and hand enemies.
        if (difficultyLevel == 1)
        {
            // If this difficulty's spawned percentage is ahead of easy's, the pick falls back to
            // easy so the mix stays near the planned ratio; with 3 of 4 medium (75%) and 5 of 10
            // easy (50%), easy is chosen.
            var percentCalculation1 = (float)m_numberSpawnedUnits[1] / (float)m_numberUnitsToSpawn[1] * 100.0f;
            var percentCalculation2 = (float)m_numberSpawnedUnits[0] / (float)m_numberUnitsToSpawn[0] * 100.0f;

            if ((int)percentCalculation1 > (int)percentCalculation2)
            {
                difficultyLevel = 0;
            }
        }
        else if (difficultyLevel == 2)
        {
            var percentCalculation1 = (float)m_numberSpawnedUnits[2] / (float)m_numberUnitsToSpawn[2] * 100.0f;
            var percentCalculation2 = (float)m_numberSpawnedUnits[0] / (float)m_numberUnitsToSpawn[0] * 100.0f;

            if ((int)percentCalculation1 > (int)percentCalculation2)
            {
                difficultyLevel = 0;
            }
        }

        // The number of units logic are here to ensure that only
        // the expected units are spawned, otherwise, too may units
        // might be created after the level should be finished.
        m_numberSpawnedUnits[difficultyLevel]++;

        // If the number spawned of this kind is equal to the end quota
        // remove it from the random number generation choice.
        // This will prevent the level from spawning too many units of this
        // difficulty, some remaining units might still spawn from the previous
        // calculation before the removed, however, they will slowly
        // level themselves out over time.
        if (m_numberSpawnedUnits[difficultyLevel] >= m_numberUnitsToSpawn[difficultyLevel])
        {
            // Remove drops the first matching entry; each difficulty is added at most once, so
            // this takes it out of the draw for good until the next StartSpawning.
            m_prefabsToChoose.Remove(difficultyLevel);
        }

        switch (difficultyLevel)
        {
            case 0:
                return m_easyUnits[UnityEngine.Random.Range(0, m_easyUnits.Length)];
            case 1:
                return m_mediumUnits[UnityEngine.Random.Range(0, m_mediumUnits.Length)];
            case 2:
                return m_hardUnits[UnityEngine.Random.Range(0, m_hardUnits.Length)];
            default:
                {
                    // NOTE:    This error handling case shows that something
                    //          has gone wrong in this function.
                    break;
                }
        }

        return null;
    }

    //  ==================================================

    private GameObject GetRandomEasyPrefab()
    {
        return m_easyUnits[UnityEngine.Random.Range(0, m_easyUnits.Length)];
    }

    /// <summary>
    /// Return a number of units that is dependendent on the amount of units per wave, and amount of
    /// units total.
    /// </summary>
    /// <returns></returns>
    private int GetRandomMaxUnits()
    {
        // The amount of units totally allowed
        var totalUnits = 1;

        // If there are a lot of units to be spawned,
        // they should not be spawned all once, so they
        // will be divided by 10.
        if (m_totalUnits >= 10)
        {
            // One unit per wave below 10 total; at 35 total the wave cap is 3, then clamped to the
            // number of spawn points.
            totalUnits = m_totalUnits / 10;
        }

        // If there are too little units left to spawn,
        // then return only one.
        if (totalUnits == 1)
            return 1;

        // If the maximum amount of units possible exceeds the amount
        // of spawn points, then reduce this amount.
        // Having units share the same spawn point makes the game easier;
        // players thinking there is only one unit there, but in reality,
        // there are 2 units there.
        if (totalUnits > m_spawnPoints.Length)
        {
            totalUnits = m_spawnPoints.Length;
        }

        // This value is selected based on the rather straight-forward
        // rule of creating enough units for the player to defend himself
        // against, while simultaneously not creating too little units,
        // during more easy levels.
        var excessAmount = GetAmountUnitsRemainingToSpawn();

        // The second conditional check is needed since
        // there might be many monsters spawned on the tail-end,
        // for example when there are 7 units to be spawned with the 
        // maximum bound being 3; the last normal monster spawned would be 3,
        // then there would be 4, meaning with a bound of 3; 1 unit would
        // be spawned, but 4 more units would have to be spawned - 
        // so this check will prevent the randomly generated number
        // from only being 2, with an excess amount of 4.
        if (excessAmount > 0 && excessAmount <= totalUnits)
            return excessAmount;

        return UnityEngine.Random.Range(1, totalUnits + 1);
    }

    /// <summary>
    /// Return the total number of spawned units.
    /// </summary>
    /// <returns></returns>
    public int GetAmountSpawnedUnits()
    {
        return m_numberSpawnedUnits[0] + m_numberSpawnedUnits[1] + m_numberSpawnedUnits[2];
    }

    /// <summary>
    /// Returns the total number of units that needs to spawn.
    /// </summary>
    /// <returns></returns>
    public int GetAmountUnitsToSpawn()
    {
        return m_numberUnitsToSpawn[0] + m_numberUnitsToSpawn[1] + m_numberUnitsToSpawn[2];
    }

    /// <summary>
    /// Return an array where each element indicates the amount of units
    /// to spawn as showing in ascending order easy, medium and hard difficulty enemies.
    /// </summary>
    /// <param name="easyUnits"></param>
    /// <param name="mediumUnits"></param>
    /// <param name="hardUnits"></param>
    /// <param name="totalUnits"></param>
    /// <returns></returns>
    public static int[] GetAmountUnitsToSpawn(bool easyUnits, bool mediumUnits, bool hardUnits, int totalUnits)
    {
        var returnValue = new int[3];

        if (easyUnits && !mediumUnits && !hardUnits)
        {
            returnValue[0] = totalUnits;
        }
        else if (easyUnits && mediumUnits && !hardUnits)
        {
            returnValue[0] = (totalUnits * 70 / 100);
            returnValue[1] = (totalUnits * 30 / 100);
        }
        else if (easyUnits && !mediumUnits && hardUnits)
        {
            returnValue[0] = (totalUnits * 90 / 100);
            returnValue[2] = (totalUnits * 10 / 100);
        }
        else
        {
            returnValue[0] = (totalUnits * 60 / 100);
            returnValue[1] = (totalUnits * 30 / 100);
            returnValue[2] = (totalUnits * 10 / 100);
        }

        // This ensures that there are still more enemies than the user
        // is expecting, since in some scenarios the level is getting 5-1 = 4,
        // for the easy units, not leaving enough room for the other difficulty
        // of enemies.
        // This surplus amount is added to the easy enemies since these are
        // usually used to generate the level's complexity.
        returnValue[0] += totalUnits - (returnValue[0] + returnValue[1] + returnValue[2]);

        return returnValue;
    }

    /// <summary>
    /// Return the amount of units still remaining to spawn in the level.
    /// </summary>
    /// <returns></returns>
    public int GetAmountUnitsRemainingToSpawn()
    {
        return GetAmountUnitsToSpawn() - GetAmountSpawnedUnits();
    }

    //  ==================================================

    public enum EState
    {
        Idle,
        Paused,
        Running,
        Finished
    }
}
