using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// A value tied to a level (resume refresh time per main office level, script time per screenwriter level).
/// </summary>
public class LvlValueRelation
{
    public ObscuredInt Lvl;
    public ObscuredInt Value;
}
