/// <summary>
/// Named building levels, compared with a construct's buildingLvl.
/// </summary>
public static class BuildingLevel
{
    public const int First = 1;
}
