/// <summary>
/// Named main office levels, compared with the office construct's buildingLvl.
/// </summary>
public static class BuildingOfficeLevel
{
    public const int Level_3 = 3;
}
