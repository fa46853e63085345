using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Script contracts of one screenwriters office level: star range, rewards, times and item drop chances.
/// </summary>
public class ScenarioContractsParams
{
    public ObscuredInt BuildingLevel;
    public ObscuredInt StarsMin;
    public ObscuredInt StarsMax;
    public ObscuredInt RewardCharExp;
    public ObscuredInt TimeInSeconds;
    public ObscuredInt TimeContractLife;
    public ObscuredInt RewardDollarPerSecond;
    public ObscuredFloat RewardMovieMagicPerSecond;
    public ObscuredInt ChanceToDropAnyItem;
    public ObscuredInt ChanceToDropCommonItem;
    public ObscuredInt ChanceToDropRareItem;
    public ObscuredInt ChanceToDropUniqueItem;
}
