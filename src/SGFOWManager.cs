/*
 * Keeps a fog-of-war texture over a square grid of tiles spread across a child plane named
 * "FoWOverlay". Awake stores the singleton, derives world-space bounds from the plane, allocates
 * the tiles and fills the texture black. Revealers register through AddRevealer and
 * RemoveRevealer. Each UpdateFOW call maps every revealer's position to a tile, brightens the
 * tiles within its radius, then uploads the texture once. SetHidden clears tiles within a radius
 * back to black.
 */
using UnityEngine;
using System.Collections.Generic;

public class SGFOWManager : MonoBehaviour
{
    /// <summary>
    /// Sets both the texture size and the number of tiles per axis, one tile per texel.
    /// </summary>
    [SerializeField]
    private int m_textureResolution = 32;
    [SerializeField]
    private FilterMode m_filterMode = FilterMode.Bilinear;

    private short m_numTilesX;
    private short m_numTilesZ;

    private Vector3 m_fogMin;
    private Vector3 m_fogMax;
    private GameObject m_plane;

    private Texture2D m_fogTexture;
    private FoWTileInfo[,] m_tiles;

    /// <summary>
    /// Both colours have zero alpha, so only the RGB channels move between black and white.
    /// </summary>
    private readonly Color32 m_colorBlack = new Color32(0, 0, 0, 0);
    private readonly Color32 m_colorWhite = new Color32(255, 255, 255, 0);

    private List<SGFOWRevealer> m_revealers = new List<SGFOWRevealer>();

    /// <summary>
    /// Assigned in Awake, so it stays null before then, and a later Awake replaces it.
    /// </summary>
    private static SGFOWManager s_instance = null;
    public static SGFOWManager Instance
    {
        get
        {
            return s_instance;
        }
    }

    private void Awake()
    {
        s_instance = this;

        // FindChild searches only direct children by name. Without the overlay, the tiles and
        // texture are still built, but no plane shows them.
        Transform planeTransform = transform.FindChild("FoWOverlay");
        if (planeTransform != null)
        {
            InitialiseFogCoordinates(planeTransform);
            m_plane = planeTransform.gameObject;
            m_plane.SetActive(true);
        }

        InitialiseTiles();
        InitialiseTexture();
    }

    public void UpdateFOW()
    {
        for (int i = 0; i < m_revealers.Count; i++)
        {
            // The comparison uses Unity's overloaded null check, which also skips revealers whose
            // objects were destroyed without being removed.
            if (m_revealers[i] == null)
                continue;

            SGFOWRevealer revealerComponent = m_revealers[i].GetComponent<SGFOWRevealer>();
            if (revealerComponent == null)
                continue;

            int tileX;
            int tileZ;
            GetTileCoordinatesFromWorldPosition(m_revealers[i].transform.position, out tileX, out tileZ);

            // A negative tile is rejected inside SetVisible. A tile past the far edge still lights
            // any in-grid neighbours within its radius, because each neighbour is bounds-checked
            // separately.
            SetVisible(revealerComponent.Radius, (short)tileX, (short)tileZ);
        }

        // SetPixel changes only the CPU copy, so one Apply after all revealers uploads every
        // change together.
        m_fogTexture.Apply();
    }

    public void AddRevealer(GameObject revealerObject)
    {
        SGFOWRevealer revealer = revealerObject.GetComponent<SGFOWRevealer>();
        // The Contains check keeps a revealer from being listed, and processed, twice.
        if (!m_revealers.Contains(revealer))
        {
            m_revealers.Add(revealer);
        }
    }

    public void RemoveRevealer(GameObject viewer)
    {
        SGFOWRevealer revealer = viewer.GetComponent<SGFOWRevealer>();
        if (revealer != null)
        {
            m_revealers.Remove(revealer);
        }
    }

    public void EnableFogOfWar(bool enableFoW)
    {
        if (m_plane != null)
        {
            m_plane.SetActive(enableFoW);
        }
    }

    #region Settings methods

    /// <summary>
    /// Treats the plane as 10 units wide at scale 1, as Unity's built-in plane mesh is, and ignores
    /// rotation. Example: scale x 4 at position x 10 gives min x -10 and max x 30.
    /// </summary>
    private void InitialiseFogCoordinates(Transform planeTransform)
    {
        m_fogMin.x = planeTransform.localScale.x * -5f + planeTransform.position.x;
        m_fogMin.y = planeTransform.position.y;
        m_fogMin.z = planeTransform.localScale.z * -5f + planeTransform.position.z;

        m_fogMax.x = planeTransform.localScale.x * 5f + planeTransform.position.x;
        m_fogMax.y = planeTransform.position.y;
        m_fogMax.z = planeTransform.localScale.z * 5f + planeTransform.position.z;
    }

    private void InitialiseTiles()
    {
        m_numTilesX = (short)m_textureResolution;
        m_numTilesZ = (short)m_textureResolution;
        // FoWTileInfo is a class, so every array slot is null until the loop below allocates it.
        m_tiles = new FoWTileInfo[m_numTilesX, m_numTilesZ];
        for (int x = 0; x < m_numTilesX; x++)
        {
            for (int y = 0; y < m_numTilesZ; y++)
            {
                m_tiles[x, y] = new FoWTileInfo();
            }
        }
    }

    private void InitialiseTexture()
    {
        int resX = m_textureResolution;
        int resY = m_textureResolution;

        // An existing texture is reused, but each pixel is reset to black, so re-running this
        // clears all revealed fog.
        if (m_fogTexture == null)
        {
            m_fogTexture = new Texture2D(resX, resY, TextureFormat.ARGB32, false);
            m_fogTexture.wrapMode = TextureWrapMode.Clamp;
            m_fogTexture.filterMode = m_filterMode;
        }
        for (int x = 0; x < resX; x++)
        {
            for (int y = 0; y < resY; y++)
            {
                m_fogTexture.SetPixel(x, y, m_colorBlack);
            }
        }
        m_fogTexture.Apply();

        if (m_plane != null)
        {
            m_plane.renderer.material.SetTexture("_MainTex", m_fogTexture);
        }
    }

    #endregion

    #region Internal methods

    /// <summary>
    /// Scans the square of side 2r+1 around the tile and keeps the cells where squared distance
    /// minus 0.5 is at most r². Example with r 5: the centre gets 1 - (-0.5/25), which Lerp clamps
    /// to 1; cell (5,0) gets 1 - 24.5/25 = 0.02; cell (5,1) has 25.5 &gt; 25 and is skipped. With r
    /// 0 the division goes to infinity, and Lerp clamps the result, so only the centre lights
    /// fully.
    /// </summary>
    private void SetVisible(byte viewRadiusInTiles, short tileX, short tileZ)
    {
        if (tileX < 0 || tileZ < 0)
            return;

        int viewRadiusSqr = viewRadiusInTiles * viewRadiusInTiles;
        for (int ix = -viewRadiusInTiles; ix <= viewRadiusInTiles; ix++)
        {
            for (int iz = -viewRadiusInTiles; iz <= viewRadiusInTiles; iz++)
            {
                int testTileX = tileX + ix;
                int testTileZ = tileZ + iz;
                if (!IsValidTile(testTileX, testTileZ))
                    continue;

                Vector2 diff = new Vector2(ix, iz);
                float distance = diff.sqrMagnitude;
                float distanceToUse = distance - 0.5f;

                if (distanceToUse <= viewRadiusSqr)
                {
                    float lightValue = Mathf.Lerp(0f, 1f, 1f - (distanceToUse / viewRadiusSqr));
                    // Keeps the brightest value a tile has ever had, so overlapping revealers give
                    // the maximum, not a sum, and tiles stay lit after a revealer moves away.
                    if (lightValue > m_tiles[testTileX, testTileZ].SeenLightValue)
                    {
                        m_tiles[testTileX, testTileZ].SeenLightValue = lightValue;
                    }
                    m_tiles[testTileX, testTileZ].IsVisible = true;

                    UpdateTile(testTileX, testTileZ);
                }
            }
        }
    }

    /// <summary>
    /// Uses the same circle test as SetVisible, but also zeroes the remembered light value, so
    /// these tiles start dark again.
    /// </summary>
    private void SetHidden(byte viewRadiusInTiles, short unitTileX, short unitTileZ)
    {
        if (unitTileX < 0 || unitTileZ < 0)
            return;

        int viewRadiusSqr = viewRadiusInTiles * viewRadiusInTiles;
        for (int ix = -viewRadiusInTiles; ix <= viewRadiusInTiles; ix++)
        {
            for (int iz = -viewRadiusInTiles; iz <= viewRadiusInTiles; iz++)
            {
                int testTileX = unitTileX + ix;
                int testTileZ = unitTileZ + iz;
                if (!IsValidTile(testTileX, testTileZ))
                    continue;

                Vector2 diff = new Vector2(ix, iz);
                float distance = diff.sqrMagnitude;
                float distanceToUse = distance - 0.5f;

                if (distanceToUse <= viewRadiusSqr)
                {
                    m_tiles[testTileX, testTileZ].IsVisible = false;
                    m_tiles[testTileX, testTileZ].SeenLightValue = 0f;

                    UpdateTile(testTileX, testTileZ);
                }
            }
        }
    }

    /// <summary>
    /// Tile coordinates double as pixel coordinates. The write is not visible until the next Apply.
    /// </summary>
    private void UpdateTile(int x, int z)
    {
        if (!IsValidTile(x, z))
            return;

        FoWTileInfo ptInfo = m_tiles[x, z];
        if (ptInfo == null)
            return;

        Color32 texturePixel = m_colorBlack;
        if (ptInfo.IsVisible)
        {
            // A tile that is not visible stays black whatever its light value. Here, light 0.5
            // gives a grey of about 127 in each channel.
            texturePixel = Color32.Lerp(m_colorBlack, m_colorWhite, ptInfo.SeenLightValue);
        }

        m_fogTexture.SetPixel(x, z, texturePixel);
    }

    /// <summary>
    /// Scales the offset from the low corner by resolution over world width. With min -10, max 30
    /// and resolution 32, x 15 gives 25 × 0.8 = 20. The int cast truncates toward zero, so a point
    /// up to one tile below the low edge still maps to tile 0.
    /// </summary>
    private void GetTileCoordinatesFromWorldPosition(Vector3 position, out int tileX, out int tileZ)
    {
        float tileXf = position.x - m_fogMin.x;
        float tileZf = position.z - m_fogMin.z;

        float diffX = m_fogMax.x - m_fogMin.x;
        float diffZ = m_fogMax.z - m_fogMin.z;

        tileXf *= m_textureResolution / diffX;
        tileZf *= m_textureResolution / diffZ;

        tileX = (int)tileXf;
        tileZ = (int)tileZf;
    }

    private bool IsValidTile(int px, int pz)
    {
        return px >= 0 && px < m_numTilesX &&
                pz >= 0 && pz < m_numTilesZ;
    }

    #endregion

    /// <summary>
    /// Per-tile state. SeenLightValue runs from 0 to 1, and IsVisible decides whether it is drawn
    /// at all.
    /// </summary>
    class FoWTileInfo
    {
        public float SeenLightValue;
        public bool IsVisible;
    }
}
