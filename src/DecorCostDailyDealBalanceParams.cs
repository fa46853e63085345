/// <summary>
/// Per-rarity popcorn cost and a minimum-to-maximum amount range for a daily deal.
/// </summary>
public class DecorCostDailyDealBalanceParams
{
    public string Rarity;
    public int PopcornCost;
    public int AmountMin;
    public int AmountMax;
}
