using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Dollar price of a marketing card and the chances of each rarity at one main office level.
/// </summary>
public class BuyMarketingCardParams
{
    public ObscuredInt MainOfficeLevel;
    public ObscuredInt PriceInDollars;
    public ObscuredInt CommonCardChance;
    public ObscuredInt RareCardChance;
    public ObscuredInt UniqueCardChance;
}
