/*
 * Shows the end-of-level results popup, awarding rewards up front and then animating them. OnSet
 * loads the level result, player and level data and resets every label and stat row. It sets the
 * stars to their previous count, then grants currency and experience, unlocks and saves before
 * anything animates. OnShow plays a star animation for each newly earned star, then starts a chain
 * in which each Count method reveals the next m_stats entry, ending with the buttons. SkipStats
 * jumps to the final values, and the buttons lead to restart, continue, an interstitial or a
 * rewarded video.
 */
using UnityEngine;


public class Popup_LevelResults : Popup
{
    /// <summary>
    /// Duration in seconds of the kill, gold, experience and top-bar count-ups; the base, health
    /// and total reward count-ups use a fixed 1 second instead.
    /// </summary>
    private const float STATS_TWEEN_TIME = 0.5f;

    [Header("General")]
    [SerializeField]
    private UILabel m_titleLabel;
    [SerializeField]
    private UITopBar m_topBar;
    [SerializeField]
    private GameObject m_skipPanel;
    [SerializeField]
    private float m_starAnimationDelay = 0.5f;

    [Header("Progress Bar")]
    [SerializeField]
    private UISlider m_expBar;
    [SerializeField]
    private UISprite m_expBarSprite;
    [SerializeField]
    private Color m_expBarDefaulColour;
    [SerializeField]
    private Color m_expBarMaxLevelColour;

    [Header("Statistics")]
    [SerializeField]
    private UILabel m_killsLabel;
    [SerializeField]
    private UILabel m_goldLabel;
    [SerializeField]
    private UILabel m_expLabel;
    [SerializeField]
    private UILabel m_levelLabel;
    [SerializeField]
    private UILabel m_baseRewardLabel;
    [SerializeField]
    private UILabel m_healthRewardLabel;
    [SerializeField]
    private UILabel m_rewardMultiplierLabel;
    [SerializeField]
    private UILabel m_totalRewardLabel;
    /// <summary>
    /// Stat rows revealed in index order by the statistics chain: 0 from StartShowStatisticsFlow, 1
    /// after kills, 2 and 3 after gold, 4 after the level bar, 5 after base reward, 6 after health
    /// reward and 7 in DisplayTotalReward, so at least eight entries are needed. The chain calls
    /// GetComponent&lt;TweenScale&gt; on them without a null check.
    /// </summary>
    [SerializeField]
    private GameObject[] m_stats;

    [Header("Navigation")]
    [SerializeField]
    private UIButton m_restartButton;
    [SerializeField]
    private UIButton m_continueButton;
    [SerializeField]
    private UIButton m_videoAdButton;
    [SerializeField]
    private UILabel m_videoAdLabel;
    [SerializeField]
    private UIGrid m_buttonsGrid;

    [Header("Stars")]
    [SerializeField]
    private UIStar[] m_stars;

    /// <summary>
    /// Set by SkipStats so that StartShowStatisticsFlow does not restart the reveal after the final
    /// values are already shown.
    /// </summary>
    private bool m_skippedStats;
    /// <summary>
    /// False from OnSet until the end of OnShow, so SkipStats does nothing before the popup is
    /// actually shown.
    /// </summary>
    private bool m_skipStatsAllowed;
    /// <summary>
    /// Guards the first ShowButtons(true) after OnSet, so the tutorial is started once even though
    /// both SkipStats and CountTotalReward can show the buttons.
    /// </summary>
    private bool m_isStatsShown;
    /// <summary>
    /// Once true, CanShowInterstitial returns false, so the next Restart or Continue press goes
    /// through; it is also set after a rewarded video so no interstitial follows it.
    /// </summary>
    private bool m_isSeenInterstitial;
    private bool m_rewardReceived;
    /// <summary>
    /// Holds either the extra crystals for a win or the health boost for a loss, depending on
    /// m_levelResult.GameSucceeded.
    /// </summary>
    private float m_videoReward;
    private float m_healthPercentage;
    /// <summary>
    /// Index of the star currently animating; it starts at the number of stars already held, so
    /// only new stars animate.
    /// </summary>
    private int m_currentStarIndex;
    private int m_starsToAward;

    private GameDataLevelResult m_levelResult;
    private GameDataLevel m_levelData;
    private GameDataPlayer m_playerData;
    private LevelDef m_levelDef;

    /// <summary>
    /// Counts restarts for the failed-level video offer; OnSet does not reset it, only Continue
    /// sets it back to 1.
    /// </summary>
    private int m_attempts = 1;



    public override void OnSet(object data)
    {
        // Cached data below is read by every other method, so OnSet must run before OnShow and
        // before any button handler.
        base.OnSet(data);

        GameData gameData = GameData.GetInstance();
        m_levelResult = gameData.GetLevelResultData();
        m_levelData = gameData.GetLevelData();
        m_playerData = gameData.GetPlayerData();

        m_levelDef = Game.GetInstance().GetSelectedLevelDef();

        m_skipStatsAllowed = false;
        m_rewardReceived = false;

        m_currentStarIndex = 0;
        m_starsToAward = 0;

        // Hides every stat row and disables its scale tween, so rows appear only when the chain or
        // SkipStats turns them on.
        for (int i = 0; i < m_stats.Length; i++)
        {
            m_stats[i].SetActive(false);
            TweenScale tween = m_stats[i].GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.enabled = false;
            }
        }

        // Hides Restart, Continue and the video button and shows the skip panel while the results
        // animate.
        ShowButtons(false);

        if (m_levelResult.GameSucceeded)
        {
            m_titleLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_VICTORY");
            m_videoAdLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_MORE_CRYSTALS");
            MasterAudio.FireCustomEvent("OnGameSuccess", transform.position);

            // showing the stars animations only if more stars achieved than previously
            int previouslyEarnedStars = m_levelData.GetLevelEarnedStars(m_levelDef.GetID(), (int)Game.GetSelectedLevelDifficulty());
            int currentlyEarnedStars = m_levelResult.EarnedStars;

            // showing animations only if more starts achieved this time!
            if (currentlyEarnedStars > previouslyEarnedStars)
            {
                // Example: 1 star held before and 3 earned now gives index 1 and 2 stars to award,
                // so stars[1] and stars[2] animate.
                m_currentStarIndex = previouslyEarnedStars;
                m_starsToAward = currentlyEarnedStars - previouslyEarnedStars;
            }
        }
        else
        {
            m_titleLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_LOST");
            m_videoAdLabel.text = SGLocalisation.GetLocalisedString("LEVEL_RESULT_BLESSING");
            MasterAudio.FireCustomEvent("OnGameFailure", transform.position);
        }

        // A result strictly between 0 and 1 percent is raised to 1, so a nearly empty health bar
        // shows 1% instead of 0%; exactly 0 stays 0.
        m_healthPercentage = (m_levelResult.CurrentHealth / m_levelResult.MaxHealth) * 100;
        if (m_healthPercentage < 1 && m_healthPercentage > 0)
        {
            m_healthPercentage = 1;
        }

        ResetStats();
        m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), m_levelResult.PreviousPlayerLevel.ToString());
        float previousExpRatio = 0f;
        // At max level the bar is shown full in the max-level colour, since no next-level
        // requirement is used there.
        if (SkillSystem.HasReachedMaxLevel(m_levelResult.PreviousPlayerLevel))
        {

            m_expBarSprite.color = m_expBarMaxLevelColour;
            previousExpRatio = 1f;
        }
        else
        {
            m_expBarSprite.color = m_expBarDefaulColour;
            // Example: 80 previous experience with 100 needed for the next level starts the bar at
            // 0.8.
            previousExpRatio = (float)(m_levelResult.PreviousExperience) / (float)SkillSystem.GetNextLevelExperience(m_levelResult.PreviousPlayerLevel);

        }
        m_expBar.value = previousExpRatio;
        // Shows the health percentage with a zero reward; CountHealthReward or SkipStats fills in
        // the amount later.
        m_healthRewardLabel.text = (int)m_healthPercentage + "% = 0";
        m_rewardMultiplierLabel.text = m_levelResult.RewardMultiplier.ToString() + "x";

        m_skippedStats = false;
        m_isStatsShown = false;
        m_isSeenInterstitial = false;

        // SetUpStars runs before AwardPlayer so the stars show the previous count; calling it
        // after SetLevelCompleted would light the new stars before their animation.
        SetUpStars();
        // Rewards are granted and saved here, before any animation, so skipping or closing the
        // popup early still keeps them.
        AwardPlayer();
    }

    public override void OnShow()
    {
        base.OnShow();

        if (m_levelResult.GameSucceeded)
        {
            // If we've achieved more stars than previously, animate them!
            if (m_starsToAward > 0)
            {
				// Runs after AwardPlayer has saved the new stars, so the level's total already
				// includes them; it only runs when new stars were earned.
				UpdateStarsAchievements();
                // The first star waits m_starAnimationDelay; OnStarAnimationEnded then chains the
                // rest with no delay and starts the statistics when done.
                m_stars[m_currentStarIndex].StartAnimation(m_starAnimationDelay, new EventDelegate(OnStarAnimationEnded));
            }
            else
            {
                StartShowStatisticsFlow();
            }
        }
        else
        {
            StartShowStatisticsFlow();
        }

        // Skipping is enabled only now; SkipStats still refuses while m_starsToAward is above
        // zero.
        m_skipStatsAllowed = true;

        // Achievement progress is added every time the popup is shown.
        UpdateAchievements();
    }

    /// <summary>
    /// Overridden empty so the back key cannot close the results popup.
    /// </summary>
    public override void OnKeyBack() { /* DO NOTHING */ }

    private void SetUpStars()
    {
        // Stars with index below the saved count are lit; for example 2 earned stars lights
        // stars[0] and stars[1] and clears the rest.
        int earnedStars = m_levelData.GetLevelEarnedStars(m_levelDef.GetID(), (int)Game.GetSelectedLevelDifficulty());

        for (int i = 0; i < m_stars.Length; i++)
        {
            if (i < earnedStars)
            {
                m_stars[i].SetStarActive(true);
            }
            else
            {
                m_stars[i].SetStarActive(false);
            }
        }
    }

    private void ResetStats()
    {
        m_killsLabel.text = "0";
        m_goldLabel.text = "0";
        m_expLabel.text = "0";
        m_baseRewardLabel.text = "0";
        m_totalRewardLabel.text = "0"; // this label shows the hard currency that the user was rewarded for
    }

    private void OnStarAnimationEnded()
    {
        // Counts down one star per finished animation; when it reaches 0 the statistics flow
        // starts and SkipStats is no longer blocked by it.
        m_starsToAward--;

        if (m_starsToAward > 0)
        {
            m_currentStarIndex++;
            m_stars[m_currentStarIndex].StartAnimation(0f, new EventDelegate(OnStarAnimationEnded));
        }
        else
        {
            StartShowStatisticsFlow();
        }
    }

    public void RestartGame()
    {
        // Interstitials on restart are only tried on a local-area connection; when one is shown
        // the method returns, and the flag set here lets the next press restart.
        if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork && CanShowInterstitial())
        {
            SGAdvertising.Interstitials.Show();
            m_isSeenInterstitial = true;
            return;
        }

        // A higher count raises the failed-level video reward in WatchRewardedVideo and hides that
        // offer after the third attempt.
        m_attempts++; // Keeping track on the number of attempt - used for the video ads offer

        Game.GetInstance().OnRestart();
        GameSceneManager.GetInstance().RestartGameplayScene(m_levelDef);
        Close();
    }

    public void Continue()
    {
        // Unlike RestartGame, no network check is done before the interstitial here.
        if (CanShowInterstitial())
        {
            SGAdvertising.Interstitials.Show();
            m_isSeenInterstitial = true;
            return;
        }

        // Leaving the level resets the restart count, so the next failed-level offer starts again
        // at the first tier.
        m_attempts = 1; // Reset the number of attempt - used for the video ads offer

        Game.GetInstance().OnExit();

        Close();
        GameSceneManager.GetInstance().GoToWorldScene();
    }

    public void WatchRewardedVideo()
    {
        if (m_levelResult.GameSucceeded)
        {
            // Example: a total reward of 90 crystals offers (int)(90 / 1.8) = 50 extra crystals.
            m_videoReward = (int)(m_levelResult.RewardTotal / 1.8f);
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_EXTRA_CRYSTALS_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_EXTRA_CRYSTALS_MESSAGE"), m_videoReward);
        }
        else
        {
            Player player = Game.GetInstance().GetPlayer();
            // usedHP is the player's MaxHealth minus the current m_videoReward, truncated to an
            // int.
            float usedHP = (int)(player.MaxHealth - m_videoReward);

            // The blessing grows with attempts: 20, 30 or 40 percent of usedHP, rounded up; for
            // example usedHP 50 on the second attempt gives ceil(15) = 15. ShowButtons only offers
            // the video while m_attempts is 3 or less.
            if (m_attempts == 1)
            {
                m_videoReward = Mathf.CeilToInt(usedHP * 20f / 100f);
            }
            else if (m_attempts == 2)
            {
                m_videoReward = Mathf.CeilToInt(usedHP * 30f / 100f);
            }
            else if (m_attempts == 3)
            {
                m_videoReward = Mathf.CeilToInt(usedHP * 40f / 100f);
            }

            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_FREE_BLESSING_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_FREE_BLESSING_MESSAGE"), m_videoReward);
        }

        // The video itself plays only if the player confirms the popup; its positive button calls
        // ActuallyShowRewardedVideo.
        Popup_Base.OnClickPositive = ActuallyShowRewardedVideo;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple", null, null, null);
    }

    private void ActuallyShowRewardedVideo()
    {
        SGAdvertising.RewardedVideo.Show(new EventDelegate(RewardedVideoFinished));
    }

    private void RewardedVideoFinished()
    {
        // The offer can be used once per results screen; the grid is repositioned so the remaining
        // buttons close the gap.
        m_videoAdButton.gameObject.SetActive(false);
        m_buttonsGrid.Reposition();

        if (m_levelResult.GameSucceeded)
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_REWARD_CRYSTALS_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_REWARD_CRYSTALS_MESSAGE"), m_videoReward);
            Popup_Base.OnClickPositive = GiveVideoRewardCurrency;
        }
        else
        {
            Popup_Base.Title = SGLocalisation.GetLocalisedString("POPUP_REWARD_BLESSING_TITLE");
            Popup_Base.Message = string.Format(SGLocalisation.GetLocalisedString("POPUP_REWARD_BLESSING_MESSAGE"), m_videoReward);
            Popup_Base.OnClickPositive = EnterGameWithVideoReward;
        }

        Popup_Base.SingleButton = true;
        GameSceneManager.GetInstance().ShowPopup("Popup_Simple", null, null, null);

        // Prevents an interstitial from following right after the rewarded video on the next
        // Restart or Continue.
        m_isSeenInterstitial = true;
        GameData gameData = GameData.GetInstance();
        // A win's crystals are added and saved here, before the confirmation popup is pressed;
        // GiveVideoRewardCurrency only animates the top bar. A loss's blessing is health, not crystals.
        if (m_levelResult.GameSucceeded)
        {
            m_playerData.AddCurrency(ECurrencyType.HardCurrency, (int)m_videoReward);
        }
        gameData.SaveGame();
    }

    private void GiveVideoRewardCurrency()
    {
        // Only animates the top bar by m_videoReward; the crystals themselves were already added
        // and saved in RewardedVideoFinished.
        m_topBar.UpdateCurrency(ECurrencyType.HardCurrency, (int)m_videoReward, STATS_TWEEN_TIME);
    }

    private void EnterGameWithVideoReward()
    {
        // Passes the blessing amount on to the Player before restarting the level.
        Player.SetHealthBoost(m_videoReward);
        // Set again so that RestartGame skips the interstitial and restarts at once.
        m_isSeenInterstitial = true;
        RestartGame();
    }

    public void SkipStats()
    {
        // Refused while stars are still animating or before OnShow has finished.
        if (m_starsToAward > 0 || !m_skipStatsAllowed)
            return;

        m_skippedStats = true;

        // Stops every running LeanTween tween so no pending count-up or its completion callback
        // overwrites the final values set below.
        LeanTween.cancelAll();
        ShowButtons(true);
        for (int i = 0; i < m_stats.Length; i++)
        {
            m_stats[i].SetActive(true);
            TweenScale tween = m_stats[i].GetComponent<TweenScale>();
            if (tween != null)
            {
                tween.enabled = false;
            }
            // Scale is forced to 1 because a disabled tween may have left the row part-way through
            // its scale-in.
            m_stats[i].transform.localScale = Vector3.one;
        }

        m_killsLabel.text = m_levelResult.EnemiesKilled.ToString();
        m_goldLabel.text = m_levelResult.EarnedSoftCurrency.ToString();
        m_expLabel.text = m_levelResult.EarnedExperience.ToString();

        m_baseRewardLabel.text = m_levelResult.BaseReward.ToString();
        m_healthRewardLabel.text = (int)m_healthPercentage + "% = " + m_levelResult.HealthReward.ToString();
        m_rewardMultiplierLabel.text = m_levelResult.RewardMultiplier.ToString() + "x";
        m_totalRewardLabel.text = m_levelResult.RewardTotal.ToString();

        // Final experience is recomputed from the result, mirroring what CountLevel animates.
        int currentExperience = m_levelResult.PreviousExperience + m_levelResult.EarnedExperience;
        int currentPlayerLevel = m_levelResult.PreviousPlayerLevel;
        float endExpRatio = 0f;


        if (SkillSystem.HasReachedMaxLevel(currentPlayerLevel))
        {
            m_expBarSprite.color = m_expBarMaxLevelColour;
            endExpRatio = 1f;
        }
        else
        {
            int nextLevelExpRequired = SkillSystem.GetNextLevelExperience(currentPlayerLevel);

            // An if, not a loop, so at most one level is added here. Example: 80 previous plus 50
            // earned with 100 needed gives 30 experience at the next level, and the bar shows 30
            // divided by that level's requirement.
            if (currentExperience >= nextLevelExpRequired)
            {
                currentExperience -= nextLevelExpRequired;

                currentPlayerLevel++;
                nextLevelExpRequired = SkillSystem.GetNextLevelExperience(currentPlayerLevel);
            }

            if (SkillSystem.HasReachedMaxLevel(currentPlayerLevel))
            {
                m_expBarSprite.color = m_expBarMaxLevelColour;
                endExpRatio = 1f;
            }
            else
            {
                m_expBarSprite.color = m_expBarDefaulColour;
                endExpRatio = (float)(currentExperience) / (float)nextLevelExpRequired;
            }
        }

        m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), currentPlayerLevel.ToString());
        m_expBar.value = endExpRatio;

        int soft = m_levelResult.PreviousSoftCurrency;
        int hard = m_levelResult.PreviousHardCurrency;
        // The top bar animates from the saved pre-level amounts to the amounts including the
        // rewards AwardPlayer already added.
        m_topBar.AnimateCurrency(ECurrencyType.SoftCurrency, soft, soft + m_levelResult.EarnedSoftCurrency, STATS_TWEEN_TIME);
        m_topBar.AnimateCurrency(ECurrencyType.HardCurrency, hard, hard + m_levelResult.RewardTotal, STATS_TWEEN_TIME);

        // Called with the final level, whether or not a level was gained.
        UpdateLevelUpAchievements(currentPlayerLevel);
    }

    private void AwardPlayer()
    {
        // AwardPlayer runs once per OnSet, since OnSet clears this flag and then calls it.
        if (m_rewardReceived)
        {
            return;
        }
        m_rewardReceived = true;

        GameData gameData = GameData.GetInstance();

        // Crystals, gold and experience are added on a loss as well as a win.
        m_playerData.AddCurrency(ECurrencyType.HardCurrency, m_levelResult.RewardTotal);
        m_playerData.AddCurrency(ECurrencyType.SoftCurrency, m_levelResult.EarnedSoftCurrency);
        m_playerData.AddExperience(m_levelResult.EarnedExperience);


        if (m_levelResult.GameSucceeded)
        {
            EDifficulty difficulty = Game.GetSelectedLevelDifficulty();

            // unlock the next difficulty of this level, unless the top difficulty was played
            if (difficulty != EDifficulty.VeryHard && !m_levelData.IsLevelUnlocked(m_levelDef.GetID(), (int)difficulty + 1))
            {
                m_levelData.UnlockLevel(m_levelDef.GetID(), (int)difficulty + 1);
            }

            // only complete and give stars based on current difficulty selection
            if (!m_levelData.IsLevelCompleted(m_levelDef.GetID()))
            {
                m_levelData.UnlockLevel(m_levelDef.GetUnlockLevels());
            }

            // Stores the stars earned for the selected difficulty only.
            m_levelData.SetLevelCompleted(m_levelDef.GetID(), m_levelResult.EarnedStars, (int)difficulty);
        }

        gameData.SaveGame();
    }

    private void StartShowStatisticsFlow()
    {
        // After a skip the chain is not restarted; otherwise revealing stats[0] with its scale
        // tween begins the reveal chain.
        if (!m_skippedStats)
        {
            m_stats[0].SetActive(true);
            TweenScale tween = m_stats[0].GetComponent<TweenScale>();
            tween.enabled = true;
            tween.ResetToBeginning();
        }
    }

    public void CountKills()
    {
        // Counts the label up from 0; setIgnoreTimeScale lets it run even when game time is paused
        // or slowed.
        LeanTween.value(gameObject, 0f, m_levelResult.EnemiesKilled, STATS_TWEEN_TIME)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                int convertedVal = (int)val;
                m_killsLabel.text = convertedVal.ToString();
            })
            .setOnComplete(() =>
            {
                // Cancels every LeanTween tween before revealing the next row.
                LeanTween.cancelAll();
                m_stats[1].SetActive(true);
                TweenScale tween = m_stats[1].GetComponent<TweenScale>();
                tween.enabled = true;
                tween.ResetToBeginning();
            });
    }

    public void CountGold()
    {
        LeanTween.value(gameObject, 0f, m_levelResult.EarnedSoftCurrency, STATS_TWEEN_TIME)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                int convertedVal = (int)val;
                m_goldLabel.text = convertedVal.ToString();
            })
            .setOnComplete(() =>
            {
                LeanTween.cancelAll();
                m_stats[2].SetActive(true);
                // Gold reveals two rows at once, 2 and 3, both scaling in together.
                m_stats[3].SetActive(true);
                TweenScale tween = m_stats[2].GetComponent<TweenScale>();
                tween.enabled = true;
                tween.ResetToBeginning();

                TweenScale tween2 = m_stats[3].GetComponent<TweenScale>();
                tween2.enabled = true;
                tween2.ResetToBeginning();
            });

        // Moves the top-bar soft currency by the amount earned in the level.
        m_topBar.UpdateCurrency(ECurrencyType.SoftCurrency, m_levelResult.EarnedSoftCurrency, STATS_TWEEN_TIME);
    }

    public void CountExperience()
    {
        LeanTween.value(gameObject, 0f, m_levelResult.EarnedExperience, STATS_TWEEN_TIME)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                int convertedVal = (int)val;
                m_expLabel.text = convertedVal.ToString();
            })
            .setOnComplete(() =>
            {
                // Do nothing - time for levelling-up will be in the next step
            });
    }

    public void CountLevel()
    {
        int currentLevel = m_levelResult.PreviousPlayerLevel;
        float from;
        float to;

        // At max level the bar is not animated and the next row appears at once.
        if (SkillSystem.HasReachedMaxLevel(currentLevel))
        {
            m_stats[4].SetActive(true);
            TweenScale tween = m_stats[4].GetComponent<TweenScale>();
            tween.enabled = true;
            tween.ResetToBeginning();
        }
        else
        {
            int nextLevelExpRequired = SkillSystem.GetNextLevelExperience(currentLevel);
            // Example: 80 previous and 50 earned with 100 needed gives from 0.8 and to 1.3, which
            // is clamped to 1 with reachedNextLevel set; remaining experience is 30.
            from = (float)m_levelResult.PreviousExperience / (float)nextLevelExpRequired;
            to = (float)(m_levelResult.PreviousExperience + m_levelResult.EarnedExperience) / (float)nextLevelExpRequired;

            // Negative when no level is gained; it is only used after reaching the next level.
            int remainingExperience = m_levelResult.PreviousExperience + m_levelResult.EarnedExperience - nextLevelExpRequired;

            // currentLevel is whatever players level is BEFORE increasing it (if this is the level up event)
            bool reachedNextLevel = false;

            if (to >= 1)
            {
                reachedNextLevel = true;
                to = 1;
            }

            // first bit - count up to new level and experience
            LeanTween.value(gameObject, from, to, STATS_TWEEN_TIME)
                .setIgnoreTimeScale(true)
                .setOnUpdate((float val) =>
                {
                    m_expBar.value = val;
                })
                .setOnComplete(() =>
                {
                    if (reachedNextLevel)
                    {
                        // currentLevel is captured by the closure, so this increment is what the
                        // label and the level-up achievements receive.
                        currentLevel++;
                        m_levelLabel.text = string.Format(SGLocalisation.GetLocalisedString("PLAYER_LEVEL_COLON"), currentLevel.ToString());
                        UpdateLevelUpAchievements(currentLevel);

                        // If the new level is the maximum, the bar stays full in the max-level
                        // colour and no second tween runs.
                        if (SkillSystem.HasReachedMaxLevel(currentLevel))
                        {
                            m_expBarSprite.color = m_expBarMaxLevelColour;
                            m_expBar.value = 1f;
                            m_stats[4].SetActive(true);
                            TweenScale tween = m_stats[4].GetComponent<TweenScale>();
                            tween.enabled = true;
                            tween.ResetToBeginning();
                        }
                        else
                        {
                            // second part - count up to next level and remaining experience
                            m_expBarSprite.color = m_expBarDefaulColour;
                            nextLevelExpRequired = SkillSystem.GetNextLevelExperience(currentLevel);
                            from = 0f;
                            // Second tween fills from 0 to the leftover experience over the new
                            // level's requirement, for example 30 out of 120 gives 0.25.
                            to = (float)remainingExperience / (float)nextLevelExpRequired;
                            LeanTween.value(gameObject, from, to, STATS_TWEEN_TIME)
                                .setIgnoreTimeScale(true)
                                .setOnUpdate((float val) =>
                                {
                                    m_expBar.value = val;
                                })
                                .setOnComplete(() =>
                                {
                                    m_stats[4].SetActive(true);
                                    TweenScale tween = m_stats[4].GetComponent<TweenScale>();
                                    tween.enabled = true;
                                    tween.ResetToBeginning();
                                });

                        }

                    }
                    else
                    {
                        m_stats[4].SetActive(true);
                        TweenScale tween = m_stats[4].GetComponent<TweenScale>();
                        tween.enabled = true;
                        tween.ResetToBeginning();
                    }
                });
        }

        // Called straight away, not after the bar tweens, and in every branch including max level.
        m_topBar.UpdateExperience(m_levelResult.EarnedExperience, false);
    }

    public void CountBaseReward()
    {
        // Base, health and total reward count-ups take 1 second instead of STATS_TWEEN_TIME.
        int totalBaseReward = m_levelResult.BaseReward;

        LeanTween.value(gameObject, 0f, totalBaseReward, 1f)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                int convertedVal = (int)val;
                m_baseRewardLabel.text = convertedVal.ToString();
            })
            .setOnComplete(() =>
            {
                m_stats[5].SetActive(true);
                TweenScale tween = m_stats[5].GetComponent<TweenScale>();
                tween.enabled = true;
                tween.ResetToBeginning();
            });
    }

    public void CountHealthReward()
    {
        // Reads the result again from GameData instead of m_levelResult; the percentage text stays
        // fixed while the amount counts up.
        GameDataLevelResult levelResult = GameData.GetInstance().GetLevelResultData();

        LeanTween.value(gameObject, 0f, levelResult.HealthReward, 1f)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                int convertedVal = (int)val;
                m_healthRewardLabel.text = (int)m_healthPercentage + "% = " + convertedVal.ToString();
            })
            .setOnComplete(() =>
            {
                m_stats[6].SetActive(true);
                TweenScale tween = m_stats[6].GetComponent<TweenScale>();
                tween.enabled = true;
                tween.ResetToBeginning();
            });
    }

    public void DisplayTotalReward()
    {
        // Only reveals the total row; the count itself is done in CountTotalReward.
        m_stats[7].SetActive(true);
        TweenScale tween = m_stats[7].GetComponent<TweenScale>();
        tween.enabled = true;
        tween.ResetToBeginning();
    }

    public void CountTotalReward()
    {
        GameDataLevelResult levelResult = GameData.GetInstance().GetLevelResultData();

        LeanTween.value(gameObject, 0f, levelResult.RewardTotal, 1f)
            .setIgnoreTimeScale(true)
            .setOnUpdate((float val) =>
            {
                int convertedVal = (int)val;
                m_totalRewardLabel.text = convertedVal.ToString();
            })
            .setOnComplete(() =>
            {
                // Showing the buttons ends the animated flow, the same end state SkipStats
                // reaches.
                ShowButtons(true);
            });

        // Moves the top-bar crystals by the total reward that AwardPlayer already added.
        m_topBar.UpdateCurrency(ECurrencyType.HardCurrency, levelResult.RewardTotal, STATS_TWEEN_TIME);
    }

    private void UpdateAchievements()
    {
        SGAchievementsManager manager = SGAchievementsManager.Instance;

        // Only one world branch can match; kill-count and boss achievements for that world are
        // updated, and boss ones only on a win in a level that has a boss prefab.
        if (m_levelData.GetCurrentWorldID() == "Scene_Forest")
        {

            // The same kill count goes to each tiered achievement of the world, so all tiers
            // advance together.
            manager.IncrementProgress("kill_goblins_forest1", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_goblins_forest2", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_goblins_forest3", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                {
                    manager.IncrementProgress("kill_boss_forest", 1); // achieve kill boss in forest
                }
                // The village achievement is counted when the result's IsLevelCompleted is false.
                if (!m_levelResult.IsLevelCompleted)
                {
                    manager.IncrementProgress("save_all_villages_forest", 1); // achieve save villages in forest
                }
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_Swamp")
        {
            manager.IncrementProgress("kill_monsters_swamp1", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_monsters_swamp2", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_monsters_swamp3", m_levelResult.EnemiesKilled);
            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                {
                    manager.IncrementProgress("kill_boss_swamp", 1); // achieve kill boss in swamp
                }

                if (!Game.GetInstance().UsedSpell)
                {
                    SGAchievementsManager.Instance.IncrementProgress("complete_swamp_no_spells", 1);
                }

                if (!m_levelResult.IsLevelCompleted)
                {
                    manager.IncrementProgress("save_all_villages_swamp", 1); // achieve save villages in swamp
                }
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_ElvenForest")
        {
            manager.IncrementProgress("kill_monsters_elvenforest1", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_monsters_elvenforest2", m_levelResult.EnemiesKilled);

            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                {
                    manager.IncrementProgress("kill_boss_elvenforest", 1); // achieve kill boss in elven forest
                }
                if (!m_levelResult.IsLevelCompleted)
                {
                    manager.IncrementProgress("save_all_villages_elvenforest", 1); // achieve save villages in elven forest
                }
                // Counted only when health at the end of the level equals its maximum.
                if (m_levelResult.CurrentHealth == m_levelResult.MaxHealth)
                {
                    manager.IncrementProgress("complete_level_no_damage", 1);
                }
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_DeadForest")
        {
            manager.IncrementProgress("kill_monsters_deadforest1", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_monsters_deadforest2", m_levelResult.EnemiesKilled);

            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                {
                    manager.IncrementProgress("kill_boss_deadforest", 1); // achieve kill boss in dead forest
                }
                if (!m_levelResult.IsLevelCompleted)
                {
                    manager.IncrementProgress("save_all_villages_deadforest", 1); // achieve save villages in dead forest
                }
            }
        }
        else if (m_levelData.GetCurrentWorldID() == "Scene_Inferno")
        {
            manager.IncrementProgress("kill_monsters_inferno1", m_levelResult.EnemiesKilled);
            manager.IncrementProgress("kill_monsters_inferno2", m_levelResult.EnemiesKilled);

            if (m_levelResult.GameSucceeded)
            {
                if (m_levelDef.GetBossPrefab() != null)
                {
                    manager.IncrementProgress("kill_boss_inferno", 1); // achieve kill boss in inferno
                }
                if (!m_levelResult.IsLevelCompleted)
                {
                    manager.IncrementProgress("save_all_villages_inferno", 1); // achieve save villages in inferno
                }
            }
        }

        // Kill totals are added whatever the world and whether the level was won or lost.
        manager.IncrementProgress("kill_total1", m_levelResult.EnemiesKilled);
        manager.IncrementProgress("kill_total2", m_levelResult.EnemiesKilled);
        manager.IncrementProgress("kill_total3", m_levelResult.EnemiesKilled);
        manager.IncrementProgress("kill_total4", m_levelResult.EnemiesKilled);
        manager.IncrementProgress("kill_total5", m_levelResult.EnemiesKilled);
        manager.IncrementProgress("kill_total6", m_levelResult.EnemiesKilled);

        if (m_levelResult.GameSucceeded)
        {
            if (!m_levelResult.IsLevelCompleted)
            {
                manager.IncrementProgress("save_villages1", 1);
                manager.IncrementProgress("save_villages2", 1);
                manager.IncrementProgress("save_villages3", 1);
                manager.IncrementProgress("save_villages4", 1);
                manager.IncrementProgress("save_villages5", 1);
                manager.IncrementProgress("save_villages6", 1);
            }

            // Counted on any win at VeryHard, on top of the per-world achievements.
            if (Game.GetSelectedLevelDifficulty() == EDifficulty.VeryHard)
            {
                manager.IncrementProgress("complete_very_hard", 1); // achieve complete very hard
            }
        }

    }

    private void UpdateLevelUpAchievements(int playerLevel)
    {
        SGAchievementsManager manager = SGAchievementsManager.Instance;
        // Every threshold at or below playerLevel gets one increment per call, so reaching level
        // 12 advances both the level 5 and level 10 achievements.
        if (playerLevel >= 5)
        {
            manager.IncrementProgress("achieve_level1", 1); // achieve level 5
        }
        if (playerLevel >= 10)
        {
            manager.IncrementProgress("achieve_level2", 1); // achieve level 10
        }
        if (playerLevel >= 20)
        {
            manager.IncrementProgress("achieve_level3", 1); // achieve level 20
        }
        if (playerLevel >= 35)
        {
            manager.IncrementProgress("achieve_level4", 1); // achieve level 35
        }
        if (playerLevel >= 50)
        {
            manager.IncrementProgress("achieve_level5", 1); // achieve level 50
        }
    }

	private void UpdateStarsAchievements()
	{
        // Counts only when the level's total earned stars reaches 9 or more, and then advances all
        // five tiers together.
        if (m_levelData.GetLevelTotalEarnedStars (m_levelDef.GetID()) >= 9) {
			SGAchievementsManager manager = SGAchievementsManager.Instance;

			manager.IncrementProgress ("complete_levels_max_stars1", 1);
			manager.IncrementProgress ("complete_levels_max_stars2", 1);
			manager.IncrementProgress ("complete_levels_max_stars3", 1);
			manager.IncrementProgress ("complete_levels_max_stars4", 1);
			manager.IncrementProgress ("complete_levels_max_stars5", 1);
		}
	}

    private void ShowButtons(bool isShow = true)
    {
        GameData gameData = GameData.GetInstance();

        m_restartButton.gameObject.SetActive(isShow);
        m_continueButton.gameObject.SetActive(isShow);
        // The video button is always hidden first and re-shown only when the offer conditions
        // below hold.
        m_videoAdButton.gameObject.SetActive(false);
        // The skip panel is shown while the buttons are hidden, and hidden once they appear.
        m_skipPanel.SetActive(!isShow);

        if (isShow)
        {
            if (!m_isStatsShown)
            {
                // Tutorial activation
                if (m_levelDef.GetID() == "S1F1" && !m_levelResult.IsLevelCompleted)
                {
                    TutorialManager tutorialManager = TutorialManager.GetInstance();

                    if (m_levelResult.GameSucceeded)
                    {
                        TutorialSequence tutorialSequence = tutorialManager.GetTutorialSequence("tutorial2_forest1_continue");
                        tutorialSequence.Reset();
                        tutorialManager.StartTutorial("tutorial2_forest1_continue");
                    }
                    else
                    {
                        TutorialSequence tutorialSequence = tutorialManager.GetTutorialSequence("tutorial4_forest1_restart");
                        tutorialSequence.Reset();
                        tutorialManager.StartTutorial("tutorial4_forest1_restart");
                    }
                }

                m_isStatsShown = true;
            }

            // The video offer needs the RewardedVideos feature unlocked and a video available at
            // the moment the buttons are shown.
            if (gameData.IsFeatureUnlocked("RewardedVideos") && SGAdvertising.RewardedVideo.IsAvailable())
            {
                // Success offer - available from the first attempt
                if (m_levelResult.GameSucceeded)
                {
                    // Success offer - the player succeeded to defeat the level and he just wants more crystals!
                    m_videoAdButton.gameObject.SetActive(true);
                }
                else
                {
                    // Fail offer - only available for the 3 first failed attempts
                    if (m_attempts <= 3)
                    {
                        // Fail offer - the players just failed to defeat the level and he wants to get a blessing to help him to succeed next time!
                        m_videoAdButton.gameObject.SetActive(true);
                    }
                }
            }
        }

        // Repositions the grid after any button was turned on or off, so the visible buttons sit
        // without gaps.
        m_buttonsGrid.Reposition();
    }

    private bool CanShowCrossPromotion()
    {
        return !m_isSeenInterstitial && GameData.GetInstance().CanShowCrossPromotion();
    }

    private bool CanShowInterstitial()
    {
        // Needs all three: no interstitial or video seen yet on this screen, GameData allowing
        // interstitials, and an interstitial ready to show.
        return !m_isSeenInterstitial && GameData.GetInstance().CanShowInterstitials() && SGAdvertising.Interstitials.IsAvailable();
    }
}
