using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Popcorn cost of speeding up anything that has at most TopSecondsLimit seconds left.
/// </summary>
public class SpeedUpCostParams
{
    public ObscuredInt TopSecondsLimit;
    public ObscuredInt Cost;
}
