/*
 * Groups the game's fixed values into nested static classes. These cover RGBA colors, server path
 * fragments, messenger event and sound name strings, sale action identifiers, star sprite names,
 * analytics event names, and tutorial step and trigger names. Nothing here computes anything;
 * other code reads the members directly. Many members are const strings, which are copied into
 * each use when compiled. The rest are static fields, all writable except SpriteNames. Several
 * groups hold equal strings under different names, so code comparing by value cannot tell them
 * apart.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Constants
{
    /// <summary>
    /// Every color is a Color32 with alpha 255. The fields are static but not readonly, so any code
    /// can reassign one at run time. Many share identical values; for example VfxCardsGreenColor,
    /// MarketingCardsGreenColor, DemandGreenColor and GreenColor are all (159, 177, 96). Each is
    /// its own field, so editing one leaves the others unchanged.
    /// </summary>
    public static class ColorConstants
    {
        /// <summary>
        /// Differs from GachaDecorationRarityCommonColor, while the unique colors of both sets
        /// match and the rare ones differ only in blue, 47 against 48.
        /// </summary>
        public static Color32 RarityCommonColor = new Color32(234, 224, 255, 255);
        public static Color32 RarityRareColor = new Color32(117, 166, 47, 255);
        public static Color32 RarityUniqueColor = new Color32(102, 203, 220, 255);
        public static Color32 MapMoneyColor = new Color32(182, 211, 63, 255);
        public static Color32 MapMovieMagicColor = new Color32(85, 145, 197, 255);
        public static Color32 VfxCardsGreenColor = new Color32(159, 177, 96, 255);
        /// <summary>
        /// Same value as ButtonEnoughValueColor and WhiteColor.
        /// </summary>
        public static Color32 VfxCardsWhiteColor = new Color32(242, 234, 216, 255);
        public static Color32 MarketingCardsGreenColor = new Color32(159, 177, 96, 255);
        /// <summary>
        /// Same value as DemandRedColor and RedColor.
        /// </summary>
        public static Color32 MarketingCardsRedColor = new Color32(206, 80, 65, 255);
        /// <summary>
        /// Unlike the other yellows here, this is (202, 171, 108), not (234, 195, 71) or (229, 189,
        /// 52).
        /// </summary>
        public static Color32 MarketingCardsYellowColor = new Color32(202, 171, 108, 255);
        public static Color32 DemandGreenColor = new Color32(159, 177, 96, 255);
        public static Color32 DemandRedColor = new Color32(206, 80, 65, 255);
        public static Color32 DemandYellowColor = new Color32(229, 189, 52, 255);
        /// <summary>
        /// Same value as YellowColor, while ButtonEnoughValueColor matches WhiteColor.
        /// </summary>
        public static Color32 ButtonNotEnoughValueColor = new Color32(234, 195, 71, 255);
        public static Color32 ButtonEnoughValueColor = new Color32(242, 234, 216, 255);
        public static Color32 YellowColor = new Color32(234, 195, 71, 255);
        public static Color32 WhiteColor = new Color32(242, 234, 216, 255);
        public static Color32 GreenColor = new Color32(159, 177, 96, 255);
        public static Color32 RedColor = new Color32(206, 80, 65, 255);
        public static Color32 CatalogueGreenColor = new Color32(177, 211, 66, 255);
        public static Color32 CatalogueRedColor = new Color32(240, 85, 55, 255);
        public static Color32 GachaDecorationRarityCommonColor = new Color32(185, 172, 217, 255);
        public static Color32 GachaDecorationRarityRareColor = new Color32(117, 166, 48, 255);
        public static Color32 GachaDecorationRarityUniqueColor = new Color32(102, 203, 220, 255);
        public static Color32 SelectedCharacterInShootNewFilmMenuColor = new Color32(237, 197, 58, 255);
        public static Color32 UnselectedCharacterInShootNewFilmMenuColor = new Color32(71, 73, 106, 255);
    }

    /// <summary>
    /// Each entry is a path fragment starting with a slash, with no host. Most end in "session=",
    /// so a session value appended to the string becomes that query parameter's value.
    /// CreateGameAccountRequest, CreateGameSessionRequest and AppVersionRequest carry no query at
    /// all.
    /// </summary>
    public static class RequestsParts
    {
        /// <summary>
        /// LoadRequest and SaveRequest hold the same text, so the path alone does not tell a load
        /// from a save.
        /// </summary>
        public static string LoadRequest = "/state?session=";
        public static string SaveRequest = "/state?session=";
        public static string CreateGameAccountRequest = "/account/create";
        public static string DeleteGameAccountRequest = "/account/delete?session=";
        public static string CreateGameSessionRequest = "/session/create";
        public static string GiftCodeRequest = "/promocode/activate?session=";
        public static string GiftCodeInfoRequest = "/promocode/activationInfo?session=";
        /// <summary>
        /// Holds a {0} placeholder for the config category, so it must go through string.Format
        /// before a session value is appended. For example, a category "x" gives
        /// "/data/load?configCategory=x&amp;session=".
        /// </summary>
        public static string LoadBalanceRequest = "/data/load?configCategory={0}&session=";
        public static string LoadPremiumRequest = "/prices/list?session=";
        public static string SubscriptionInfoRequest = "/subscription/get?session=";
        public static string LoadChartInfoRequest = "/chart/global?session=";
        public static string LoadSaleActionsRequest = "/promo/list?session=";

        public static string LoadWeeklyChartInfoRequest = "/chart/currentWeek?session=";
        public static string LoadDailyWinnersChartInfoRequest = "/chart/daily?session=";
        public static string LoadWeeklyWinnerChartInfoRequest = "/chart/weekly?session=";
        public static string LoadMyWeeklyChartInfoRequest = "/chart/currentWeek/userPosition?session=";
        public static string UpdateDailyChartInfoRequest = "/chart/add?session=";

        public static string SaveUserSocNetIdRequest = "/network/register?session=";
        public static string UpdateUserFriendsRequest = "/network/setFriends?session=";
        public static string LoadUserFriendsRequest = "/network/getFriends?session=";
        public static string LoadUserOrdersRequest = "/network/getOrdersList?session=";

        /// <summary>
        /// Same text as GetInfoAboutGuildRequest two lines below.
        /// </summary>
        public static string CreateNewGuildRequest = "/guild?session=";
        public static string LoadGuildsListRequest = "/guild/list?session=";
        public static string GetInfoAboutGuildRequest = "/guild?session=";
        public static string UpdateInfoAboutGuildRequest = "/guild/update?session=";
        public static string DeleteGuildRequest = "/guild/delete?session=";
        public static string CheckGuildTitleRequest = "/guild/checkTitle?session=";
        public static string SendJoinGuildRequest = "/guild/join?session=";
        public static string SendLeaveGuildRequest = "/guild/leave?session=";
        public static string LoadInfoAboutMyGuildRequest = "/guild/my?session=";
        public static string KickFromGuildRequest = "/guild/kick?session=";
        public static string ApproveInviteToGuildRequest = "/guild/invite/add?session=";
        public static string CancelInviteToGuildRequest = "/guild/invite/reject?session=";
        public static string LoadChatMessageOfTheDay = "/chat/messageOfTheDay?session=";

        public static string CheckGooglePaymentRequest = "/payment/gplay?session=";
        public static string GetNewsRequest = "/news/get?session=";

        public static string GetBonusesRequest = "/bonus/get?session=";
        public static string SaveBonusesRequest = "/bonus/accept?session=";
        public static string AddBonusesRequest = "/bonus/add?session=";
        public static string LoadMyLeagueChartInfoRequest = "/league/my?session=";
        public static string LoadDailyChartInfoRequest = "/chart/league?session=";
        public static string LoadMyDailyRewardInfoRequest = "/leagueAward?session=";
        public static string LoadMyDailyChartInfoRequest = "/chart/league/userPosition?session=";
        public static string SaveStudioNameRequest = "/account/setstudioname?session=";
        public static string SaveScreenshotRequest = "/screenshot/save?session=";
        public static string RegisterFacebookRequest = "/network/registerFacebook?session=";
        public static string LoadFriendSaveDataRequest = "/state/friend?session=";
        
        public static string LogFileSendRequest = "/state/logSave?session=";
        public static string AppVersionRequest = "/network/getVersion";

        public static string ResourcesGetRequest = "/resourses/get?session=";
        public static string ResourcesSetRequest = "/resources/set?session=";
        public static string ResourcesMigrateRequest = "/resources/migrate?session=";
        public static string ResourcesTestRequest = "/resources/test?session=";

        public static string MetricksSendPost = "/metrics/send?session=";
    }

    /// <summary>
    /// Messenger event names read under the name Keys; the same strings as TextCommandConstants.
    /// </summary>
    public static class Keys
    {
        /// <summary>
        /// Equal to TextCommandConstants.TapOnTarget only by value. The compiler does not link the
        /// two, so editing one alone makes them differ.
        /// </summary>
        public const string TapOnTargetKey = "Tap on target";
        public const string MakeNoiseMessageKey = "Make a noise";
    }

    /// <summary>
    /// Sound names sent with the "Make a noise" event; the same strings that other senders pass as
    /// literals.
    /// </summary>
    public static class NoiseType
    {
        /// <summary>
        /// Same value as SoundNames.AcceptButton, and the lower-case identifier spells the string
        /// itself.
        /// </summary>
        public const string acceptButton = "acceptButton";
    }

    public static class SoundNames
    {
        /// <summary>
        /// A separate const with the same text as NoiseType.acceptButton; changing one does not
        /// change the other.
        /// </summary>
        public const string AcceptButton = "acceptButton";
    }

    /// <summary>
    /// Categories of the cinema mini-game texts, passed as an int to the text lookup.
    /// </summary>
    public enum CinemaTextsCategoriesConstants
    {
        /// <summary>
        /// Its underlying int is 0, which is the number the text lookup receives. Inserting a
        /// member above it would change that number for every caller.
        /// </summary>
        MainText
    }

    public static class SaleActions
    {
        /// <summary>
        /// Evaluates to 86400. The field is a bare int, so the unit comes from the code that reads
        /// it.
        /// </summary>
        public static int NewbieSaleActionTime = 24 * 3600;
        public static string NewbieSaleActionName = "novice";
        public static string AndroidNewbieSaleActionName = "zqmssgp.pc1";
        public static string AndroidExtraPopcornNamePart = "30bonus";
        public static string WeeklySaleActionName = "zqmssgp.wc1";
        public static string MonthlySaleSaleActionName = "zqmssgp.mc1";
    }

    public static class TimeConstants
    {
        /// <summary>
        /// Static and writable like the other fields here, so a run-time assignment changes the
        /// value for every reader.
        /// </summary>
        public static float LongTapTime = 2f;
    
    }

    public static class ProgressStarsConstants
    {
        /// <summary>
        /// Equals the count of entries in SpriteNames. Nothing in code ties the two, so adding a
        /// tier means changing both.
        /// </summary>
        public const int MaxStarsCount = 5;

        /// <summary>
        /// readonly only fixes the reference. Callers can still add, remove or replace entries in
        /// this one shared list, and every reader sees the change. Only the last two names carry
        /// the _stats suffix.
        /// </summary>
        public static readonly List<string> SpriteNames = new List<string>()
        {
            "crew_card_bronze_star",
            "crew_card_silver_star",
            "crew_card_gold_star",
            "crew_card_platinum_star_stats",
            "crew_card_crystal_star_stats"
        };
    }

    /// <summary>
    /// Plain event name strings, static and writable. A reassignment at run time changes the text
    /// sent from that point on.
    /// </summary>
    public static class LeanPlumTutorialEventNamesConstants
    {
        public static string IntroStart = "Intro start";
        public static string IntroFinish = "Intro finish";
        public static string TutorialStart = "Tutorial Start";
        public static string TutorialStep1 = "Tutorial Step 1 Film released";
        public static string TutorialStep2 = "Tutorial Step 2 start";
        public static string TutorialStep3 = "Tutorial Step 3 start";
        public static string TutorialStep3ScreenwriterHired = "Tutorial Step 3 screenwriter hired";
        public static string TutorialStep4 = "Tutorial Step 4 screenplay started";
        public static string TutorialFinish = "Tutorial Finish";
        public static string DirectorMiniGameStart = "Director mini-game trigger start";
        public static string DirectorMiniGameFinish = "Director mini-game trigger finish";
        public static string ReleaseMiniGameStart = "Release mini-game trigger start";
        public static string ReleaseMiniGameFinish = "Release mini-game trigger finish";
        public static string TutorialQuestCollected = "Tutorial quest collected";
        public static string MainOfficeLevel2 = "HQ upgraded to 2 lvl";
        public static string MainOfficeLevel3 = "HQ upgraded to 3 lvl";
        /// <summary>
        /// Takes one format argument: string.Format(MainOfficeLevelTemplate, 2) yields "HQ upgraded
        /// to 2 lvl", the same text as MainOfficeLevel2. Events built either way therefore match by
        /// value.
        /// </summary>
        public static string MainOfficeLevelTemplate = "HQ upgraded to {0} lvl";
        public static string CraftOfficeBuilt = "Craft building built";
        public static string MiniGameDirectorActionButtonPressed = "Action button pressed";
        public static string TutorialMovie2ShootingComplete = "Tutorial movie 2 shooting complete";
    }

	/// <summary>
	/// The values are lower case, unlike most strings in this file. Since string equality in C# is
	/// case-sensitive by default, comparisons must keep that case.
	/// </summary>
	public static class ColliderBlockerNameConstants
	{
		public const string BottomBlocker = "bottom mask";
		public const string TopBlocker = "top mask";
	}

    /// <summary>
    /// Values are plain text with spaces and mixed case. Any code comparing against them must match
    /// them character for character, including their spelling.
    /// </summary>
    public static class SoundCommands
    {
        public const string UsualClick = "Usual click";
        public const string SwitchScreen = "Switch screen";
        public const string MiniGameGoodCostume = "Mini Game Good Costume";
        public const string BuildStart = "Build start";
        public const string CrateHit = "Crate hit";
        public const string CrateDestroy = "Crate destroy";
        public const string SpendValue = "Spend value";
        public const string CollectReward = "Collect reward";
        public const string TooltipApearing = "Tooltip apearing";
        public const string CollectContracterReward = "Collect contracter reward";
        public const string IncreaseHardCurrencyCount = "Increase hard currency count";
        public const string IncreaseMovieMagicCount = "Increase movie magic count";
        public const string RewardItemMenuSet = "Reward item menu set";
    }

    /// <summary>
    /// The values, not the identifiers, are what pass through the messenger. A rename of a constant
    /// is harmless, but a change to its text changes the event.
    /// </summary>
    public static class TextCommandConstants
    {
        public const string TapOnTarget = "Tap on target";
        public const string LongTapOnTarget = "Long tap on target";
        /// <summary>
        /// The value of LongTapOnTarget is a prefix of this one, so the two stay distinct only
        /// under whole-string comparison.
        /// </summary>
        public const string LongTapOnTargetPart = "Long tap on target part";
        /// <summary>
        /// PopUpChat broadcasts this value with the string "acceptButton" as its argument on every
        /// button it handles.
        /// </summary>
        public const string MakeANoise = "Make a noise";
        public const string SendObjectToTap = "Send object to tap";
        /// <summary>
        /// Its value reads "Close object to tap", without the word "send" that the identifier has.
        /// </summary>
        public const string CloseSendObjectToTap = "Close object to tap";
        /// <summary>
        /// The only value in this group written without spaces.
        /// </summary>
        public const string ChangeMusicState = "ChangeMusicState";
        public const string OnMouseOver = "On mouse over target";
        public const string SendNotification = "Send notification";
        public const string CheckBuildingUpgradeAvailability = "Check building upgrade availability";
        public const string RefreshGetTextFromFile = "Refresh get text from file";
        public const string UpdateTimerByPauseTime = "Update Timer By Pause Time";
    }

    /// <summary>
    /// Holds quest step names, most ending in "quest", and trigger names starting with "Trigger".
    /// Step10 to Step13 instead end in "trigger". For example, Step11 "Demand trigger" and
    /// TriggerDemand "Trigger Demand" both name demand but never compare equal.
    /// </summary>
    public static class TutorialStepsName
    {
        public const string StepUpgradingTutorial = "Upgrading tutorial quest";
        public const string StepCraftingTutorial = "Crafting tutorial quest";
        public const string StepMapTutorial = "Map tutorial quest";
        public const string StepResearchTutorial = "Research tutorial quest";
        public const string StepShootingFilmTutorial = "Shooting Film Tutorial Quest";
        public const string StepBuildScriptwritersOfficeTutorial = "Build Scriptwriters Office Tutorial Quest";
        public const string StepQuestAndHiringTutorial = "Quest And Hiring Tutorial Quest";
        public const string StepScriptingScenarioTutorial = "Scripting Tutorial Quest";
        public const string StepHangarContractsTutorial = "Hangar Contracts Tutorial Quest";
        /// <summary>
        /// Written "Level up" with a space, while TriggerFirstLevelUp and TriggerSecondLevelUp use
        /// "LevelUp".
        /// </summary>
        public const string TriggerLevelUp = "Trigger Level up";
        public const string TriggerVfx = "Trigger Vfx";
        public const string TriggerDemand = "Trigger Demand";
        public const string TriggerResearch = "Trigger Research lab";
        public const string TriggerDailyReward = "Trigger Daily Reward";
        public const string TriggerExpandStudio = "Trigger Expand Studio";
        public const string TriggerTransmuteItems = "Trigger Transmute items";
        public const string TriggerMultigenres = "Trigger Multigenre";
        public const string TriggerMap = "Trigger Map";
        public const string TriggerBuildingUpgrade = "Trigger Building Upgrade";
        public const string TriggerGacha = "Trigger Gacha";
        public const string TriggerMainOffice = "Trigger Main Office";
        public const string TriggerMarketing = "Trigger Marketing";
        public const string TriggerLeagues = "Trigger Leagues";
        public const string TriggerCraft = "Trigger Craft";
        public const string TriggerAaron = "Trigger Aaron";
        public const string TriggerDoc = "Trigger Doc";
        public const string TriggerOlivia = "Trigger Olivia";
        public const string TriggerTristan = "Trigger Tristan";
        public const string TriggerSocial = "Trigger Social";
        public const string TriggerActor5 = "Trigger Actor5";
        public const string TriggerDemand70 = "Trigger Demand70";
        /// <summary>
        /// The value swaps the identifier's word order to "Popcorn Expand".
        /// </summary>
        public const string TriggerExpandPopcorn = "Trigger Popcorn Expand";
        public const string TriggerCrew5 = "Trigger Crew5";
        public const string TriggerActorNeedsTrailer = "Trigger Actor Needs Trailer";
        public const string TriggerContracts = "Trigger Contracts";
        public const string TriggerFirstLevelUp = "Trigger First LevelUp";
        public const string TriggerSecondLevelUp = "Trigger Second LevelUp";
        public const string TriggerMiniGame = "Trigger MiniGame";
        public const string TriggerContractsMenu = "Trigger Contracts Menu";
        public const string TriggerHireVfx = "Trigger Hire Vfx";
        public const string TriggerMiniGameRelease = "Trigger MiniGame Release";
        public const string TriggerMiniMap = "Trigger MiniMap";
        public const string TriggerGoodFit = "Trigger Good Fit";
        public const string TriggerTrailer = "Trigger Trailer";
        public const string TriggerDailyQuests = "Trigger Daily Quests";
        public const string TriggerTrainCharacters = "Trigger Train Characters";
        public const string TriggerSpeedUpAction = "Trigger SpeedUp Action";
        public const string TriggerReleasedFilmsMenu = "Trigger Released Films Menu";
        public const string TriggerVfxIsAvailable = "Trigger VfxIsAvailable";
        public const string TriggerMarketingIsAvailable = "Trigger MarketingIsAvailable";
        public const string TriggerHeadhunter = "Trigger Headhunter";
        public const string TriggerDramaSet = "Trigger Drama Set";
        /// <summary>
        /// The value leaves out the "Set" in the identifier.
        /// </summary>
        public const string TriggerScenarioFinishSet = "Trigger Scenario Finish";
        /// <summary>
        /// The value ends in "First Part", not "First Set".
        /// </summary>
        public const string TriggerDecorationFirstSet = "Trigger Decoration First Part";
        public const string TriggerVanityFirstOpen = "Trigger Vanity First Open";

        public const string Step8 = "8 tutorial quest";
        public const string Step9 = "9 tutorial quest";
        public const string Step10 = "Decorations trigger";
        public const string Step11 = "Demand trigger";
        public const string Step12 = "Vfx trigger";
        public const string Step13 = "Level up trigger";
    }
}
