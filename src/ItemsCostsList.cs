using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Popcorn price to buy and dollar price to sell a craft item of one rarity.
/// </summary>
public class ItemsCostsList
{
    public RarityLevel rarity;
    public ObscuredInt premValBuyPrice;
    public ObscuredInt hardValSellPrice;
}
