using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// A transmute recipe: how many common, rare and unique parts go in, its dollar price and the rarity
/// of the part that comes out.
/// </summary>
[Serializable]
public class CraftTransmuteCombination
{
    public RarityLevel resultPartRarity;
    public ObscuredInt priceCommon;
    public ObscuredInt priceRare;
    public ObscuredInt priceUnique;
    public ObscuredInt priceHardCurrency;
}
