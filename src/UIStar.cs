using UnityEngine;

/// <summary>
/// A result star: lit or dark, and a pop-in animation that lights it. The animation runs in real
/// time because the results popup pauses the game.
/// </summary>
public class UIStar : MonoBehaviour
{
    [SerializeField]
    private GameObject m_activeStar;
    [SerializeField]
    private GameObject m_inactiveStar;
    [SerializeField]
    private float m_animationTime = 0.3f;

    public void SetStarActive(bool isActive)
    {
        m_activeStar.SetActive(isActive);
        m_inactiveStar.SetActive(!isActive);
        m_activeStar.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// After the delay, the lit star scales up from nothing; onFinished runs when it is full size.
    /// </summary>
    public void StartAnimation(float delay, EventDelegate onFinished)
    {
        SetStarActive(false);

        LeanTween.value(gameObject, 0.0f, 1.0f, delay)
            .setIgnoreTimeScale(true)
            .setOnComplete(() =>
            {
                SetStarActive(true);
                m_activeStar.transform.localScale = Vector3.zero;

                LeanTween.value(gameObject, 0.0f, 1.0f, m_animationTime)
                    .setIgnoreTimeScale(true)
                    .setOnUpdate((float val) =>
                    {
                        m_activeStar.transform.localScale = Vector3.one * val;
                    })
                    .setOnComplete(() =>
                    {
                        m_activeStar.transform.localScale = Vector3.one;

                        if (onFinished != null)
                        {
                            onFinished.Execute();
                        }
                    });
            });
    }
}
