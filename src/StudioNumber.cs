/// <summary>
/// Rival studios of the map chart; the value is the studio id of the rival_studios balance rows
/// (none, 0, is the player's own film).
/// </summary>
public enum StudioNumber
{
    none = 0,
    sp = 1,
    wd = 2,
    sony = 3,
    ha = 4
}
