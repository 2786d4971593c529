/*
 * Stores a level's settings as a ScriptableObject asset: its IDs and scene names, the levels it
 * unlocks, rewards for each difficulty and for the boss, and pools of easy, medium and hard unit
 * prefabs. It also holds the unit total, spawn time, boss prefab and boss spawn time, plus
 * unit-count and spawn-time multipliers for each difficulty. All fields are private, are set in
 * the inspector, and are read through getters.
 */
using UnityEngine;
using System;

[Serializable]
public class LevelDef : ScriptableObject
{
	[SerializeField]
	private string m_id;
	
	[SerializeField]
	private string m_name;
	
	[SerializeField]
	private string m_sceneId;

    [SerializeField]
    private string m_terrainSceneId;

	[SerializeField]
	private string[] m_unlockLevels;

	[SerializeField]
	private int m_normalReward;
	
	[SerializeField]
	private int m_hardReward;

	[SerializeField]
	private int m_veryHardReward;

	[SerializeField]
	private int m_bossReward;
	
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
	private GameObject m_bossPrefab;

	[SerializeField]
	private float m_bossTimeToSpawn;

    /// <summary>
    /// Each multiplier defaults to 1, the neutral value, so a level that never sets one behaves as
    /// unscaled.
    /// </summary>
    [SerializeField]
    private float m_normalTotalUnitsMultiplier = 1;

    [SerializeField]
    private float m_normalTimeSpawnMultiplier = 1;

    [SerializeField]
    private float m_hardTotalUnitsMultiplier = 1;

    [SerializeField]
    private float m_hardTimeSpawnMultiplier = 1;

    [SerializeField]
    private float m_veryHardTotalUnitsMultiplier = 1;

    [SerializeField]
    private float m_veryHardTimeSpawnMultiplier = 1;
    
    public GameObject GetBossPrefab()
	{
		return m_bossPrefab;
	}

	/// <summary>
	/// Returns a new array, so callers can change it without touching the asset's list; a null list
	/// throws here.
	/// </summary>
	public string[] GetUnlockLevels()
	{
		string[] result = new string[m_unlockLevels.Length];
		for (int i = 0; i < m_unlockLevels.Length; i++)
		{
			result[i] = m_unlockLevels[i];
		}
		
		return result;
	}
	
	//Getters
	public string GetID()
	{
		return m_id;
	}

	public float GetBossTimeToSpawn()
	{
		return m_bossTimeToSpawn;
	}

    /// <summary>
    /// Returns the value stored in m_name.
    /// </summary>
    public string LevelNameID
    {
        get { return m_name; }
    }

	public string SceneID
	{
		get { return m_sceneId; }
	}

    public string TerrainSceneID
    {
        get { return m_terrainSceneId; }
    }

    public int NormalReward
	{
		get { return m_normalReward; }
	}
	
	public int HardReward
	{
		get { return m_hardReward; }
	}
	
	public int VeryHardReward
	{
		get { return m_veryHardReward; }
	}
	
	public int BossReward
	{
		get { return m_bossReward; }
	}

    public float NormalTotalUnitsMultiplier
    {
        get { return m_normalTotalUnitsMultiplier; }
    }

    public float HardTotalUnitsMultiplier
    {
        get { return m_hardTotalUnitsMultiplier; }
    }

    public float VeryHardTotalUnitsMultiplier
    {
        get { return m_veryHardTotalUnitsMultiplier; }
    }

    public float NormalTimeSpawnMultiplier
    {
        get { return m_normalTimeSpawnMultiplier; }
    }

    public float HardTimeSpawnMultiplier
    {
        get { return m_hardTimeSpawnMultiplier; }
    }

    public float VeryHardTimeSpawnMultiplier
    {
        get { return m_veryHardTimeSpawnMultiplier; }
    }

    /// <summary>
    /// These three return the stored arrays themselves, unlike GetUnlockLevels, so writing into
    /// them changes the asset's data.
    /// </summary>
    public GameObject[] EasyUnits
	{
		get { return m_easyUnits; }
	}

	public GameObject[] MediumUnits
	{
		get { return m_mediumUnits; }
	}

	public GameObject[] HardUnits
	{
		get { return m_hardUnits; }
	}
	
	public int TotalUnits
	{
		get { return m_totalUnits; }
	}
	
	public float SpawnTime
	{
		get { return m_spawnTime; }
	}
}
