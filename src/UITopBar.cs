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

    void OnEnable()
    {
        UpdateCurrency();
        UpdateExperience();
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
        UILabel label = GetCurrencyLabel(currencyType);

        LeanTween.cancel(label.gameObject);
        label.text = from.ToString();

        LeanTween.value(label.gameObject, from, to, duration)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                label.text = ((int)val).ToString();
            })
            .setOnComplete(() =>
            {
                label.text = to.ToString();
            });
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
        UILabel label = GetCurrencyLabel(currencyType);

        LeanTween.cancel(label.gameObject);
        label.text = amount.ToString();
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
