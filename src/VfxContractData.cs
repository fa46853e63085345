/*
 * Plain data for one effects contract: rewards, remaining life, elapsed time, effect tier and the
 * optional dropped item, mostly stored in obscured types.
 */
using CodeStage.AntiCheat.ObscuredTypes;

class VfxContractData
{
    public ObscuredInt RewardCharExp;

    public ObscuredInt TimeInSeconds;

    public ObscuredFloat TimeContractLife;

    public ObscuredInt RewardDollarTotal;

    public ObscuredInt RewardMovieMagicTotal;

    public ObscuredInt VfxId;

    public bool NeedDropItem;

    public RarityLevel DropRarityLevel;

    public ObscuredInt ItemId;

    public PartType ItemPartType;

    public ObscuredInt DropItemChanceFromBalance;
}
