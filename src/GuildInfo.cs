/// <summary>
/// A guild's id, name, points and logo id.
/// </summary>
public class GuildInfo
{
    public int Id;
    public string Name;
    public int Points;
    public int LogoId;
}
