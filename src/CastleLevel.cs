/*
 * Holds one wall level: picks the fractured or solid model based on device support, spreads the
 * castle's health over its wall sections, routes hits to the section they land in, and swaps
 * destruction-phase objects on request.
 */
using UnityEngine;
using SG.FracturedDestruction;
using RENNOTIA.CombineMeshes;

public class CastleLevel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_solid;
    [SerializeField, Header("Structural Destruction")]
    private GameObject m_destructable;
    [SerializeField]
    private CastleWallSection[] m_wallSections;
    [SerializeField, Header("Impact effect")]
    private string m_impactSoundHit;
    [SerializeField]
    private string m_impactSoundMedium;
    [SerializeField]
    private string m_impactSoundDestroyed;
    [SerializeField]
    private GameObject m_impactEffectHit;
    [SerializeField]
    private GameObject[] m_destructionPhases;

    /// <summary>
    /// -1 means no destruction phase shown yet; valid phases run 1 to 4.
    /// </summary>
    private int m_currentPhase = -1;
    private bool m_destructionSupported = true;

    public void Initialise(float castleHealth)
    {
        m_currentPhase = -1;

        for(int i = 0; i < m_destructionPhases.Length; ++i)
        {
            m_destructionPhases[i].SetActive(false);
        }


        // Even split, e.g. 1000 health over 4 sections gives 250 each; sections are set up even
        // when destruction is unsupported.
        float sectionHealth = castleHealth / m_wallSections.Length;
        for (int i = 0; i < m_wallSections.Length; ++i)
        {
            m_wallSections[i].Initilise(sectionHealth);
        }

        m_solid.SetActive(false);
        m_destructable.SetActive(false);

        m_destructionSupported = RENNOTIA.FeatureSupport.FeatureSupport.IsFeatureSupported(RENNOTIA.FeatureSupport.FeatureType.FracturedDestruction);
        // Only the chosen model survives; the other is destroyed, not just hidden.
        if (m_destructionSupported)
        {
            Destroy(m_solid);
            m_destructable.SetActive(true);
        }
        else
        {
            Destroy(m_destructable);
            m_solid.SetActive(true);
        }
    }

    public void ApplyDamage(float damage, Vector3 damageLocation)
    {
        if(m_destructionSupported == false)
        {
            return;
        }

        // Sections are matched by the hit's z against each box collider's z range; only the first
        // match is damaged, and a hit outside all ranges does nothing.
        for (int i = 0; i < m_wallSections.Length; ++i)
        {
            BoxCollider boxCollider = m_wallSections[i].collider as BoxCollider;
            Bounds bounds = boxCollider.bounds;

            if(damageLocation.z >= bounds.min.z)
            {
                if(damageLocation.z <= bounds.max.z)
                {
                    m_wallSections[i].ApplyDamage(damage);
                    break;
                }
            }
        }
    }

    public string GetImpactSoundHit()
    {
        return m_impactSoundHit;
    }

    public string GetImpactSoundMedium()
    {
        return m_impactSoundMedium;
    }

    public string GetImpactSoundDestroyed()
    {
        return m_impactSoundDestroyed;
    }

    /// <summary>
    /// Phase p shows m_destructionPhases[p-1] and hides the entries below it, e.g. phase 3 hides 0
    /// and 1 and shows 2; p must be 1 to 4, so the array needs four entries.
    /// </summary>
    public void SetDestrutionPhase(int phase)
    {
        if(phase >= 2)
        {
            m_destructionPhases[0].SetActive(false);
        }

        if(phase >= 3)
        {
            m_destructionPhases[1].SetActive(false);
        }

        if (phase >= 4)
        {
            m_destructionPhases[2].SetActive(false);
        }
        
        m_destructionPhases[phase-1].SetActive(true);
        m_currentPhase = phase;
    }

    public int GetCurrentPhase()
    {
        return m_currentPhase;
    }

    public GameObject GetImpactEffectHit()
    {
        return m_impactEffectHit;
    }
}
