using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Vfx contracts of one post-production level: time factor, rewards, life time and item drop chances.
/// </summary>
public class VfxContractsParams
{
    public ObscuredInt BuildingLevel;
    public ObscuredInt TimeCoef;
    public ObscuredInt RewardDollarMin;
    public ObscuredInt RewardDollarMax;
    public ObscuredInt RewardMovieMagicMin;
    public ObscuredInt RewardMovieMagicMax;
    public ObscuredInt RewardCharExp;
    public ObscuredInt TimeContractLifeInSeconds;
    public ObscuredInt ChanceToDropAnyItem;
    public ObscuredInt ChanceToDropCommonItem;
    public ObscuredInt ChanceToDropRareItem;
    public ObscuredInt ChanceToDropUniqueItem;
}
