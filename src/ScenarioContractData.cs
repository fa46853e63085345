/*
 * Holds one rolled scenario contract: stars, timings, rewards, genre and optional item drop.
 * ScenarioContract fills it and counts TimeContractLife down.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class ScenarioContractData
{
	public ObscuredInt Stars;

	public ObscuredInt RewardCharExp;

	public ObscuredInt TimeInSeconds;

	public ObscuredFloat TimeContractLife;

	public ObscuredInt RewardDollarTotal;

	public ObscuredInt RewardMovieMagicTotal;

	public bool NeedDropItem;

	public RarityLevel DropRarityLevel;

	public FilmGenres Genre;

	public ObscuredInt ItemId;

	public PartType ItemPartType;

	public ObscuredInt DropItemChanceFromBalance;
}
