using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The ten rival films (studio id and revenue) shown in the chart at one main office level.
/// </summary>
public class RivalStudiosBalanceParams
{
    public ObscuredInt MainOfficeLevel;
    public ObscuredInt Movie1StudioId;
    public ObscuredInt Movie1Revenue;
    public ObscuredInt Movie2StudioId;
    public ObscuredInt Movie2Revenue;
    public ObscuredInt Movie3StudioId;
    public ObscuredInt Movie3Revenue;
    public ObscuredInt Movie4StudioId;
    public ObscuredInt Movie4Revenue;
    public ObscuredInt Movie5StudioId;
    public ObscuredInt Movie5Revenue;
    public ObscuredInt Movie6StudioId;
    public ObscuredInt Movie6Revenue;
    public ObscuredInt Movie7StudioId;
    public ObscuredInt Movie7Revenue;
    public ObscuredInt Movie8StudioId;
    public ObscuredInt Movie8Revenue;
    public ObscuredInt Movie9StudioId;
    public ObscuredInt Movie9Revenue;
    public ObscuredInt Movie10StudioId;
    public ObscuredInt Movie10Revenue;
}
