using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Prices and returns of the map buildings (fan club, store, workshop) at one upgrade level.
/// </summary>
public class MapUpgradesParams
{
    public ObscuredInt UpgradeLevel;
    public ObscuredInt FanClubPrice;
    public ObscuredFloat FanClubRevenue;
    public ObscuredInt StorePrice;
    public ObscuredFloat StoreRevenue;
    public ObscuredInt StoreProfitBoostPercent;
    public ObscuredInt StoreTimeForNewSupply;
    public ObscuredInt WorkshopPrice;
    public ObscuredInt WorkshopDeliveryPopcorn;
}
