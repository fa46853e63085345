using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// One step of expanding the studio ground: dollar and popcorn price and how many blocks it adds.
/// </summary>
[Serializable]
public class StudioExpand
{
    public ObscuredInt step;
    public ObscuredInt price;
    public ObscuredInt pricePopcorn;
    public ObscuredInt blocksCount;
}
