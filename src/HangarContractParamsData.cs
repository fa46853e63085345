/*
 * Builds a rolled hangar contract from a balance row. The copy constructor takes every base field
 * of the row and, when the row is itself a rolled contract, also its rolled value, rewards, item
 * drop and completion state. A plain row therefore gives a contract whose rolled fields still have
 * to be filled, while a rolled one gives a full clone.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A rolled hangar contract: a copy of its balance row plus the rolled value, rewards, dropped item and state.
/// </summary>
[Serializable]
public class HangarContractParamsData : HangarContractParams
{
    public ObscuredInt currVal;
    public ObscuredInt rewardHardCurrency;
    public ObscuredInt rewardMM;
    public bool isComplete;
    public bool NeedDropItem;
    public ObscuredInt ItemId;
    public PartType ItemPartType;
    public RarityLevel PartRarity;
    public ObscuredInt DropItemChanceFromBalance;

    /// <summary>
    /// Leaves every field at its default value of zero or false.
    /// </summary>
    public HangarContractParamsData()
    {
    }

    /// <summary>
    /// Copies field by field, so a field added to HangarContractParams stays unset here until a
    /// line for it is added.
    /// </summary>
    public HangarContractParamsData(HangarContractParams row)
    {
        id = row.id;
        mainOfficeLevel = row.mainOfficeLevel;
        genre = row.genre;
        staffType = row.staffType;
        setting = row.setting;
        skillValMin = row.skillValMin;
        skillValMax = row.skillValMax;
        timeCostHardVal = row.timeCostHardVal;
        minRewardMM = row.minRewardMM;
        maxRewardMM = row.maxRewardMM;
        minRewardCharXp = row.minRewardCharXp;
        hardContractTime = row.hardContractTime;
        expirySec = row.expirySec;
        itemChance = row.itemChance;
        commonChance = row.commonChance;
        rareChance = row.rareChance;
        uniqueChance = row.uniqueChance;
        nextContractTimer = row.nextContractTimer;
        // The as-cast gives null for a plain HangarContractParams row, so a fresh contract keeps
        // the rolled fields at their defaults, while passing an existing contract copies them too.
        HangarContractParamsData data = row as HangarContractParamsData;
        if (data != null)
        {
            currVal = data.currVal;
            rewardHardCurrency = data.rewardHardCurrency;
            rewardMM = data.rewardMM;
            isComplete = data.isComplete;
            NeedDropItem = data.NeedDropItem;
            ItemId = data.ItemId;
            ItemPartType = data.ItemPartType;
            PartRarity = data.PartRarity;
            DropItemChanceFromBalance = data.DropItemChanceFromBalance;
        }
    }
}
