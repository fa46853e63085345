using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A decoration as a film set: its setting, rarity, fit to each genre and the three craft parts.
/// </summary>
[Serializable]
public class MainFit
{
    public ObscuredInt decorId;
    public Setting setting;
    public RarityLevel rarity;
    public SubFit[] genres = new SubFit[0];
    public ObscuredInt craftPart1Id;
    public ObscuredInt craftPart2Id;
    public ObscuredInt craftPart3Id;
}
