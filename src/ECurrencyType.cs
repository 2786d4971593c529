/// <summary>
/// The two currencies of the game: soft (gold) and hard (gems).
/// </summary>
public enum ECurrencyType
{
    SoftCurrency,
    HardCurrency
}
