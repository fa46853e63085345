using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A craft item: the decoration it belongs to and which part it is.
/// </summary>
[Serializable]
public class CraftItemParams
{
    public ObscuredInt ItemId;
    public PartType ItemPartType;
}
