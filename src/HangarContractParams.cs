using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A hangar contract row for one main office level; a rolled contract (HangarContractParamsData)
/// adds its own values on top.
/// </summary>
[Serializable]
public class HangarContractParams
{
    public ObscuredInt id;
    public ObscuredInt mainOfficeLevel;
    public FilmGenres genre;
    public CharacterType staffType;
    public Setting setting;
    public ObscuredInt skillValMin;
    public ObscuredInt skillValMax;
    public ObscuredInt timeCostHardVal;
    public ObscuredInt minRewardMM;
    public ObscuredInt maxRewardMM;
    public ObscuredInt minRewardCharXp;
    public ObscuredInt hardContractTime;
    public ObscuredInt expirySec;
    public ObscuredInt itemChance;
    public ObscuredInt commonChance;
    public ObscuredInt rareChance;
    public ObscuredInt uniqueChance;
    public float nextContractTimer;
}
