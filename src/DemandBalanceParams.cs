using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Genre demand coefficients at one main office level.
/// </summary>
public class DemandBalanceParams
{
    public ObscuredInt MainOfficeLevel;
    public ObscuredInt DownCoef;
    public ObscuredInt UpCoef;
}
