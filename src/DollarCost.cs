using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A dollar pack and its popcorn price.
/// </summary>
public class DollarCost
{
    public ObscuredInt DollarAmount;
    public ObscuredInt CostPopcorn;
}
