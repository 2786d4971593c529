using UnityEngine;

/// <summary>
/// Rocks the camera about its local X axis; the swing fades to nothing over the settle-down time.
/// </summary>
public class CameraShake : MonoBehaviour
{
    [SerializeField]
    private Camera m_camera;
    [SerializeField]
    private float m_degrees = 5.0f;
    [SerializeField]
    private float m_duration = 0.42f;
    [SerializeField]
    private float m_settleDownDuration = 1.6f;

    public void ShakeCamera()
    {
        // Loops an easeShake swing of m_degrees for the duration of each cycle.
        LTDescr shakeTween =  LeanTween.rotateAroundLocal(m_camera.gameObject, Vector3.right, m_degrees, m_duration).setEase(LeanTweenType.easeShake).setLoopClamp();
        // Lowers the looping tween's target angle from m_degrees to 0 with easeOutQuad, so the
        // shake dies away instead of stopping abruptly; once settled the looping tween is cancelled.
        LeanTween.value(gameObject, m_degrees, 0.0f, m_settleDownDuration).setOnUpdate((float val) => { shakeTween.setTo(Vector3.right * val); }).setEase(LeanTweenType.easeOutQuad)
            .setOnComplete(() => LeanTween.cancel(m_camera.gameObject, shakeTween.id));
    }
}
