using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// How many buildings of each kind a main office level allows.
/// </summary>
public class BuildingCountParams
{
    public ObscuredInt MainOfficeLevel;
    public ObscuredInt BuildersHutsCount;
    public ObscuredInt HangarsCount;
    public ObscuredInt PostProductionsCount;
    public ObscuredInt ResearchLabsCount;
    public ObscuredInt ScriptWritersOfficesCount;
    public ObscuredInt TrailersCount;
    public ObscuredInt AcademyCount;
    public ObscuredInt GuildOfficeCount;
}
