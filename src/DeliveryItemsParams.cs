using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// How many common, rare and unique items a delivery crate holds.
/// </summary>
public class DeliveryItemsParams
{
    public ObscuredInt commonItemsCount;
    public ObscuredInt rareItemsCount;
    public ObscuredInt uniqueItemsCount;
}
