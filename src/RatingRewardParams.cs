using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Reward of a chart place range: three amount/count pairs and up to three items of a rarity.
/// </summary>
public class RatingRewardParams
{
    public ObscuredInt RatingPlaceMin;
    public ObscuredInt RatingPlaceMax;
    public ObscuredInt RewardOneAmount;
    public ObscuredInt RewardOneCount;
    public ObscuredInt RewardTwoAmount;
    public ObscuredInt RewardTwoCount;
    public ObscuredInt RewardThreeAmount;
    public ObscuredInt RewardThreeCount;
    public ObscuredInt RewardFourCount;
    public RarityLevel RewardFourRarity;
    public ObscuredInt RewardFiveCount;
    public RarityLevel RewardFiveRarity;
    public ObscuredInt RewardSixCount;
    public RarityLevel RewardSixRarity;
}
