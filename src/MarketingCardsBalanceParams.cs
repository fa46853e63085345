using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One marketing card: rarity, multi-genre chance and revenue and movie magic boosts.
/// </summary>
public class MarketingCardsBalanceParams
{
    public ObscuredInt Id;
    public MarketingCardLevel Rarity;
    public ObscuredInt MultigenreChance;
    public ObscuredInt RevDoll;
    public ObscuredInt RevMovieMagic;
}
