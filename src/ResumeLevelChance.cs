using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Chances (percent) that a new resume has level 1, 3, 5, 8 or 10 at one studio level.
/// </summary>
public class ResumeLevelChance
{
    public ObscuredInt StudioLevel;
    public ObscuredInt Level1Chance;
    public ObscuredInt Level3Chance;
    public ObscuredInt Level5Chance;
    public ObscuredInt Level8Chance;
    public ObscuredInt Level10Chance;
}
