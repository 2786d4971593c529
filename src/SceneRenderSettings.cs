/*
 * Copies the serialized fog, ambient light, skybox, halo and flare values into Unity's global
 * RenderSettings once in Awake, then disables itself. Because of ExecuteInEditMode, the same Awake
 * also runs in the editor, so the settings apply there too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class SceneRenderSettings : MonoBehaviour
{
    [SerializeField]  private bool  m_fog = false;
    [SerializeField]  private Color m_fogColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
    [SerializeField]  private FogMode m_fogMode = FogMode.ExponentialSquared;
    [SerializeField]  private float m_fogDensity = 0.01f;
    /// <summary>
    /// Start and end distances apply to Linear fog mode; density applies to the exponential modes.
    /// </summary>
    [SerializeField]  private float m_linearFogStart = 0.0f;
    [SerializeField]  private float m_linearFogEnd = 300.0f;
    [SerializeField]  private Color m_ambientLight = new Color(0.2f, 0.2f, 0.2f, 1.0f);
    [SerializeField]  private Material m_skyboxMaterial;
    [SerializeField]  private float m_haloStrength = 0.5f;
    [SerializeField]  private float m_flareStrength = 1.0f;


    void Awake()
    {
        RenderSettings.fog = m_fog;
        RenderSettings.fogColor = m_fogColor;
        RenderSettings.fogMode = m_fogMode;
        RenderSettings.fogDensity = m_fogDensity;
        RenderSettings.fogStartDistance = m_linearFogStart;
        RenderSettings.fogEndDistance = m_linearFogEnd;
        RenderSettings.ambientLight = m_ambientLight;
        RenderSettings.skybox = m_skyboxMaterial;
        RenderSettings.haloStrength = m_haloStrength;
        RenderSettings.flareStrength = m_flareStrength;
        enabled = false;
    }
}
