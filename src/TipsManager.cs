using UnityEngine;

/// <summary>
/// Gives a random loading-screen tip from the localisation terms TIP_1, TIP_2, ... (numbered
/// without gaps).
/// </summary>
public class TipsManager : MonoBehaviour
{
    private const string TIP_TERM_PREFIX = "TIP_";

    private static TipsManager s_instance;

    private void Awake()
    {
        if (s_instance == null)
        {
            s_instance = this;
            DontDestroyOnLoad(this);
        }
    }

    /// <summary>
    /// Empty when no tip term exists.
    /// </summary>
    public string GetRandomTip()
    {
        int tipsCount = 0;
        while (!string.IsNullOrEmpty(SGLocalisation.GetLocalisedString(TIP_TERM_PREFIX + (tipsCount + 1))))
        {
            tipsCount++;
        }

        if (tipsCount == 0)
        {
            return string.Empty;
        }

        return SGLocalisation.GetLocalisedString(TIP_TERM_PREFIX + Random.Range(1, tipsCount + 1));
    }

    public static TipsManager GetInstance()
    {
        return s_instance;
    }
}
