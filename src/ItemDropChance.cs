using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Chances (percent) of dropping one to four items of a rarity.
/// </summary>
public class ItemDropChance
{
    public RarityLevel RarityLevel;
    public ObscuredInt Item1Chance;
    public ObscuredInt Item2Chance;
    public ObscuredInt Item3Chance;
    public ObscuredInt Item4Chance;
}
