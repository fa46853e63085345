using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Reward of one login day: dollars, movie magic, popcorn and the rarity of a card, decoration and item
/// (None/none when not given).
/// </summary>
public class DailyRewardBalanceParams
{
    public ObscuredInt DayNumber;
    public ObscuredInt MoneyReward;
    public ObscuredInt MovieMagicReward;
    public ObscuredInt PopcornReward;
    public MarketingCardLevel CardRewardLevel;
    public RarityLevel DecorationRewardRarity;
    public RarityLevel ItemRarity;
}
