using UnityEngine;

/// <summary>
/// Shows the player's soft and hard currency, level and experience. Counts animate in real time so
/// they also run while the game is paused behind a popup.
/// </summary>
public class UITopBar : MonoBehaviour
{
    [SerializeField]
    private UILabel m_softCurrencyLabel;
    [SerializeField]
    private UILabel m_hardCurrencyLabel;
    [SerializeField]
    private UILabel m_levelLabel;
    [SerializeField]
    private UISlider m_experienceBar;
    [SerializeField]
    private UIButton[] m_buttons;

    // The count in progress for each currency runs here and not on a tween, which can be cancelled
    // before its last frame (the results cancel every tween when one of their counts ends).
    private int[] m_countFrom = new int[2];
    private int[] m_countTo = new int[2];
    private float[] m_countTime = new float[2];
    private float[] m_countDuration = new float[2];

    void OnEnable()
    {
        UpdateCurrency();
        UpdateExperience();
    }

    void Update()
    {
        for (int i = 0; i < m_countDuration.Length; i++)
        {
            if (m_countDuration[i] <= 0.0f)
            {
                continue;
            }

            m_countTime[i] = Mathf.Min(m_countTime[i] + Time.unscaledDeltaTime, m_countDuration[i]);
            int amount = (int)Mathf.Lerp(m_countFrom[i], m_countTo[i], m_countTime[i] / m_countDuration[i]);
            GetCurrencyLabel((ECurrencyType)i).text = amount.ToString();

            if (m_countTime[i] >= m_countDuration[i])
            {
                m_countDuration[i] = 0.0f;
            }
        }
    }

    public void SetInteractable(bool isInteractable)
    {
        for (int i = 0; i < m_buttons.Length; i++)
        {
            m_buttons[i].enabled = isInteractable;
        }
    }

    /// <summary>
    /// Shows both balances at once, stopping any count in progress.
    /// </summary>
    public void UpdateCurrency()
    {
        GameDataPlayer playerData = GetPlayerData();
        if (playerData == null)
        {
            return;
        }

        SetCurrency(ECurrencyType.SoftCurrency, playerData.GetCurrency(ECurrencyType.SoftCurrency));
        SetCurrency(ECurrencyType.HardCurrency, playerData.GetCurrency(ECurrencyType.HardCurrency));
    }

    /// <summary>
    /// The amount is already in the balance; the label counts up from the balance before it.
    /// </summary>
    public void UpdateCurrency(ECurrencyType currencyType, int earned, float duration)
    {
        GameDataPlayer playerData = GetPlayerData();
        if (playerData == null)
        {
            return;
        }

        int current = playerData.GetCurrency(currencyType);
        AnimateCurrency(currencyType, current - earned, current, duration);
    }

    public void AnimateCurrency(ECurrencyType currencyType, int from, int to, float duration)
    {
        int i = (int)currencyType;
        GetCurrencyLabel(currencyType).text = from.ToString();

        m_countFrom[i] = from;
        m_countTo[i] = to;
        m_countTime[i] = 0.0f;
        m_countDuration[i] = duration;
    }

    public void UpdateExperience()
    {
        GameDataPlayer playerData = GetPlayerData();
        if (playerData == null)
        {
            return;
        }

        LeanTween.cancel(m_experienceBar.gameObject);
        m_levelLabel.text = playerData.GetLevel().ToString();
        m_experienceBar.value = GetExperienceRatio(playerData.GetLevel(), playerData.GetExperience());
    }

    /// <summary>
    /// The experience is already added; when animated, the bar fills from where it stood before
    /// (from empty after a level-up).
    /// </summary>
    public void UpdateExperience(int earned, bool isAnimated)
    {
        GameDataPlayer playerData = GetPlayerData();
        if (playerData == null)
        {
            return;
        }

        if (!isAnimated)
        {
            UpdateExperience();
            return;
        }

        int level = playerData.GetLevel();
        int experience = playerData.GetExperience();
        float from = GetExperienceRatio(level, Mathf.Max(0, experience - earned));
        float to = GetExperienceRatio(level, experience);

        m_levelLabel.text = level.ToString();
        LeanTween.cancel(m_experienceBar.gameObject);
        m_experienceBar.value = from;

        LeanTween.value(m_experienceBar.gameObject, from, to, 0.5f)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                m_experienceBar.value = val;
            });
    }

    private void SetCurrency(ECurrencyType currencyType, int amount)
    {
        m_countDuration[(int)currencyType] = 0.0f;
        GetCurrencyLabel(currencyType).text = amount.ToString();
    }

    private UILabel GetCurrencyLabel(ECurrencyType currencyType)
    {
        if (currencyType == ECurrencyType.HardCurrency)
        {
            return m_hardCurrencyLabel;
        }

        return m_softCurrencyLabel;
    }

    private float GetExperienceRatio(int level, int experience)
    {
        if (SkillSystem.HasReachedMaxLevel(level))
        {
            return 1.0f;
        }

        int required = SkillSystem.GetNextLevelExperience(level);
        if (required <= 0)
        {
            return 1.0f;
        }

        return Mathf.Clamp((float)experience / (float)required, 0.0f, 1.0f);
    }

    private GameDataPlayer GetPlayerData()
    {
        GameData gameData = GameData.GetInstance();
        if (gameData == null)
        {
            return null;
        }

        return gameData.GetPlayerData();
    }
}
