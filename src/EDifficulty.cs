/// <summary>
/// Level difficulty; the values are the difficulty numbers stored per level, so (int)difficulty + 1
/// is the next difficulty.
/// </summary>
public enum EDifficulty
{
    Normal = 1,
    Hard = 2,
    VeryHard = 3
}
