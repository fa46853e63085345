using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Per-level salary of each profession (also used for the per-level revenue rows).
/// </summary>
public class SalaryParams
{
    public ObscuredInt CharacterLevel;
    public ObscuredInt ScreenwriterPrice;
    public ObscuredInt ActorPrice;
    public ObscuredInt DirectorPrice;
    public ObscuredInt CameraPrice;
    public ObscuredInt VfxPrice;
}
