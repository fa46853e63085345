/*
 * Holds the single-value settings of the game's balance as public fields, all ObscuredInt but one
 * ObscuredFloat. They convert implicitly to plain numbers where they are read, as in
 * MapRegion.Cost and MapTown.OfficeCost.
 */
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The single values of the "global" table of the balance.
/// </summary>
public class GlobalVarsBalanceParams
{
    public ObscuredInt SceneExpCommon;
    public ObscuredInt SceneExpRare;
    public ObscuredInt SceneExpUnique;
    public ObscuredInt SceneExpEpic;
    public ObscuredInt SceneExpForActorsWithoutTrailer;
    /// <summary>
    /// MapTown.OfficeCost starts from this price and multiplies it by the coefficient below once
    /// per office already opened, so a coefficient of 1 keeps every office at this price.
    /// </summary>
    public ObscuredInt MapBuyBaseOfficePrice;
    public ObscuredInt MapBuyAnotherOfficeCoefficient;
    /// <summary>
    /// MapRegion.Cost picks one of these three prices by the region's Name; any other region name
    /// costs 0.
    /// </summary>
    public ObscuredInt MapRegionMidwestPrice;
    public ObscuredInt MapRegionSouthPrice;
    public ObscuredInt MapRegionEastPrice;
    public ObscuredInt MapSmallCityBoost;
    public ObscuredInt MapBigCityBoost;
    public ObscuredInt StartDollars;
    public ObscuredInt StartMovieMagic;
    public ObscuredInt StartPopcorn;
    public ObscuredInt CrowbarCost;
    public ObscuredInt PremiumCrowbarCost;
    public ObscuredInt MinMovieMagicForFilm;
    public ObscuredInt HireModifier;
    public ObscuredInt DeliveryChangeSettingCost;
    public ObscuredInt TrailerSlotCostInPopcorn;
    public ObscuredInt VfxRefreshTrendsCostInDollars;
    public ObscuredInt DemandBoostCoeff;
    public ObscuredInt DemandBoostPopcornCost;
    public ObscuredFloat MultiGenreSalaryK;
    public ObscuredInt GuildCreatePriceInDollars;
    public ObscuredInt PopcornManHqLevelStart;
    public ObscuredInt PopcornManRefreshSec;
    public ObscuredInt PopcornManPopcornMin;
    public ObscuredInt PopcornManPopcornMax;
    public ObscuredInt PopcornManFreePopcornAttemtsDay;
    public ObscuredInt DailyDealBonus;
    public ObscuredInt ShopDailyDealRefreshSec;
    public ObscuredInt UpdateResumesPriceInPopcorn;
    public ObscuredInt OpenResumeSlots;
}
