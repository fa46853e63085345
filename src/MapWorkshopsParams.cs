using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Dollar price, premium crate chance and delivery time of the n-th map workshop.
/// </summary>
public class MapWorkshopsParams
{
    public ObscuredInt WorkshopsCount;
    public ObscuredInt BuildPriceInDollars;
    public ObscuredInt GachaPremiumChance;
    public ObscuredInt DeliveryTimeInSeconds;
}
