/*
 * Spawns pooled mines at random points inside this object's BoxCollider, a batch at a time on a
 * timer, while the number of live mines stays under a cap. Awake builds whole-number grid lines
 * across the collider's X and Z span. StartSpawning runs a coroutine that counts existing TrapMine
 * objects on each pass. SpawnWithinGrid places each mine in a random cell between adjacent grid
 * lines. StopSpawning clears the flag and stops the coroutine.
 */
using UnityEngine;
using System.Collections;

public class MineSpawner : MonoBehaviour
{
    [SerializeField]
    [Tooltip("How long does it take to spawn a mine")]
    private float m_spawnTime;

    [SerializeField]
    [Tooltip("How many mines to spawn at once")]
    private int m_minesPerSpawn;

    [Tooltip("Max allowed number of mines to spawn")]
    [SerializeField]
    private int m_maxMines;

    [SerializeField]
    [Tooltip("Mine prefab to spawn")]
    private GameObject m_minePrefab;

    private float m_currentTime;
    /// <summary>
    /// Consecutive whole-number X coordinates spanning the collider, built once in Awake; m_gridZ
    /// holds the same along Z.
    /// </summary>
    private int[] m_gridX;
    private int[] m_gridZ;

    [SerializeField]
    [Tooltip("Is this spawner enabled?")]
    private bool m_enabled = true;

    #region Unity_Methods
    void Awake()
    {
        ConstructSets();
    }
    #endregion
    #region Unity_Coroutines
    IEnumerator UpdateCoroutine()
    {
        while (m_enabled)
        {
            // FindObjectsOfType counts every active TrapMine in the scene, including mines placed
            // by other spawners.
            int spawnedMines = FindObjectsOfType<TrapMine>().Length;

            if (spawnedMines <= m_maxMines)
            {
                for (int i = 0; i < m_minesPerSpawn; i++)
                {
                    // Recounting before each spawn stops a batch once the cap is reached: if each
                    // new mine is counted at once, a cap of 5 with 3 live and 4 per batch spawns
                    // 2.
                    spawnedMines = FindObjectsOfType<TrapMine>().Length;

                    if (spawnedMines >= m_maxMines)
                        break;

                    SpawnWithinGrid();
                }

                yield return new WaitForSeconds(m_spawnTime);
            }
            else
            {
                // At or over the cap, the count is checked again next frame instead of after a
                // full spawn interval.
                yield return new WaitForEndOfFrame();
            }
        }

        yield return new WaitForEndOfFrame();
    }
    #endregion

    #region Spawn_Methods
    /// <summary>
    /// The flag is set before the coroutine starts because its loop ends as soon as the flag is
    /// false. Each call starts another loop, so two calls without StopSpawning run two loops.
    /// </summary>
    public void StartSpawning()
    {
        m_currentTime = m_spawnTime;
        m_enabled = true;

        StartCoroutine(UpdateCoroutine());
    }

    public void StopSpawning()
    {
        m_enabled = false;
        // This stops every coroutine on this component, not only the spawn loop.
        StopAllCoroutines();
    }

    void SpawnWithinGrid()
    {   
        // Random.Range with ints excludes its upper bound, so index is at most Length - 2 and the
        // cell spans grid[index] to grid[index + 1].
        int index = Random.Range(0, m_gridX.Length - 1);
        float x = 0;

        if (index < m_gridX.Length - 1)
        {
            x = Random.Range((float)m_gridX[index], (float)m_gridX[index + 1]);
        }
        else
        {
            x = Random.Range((float)m_gridX[index - 1], (float)m_gridX[index]);
        }
            
        index = Random.Range(0, m_gridZ.Length - 1);
        float z = 0;

        if (index >= 0 && index < m_gridZ.Length - 1)
        {
            z = Random.Range((float)m_gridZ[index], (float)m_gridZ[index + 1]);
        }
        else
        {
            z = Random.Range((float)m_gridZ[index - 1], (float)m_gridZ[index]);
        }

        // Mines are placed at world height 0, whatever the collider's height.
        Vector3 pos = new Vector3(x, 0, z);
        
        PoolBoss.SpawnInPool(m_minePrefab.transform, pos, Quaternion.identity);
    }

    void SpawnWithinBoxCollider()
    {
        Vector3 pos = GetPointInCollider(collider as BoxCollider, Random.Range(1.5f, 2.0f));
        
        PoolBoss.SpawnInPool(m_minePrefab.transform, pos, Quaternion.identity);
    }

    void ConstructSets()
    {
        // World-space bounds are read once here, so moving or scaling the collider later does not
        // change the grid.
        BoxCollider col = collider as BoxCollider;
        Bounds bound = col.bounds;

        float minX = bound.center.x - bound.extents.x;
        float minZ = bound.center.z - bound.extents.z;

        float maxX = bound.center.x + bound.extents.x;
        float maxZ = bound.center.z + bound.extents.z;

        // The int cast truncates toward zero: bounds from -2.5 to 3.5 give -2 and 3, so 3 - (-2) +
        // 1 = 6 lines, -2 through 3.
        int sizeX = (int)maxX - (int)minX + 1;
        int sizeZ = (int)maxZ - (int)minZ + 1;

        m_gridX = new int[sizeX];
        m_gridZ = new int[sizeZ];

        int value = (int)minX;

        for (int i = 0; i < m_gridX.Length; i++)
        {
            m_gridX[i] = value;

            value++;
        }

        value = (int)minZ;

        for (int i = 0; i < m_gridZ.Length; i++)
        {
            m_gridZ[i] = value;

            value++;
        }
    }
    #endregion

    #region Properties
    public int MinesPerSpawn
    {
        get
        {
            return m_minesPerSpawn;
        }
        set
        {
            m_minesPerSpawn = value;
        }
    }

    public int MaxMines
    {
        get
        {
            return m_maxMines;
        }
        set
        {
            m_maxMines = value;
        }
    }

    public float SpawnTime
    {
        get
        {
            return m_spawnTime;
        }
        set
        {
            m_spawnTime = value;
        }
    }
    #endregion

    /// <summary>
    /// The component is read from the prefab, not from any spawned mine.
    /// </summary>
    public TrapMine GetMinePrefabScript()
    {
        return m_minePrefab.GetComponent<TrapMine>();
    }

    /// <summary>
    /// Picks a random point in the box's X/Z footprint, shifts both axes by offset and clamps the
    /// result back into the box, so points shifted past the max edge land on it: a pick of 9 in [0,
    /// 10] with offset 2 becomes 10. Y is always 0.
    /// </summary>
    public static Vector3 GetPointInCollider(BoxCollider area, float offset = 0)
    {
        Bounds bound = area.bounds;
        float minX = bound.center.x - bound.extents.x;
        float minZ = bound.center.z - bound.extents.z;

        float maxX = bound.center.x + bound.extents.x;
        float maxZ = bound.center.z + bound.extents.z;

        float x = Random.Range(minX, maxX);
        float z = Random.Range(minZ, maxZ);

        Vector3 pos = new Vector3(x + offset, 0, z + offset);

        pos.x = Mathf.Clamp(pos.x, minX, maxX);
        pos.z = Mathf.Clamp(pos.z, minZ, maxZ);

        return pos;
    }
}
