using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// What building (or upgrading) to a level takes: builders, time and dollars.
/// </summary>
[Serializable]
public class BuildLvlParams
{
    public BuildingType type;
    public ObscuredInt lvl;
    public ObscuredInt buildersCount;
    public ObscuredInt time;
    public ObscuredInt cost;
}
