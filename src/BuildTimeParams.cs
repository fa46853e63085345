using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Build time and price of the n-th building of a type.
/// </summary>
public class BuildTimeParams
{
    public BuildingType BuildingType;
    public ObscuredInt BuildingNumber;
    public ObscuredInt SecondsToBuild;
    public ObscuredInt BuildPrice;
}
