using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The three packs of dollars or movie magic sold for popcorn, with their daily deal amounts.
/// </summary>
public class BuyResourcesParams
{
    public BuyResourcesType BuyResourcesType;
    public ObscuredInt AmountTier1;
    public ObscuredInt AmountTier1DailyDeal;
    public ObscuredInt CostTier1;
    public ObscuredInt AmountTier2;
    public ObscuredInt AmountTier2DailyDeal;
    public ObscuredInt CostTier2;
    public ObscuredInt AmountTier3;
    public ObscuredInt AmountTier3DailyDeal;
    public ObscuredInt CostTier3;
}
