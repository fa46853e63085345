using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>A decoration id the player has owned at least once; one entry per id.</summary>
[Serializable]
public class UsedDecoration
{
    public ObscuredInt decorId;
}
