using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// One research of the lab: what it needs, what it gives (xp boosts, vfx card, map limits,
/// transmute, multi-genre) and its movie magic price and time.
/// </summary>
public class ScienceBalanceParams
{
    public ObscuredInt Id;
    public ObscuredInt TypeId;
    public ObscuredInt LvlLab;
    public ObscuredInt ReqId;
    public ObscuredInt OpenVfxId;
    public ObscuredInt BoostA;
    public ObscuredInt BoostD;
    public ObscuredInt BoostS;
    public ObscuredInt BoostC;
    public ObscuredInt BoostV;
    public ObscuredInt MapWorkshop;
    public ObscuredInt MapStoreLvl;
    public ObscuredInt MapFanLvl;
    public ObscuredInt CostMm;
    public ObscuredInt TimeMin;
    public ObscuredInt IsTransmuteAvailable;
    public ObscuredInt IsMultiGenreAvailable;
}
