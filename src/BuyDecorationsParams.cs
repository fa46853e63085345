using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Popcorn price of a decoration of one rarity.
/// </summary>
public class BuyDecorationsParams
{
    public RarityLevel Rarity;
    public ObscuredInt PriceInPopcorn;
}
