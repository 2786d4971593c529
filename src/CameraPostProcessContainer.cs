/*
 * Keeps the first created instance across scene loads, and exposes a static switch for its
 * vignette effect. Awake sets that switch from the platform's feature support check.
 */
using UnityEngine;
using RENNOTIA.FeatureSupport;

public class CameraPostProcessContainer : MonoBehaviour
{
    private static CameraPostProcessContainer s_instance;

    [SerializeField]
    private FXPostProcess m_vignette;

    void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);            
        }

        // Later instances do not replace s_instance, but they still run this line, which sets the
        // vignette on the first instance.
        EnableVignette = RENNOTIA.FeatureSupport.FeatureSupport.IsFeatureSupported(FeatureType.Vignette);
    }

    public static bool EnableVignette
    {
        // Requires an instance to have run Awake first; both accessors treat a missing vignette as
        // disabled.
        get { return s_instance.m_vignette != null && s_instance.m_vignette.enabled; }
        set 
        {
            if (s_instance.m_vignette != null)
            {
                s_instance.m_vignette.enabled = value;
            }
        }
    }
}
