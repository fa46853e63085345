using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One studio level: the experience it needs, its three rewards and what it unlocks.
/// </summary>
public class StudioExpParams
{
    public ObscuredInt StudioLevel;
    public ObscuredInt Exp;
    public ObscuredInt RewardOneAmount;
    public ObscuredInt RewardOneCount;
    public ObscuredInt RewardTwoAmount;
    public ObscuredInt RewardTwoCount;
    public ObscuredInt RewardThreeAmount;
    public ObscuredInt RewardThreeCount;
    public ObscuredInt UnlockStudioExpansion;
    public ObscuredInt UnlockUsaRegion;
    public ObscuredInt UnlockMainOfficeLvl;
}
