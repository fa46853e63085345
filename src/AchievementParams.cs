using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Goals and popcorn and movie magic rewards of the three tiers of one achievement.
/// </summary>
public class AchievementParams
{
    public AchievementType AchievementType;
    public ObscuredInt Tier1Goal;
    public ObscuredInt Tier2Goal;
    public ObscuredInt Tier3Goal;
    public ObscuredInt RewardPopcornTier1;
    public ObscuredInt RewardPopcornTier2;
    public ObscuredInt RewardPopcornTier3;
    public ObscuredInt RewardMovieMagicTier1;
    public ObscuredInt RewardMovieMagicTier2;
    public ObscuredInt RewardMovieMagicTier3;
}
