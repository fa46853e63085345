using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Dollar price and time of a delivery at one main office level.
/// </summary>
public class DeliveryBalanceParams
{
    public ObscuredInt MainOfficeLevel;
    public ObscuredInt DeliveryPrice;
    public ObscuredInt DeliveryTime;
}
