using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Chances and sizes of the random events while a screenwriter of a level writes.
/// </summary>
public class ScenarioRandomBalanceParams
{
    public ObscuredInt ScreenwriterLevel;
    public ObscuredInt EventChance;
    public ObscuredInt EventPriceDollar;
    public ObscuredInt BoostOneChance;
    public ObscuredInt BoostTwoChance;
    public ObscuredInt BoostThreeChance;
    public ObscuredInt ActorPlusChance;
    public ObscuredInt ActorPlusMax;
    public ObscuredInt DecorPlusChance;
    public ObscuredInt DecorPlusMax;
    public ObscuredInt RevenueBoostChance;
    public ObscuredInt RevenueBoostPercent;
    public ObscuredInt MovieMagicBoostChance;
    public ObscuredInt MovieMagicBoostPercent;
    public ObscuredInt FamePointsChance;
    public ObscuredInt FamePointsPercent;
}
