/*
 * A component that registers its GameObject with the fog-of-war manager while enabled, and removes
 * it when disabled. Registration is skipped if the manager's instance is unset when OnEnable runs.
 * The manager reads the reveal radius, in tiles, through Radius.
 */
using UnityEngine;

public class SGFOWRevealer : MonoBehaviour
{
    /// <summary>
    /// Measured in tiles. As a byte it ranges from 0 to 255.
    /// </summary>
    [SerializeField]
    private byte m_radius = 5;

    [HideInInspector]
    public short PreviousTileX;
    [HideInInspector]
    public short PreviousTileZ;
    [HideInInspector]
    public byte PreviousRadiusInTiles = 0;

    private void OnEnable()
    {
        SGFOWManager manager = SGFOWManager.Instance;
        if (manager == null)
            return;

        manager.AddRevealer(gameObject);
    }

    private void OnDisable()
    {
        SGFOWManager manager = SGFOWManager.Instance;
        if (manager == null)
            return;

        manager.RemoveRevealer(gameObject);
    }

    public byte Radius { get { return m_radius; } }
}
