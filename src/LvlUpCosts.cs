using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Movie magic cost and academy level needed to raise staff to a level.
/// </summary>
public class LvlUpCosts
{
    public ObscuredInt lvl;
    public ObscuredInt movieMagicCost;
    public ObscuredInt academyLevel;
}
