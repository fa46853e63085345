/// <summary>
/// Building ids that quests name by number; id1 is the main office.
/// </summary>
public static class ConstructIds
{
    public const BuildingType id1 = BuildingType.office;
}
