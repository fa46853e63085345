using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// One item of a sale pack: its type ("decoration", "characterPremium", "popcorn", "movieMagic", "dollar"),
/// id and count.
/// </summary>
[Serializable]
public class ItemPackInfo
{
    public string ItemType;
    public ObscuredInt ItemId;
    public ObscuredInt Count;
}
