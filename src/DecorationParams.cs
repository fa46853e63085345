using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Name, setting and rarity of one decoration.
/// </summary>
[Serializable]
public class DecorationParams
{
    public ObscuredInt decorId;
    public string decorName;
    public Setting setting;
    public RarityLevel rarity;
}
