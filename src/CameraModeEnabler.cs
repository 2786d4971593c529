/*
 * On Awake, reads the camera mode setting and keeps only the matching group of objects. The other
 * group is deactivated and destroyed. If GameData is not available, both groups stay as placed in
 * the scene.
 */
using UnityEngine;

public class CameraModeEnabler : MonoBehaviour
{
    [SerializeField]
    private GameObject[] m_classicMode;

    [SerializeField]
    private GameObject[] m_TPSMode;

    private void Awake()
    {
        GameData gameData = GameData.GetInstance();
        if (gameData == null)
        {
            return;
        }


        GameDataSettings settings = gameData.GetSettings();

        bool isTPSCameraMode = settings.IsTPSCameraMode;

        for (int i = 0; i < m_classicMode.Length; i++)
        {
            // The unused group is deactivated before Destroy, which only takes effect at the end
            // of the frame, so it does no work in the meantime.
            m_classicMode[i].SetActive(!isTPSCameraMode);

            if (isTPSCameraMode)
            {
                Destroy(m_classicMode[i]);
            }
        }

        for (int i = 0; i < m_TPSMode.Length; i++)
        {
            m_TPSMode[i].SetActive(settings.IsTPSCameraMode);

            if (!isTPSCameraMode)
            {
                Destroy(m_TPSMode[i]);
            }
        }
    }
}
