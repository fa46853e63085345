/// <summary>
/// Plain data for a quest's rewards: amounts of money, movie magic, pop and xp, a random item or up
/// to two items each with an id and part number, a decoration id, and a marketing card described by
/// SecuredQuestRewardCard as random or as a set id, level and type.
/// </summary>
public sealed class SecuredQuestReward
{
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardMoney;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardMovieMagic;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardPop;
    public bool RewardRandomItem;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardItemFirstId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardItemFirstPartNumber;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardItemSecondId;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardItemSecondPartNumber;
    public SecuredQuestRewardCard RewardCard;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardDecoration;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardXp;
}

public sealed class SecuredQuestRewardCard
{
    public bool RewardRandomCard;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredInt RewardCardId;
    public MarketingCardLevel RewardCardLevel;
    public MarketingCardType RewardCardType;
}
