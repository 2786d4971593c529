/// <summary>
/// Holds the outcome of one played level: currency and experience from before and earned during it,
/// the reward parts and their total, stars, health and whether the level was completed. Clear
/// zeroes the per-level numbers so the object can be reused. The GameSucceeded setter records the
/// outcome in two places and marks that a game was played, so PreviousGameSucceded and PlayedGame
/// keep reporting the last recorded result even after Clear.
/// </summary>
public class GameDataLevelResult {
    private bool m_gameSucceeded;
    private bool m_previousGameSucceded;
    private bool m_playedGame;

    public GameDataLevelResult() {
    }

    public int PreviousSoftCurrency {
        get;
        set;
    }

    public int EarnedSoftCurrency {
        get;
        set;
    }

    public int PreviousHardCurrency {
        get;
        set;
    }

    public int PreviousExperience {
        get;
        set;
    }

    public int EarnedExperience {
        get;
        set;
    }

    public int PreviousPlayerLevel {
        get;
        set;
    }

    public int EnemiesKilled {
        get;
        set;
    }

    public int BaseReward {
        get;
        set;
    }

    public int HealthReward {
        get;
        set;
    }

    public int LevelCompletedReward {
        get;
        set;
    }

    public float RewardMultiplier {
        get;
        set;
    }

    public int RewardTotal {
        get;
        set;
    }

    public int EarnedStars {
        get;
        set;
    }

    public float CurrentHealth {
        get;
        set;
    }

    public float MaxHealth {
        get;
        set;
    }

    public bool IsLevelCompleted {
        get;
        set;
    }

    /// <summary>
    /// Resets every property and the current success flag, but not the previous-outcome or played
    /// flags. After a won level followed by Clear, GameSucceeded is false while
    /// PreviousGameSucceded and PlayedGame stay true.
    /// </summary>
    public void Clear() {
        PreviousSoftCurrency = 0;
        EarnedSoftCurrency = 0;

        PreviousHardCurrency = 0;

        EarnedExperience = 0;
        PreviousExperience = 0;

        EnemiesKilled = 0;

        BaseReward = 0;
        HealthReward = 0;
        LevelCompletedReward = 0;
        RewardMultiplier = 0f;
        RewardTotal = 0;

        PreviousPlayerLevel = 0;

        EarnedStars = 0;

        CurrentHealth = 0f;
        MaxHealth = 0f;

        IsLevelCompleted = false;

        m_gameSucceeded = false;
    }

    /// <summary>
    /// Setting stores the value as both the current and the previous outcome and sets PlayedGame.
    /// Only Clear later resets the current flag, so the two can then differ.
    /// </summary>
    public bool GameSucceeded {
        set {
            m_gameSucceeded = value;
            m_previousGameSucceded = value;
            m_playedGame = true;
        }

        get {
            return m_gameSucceeded;
        }
    }

    public bool PreviousGameSucceded {
        get {
            return m_previousGameSucceded;
        }
    }

    public bool PlayedGame {
        get {
            return m_playedGame;
        }
    }
}
