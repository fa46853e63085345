/*
 * Holds the game's shared state in one scene component: references to cameras, controllers and
 * every pop-up, prefabs, balance tables, objects registered while playing, and the player's
 * counters, flags and settings. Other code reaches it through the static Instance, which Awake
 * sets, and reads or writes the public fields directly, so the fields themselves are the interface
 * and there are no accessors or change events. The save (GameSaveData) mirrors much of the player
 * state, keying counters and flags by field name. The small serializable classes at the end
 * describe character looks and the old achievement list for the inspector.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The game's global state: scene references, balance tables, the player's counters and flags.
/// One instance lives in the scene; everything reads it through GlobalVars.Instance.
/// </summary>
public class GlobalVars : MonoBehaviour
{
    /// <summary>
    /// Null until this component's Awake has run. Because the setter is private and Awake assigns
    /// unconditionally, a second GlobalVars waking later would replace the first as Instance rather
    /// than being refused.
    /// </summary>
    public static GlobalVars Instance { get; private set; }

    #region scene references

    public Camera MainCamera;
    public Camera GUICamera;
    public Camera SwipeCamera;
    public MenuController menuController;
    public MiniChatController miniChatController;
    public Map MapMenu;
    public PlayerChartPositionComponent playerChartPositionComponent;
    public WeeklyWinnerInfoController weeklyWinnerInfoController;
    public ReplaceBuildingMouseAnimation replaceBuildingMouseAnimation;
    public ArrowsController arrowsController;
    public StreetGenerator streetGenerator;
    public ExpGain expGain;
    public SoundController soundController;

    // Set at run time by the components themselves (ResourcesController.Awake, Inventory,
    // ItsMainOffice, CraftDialog), so the scene does not wire them.
    [NonSerialized] public ResourcesController resourcesController;
    [NonSerialized] public Inventory inventory;
    [NonSerialized] public Construct mainOffice;
    [NonSerialized] public CraftDecorationPart partToRearrange;
    /// <summary>
    /// Unity does not serialize interface-typed fields, so this connector can only ever come from
    /// code at run time, never from the scene.
    /// </summary>
    [NonSerialized] public ISocialNetworkConnector SocialNetworkConnector;

    public PopUpAchievements popUpAchievements;
    public PopUpAntiSpeedHack popUpAntiSpeedHack;
    public PopUpApplyVfx popUpApplyVfx;
    public PopUpBuildersBusy popUpBuildersBusy;
    public PupUpButton popUpButton;
    public PopUpBuyPopcorn popUpBuyPopcorn;
    public PopUpCardDeck popUpCardDeck;
    public PopUpCastingMenu popUpCastingMenu;
    public PopUpChat popUpChat;
    /// <summary>
    /// Typed CraftDialog despite the pop-up name; GachaCrateController calls its AddItemToInventory
    /// and, when that returns false, opens popUpRearrange with the new part instead.
    /// </summary>
    public CraftDialog popUpCraftDecorations;
    public PopUpCraftDecorationsInfo popUpCraftDecorationsInfo;
    public PopUpCraftGeneralSet popUpCraftGeneralSet;
    public PopUpCraftSet popUpCraftSet;
    public PopUpDailyQuest popUpDailyQuest;
    public PopUpDailyRewards popUpDailyRewards;
    public PopUpDeleteMapUpgrade popUpDeleteMapUpgrade;
    public PopUpError popUpError;
    public PopUpExitGame popUpExitGame;
    public PopUpFilmResult popUpFilmResult;
    public PopUpFinishAnyJob popUpFinishAnyJob;
    public PopUpFinishFilm popUpFinishFilm;
    public PopUpFinishResearch popUpFinishResearch;
    public PopUpFinishScript popUpFinishScript;
    public PopUpFreePopcorn popUpFreePopcorn;
    public PopUpFriendsList popUpFriendsList;
    public PopUpGacha popUpGacha;
    public PopUpGlobalFilmsChart popUpGlobalFilmsChart;
    public PopUpGuilds popUpGuilds;
    public PopUpHangarContracts popUpHangarContracts;
    public popUpHireForScript popUpHireForScript;
    public PopUpHireStaff popUpHireStaff;
    public PopUpInfoAboutDailyRewards popUpInfoAboutDailyRewards;
    public PopUpItemsPack popUpItemsPack;
    public PopUpLoadScreen popUpLoadScreen;
    public PopUpLoginInGame popUpLoginInGame;
    public PopUpMailBox popUpMailBox;
    public PopUpMapUpgradesInfo popUpMapUpgradesInfo;
    public PopUpMessage popUpMessage;
    public PopUpMiniGameCinema popUpMiniGameCinema;
    public PopUpMiniGameDirectorTest popUpMiniGameDirectorTest;
    public PopUpMovieHub popUpMovieHub;
    public PopUpNeedMoreMoney popUpNeedMoreMoney;
    public PopUpNewStudioLevel popUpNewStudioLevel;
    public PopUpNoFreeStaff popUpNoFreeStaff;
    public PopUpPopcornManWindow popUpPopcornManWindow;
    public PopUpQuestInfo popUpQuestInfo;
    public PopUpQuestList popUpQuestList;
    /// <summary>
    /// Used as the fallback when a granted craft part does not fit in the inventory; ShowMenu
    /// receives the part itself.
    /// </summary>
    public PopUpRearrange popUpRearrange;
    public PopUpResearchLab popUpResearchLab;
    /// <summary>
    /// When a crate opens, GachaCrateController calls SetItem on it with the rolled item id and
    /// part type, before the part is granted.
    /// </summary>
    public PopUpRewardItem popUpRewardItem;
    public PopUpSaleAction popUpSaleAction;
    public PopUpSaleActionsList popUpSaleActionsList;
    public PopUpScenarioContracts popUpScenarioContracts;
    public PopUpSelectFilmForVfx popUpSelectFilmForVfx;
    public PopUpSettingsMenu popUpSettingsMenu;
    public PopUpSettleStaffToTrailer popUpSettleStaffToTrailer;
    public PopUpShootNewFilmMenu popUpShootNewFilmMenu;
    public PopUpShop popUpShop;
    public PopUpSpeedUpEvents popUpSpeedUpEvents;
    public PopUpSplitRevenueAfterLogin popUpSplitRevenueAfterLogin;
    public PopUpStaffLevelUp popUpStaffLevelUp;
    public PopUpStudioRename popUpStudioRename;
    public PopUpSubscriptionPopcorn popUpSubscriptionPopcorn;
    public PopUpSystemMessages popUpSystemMessages;
    public PopUpTutorError popUpTutorError;
    public PopUpVkInstallToLeftMenu popUpVkInstallToLeftMenu;
    public PopUpWriteNewScript popUpWriteNewScript;

    #endregion

    #region prefabs and scene data

    public GameObject commonPersonPrefab;
    public GameObject characterExpPrefab;
    public GameObject craftPartSpritePrefab;
    /// <summary>
    /// Instantiated once per granted crate reward; the prefab must carry a CraftDecorationPart
    /// component, since GachaCrateController calls SetupCraftPart on the result of GetComponent
    /// without a null check.
    /// </summary>
    public GameObject decorCraftPartPrefab;
    public GameObject decorationPrefab;
    public GameObject scenarioPref;
    public GameObject usedDecorationsInfoPrefab;
    /// <summary>
    /// These arrays start empty rather than null, so code that loops over them before the scene
    /// fills them sees zero entries instead of failing.
    /// </summary>
    public GameObject[] premiumStaffPrefabs = new GameObject[0];
    /// <summary>
    /// One entry per person type; each lists, per gender, the head objects that kind of person can
    /// wear.
    /// </summary>
    public CharacterLooks[] characters = new CharacterLooks[0];
    public Achievments achievments = new Achievments();

    public BoundingBox cameraFrame = new BoundingBox();
    public BoundingBox mapCameraFrame = new BoundingBox();
    public Rect[] underConstrFloorHeght = new Rect[0];
    public Vector2 offsetFactors = Vector2.one;

    public OfficeLevels[] scriptersWorklist = new OfficeLevels[0];
    public OfficeLevels[] hangarWorklist = new OfficeLevels[0];
    public OfficeLevels[] postProdWorklist = new OfficeLevels[0];
    public OfficeLevels[] producersWorklist = new OfficeLevels[0];

    public List<AvailableGenre> actorsGenres = new List<AvailableGenre>();
    public List<AvailableGenre> cameramansGenres = new List<AvailableGenre>();
    public List<AvailableGenre> directorsGenres = new List<AvailableGenre>();
    public List<AvailableGenre> scriptersGenres = new List<AvailableGenre>();

    public SecuredQuestData questData = new SecuredQuestData();

    #endregion

    #region objects registered at run time

    public List<Construct> allConstructs = new List<Construct>();
    /// <summary>
    /// Holds PersonController components; the matching FilmStaff sits on the same object, as
    /// FilmStaff.pc reaches the controller with GetComponent.
    /// </summary>
    public List<PersonController> allStaff = new List<PersonController>();
    public List<CraftDecorationPart> allCraftParts = new List<CraftDecorationPart>();
    public List<GroundWaypoint> allGroundWaypoints = new List<GroundWaypoint>();
    public List<Billboard> billboardsList = new List<Billboard>();
    public List<Contracter> ContractersInHangarList = new List<Contracter>();
    public List<ScenarioContract> ContractersInScenarioList = new List<ScenarioContract>();
    public List<VfxContract> ContractersInVfxList = new List<VfxContract>();
    public List<GameObject> CurrentMenusList = new List<GameObject>();
    /// <summary>
    /// Saved as GameSaveData.Boosts together with each card's seconds left, so a loaded boost
    /// resumes with the time it had.
    /// </summary>
    public List<BoostCardEffect> boostCards = new List<BoostCardEffect>();
    public Dictionary<string, Texture> UsersTextures = new Dictionary<string, Texture>();
    public Texture2D DefaultUserTexture2D;

    #endregion

    #region balance tables (filled by LoadBalanceJSON and SaveManagerJSON)

    public GlobalVarsBalanceParams globalVarsBalanceParams = new GlobalVarsBalanceParams();
    public List<AchievementParams> achievementBalanceParams = new List<AchievementParams>();
    /// <summary>
    /// FilmStaff.NeededTrailerLevel walks every row in list order and keeps the TrailerLevel of the
    /// last row whose ActorLevel the actor has reached, so the rows must ascend by ActorLevel for
    /// the result to be the highest one. Example: rows (ActorLevel 5, TrailerLevel 1) and (10, 2)
    /// give 2 at level 12, 1 at level 7 and 0 at level 4, and 0 means the actor needs no trailer.
    /// </summary>
    public List<ActorsTrailersParams> actorsTrailersBalanceParams = new List<ActorsTrailersParams>();
    public List<BuildTimeParams> buildTimeParams = new List<BuildTimeParams>();
    public List<BuildingParams> buildingBalanceParams = new List<BuildingParams>();
    public List<BuildingCountParams> buildingCountBalanceParams = new List<BuildingCountParams>();
    public List<BuyDecorationsParams> buyDecorationsParams = new List<BuyDecorationsParams>();
    public List<BuyMarketingCardParams> buyMarketingCardParams = new List<BuyMarketingCardParams>();
    public List<BuyResourcesParams> buyResourcesParams = new List<BuyResourcesParams>();
    /// <summary>
    /// Indexed by the current level: FilmStaff.SetLvl reads levels[lvl].Exp as the experience
    /// needed to leave level lvl, and stops at the end of the list or at a row with Exp 0 or less,
    /// below the cap of 25. Example: lvl 3 and exp 250 with levels[3].Exp 100 and levels[4].Exp 200
    /// gives lvl 4 and exp 150.
    /// </summary>
    public List<CharacterLevelsParams> CharacterLevelsBalanceParams = new List<CharacterLevelsParams>();
    /// <summary>
    /// FilmStaff.CharacterTier takes the first row whose MinLevel..MaxLevel range, both ends
    /// included, holds the level; with overlapping rows the earlier one wins, and a level no row
    /// covers falls back to FilmOrCharacterTier.Short.
    /// </summary>
    public List<CharacterTierParams> characterTiersParams = new List<CharacterTierParams>();
    public List<CharacterToMovieExpQualityParams> characterToMovieExpQualityParams = new List<CharacterToMovieExpQualityParams>();
    public List<Costumes> costumes = new List<Costumes>();
    public List<int> craftPagesCosts = new List<int>();
    public List<CraftTransmuteCombination> craftTransmuteCombinations = new List<CraftTransmuteCombination>();
    public List<DailyQuestInfos> dailyQuestInfosParams = new List<DailyQuestInfos>();
    public List<DailyQuestRewards> dailyQuestRewardsParams = new List<DailyQuestRewards>();
    public List<DailyRewardBalanceParams> dailyRewardsBalanceParams = new List<DailyRewardBalanceParams>();
    public List<DecorCostDailyDealBalanceParams> decorCostDailyDealBalanceParams = new List<DecorCostDailyDealBalanceParams>();
    public List<DecorationBonusForFilm> decorationBonuses = new List<DecorationBonusForFilm>();
    // Resized to the decoration count and filled by index in LoadBalanceJSON.
    public DecorationParams[] decorParams = new DecorationParams[0];
    public MainFit[] fits = new MainFit[0];
    public List<DeliveryBalanceParams> deliveryBalanceParams = new List<DeliveryBalanceParams>();
    public List<DeliveryItemsParams> deliveryItemsParams = new List<DeliveryItemsParams>();
    public List<DemandBalanceParams> demandBalanceParams = new List<DemandBalanceParams>();
    public List<DollarCost> dollarCostBalance = new List<DollarCost>();
    public List<GachaParams> gachaBalanceParams = new List<GachaParams>();
    public List<HangarContractParams> hangarContractsParams = new List<HangarContractParams>();
    public List<HeadHunterFilterPrice> headHunterFilterPrices = new List<HeadHunterFilterPrice>();
    public List<ItemDropChance> itemDropChanceBalanceParams = new List<ItemDropChance>();
    public List<ItemsCostsList> itemsCostsList = new List<ItemsCostsList>();
    public List<MapUpgradesParams> mapUpgradesBalanceParams = new List<MapUpgradesParams>();
    public List<MapWorkshopsParams> mapWorkshopsBalanceParams = new List<MapWorkshopsParams>();
    public List<MarketingCardsBalanceParams> marketingCardsBalanceParams = new List<MarketingCardsBalanceParams>();
    public List<MiniGameCostumesBalanceParams> miniGameCostumesBalanceParams = new List<MiniGameCostumesBalanceParams>();
    public List<MiniGameDirectorBalanceParams> miniGameDirectorBalanceParams = new List<MiniGameDirectorBalanceParams>();
    public List<MiniGameReleaseBalanceParams> miniGameReleaseBalanceParams = new List<MiniGameReleaseBalanceParams>();
    public List<MovieMagicCost> movieMagicCostBalance = new List<MovieMagicCost>();
    public List<MovieToCharacterRevenueQualityParams> movieToCharacterRevenueQualityParams = new List<MovieToCharacterRevenueQualityParams>();
    public List<MovieVfxSalaryQuality> movieVfxSalaryQualityParams = new List<MovieVfxSalaryQuality>();
    public List<PremiumCost> popcornCostBalance = new List<PremiumCost>();
    public List<SaleActionParams> popcornSaleActions = new List<SaleActionParams>();
    public List<PremiumStaffParams> premiumStaffParams = new List<PremiumStaffParams>();
    public List<RatingLeagueRewardParams> ratingLeagueRewardBalanceParams = new List<RatingLeagueRewardParams>();
    public List<RatingRewardParams> ratingRewardBalanceParams = new List<RatingRewardParams>();
    public List<ReleasePopcornParams> releasePopcornParams = new List<ReleasePopcornParams>();
    public List<ResumeLevelChance> resumeLevelChanceBalanceParams = new List<ResumeLevelChance>();
    public List<LvlValueRelation> resumeRefreshTimers = new List<LvlValueRelation>();
    // Revenue rows reuse SalaryParams (see LoadBalanceJSON, characters_revenue).
    public List<SalaryParams> revenueBalanceParams = new List<SalaryParams>();
    public List<RevenueSplitBalanceParams> revenueSplitBalanceParams = new List<RevenueSplitBalanceParams>();
    public List<RivalStudiosBalanceParams> rivalStudiosBalanceParams = new List<RivalStudiosBalanceParams>();
    public List<SalaryParams> salaryBalanceParams = new List<SalaryParams>();
    public List<ScenarioParams> scenarioBalanceParams = new List<ScenarioParams>();
    public List<ScenarioContractsParams> scenarioContractsParamsBalanceParams = new List<ScenarioContractsParams>();
    public List<ScenarioRandomBalanceParams> scenarioRandomBalanceParams = new List<ScenarioRandomBalanceParams>();
    public List<ScienceBalanceParams> scienceBalanceParams = new List<ScienceBalanceParams>();
    public List<LvlValueRelation> scriptingTimers = new List<LvlValueRelation>();
    public List<SpeedUpCostParams> speedUpCostBalanceParams = new List<SpeedUpCostParams>();
    public List<BonusParams> staffInventoryParams = new List<BonusParams>();
    public List<LvlUpCosts> StaffLvlupCosts = new List<LvlUpCosts>();
    public List<StinkyCheeseBracketParams> stinkyCheeseBracketBalanceParams = new List<StinkyCheeseBracketParams>();
    public List<StinkyCheeseRatingParams> stinkyCheeseRatingBalanceParams = new List<StinkyCheeseRatingParams>();
    public List<int> storeStaffSlotsCosts = new List<int>();
    public List<StudioDecorationBalance> StudioDecorationBalances = new List<StudioDecorationBalance>();
    public List<StudioExpParams> studioExpBalanceParams = new List<StudioExpParams>();
    // Written by index for the 21 expansion steps.
    public StudioExpand[] studioExpandPrices = new StudioExpand[21];
    public List<TrainingParams> trainingParams = new List<TrainingParams>();
    public List<VanityLotteryBalance> VanityLotteryBalances = new List<VanityLotteryBalance>();
    public List<VfxBalanceParams> vfxBalanceParams = new List<VfxBalanceParams>();
    public List<VfxContractsParams> vfxContractsParamsBalanceParams = new List<VfxContractsParams>();
    public int resetResumesTime;

    #endregion

    #region player state

    /// <summary>
    /// ObscuredInt, from the Anti-Cheat Toolkit, keeps its value encrypted in memory and converts
    /// implicitly to and from int, so these counters are read and written like plain ints,
    /// including ++ and +=.
    /// </summary>
    public ObscuredInt money;
    public ObscuredInt movieMagic;
    public ObscuredInt popcorn;
    public ObscuredInt exp;
    /// <summary>
    /// Saved alongside studio level and exp in StudioSaveInfo.NextLevelExp rather than derived
    /// again on load.
    /// </summary>
    public ObscuredInt nextLvlExp;
    public ObscuredInt studioLvl;
    public int MainOfficeLevel;
    public ObscuredInt shopStaffSlotsCount;
    public int craft_pages;
    public int leftSideExpanded;
    public int rightSideExpanded;

    // Amounts already granted but still flying to their counters on screen.
    public int extraMoney;
    public int extraMovieMagic;
    public int extraStudioExp;

    public ObscuredInt MapFanLvl;
    public ObscuredInt MapStoreLvl;
    public ObscuredInt MapWorkshop;
    public int BoostActors;
    public int BoostDirectors;
    public int BoostScenarists;
    public int BoostOperators;
    public int BoostVFXs;
    /// <summary>
    /// ObscuredBool behaves like bool in conditions; the same library keeps it encrypted in memory.
    /// </summary>
    public ObscuredBool IsMultiGenreAvailable;
    public ObscuredBool IsTransmuteAvailable;
    public List<int> OpenVfxIdsList = new List<int>();
    /// <summary>
    /// Saved as GameSaveData.ResearchedCards, where the ResearchCardsType value is stored as an int
    /// for each card id.
    /// </summary>
    public Dictionary<int, ResearchCardsType> researchedCardIdsDictionary = new Dictionary<int, ResearchCardsType>();

    public CameraStates cameraStates = CameraStates.normal;
    public SystemLanguage language = SystemLanguage.English;
    public bool isMobilePlatform;

    /// <summary>
    /// Saved keyed by genre name in GameSaveData.Demands. Unlike the dictionary below it starts
    /// empty, so reading a genre that has no entry yet with the indexer throws
    /// KeyNotFoundException.
    /// </summary>
    public Dictionary<FilmGenres, int> demandsDictionary = new Dictionary<FilmGenres, int>();
    // Every genre is counted from 0: the achievements read each one by key.
    public Dictionary<FilmGenres, int> ReleasedFilmsInGenresDictionary = new Dictionary<FilmGenres, int>
    {
        { FilmGenres.Comedy, 0 }, { FilmGenres.Drama, 0 }, { FilmGenres.Action, 0 }, { FilmGenres.Scifi, 0 }, { FilmGenres.Horror, 0 }, { FilmGenres.Romance, 0 }
    };
    /// <summary>
    /// Saved as GameSaveData.ActiveStudioDecorations, keyed by the StudioDecorationType name.
    /// </summary>
    public Dictionary<StudioDecorationType, ObscuredInt> ActiveStudioDecorations = new Dictionary<StudioDecorationType, ObscuredInt>();
    public List<ObscuredInt> OpenedStudioDecorations = new List<ObscuredInt>();
    public List<ObscuredInt> VanityStudioDecorationIds = new List<ObscuredInt>();
    public List<UsedDecoration> usedDecorations = new List<UsedDecoration>();
    public List<CompletedFit> completedFits = new List<CompletedFit>();
    public List<int> completedQuestsIdsList = new List<int>();
    public List<AchievementUnlockedInfo> AchievementsUnlockedInfos = new List<AchievementUnlockedInfo>();
    public List<int> StudioLevelsUpList = new List<int>();
    public List<string> MutedChatPlayers = new List<string>();
    public List<int> ReadedNews = new List<int>();

    // Achievement counters.
    public int ShootedFilmsCount;
    /// <summary>
    /// GameSaveData.Counters and Flags key GlobalVars ints and bools by field name, so a renamed
    /// field no longer matches the key an older save holds.
    /// </summary>
    public int AssembleDecorCommonCount;
    public int AssembleDecorRareCount;
    public int AssembleDecorUniqueCount;
    public int GainCommonItemCount;
    public int GainRareItemCount;
    public int GainUniqueItemCount;
    public int GainTotalDollarCount;
    public int GainTotalMovieMagicCount;
    /// <summary>
    /// The climb counters below are plain ints with no upper bound, so they grow for as long as the
    /// player keeps scoring.
    /// </summary>
    public int GlobalChartNewPlayerScore;
    public int ClimbGlobalChartPosition;
    public int ClimbLocalChartPosition;
    public int OrderDeliveryCount;
    public int RealMoneyPurchaseCount;

    // Daily login, daily quests, ratings and sale actions.
    public ObscuredInt DailyLoginDayNumber;
    public ObscuredInt DailyLoginSavedDayNumber;
    public int DailyRewardsCollectedCount;
    public int TimeToEndOfDay;
    public int TimeToEndOfSubscription;
    public bool NeedRefreshQuestJobs;
    public bool NeedToTakeDailyRatingReward;
    public int PlayerPositionToGetReward;
    public int PlayerLeagueToGetReward;
    public bool NewbieSaleActionStarted;
    public bool NewbieSaleActionTaken;
    public int NewbieSaleActionTime;
    public bool WeeklySaleActionTaken;
    public bool FreePopcornRewardTaken;
    public bool FreePopcornFirstJobDone;
    public bool FreePopcornSecondJobDone;
    public bool FreePopcornThirdJobDone;

    // Settings: on until the settings menu reads the player's choice.
    public bool IsMusicEnable = true;
    public bool IsSoundsEnable = true;
    public bool IsNotificationEnable = true;

    public bool StudioNameWasChangedSecondTime;
    public bool IsFinishScenarioArrowShowed;
    public bool IsNewSctiptArrowShowed;
    public bool WasSwitchedToExternalGameWindow;
    public bool DataWasMigrated;
    public bool DataWasMigratedNew;
    public bool IsCheater;
    public bool BlockInput;
    public bool BlockAllInput;

    // Tutorial locks on parts of the game.
    public bool BlockContractsByTutorial;
    public bool BlockCraftByTutorial;
    public bool BlockCrewMenuMenuByTutorial;
    public bool BlockHangarRadialMenuByTutorial;
    public bool BlockMainOfficeUpgradeByTutorial;
    public bool BlockMapByTutorial;
    public bool BlockMarketingMovieHubMenuByTutorial;
    public bool BlockMovieHubByTutorial;
    public bool BlockShopByTutorial;
    public bool BlockShopHireCrewByTutorial;
    public bool BlockWritingScenarioByTutorial;

    #endregion

    /// <summary>
    /// Runs once when the scene object wakes. Unity gives no fixed Awake order between different
    /// objects, so another component reading Instance in its own Awake may find it still null;
    /// Start or later is the first point where it is sure to be set.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        // Overwrites whatever value the inspector held, so isMobilePlatform always reflects the
        // platform the game actually runs on.
        isMobilePlatform = Application.isMobilePlatform;
    }
}

/// <summary>Looks of one kind of person: per gender, the heads it can wear.</summary>
[Serializable]
public class CharacterLooks
{
    public CharacterType personType;
    /// <summary>
    /// Starts as an empty array so a person type with no configured looks yields zero genders
    /// instead of null.
    /// </summary>
    public GenderLooks[] genders = new GenderLooks[0];
}

[Serializable]
public class GenderLooks
{
    /// <summary>
    /// The head objects one gender of this person type can wear; empty by default until the
    /// inspector fills it.
    /// </summary>
    public GameObject[] heads = new GameObject[0];
}

/// <summary>The old achievement list shown by PopUpAchievments: each entry's level and its texts.</summary>
[Serializable]
public class Achievments
{
    public List<Achievment> achievments = new List<Achievment>();
}

[Serializable]
public class Achievment
{
    /// <summary>
    /// The achievement level this entry describes.
    /// </summary>
    public int lvl;
    /// <summary>
    /// The texts listed for that level, one AchievmentProfit per shown line.
    /// </summary>
    public List<AchievmentProfit> achievmentsProfit = new List<AchievmentProfit>();
}

[Serializable]
public class AchievmentProfit
{
    /// <summary>
    /// Plain text as entered in the inspector; no localization key lookup happens here.
    /// </summary>
    public string description;
}
