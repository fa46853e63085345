using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Price, build time, main office requirement and experience of one building level.
/// </summary>
public class BuildingParams
{
    public BuildingType Type;
    public ObscuredInt Level;
    public ObscuredInt Price;
    public ObscuredInt TimeInSeconds;
    public ObscuredInt MainOfficeLevel;
    public ObscuredInt Exp;
}
