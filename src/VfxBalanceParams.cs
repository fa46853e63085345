using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One vfx card: its revenue and movie magic bonus, staff levels, timing and the post-production level
/// that opens it.
/// </summary>
public class VfxBalanceParams
{
    public ObscuredInt Id;
    public ObscuredInt RevDoll;
    public ObscuredInt RevMovieMagic;
    public ObscuredInt MinLvl;
    public ObscuredInt MaxLvl;
    public ObscuredFloat TimeFactor;
    public ObscuredFloat TimeFactorBonus;
    public ObscuredInt TimeMin;
    public ObscuredInt TimeMax;
    public ObscuredInt LvlBonus;
    public ObscuredInt BuildLevelToOpenCard;
    public ObscuredInt VfxTier;
}
