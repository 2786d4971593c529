using UnityEngine;

/// <summary>
/// One row of the achievements screen: title, description, progress and whether it is done.
/// </summary>
public class UIAchievement : MonoBehaviour
{
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UILabel m_descriptionLabel;
    [SerializeField]
    private UILabel m_progressLabel;
    [SerializeField]
    private UISlider m_progressBar;
    [SerializeField]
    private UISprite m_icon;
    [SerializeField]
    private GameObject m_completed;

    private SGAchievement m_achievement;

    public void Populate(SGAchievement achievement)
    {
        m_achievement = achievement;

        SGAchievementDefinition definition = achievement.GetDefinition();
        m_titleLabel.text = Localise(definition.GetTitle());
        m_descriptionLabel.text = Localise(definition.GetDescription());

        UpdateProgress();
    }

    /// <summary>
    /// Counter achievements show their count; the others show 0 or 1 of 1.
    /// </summary>
    public void UpdateProgress()
    {
        if (m_achievement == null)
        {
            return;
        }

        SGAchievementDefinition definition = m_achievement.GetDefinition();
        bool isCompleted = m_achievement.IsCompleted();

        int target = 1;
        int current = isCompleted ? 1 : 0;

        SGAchievementCounter counter = m_achievement as SGAchievementCounter;
        if (counter != null && definition.GetCount() > 0)
        {
            target = definition.GetCount();
            current = Mathf.Min(counter.GetCurrentCount(), target);
        }

        m_progressLabel.text = string.Format("{0}/{1}", current, target);
        m_progressBar.value = (float)current / (float)target;
        m_icon.spriteName = isCompleted ? definition.GetSpriteUnlockedID() : definition.GetSpriteLockedID();
        m_completed.SetActive(isCompleted);
    }

    /// <summary>
    /// Titles and descriptions are localisation terms; text without a term is shown as it is.
    /// </summary>
    private string Localise(string term)
    {
        string text = SGLocalisation.GetLocalisedString(term);
        return string.IsNullOrEmpty(text) ? term : text;
    }
}
