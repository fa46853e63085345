/*
 * Gacha settings per main office level and gacha type: rarity chances, dollar and popcorn prices,
 * and decor and right-item chances, all as ObscuredInt.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class GachaParams
{
    public ObscuredInt MainOfficeLevel;

    public GachaType GachaType;

    public ObscuredInt CommonItemsChance;

    public ObscuredInt RareItemsChance;

    public ObscuredInt UniqueItemsChance;

    public ObscuredInt PriceDollar;

    public ObscuredInt PricePopcorn;

    public ObscuredInt ChanceDecor;

    public ObscuredInt ChanceRightItem;
}
