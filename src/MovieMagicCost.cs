using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A movie magic pack and its popcorn price.
/// </summary>
public class MovieMagicCost
{
    public ObscuredInt MovieMagicAmount;
    public ObscuredInt CostPopcorn;
}
