using System;

/// <summary>One row of a chart answer from the server: the player, their place and score, and guild.</summary>
[Serializable]
public class GlobalChartPlayerInfo
{
    public string UserId;
    public string FacebookId;
    public string Name;
    public string StudioName;
    public int Place;
    public int Score;
    public string GuildTitle;
    public int GuildLogoId;
}
