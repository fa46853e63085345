using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Reward of a place range in one league.
/// </summary>
public class RatingLeagueRewardParams
{
    public ObscuredInt LeagueNumber;
    public ObscuredInt RatingPlaceMin;
    public ObscuredInt RatingPlaceMax;
    public ObscuredInt RewardOneAmount;
    public ObscuredInt RewardOneCount;
    public ObscuredInt RewardTwoAmount;
    public ObscuredInt RewardTwoCount;
    public ObscuredInt RewardThreeAmount;
    public ObscuredInt RewardThreeCount;
}
