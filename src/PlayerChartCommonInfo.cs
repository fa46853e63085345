using System;

/// <summary>The ids and studio name used to fetch a chart player's profile and avatar.</summary>
[Serializable]
public class PlayerChartCommonInfo
{
    public string PlayerId;
    public string FacebookId;
    public string StudioName;
}
