using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Reward of a daily quest chest and the points it needs.
/// </summary>
public class DailyQuestRewards
{
    public ObscuredInt Popcorn;
    public ObscuredInt Money;
    public ObscuredInt MovieMagic;
    public ObscuredInt NeededPointsToGetReward;
    public RarityLevel MarketingCardRarity;
    public RarityLevel ItemRarity;
}
