/*
 * Collects game events and forwards them to several analytics and advertising services: a metrics
 * endpoint reached by HTTP POST (the Influx helpers), Tapjoy, Facebook app events,
 * MobileAppTracking, Flurry and Leanplum. Start picks which object serves as the static Instance.
 * It is this component when analytics should be sent and an AnalyticsManagerMock otherwise. Only
 * when analytics are enabled does Start register the Tapjoy handlers and begin the setup
 * coroutine. That coroutine waits for loaded save data and a login, then initializes the services
 * with the user id and sets _isUserIdSet, which gates the periodic summary and the pause and
 * resume session metrics. Most public methods are thin wrappers that fan out to per-service
 * private helpers, and the Tapjoy ad and offerwall requests report back through callbacks held in
 * fields.
 */
using UnityEngine;
using Prime31;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using System;
using Facebook.Unity;
using MATSDK;
using LeanplumSDK;
using TapjoyUnity;

/// <summary>
/// A Unity component that is also the live implementation of IAnalyticsManager. Callers reach it
/// through Instance rather than through a direct reference, so the mock can stand in for it on dev
/// servers, in the editor and in debug builds.
/// </summary>
public class AnalyticsManager : MonoBehaviour, IAnalyticsManager {

    /// <summary>
    /// Seconds of frame time between PlayerInfoSummary metrics. The countdown only runs once the
    /// user id is set, so the first periodic summary goes out 60 seconds after setup finishes.
    /// </summary>
    const float SecondsBetweenSendInfo = 60f;

    /// <summary>
    /// Counts down in Update. It is reset to the full interval instead of having the overshoot
    /// carried over, so a frame that drops it to -0.02 starts the next wait at exactly 60.
    /// </summary>
    float _secondsTillNextSendInfo = SecondsBetweenSendInfo;
    /// <summary>
    /// Set only at the end of RunMethodAfterUserIdIsSet. Until then, Update and OnApplicationPause
    /// send nothing, so session and summary metrics never go out before the services know the user
    /// id.
    /// </summary>
    bool _isUserIdSet = false;

    /// <summary>
    /// The last Tapjoy popcorn bucket sent. "None" matches no bucket label, so the first
    /// TjSendPopcornValue call always sends.
    /// </summary>
    string _lastSentPopcornValue = "None";
    /// <summary>
    /// The last league level sent to Tapjoy, compared by the raw number. Because -1 is the starting
    /// value, a first call with -1 is skipped as if it were already sent.
    /// </summary>
    int _lastSentLeagueLevel = -1;
    /// <summary>
    /// The last highest film tier sent, stored as the enum's integer value. -1 makes the first
    /// TjSendHighestFilmTier call send, as long as no tier has the value -1.
    /// </summary>
    int _lastSentFilmTier = -1;

    /// <summary>
    /// The pending callback for a video ad request. It fires at most once and is then cleared by
    /// FireIsTjVideoAdSuccess. A new TjShowVideoAd call replaces any callback still pending.
    /// </summary>
    System.Action<bool> _isTjVideoAdSuccess;
    /// <summary>
    /// The pending callback for an offerwall request. Like the video callback, it runs once on the
    /// first Tapjoy placement event and is then cleared.
    /// </summary>
    System.Action _onTjOfferwallRequested;

    /// <summary>
    /// Assigned in Start, either to this component or to a new AnalyticsManagerMock. It stays null
    /// until some AnalyticsManager has started.
    /// </summary>
    public static IAnalyticsManager Instance { get; private set; }

    /// <summary>
    /// Analytics go out only when all three hold: not the dev server, not running in the editor,
    /// and not a debug build. Update, Start, OnApplicationPause and OnApplicationQuit all check it
    /// again each time.
    /// </summary>
    private bool NeedToSendAnalytics() {
        return  !SettingsManager.Instance.IsDevServer && !Application.isEditor && !Debug.isDebugBuild;
    }

    /// <summary>
    /// When analytics are off, Instance becomes a mock. This component still runs its Unity
    /// callbacks, but each of them returns early on the same check.
    /// </summary>
    void SetInstance() {
        if (NeedToSendAnalytics()) {
            Instance = this;   
        } else {
            Instance = new AnalyticsManagerMock();
        }
    }

    /// <summary>
    /// Each frame, subtracts the frame time from the countdown and sends a player summary when it
    /// reaches zero. At 30 fps, with deltaTime around 0.033, that is roughly every 1800 frames.
    /// </summary>
    void Update() {
        if (!NeedToSendAnalytics()) {
            return;
        }
        
        if (!_isUserIdSet) {
            return;
        }

    	_secondsTillNextSendInfo -= Time.deltaTime;
        if (_secondsTillNextSendInfo <= 0) {
            _secondsTillNextSendInfo = SecondsBetweenSendInfo;
            InfluxPlayerInfoSummary();
        }
	}

    /// <summary>
    /// If another instance has already set Instance, this one logs a warning and then takes over
    /// Instance anyway, so the component that starts last wins.
    /// </summary>
    void Start() {
        if (Instance == null) {
            SetInstance();
        } else {
            Debug.LogWarning("There are two instances of " + this.GetType() + ".");
            SetInstance();
        }

        // Tapjoy handlers and the wait for a user id are set up only when analytics are enabled.
        // With the mock in place, this component never sets _isUserIdSet.
        if (NeedToSendAnalytics()) {
            TapJoyHandlersInit();
            StartCoroutine(RunMethodAfterUserIdIsSet());
        }
    }

    #region IAnalyticsManager implementation

    /// <summary>
    /// The wrapper moves questId from the first argument to the last, to match the order of
    /// InfluxQuestCompleted's parameters. Keep this in mind when changing either signature.
    /// </summary>
    public void QuestCompleted(int questId, int dollarAmountReceived, int movieMagicAmountReceived,
                        int hardCurrencyAmountReceived, int studioXpAmountReceived, string itemsReceived) {
        InfluxQuestCompleted(dollarAmountReceived, movieMagicAmountReceived, hardCurrencyAmountReceived,
                studioXpAmountReceived, itemsReceived, questId);
    }

    public void QuestReceived(int questId) {
        InfluxQuestReceived(questId);
    }

    public void AchievementRewardCollected(int movieMagicAmountReceived, 
                                int hardCurrencyAmountReceived, string achievementType) {
        InfluxAchievementsCollected(movieMagicAmountReceived, 
            hardCurrencyAmountReceived, achievementType);
    }

    public void ContractForScriptCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                        int studioXpAmountReceived, int screenwriterXpAmountReceived, 
                        string itemsReceived, int timeSpent) {
        InfluxContractForScriptCompleted(dollarAmountReceived, movieMagicAmountReceived, studioXpAmountReceived,
            screenwriterXpAmountReceived, itemsReceived, timeSpent);
    }

    public void ContractForShootingCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                        int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived,
                        int timeSpent) {
        InfluxContractForShootingCompleted(dollarAmountReceived, movieMagicAmountReceived, studioXpAmountReceived,
            screenwriterXpAmountReceived, itemsReceived, timeSpent);
    }

    /// <summary>
    /// The visit source enum is sent by its member name, through ToString in InfluxVisitStudio.
    /// </summary>
    public void VisitStudio(string visitedUserId, GameSessionController.VisitStudioInitiativeSource source) {
        InfluxVisitStudio(visitedUserId, source);
    }

    public void DailyDealPurchaseDollar(int hardCurrencySpent, int dollarsReceived) {
        InfluxDailyDealPurchaseDollar(hardCurrencySpent, dollarsReceived);
    }

    public void DailyDealPurchaseMovieMagic(int hardCurrencySpent, int movieMagicReceived) {
        InfluxDailyDealPurchaseMovieMagic(hardCurrencySpent, movieMagicReceived);
    }

    /// <summary>
    /// Passes the arguments straight through. The misspelled setAmountRecevied also becomes the
    /// metric key in InfluxDailyDealPurchaseSet.
    /// </summary>
    public void DailyDealPurchaseSet(int hardCurrencySpent, int setIdReceived, int setAmountRecevied, string setRarity) {
        InfluxDailyDealPurchaseSet(hardCurrencySpent, setIdReceived, 
            setAmountRecevied, setRarity);
    }

    public void ContractForVfxCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                        int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived,
                        int timeSpent) {
        InfluxContractForVfxCompleted(dollarAmountReceived, movieMagicAmountReceived,
                                studioXpAmountReceived, screenwriterXpAmountReceived, 
                                itemsReceived, timeSpent);
    }

    public void HcSpentOnContractSpeedUp(int hardCurrencyAmountSpent, string contractType) {
        InfluxHcSpentOnContractSpeedUp(hardCurrencyAmountSpent, contractType);
    }

    public void HcSpentOnScreenwritingSpeedup(int hardCurrencyAmountSpent) {
        InfluxHcSpentOnScreenwritingSpeedup(hardCurrencyAmountSpent);
    }

    public void HcSpentOnShootingSpeedup(int hardCurrencyAmountSpent) {
        InfluxHcSpentOnShootingSpeedup(hardCurrencyAmountSpent);
    }

    public void HcSpentOnVfxSpeedUp(int hardCurrencyAmountSpent) {
        InfluxHcSpentOnVfxSpeedUp(hardCurrencyAmountSpent);
    }

    public void HcSpentOnConstructionSpeedUp(int hardCurrencyAmountSpent, string buildingType, int buildingId) {
        InfluxHcSpentOnConstructionSpeedUp(hardCurrencyAmountSpent, buildingType, buildingId);
    }

    public void HcSpentOnContractUpdate(int hardCurrencyAmountSpent, string contractType) {
        InfluxHcSpentOnContractUpdate(hardCurrencyAmountSpent, contractType);
    }

    public void ScreenwritingCompletion(int screenplayNumber, int screenwriterXpAmountReceived, 
                                    int dollarCost, int timeSpent, int studioXpAmountReceived,
                                    string genre1, string genre2) {
        InfluxScreenwritingCompletion(screenplayNumber, screenwriterXpAmountReceived, 
            dollarCost, timeSpent, studioXpAmountReceived, genre1, genre2);
    }

    public void ShootingCompletion(int movieNumber, int dollarCost, int timeSpent, 
                                    int actor1XpReceived, int actor2XpReceived, int actor3XpReceived,
                                    int directorXpReceived, int cameramanXpReceived, 
                                    int studioXpAmountReceived, string genre1, string genre2) {
        InfluxShootingCompletion(movieNumber, dollarCost, timeSpent,
                            actor1XpReceived, actor2XpReceived, actor3XpReceived,
                            directorXpReceived, cameramanXpReceived, studioXpAmountReceived,
                            genre1, genre2);
    }

    public void CrewTraining(string profession, int dollarCost, int hardCurrencyCost, int xpGained) {
        InfluxCrewTraining(profession, dollarCost, hardCurrencyCost, xpGained);
    }

    public void CrewLevelUp(string profession, int oldSkillLvl1, int newSkillLvl1, 
                            int oldSkillLvl2, int newSkillLvl2, int movieMagicCost,
                            string skillType1, string skillType2) {
        InfluxCrewLevelUp(profession, oldSkillLvl1, newSkillLvl1, 
                            oldSkillLvl2, newSkillLvl2, movieMagicCost,
                            skillType1, skillType2);
    }

    /// <summary>
    /// The misspelled recourceType parameter is also the key name sent in the metric, so the
    /// server-side field keeps that spelling.
    /// </summary>
    public void StoreCurrencyExchange(int hardCurrencyCost, string recourceType, int resourceAmount) {
        InfluxStoreCurrencyExchange(hardCurrencyCost, recourceType, resourceAmount);
    }

    public void ResumeScreenHiring(string profession, int hardCurrencyCost, int dollarCost, 
                            int skillLvl1, int skillLvl2, string skillType1, string skillType2, bool isPremium) {
        InfluxResumeScreenHiring(profession, hardCurrencyCost, dollarCost, 
            skillLvl1, skillLvl2, skillType1, skillType2, isPremium);
    }

    public void ResumeScreenSlotPurchase(int slotNumber, int dollarCost) {
        InfluxResumeScreenSlotPurchase(slotNumber, dollarCost);
    }

    /// <summary>
    /// Carries one staff member's profession and two skills for ResumeScreenUpdate.
    /// InfluxResumeScreenUpdate flattens each entry into keys indexed by its list position.
    /// </summary>
    public class StaffInfo {
        public string profession;
        public int skillLvl1;
        public int skillLvl2;
        public string skillType1;
        public string skillType2; 
    }

    public void ResumeScreenUpdate(int hardCurrencyAmountSpent, List<StaffInfo> staffInfoList) {
        InfluxResumeScreenUpdate(hardCurrencyAmountSpent, staffInfoList);
    }

    public void DailyLoginBonus(int dollarsReceived, 
                                int hardCurrencyReceived, 
                                int movieMagicReceived, 
                                int itemReceived, 
                                int marketingCardReceived) {
        InfluxDailyLoginBonus(dollarsReceived, hardCurrencyReceived, 
                                movieMagicReceived, itemReceived, marketingCardReceived);
    }

    /// <summary>
    /// Besides the metric, this sets the Tapjoy user level to the level passed in. It passes an
    /// explicit value rather than -1, which would make TjStudioLevelUp read the level from
    /// GlobalVars instead.
    /// </summary>
    public void StudioLevelUp(int dollarsReceived, int hardCurrencyReceived, 
                                int movieMagicReceived, int studioLevel) {
        InfluxStudioLevelUp(dollarsReceived, hardCurrencyReceived, movieMagicReceived, studioLevel);
        TjStudioLevelUp(studioLevel);
    }

    public void StudioExpand(int hardCurrencySpent, int dollarsSpent) {
        InfluxStudioExpand(hardCurrencySpent, dollarsSpent);
    }

    public void MarketingCardUse(int cardId) {
        InfluxMarketingCardUse(cardId);
    }

    public void MarketingCardPurchase(int cardId, int dollarsSpent) {
        InfluxMarketingCardPurchase(cardId, dollarsSpent);
    }

    public void PopcornManRewardCollected(int hardCurrencyReceived) {
        InfluxPopcornManRewardCollected(hardCurrencyReceived);
    }

    #endregion
    /// <summary>
    /// Sends the level to three services. Tapjoy always gets it as cohort slot 3, Facebook logs
    /// only level 5, and MobileAppTracking logs only levels 3 and 5.
    /// </summary>
    public void MainOfficeLevelUp(int mainOfficeLevel) {
        TjMainOfficeLevel(mainOfficeLevel);
        FbMainOfficeLevel(mainOfficeLevel);
        MatMainOfficeLevel(mainOfficeLevel);
    }

    public void TutorialCompleted() {
        FbTutorialCompleted();
        MatTutorialCompleted();
    }

    public void FacebookRegistrationComplete() {
        FbFacebookRegistrationComplete();
        MatFacebookRegistrationComplete();
    }

    /// <summary>
    /// The Facebook and MobileAppTracking events carry no count. Only the Influx SocialInvite
    /// metric records invitesCount.
    /// </summary>
    public void FacebookFriendInvite(int invitesCount) {
        FbFacebookFriendInvite();
        MatFacebookFriendInvite();
        InfluxSocialInvite(invitesCount);
    }

    public void JoinGuild() {
        FbJoinGuild();
        MatJoinGuild();
    }

    #region IAnalyticsManager implementation

    /// <summary>
    /// Updates the Tapjoy film-tier cohort by rescanning released films instead of using the
    /// arguments. The Influx metric gets movieId as movieNumber, money as dollarRevenue and
    /// movieMagic as movieMagicRevenue.
    /// </summary>
    public void RunFilm(int movieId, int money, int movieMagic, int budget, int storyStars, int actingStars, int directionStars, int visualsStars, int raiting) {
        TjSendHighestFilmTier();
        InfluxCollectMovieRelease(movieId, money, movieMagic);
    }

    #endregion

    #region IAnalyticsManager implementation

    public void VfxCompletion(int dollarCost, int movieBonusInDollars,
                                int movieBonusInMovieMagic, int timeSpent, 
                                int studioXpAmountReceived) {
        InfluxVfxCompletion(dollarCost, movieBonusInDollars, movieBonusInMovieMagic, timeSpent, studioXpAmountReceived);
    }

    public void CraftingCraftingSets(int decorId) {
        InfluxCraftingCraftingSets(decorId);
    }

    public void CraftingTransmute(int decor1Id, int decor2Id, int decor3Id, int decor4Id, int resultItemId, int dollarCost) {
        InfluxCraftingTransmute(decor1Id, decor2Id, decor3Id, decor4Id, resultItemId, dollarCost);
    }

    public void CraftingBuyingMoreSpace(int pageNumber, int hardCurrencyCost) {
        InfluxCraftingBuyingMoreSpace(pageNumber, hardCurrencyCost);
    }

    public void TrailersBuyingAdditionalSpace(int trailerId, int hardCurrencyCost, int openSlots) {
        InfluxTrailersBuyingAdditionalSpace(trailerId, hardCurrencyCost, openSlots);
    }

    public void StartBuildingUpgrading(int price, string buildingType, int buildingId, int buildingLvl) {
        InfluxStartBuildingUpgrading(price, buildingType, buildingId, buildingLvl);
    }

    public void FinishBuildingUpgrade(int studioXpAmountReceived, string buildingType, int buildingId, int buildingLvl) {
        InfluxFinishBuildingUpgrade(studioXpAmountReceived, buildingType, buildingId, buildingLvl);
    }

    public void LeaderboardRankAwardReceive(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived) {
        InfluxLeaderboardRankAwardReceive(dollarsReceived, hardCurrencyReceived, movieMagicReceived);
    }

    public void ResearchCompletion(int movieMagicCost, int unlockId, int timeSpent, int studioXpAmountReceived) {
        InfluxResearchCompletion(movieMagicCost, unlockId, timeSpent, studioXpAmountReceived);
    }

    public void UsaMapUnlockCities(string cityId, int dollarCost) {
        InfluxUsaMapUnlockCities(cityId, dollarCost);
    }

    public void UsaMapUnlockRegions(string regionId, int dollarCost) {
        InfluxUsaMapUnlockRegions(regionId, dollarCost);
    }

    public void UsaMapStore(int dollarAmount) {
        InfluxUsaMapStore(dollarAmount);
    }

    public void GachaNormalCrowbarBuy(int dollarCost) {
        InfluxGachaNormalCrowbarBuy(dollarCost);
    }

    public void GachaPremiumCrowbarBuy(int hardCurrencyCost) {
        InfluxGachaPremiumCrowbarBuy(hardCurrencyCost);
    }

    public void GachaNormalItemGet(int itemId) {
        InfluxGachaNormalItemGet(itemId);
    }

    public void GachaPremiumItemGet(int itemId) {
        InfluxGachaPremiumItemGet(itemId);
    }

    /// <summary>
    /// Goes only to Tapjoy, as cohort slot 4, and TjSetLeagueLevel skips the send when the level
    /// equals the last one sent.
    /// </summary>
    public void SetLeagueLevel(int leagueLevel) {
        TjSetLeagueLevel(leagueLevel);
    }

    public void TutorialStep(string tutorialName, int stepNumber, bool finished = false) {
    }

    public void TutorialQuestCompleted(int questId) {
    }

    /// <summary>
    /// Kinds of hard-currency spending. GetTextByPopcornSpendType maps each one to a display
    /// string.
    /// </summary>
    public enum PopcornSpendType {
        BuyDollar, BuyMovieMagic, SpeedUpEvent, PremiumDelivery, BuyCrowbar, BuyItem
    }

    /// <summary>
    /// Recomputes the Tapjoy popcorn bucket from the balance in GlobalVars, not from count. Call it
    /// after the balance has been deducted, or the old bucket is sent.
    /// </summary>
    public void SpendPopcorn(int count, PopcornSpendType popcornSpendType, RarityLevel rarity = RarityLevel.none) {
        TjSendPopcornValue();
    }


    /// <summary>
    /// Maps each enum member to a readable label. A value outside the six members, such as an int
    /// cast to the enum, falls past the switch and throws NotImplementedException.
    /// </summary>
    string GetTextByPopcornSpendType(PopcornSpendType popcornSpendType) {
        switch (popcornSpendType) {
            case PopcornSpendType.BuyDollar:
                return "Buy Dollar";
            case PopcornSpendType.BuyMovieMagic:
                return "Buy Movie Magic";
            case PopcornSpendType.SpeedUpEvent:
                return "Speed Up Event";
            case PopcornSpendType.PremiumDelivery:
                return "Premium Delivery";
            case PopcornSpendType.BuyCrowbar:
                return "Buy Crowbar";
            case PopcornSpendType.BuyItem:
                return "Buy Item";   
        }

        throw new NotImplementedException();
    }

    public void NewUser(string sex, int birthYear, int friendsCount) {
    }

    #endregion
    #region IAnalyticsManager implementation

    /// <summary>
    /// Reports a real-money popcorn purchase to Tapjoy, Facebook, MobileAppTracking, Influx and
    /// Leanplum, and refreshes the Tapjoy popcorn bucket from the current balance. The purchase
    /// counter goes up only after all of these calls, so the counter in the next PlayerInfoSummary
    /// includes this purchase.
    /// </summary>
    public void BuyPopcorn(string bandleName, float price, SocNetType socNetType, string currencyCode = "USD") {
        TjPurchase(bandleName, currencyCode, price);
        TjSendPopcornValue();
        FbPurchase(price, currencyCode);
        MatPurchase(price, currencyCode);
        InfluxPurchase(bandleName, price, currencyCode);
        // The Leanplum event name carries the currency code, so a 4.99 purchase in the default
        // currency is tracked as "Purchase.USD" with the value 4.99.
        Leanplum.Track("Purchase." + currencyCode, price);

        GlobalVars.Instance.RealMoneyPurchaseCount++;
    }

    /// <summary>
    /// Does the same as BuyPopcorn, except that it does not refresh the Tapjoy popcorn bucket.
    /// </summary>
    public void BuyAction(string actionName, float price, SocNetType socNetType, string currencyCode = "USD") {
        TjPurchase(actionName, currencyCode, price);
        FbPurchase(price, currencyCode);
        MatPurchase(price, currencyCode);
        InfluxPurchase(actionName, price, currencyCode);
        Leanplum.Track("Purchase." + currencyCode, price);

        GlobalVars.Instance.RealMoneyPurchaseCount++;
    }

    public void ShareVkInfo() {
    }

    public void ShareOkInfo() {
    }

    #endregion

    #region Run method after userId set
    /// <summary>
    /// Runs once from Start as a coroutine. It polls every frame until the save data is loaded and
    /// a login exists, then initializes Tapjoy, Flurry and MobileAppTracking with that login as the
    /// user id.
    /// </summary>
    IEnumerator RunMethodAfterUserIdIsSet() {
        // Returns at once if setup has already finished, so calling it again does not repeat the
        // initialization.
        if (_isUserIdSet) {
            yield break;
        }

        // Yielding null resumes on the next frame. If the save never loads or the login stays
        // empty, the coroutine waits for as long as the component lives, and _isUserIdSet stays
        // false.
        while (!(SaveManagerJSON.Instance.Loaded) || string.IsNullOrEmpty(GameSessionController.Login)) {
            yield return null;
        }

        string userId = GameSessionController.Login;
        TapJoyInit(userId);
        FlurryInit(userId);
        MatInit(userId);

        // When the game is visiting another studio at this point, the start-session and summary
        // metrics are left out. The periodic summary from Update starts anyway once the flag below
        // is set.
        if (!GameSessionController.IsVisitingAnotherStudio()) {
            InfluxStartPlayerSession();
            InfluxPlayerInfoSummary();
        }

        // Set after the first session and summary sends. From here on, Update counts down and
        // OnApplicationPause sends session metrics.
        _isUserIdSet = true;

        Leanplum.SetUserId(userId);
    }
    #endregion

    #region TapJoy

    /// <summary>
    /// Subscribes to Tapjoy's static placement and offerwall events, on mobile platforms only.
    /// Start calls it once, before the user id is known, so the handlers are in place before any
    /// placement is requested.
    /// </summary>
    void TapJoyHandlersInit() {
        if (!Application.isMobilePlatform) {
            return;
        }

        // Placement events.
        TJPlacement.OnRequestSuccess += TjHandlePlacementRequestSuccess;
        TJPlacement.OnRequestFailure += TjHandlePlacementRequestFailure;
        TJPlacement.OnContentReady += TjHandlePlacementContentReady;
        TJPlacement.OnContentShow += TjHandlePlacementContentShow;
        TJPlacement.OnContentDismiss += TjHandlePlacementContentDismiss;

        // Tapjoy offer wall events
        Tapjoy.OnOffersResponse += TjHandleShowOffers;
        Tapjoy.OnOffersResponseFailure += TjHandleShowOffersFailure;
    }

    /// <summary>
    /// If Tapjoy is already connected, the base values go out at once. Otherwise a success handler
    /// is attached before Connect is called, and that handler sends them with the userId it
    /// captured once the connection completes. A failure only logs.
    /// </summary>
    void TapJoyInit(string userId) {
        if (Tapjoy.IsConnected) {
            TjSendBaseValues(userId);
            return;
        }

        Tapjoy.OnConnectSuccess += delegate {
            TjSendBaseValues(userId);
        };
        Tapjoy.OnConnectFailure += delegate {
            Debug.Log("C#: Cooection to Tapjoy failure.");
        };
        Tapjoy.Connect();
    }

    /// <summary>
    /// Pushes the user id, the studio level and the cohort values: office level in slot 3, popcorn
    /// bucket in slot 2 and highest film tier in slot 1. The main menu ad is requested only once
    /// the tutorial is complete.
    /// </summary>
    void TjSendBaseValues(string userId) {
        Tapjoy.SetUserID(userId);
        TjMainOfficeLevel();
        TjSendPopcornValue();
        TjHighestFilmStaffTier();
        TjSendHighestFilmTier();
        TjStudioLevelUp();

        if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted) {
            TjShowMainMenuAd();
        }
    }

    /// <summary>
    /// -1 means "read the current level", which is GlobalVars studioLvl cast to int. Any other
    /// value is sent as given, so a caller cannot send an actual level of -1.
    /// </summary>
    void TjStudioLevelUp(int studioLevel = -1) {
        if (studioLevel == -1) {
            Tapjoy.SetUserLevel((int)GlobalVars.Instance.studioLvl);
        } else {
            Tapjoy.SetUserLevel(studioLevel);
        }
    }

    /// <summary>
    /// Stores the callback and requests the "Video_Offers" placement. The result arrives later
    /// through the placement handlers. On a non-mobile platform it returns without storing or
    /// calling the callback.
    /// </summary>
    public void TjShowVideoAd(System.Action<bool> isTjVideoAdSuccess) {
        if (!Application.isMobilePlatform) {
            return;
        }

        _isTjVideoAdSuccess = isTjVideoAdSuccess;

        TJPlacement placement = TJPlacement.CreatePlacement("Video_Offers");
        placement.RequestContent();
    }

    /// <summary>
    /// Requests the "Main_Menu" placement without a callback. When content is ready,
    /// TjHandlePlacementContentReady shows it automatically.
    /// </summary>
    public void TjShowMainMenuAd() {
        if (!Application.isMobilePlatform) {
            return;
        }

        TJPlacement placement = TJPlacement.CreatePlacement("Main_Menu");
        placement.RequestContent();
    }

    /// <summary>
    /// Stores a callback that runs on the first placement event of any kind (request success,
    /// failure, ready, show or dismiss), then requests the "Offerwall" placement. Outside mobile
    /// platforms the callback is never stored or run.
    /// </summary>
    public void TjShowOfferWall(System.Action onOfferwallRequested) {
        if (!Application.isMobilePlatform) {
            return;
        }
        
        _onTjOfferwallRequested = onOfferwallRequested;

        TJPlacement placement = TJPlacement.CreatePlacement("Offerwall");
        placement.RequestContent();
    }

    void TjHighestFilmStaffTier() {
    }

    /// <summary>
    /// Reads the main office level from GlobalVars for cohort slot 3. The overload below sends a
    /// value passed by the caller instead.
    /// </summary>
    void TjMainOfficeLevel() {
        Tapjoy.SetUserCohortVariable(3, GlobalVars.Instance.MainOfficeLevel.ToString());
    }

    void TjMainOfficeLevel(int mainOfficeLevel) {
        Tapjoy.SetUserCohortVariable(3, mainOfficeLevel.ToString());
    }

    /// <summary>
    /// The float price passed in is widened to double for Tapjoy's TrackPurchase.
    /// </summary>
    void TjPurchase(string bandleName, string currencyCode, double price) {
        Tapjoy.TrackPurchase(bandleName, currencyCode, price, null);
    }

    /// <summary>
    /// Groups the decrypted popcorn balance into buckets. For example, 250 becomes "101-1000" and
    /// 5000 becomes "1001-5000". A negative balance matches no branch and keeps the starting
    /// "0-100".
    /// </summary>
    void TjSendPopcornValue() {
        int popcornValue = GlobalVars.Instance.popcorn.GetDecryptedValue();
        string tapjoyCohortVariable = "0-100";

        if (popcornValue >= 0 && popcornValue <= 100) {
            tapjoyCohortVariable = "0-100";
        } else if (popcornValue >= 101 && popcornValue <= 1000) {
            tapjoyCohortVariable = "101-1000";
        } else if (popcornValue >= 1001 && popcornValue <= 5000) {
            tapjoyCohortVariable = "1001-5000";
        } else if (popcornValue >= 5001 && popcornValue <= 9000) {
            tapjoyCohortVariable = "5001-9000";
        } else if (popcornValue >= 9001) {
            tapjoyCohortVariable = "9001+";
        }

        // Skips the Tapjoy call when the bucket has not changed. Spending 10 popcorn from 600
        // leaves "101-1000" and sends nothing.
        if (_lastSentPopcornValue == tapjoyCohortVariable) {
            return;
        }
        _lastSentPopcornValue = tapjoyCohortVariable;
        
        Tapjoy.SetUserCohortVariable(2, tapjoyCohortVariable);
    }

    // The Independents 0
    // The Minors 1
    // The Mini-Majors 2
    // The Small League 3
    // The Big League 4
    void TjSetLeagueLevel(int leagueLevel) {
        // The level is compared before it is mapped to text, so levels 4 and 5 both send "The big
        // league" even though they share that label. Any level of 0 or below becomes "The
        // independents".
        if (_lastSentLeagueLevel == leagueLevel) {
            return;
        }

        string text = "The independents";
        if (leagueLevel <= 0) {
            text = "The independents";
        } else if (leagueLevel == 1) {
            text = "The minors";
        } else if (leagueLevel == 2) {
            text = "The mini-majors";
        } else if (leagueLevel == 3) {
            text = "The small league";
        } else if (leagueLevel >= 4) {
            text = "The big league";
        }

        Tapjoy.SetUserCohortVariable(4, text);
        // Stored only after a successful call. If SetUserCohortVariable throws, the next call with
        // the same level tries again.
        _lastSentLeagueLevel = leagueLevel;
    }

    /// <summary>
    /// Finds the highest tier among released films. The search starts at Short, so an empty list
    /// sends "Short", and it compares tiers by their order in the FilmOrCharacterTier enum. The
    /// cohort value in slot 1 is the enum member's name.
    /// </summary>
    void TjSendHighestFilmTier() {
        List<FilmItem> releasedFilms = Utils.GetReleasedFilms();
        FilmOrCharacterTier highestTier = FilmOrCharacterTier.Short;
        foreach (FilmItem filmItem in releasedFilms) {
            if (filmItem.FilmTier > highestTier) {
                highestTier = filmItem.FilmTier;
            }
        }

        if (_lastSentFilmTier == (int)highestTier) {
            return;
        }

        Tapjoy.SetUserCohortVariable(1, highestTier.ToString());
        _lastSentFilmTier = (int)highestTier;
    }

    /// <summary>
    /// Invokes the pending offerwall callback, then clears it, so each TjShowOfferWall call
    /// triggers it at most once.
    /// </summary>
    void FireTjOfferwallRequested() {
        if (_onTjOfferwallRequested == null) {
            return;
        }

        _onTjOfferwallRequested();
        _onTjOfferwallRequested = null;
    }

    /// <summary>
    /// Reports the video result once and clears the callback. If a video shows, ContentShow reports
    /// true, and the Dismiss that follows finds the field null and reports nothing.
    /// </summary>
    void FireIsTjVideoAdSuccess(bool isTjVideoAdSuccess) {
        if (_isTjVideoAdSuccess == null) {
            return;
        }

        _isTjVideoAdSuccess(isTjVideoAdSuccess);
        _isTjVideoAdSuccess = null;
    }

    /// <summary>
    /// The offerwall callback fires as soon as any request comes back. The video callback gets
    /// false only when no content is available; when content exists, the ready, show and dismiss
    /// handlers decide the result.
    /// </summary>
    void TjHandlePlacementRequestSuccess(TJPlacement placement) {
        Debug.LogWarning("HandlePlacementRequestSuccess: " + placement.GetName());
        FireTjOfferwallRequested();

        // The handlers do not check the placement's name. A "Main_Menu" request that returns no
        // content also reports false to a pending video callback.
        if (!placement.IsContentAvailable()) {
            FireIsTjVideoAdSuccess(false);
            Debug.LogWarning("Placement content is not available. Try offerwall.");
        }
    }

    /// <summary>
    /// A failed request resolves both pending callbacks, the video one with false, so callers are
    /// never left waiting on an error.
    /// </summary>
    void TjHandlePlacementRequestFailure(TJPlacement placement, string error) {
        FireTjOfferwallRequested();
        FireIsTjVideoAdSuccess(false);
        Debug.LogWarning("HandlePlacementRequestFailure: " + placement + ". Error: " + error);
    }

    /// <summary>
    /// Every placement whose content is ready is shown at once. WasSwitchedToExternalGameWindow is
    /// set before ShowContent, so other code can tell that the ad window, not the game, took focus.
    /// </summary>
    void TjHandlePlacementContentReady(TJPlacement placement) {
        FireTjOfferwallRequested();
        
        Debug.LogWarning("HandlePlacementContentReady: " + placement);
        GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
        placement.ShowContent();
    }

    /// <summary>
    /// A shown placement counts as video success. This is the only path that reports true.
    /// </summary>
    void TjHandlePlacementContentShow(TJPlacement placement) {
        FireTjOfferwallRequested();
        FireIsTjVideoAdSuccess(true);
        Debug.LogWarning("HandlePlacementContentShow: " + placement);
    }

    /// <summary>
    /// Dismiss reports false only if nothing has reported yet, for example when no show event came
    /// before it.
    /// </summary>
    void TjHandlePlacementContentDismiss(TJPlacement placement) {
        FireTjOfferwallRequested();
        FireIsTjVideoAdSuccess(false);
        Debug.LogWarning("HandlePlacementContentDismiss: " + placement);
    }

    /// <summary>
    /// The offerwall response handlers only log. Any offerwall result reaches callers through the
    /// placement handlers above.
    /// </summary>
    void TjHandleShowOffers() {
        Debug.LogWarning("HandleShowOffers");
    }

    void TjHandleShowOffersFailure(string error) {
        Debug.LogWarning("HandleShowOffersFailure: " + error);
    }
    #endregion

    #region Facebook events tracking

    /// <summary>
    /// Every Facebook helper returns silently when the SDK is not initialized. The event is
    /// dropped, not queued.
    /// </summary>
    void FbTutorialCompleted() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent(AppEventName.CompletedTutorial);
    }

    /// <summary>
    /// Only level 5 produces an event, logged as AchievedLevel with 5 as its value to sum. Every
    /// other level sends nothing to Facebook.
    /// </summary>
    void FbMainOfficeLevel(int mainOfficeLevel) {
        if (!FB.IsInitialized) {
            return;
        }
        switch (mainOfficeLevel) {
            case 5:
                FB.LogAppEvent(AppEventName.AchievedLevel, 5);
                break;
        }
    }

    void FbFacebookRegistrationComplete() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent(AppEventName.CompletedRegistration);
    }

    void FbFacebookFriendInvite() {
        if (!FB.IsInitialized) {
            return;
        }
        // A custom event name, since the SDK's AppEventName constants are used only for tutorial,
        // registration and level events.
        FB.LogAppEvent("fb_mobile_invite_friend");
    }

    void FbJoinGuild() {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogAppEvent("fb_mobile_join_guild");
    }

    /// <summary>
    /// Logs the purchase amount in the given currency through Facebook's purchase API.
    /// </summary>
    void FbPurchase(float logPurchase, string currency = "USD") {
        if (!FB.IsInitialized) {
            return;
        }
        FB.LogPurchase(logPurchase, currency);
    }

    #endregion

    #region Flurry

    /// <summary>
    /// Sets the user id before starting the session, so the session is tied to that user.
    /// </summary>
    void FlurryInit(string userId) {
        FlurryAnalytics.setUserID(userId);
        FlurryAnalytics.startSession("FLURRY_API_KEY", false);

    }
    #endregion
    #region MobileAppsTracking

    /// <summary>
    /// Initializes the MobileAppTracking binding, sets the user, site and package, and measures a
    /// session. OnApplicationPause measures another session on each resume.
    /// </summary>
    void MatInit(string userId) {
        
        MATBinding.Init("MAT_ADVERTISER_ID", "MAT_CONVERSION_KEY" );

        MATBinding.SetUserId(userId);
        MATBinding.SetSiteId("MAT_SITE_ID");
        MATBinding.SetPackageName("com.soltato.mss.en.androidgp");
        MATBinding.MeasureSession();
    }

    /// <summary>
    /// Unity passes true when the app goes to the background and false when it returns. Pausing
    /// sends FinishPlayerSession. Resuming sends StartPlayerSession, measures a MobileAppTracking
    /// session and sends a fresh summary. Nothing is sent before setup has finished.
    /// </summary>
    void OnApplicationPause(bool isPaused) {
        if (!NeedToSendAnalytics()) {
            return;
        }

        if (!_isUserIdSet) {
            return;
        }

        if (isPaused) {
            InfluxFinishPlayerSession();
        } else {
            InfluxStartPlayerSession();
            MATBinding.MeasureSession();
            InfluxPlayerInfoSummary();
        }
    }

    /// <summary>
    /// Each MobileAppTracking helper builds a new event object per call and measures it at once.
    /// </summary>
    void MatTutorialCompleted() {
        MATEvent matEvent = new MATEvent("tutorial_complete");
        MATBinding.MeasureEvent(matEvent);
    }

    /// <summary>
    /// Only office levels 3 and 5 produce an event. Every other level returns before MeasureEvent,
    /// so matEvent is always assigned when that call runs.
    /// </summary>
    void MatMainOfficeLevel(int mainOfficeLevel) {
        MATEvent matEvent;
        switch (mainOfficeLevel) {
            case 3: 
                matEvent = new MATEvent("HQ lvl 3");
                break;
            case 5:
                matEvent = new MATEvent("HQ lvl 5");
                break;
            default:
                return;
        }
        MATBinding.MeasureEvent(matEvent);
    }

    void MatFacebookRegistrationComplete() {
        MATEvent matEvent = new MATEvent("Connect Facebook");
        MATBinding.MeasureEvent(matEvent);
    }

    void MatFacebookFriendInvite() {
        MATEvent matEvent = new MATEvent("Invite friends");
        MATBinding.MeasureEvent(matEvent);
    }

    void MatJoinGuild() {
        MATEvent matEvent = new MATEvent("Join a guild");
        MATBinding.MeasureEvent(matEvent);
    }

    /// <summary>
    /// The revenue and currency code are set on the event, so the purchase amount is recorded along
    /// with its name.
    /// </summary>
    void MatPurchase(float logPurchase, string currency = "USD") {
        MATEvent matEvent = new MATEvent("purchase");
        matEvent.revenue = logPurchase;
        matEvent.currencyCode = currency;
        MATBinding.MeasureEvent(matEvent);
    }

    #endregion

    #region Influx Db

    /// <summary>
    /// Every Influx helper builds a dictionary with a "metric" key naming the event and turns
    /// numbers into strings with ToString. InfluxSend then posts the dictionary as one request.
    /// String arguments are stored as they are, so a null string becomes a null value.
    /// </summary>
    void InfluxQuestCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                    int hardCurrencyAmountReceived, int studioXpAmountReceived, 
                    string itemsReceived, int questId) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "QuestCompletion" },
            { "dollarAmountReceived", dollarAmountReceived.ToString() },
            { "movieMagicAmountReceived", movieMagicAmountReceived.ToString() },
            { "hardCurrencyAmountReceived", hardCurrencyAmountReceived.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "itemsReceived", itemsReceived },
            { "questId", questId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }


    void InfluxQuestReceived(int questId) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "QuestReceived" },
            { "questId", questId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxAchievementsCollected(int movieMagicAmountReceived,
                                int hardCurrencyAmountReceived, string achievementType) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "AchievementCollected" },
            { "movieMagicAmountReceived", movieMagicAmountReceived.ToString() },
            { "hardCurrencyAmountReceived", hardCurrencyAmountReceived.ToString() },
            { "achievementType", achievementType },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxContractForScriptCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                        int studioXpAmountReceived, int screenwriterXpAmountReceived, 
                        string itemsReceived, int timeSpent) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ContractForScriptCompleted" },
            { "dollarAmountReceived", dollarAmountReceived.ToString() },
            { "movieMagicAmountReceived", movieMagicAmountReceived.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "screenwriterXpAmountReceived", screenwriterXpAmountReceived.ToString() },
            { "itemsReceived", itemsReceived },
            { "timeSpent", timeSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxContractForShootingCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                        int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived,
                        int timeSpent) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ContractForShootingCompleted" },
            { "dollarAmountReceived", dollarAmountReceived.ToString() },
            { "movieMagicAmountReceived", movieMagicAmountReceived.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "screenwriterXpAmountReceived", screenwriterXpAmountReceived.ToString() },
            { "itemsReceived", itemsReceived },
            { "timeSpent", timeSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxContractForVfxCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
                        int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived,
                        int timeSpent) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ContractForVfxCompleted" },
            { "dollarAmountReceived", dollarAmountReceived.ToString() },
            { "movieMagicAmountReceived", movieMagicAmountReceived.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "screenwriterXpAmountReceived", screenwriterXpAmountReceived.ToString() },
            { "itemsReceived", itemsReceived },
            { "timeSpent", timeSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxHcSpentOnContractUpdate(int hardCurrencyAmountSpent, string contractType) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "HcSpentOnContractUpdate" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
            { "contractType", contractType },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxHcSpentOnContractSpeedUp(int hardCurrencyAmountSpent, string contractType) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "HcSpentOnContractSpeedUp" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
            { "contractType", contractType },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxHcSpentOnScreenwritingSpeedup(int hardCurrencyAmountSpent) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "HcSpentOnScreenwritingSpeedup" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxHcSpentOnShootingSpeedup(int hardCurrencyAmountSpent) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "HcSpentOnShootingSpeedup" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxHcSpentOnVfxSpeedUp(int hardCurrencyAmountSpent) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "HcSpentOnVfxSpeedUp" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxHcSpentOnConstructionSpeedUp(int hardCurrencyAmountSpent, string buildingType, int buildingId) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "HcSpentOnConstructionSpeedUp" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
            { "buildingType", buildingType },
            { "buildingId", buildingId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxScreenwritingCompletion(int screenplayNumber, int screenwriterXpAmountReceived, 
                                    int dollarCost, int timeSpent, int studioXpAmountReceived,
                                    string genre1, string genre2) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ScreenwritingCompletion" },
            { "screenplayNumber", screenplayNumber.ToString() },
            { "screenwriterXpAmountReceived", screenwriterXpAmountReceived.ToString() },
            { "dollarCost", dollarCost.ToString() },
            { "timeSpent", timeSpent.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "movieGenre1", genre1 },
            { "movieGenre2", genre2 },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxShootingCompletion(int movieNumber, int dollarCost, int timeSpent, 
                                    int actor1XpReceived, int actor2XpReceived, int actor3XpReceived,
                                    int directorXpReceived, int cameramanXpReceived, 
                                    int studioXpAmountReceived, string genre1, string genre2) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ShootingCompletion" },
            { "movieNumber", movieNumber.ToString() },
            { "dollarCost", dollarCost.ToString() },
            { "timeSpent", timeSpent.ToString() },
            { "actor1XpReceived", actor1XpReceived.ToString() },
            { "actor2XpReceived", actor2XpReceived.ToString() },
            { "actor3XpReceived", actor3XpReceived.ToString() },
            { "directorXpReceived", directorXpReceived.ToString() },
            { "cameramanXpReceived", cameramanXpReceived.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "movieGenre1", genre1 },
            { "movieGenre2", genre2 },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxCollectMovieRelease(int movieNumber, int dollarRevenue, int movieMagicRevenue) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "CollectMovieRelease" },
            { "movieNumber", movieNumber.ToString() },
            { "dollarRevenue", dollarRevenue.ToString() },
            { "movieMagicRevenue", movieMagicRevenue.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxVfxCompletion(int dollarCost, int movieBonusInDollars,
                                int movieBonusInMovieMagic, int timeSpent, 
                                int studioXpAmountReceived) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "VfxCompletion" },
            { "dollarCost", dollarCost.ToString() },
            { "movieBonusInDollars", movieBonusInDollars.ToString() },
            { "movieBonusInMovieMagic", movieBonusInMovieMagic.ToString() },
            { "timeSpent", timeSpent.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxCrewTraining(string profession, int dollarCost, int hardCurrencyCost, int xpGained) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "CrewTraining" },
            { "profession", profession },
            { "dollarCost", dollarCost.ToString() },
            { "hardCurrencyCost", hardCurrencyCost.ToString() },
            { "xpGained", xpGained.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxCrewLevelUp(string profession, int oldSkillLvl1, int newSkillLvl1, 
                            int oldSkillLvl2, int newSkillLvl2, int movieMagicCost,
                            string skillType1, string skillType2) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "CrewLevelUp" },
            { "profession", profession },
            { "oldSkillLvl1", oldSkillLvl1.ToString() },
            { "newSkillLvl1", newSkillLvl1.ToString() },
            { "oldSkillLvl2", oldSkillLvl2.ToString() },
            { "newSkillLvl2", newSkillLvl2.ToString() },
            { "movieMagicCost", movieMagicCost.ToString() },
            { "skillType1", skillType1 },
            { "skillType2", skillType2 },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxStoreCurrencyExchange(int hardCurrencyCost, string recourceType, int resourceAmount) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "StoreCurrencyExchange" },
            { "hardCurrencyCost", hardCurrencyCost.ToString() },
            { "recourceType", recourceType },
            { "resourceAmount", resourceAmount.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxResumeScreenHiring(string profession, int hardCurrencyCost, int dollarCost, 
                            int skillLvl1, int skillLvl2, string skillType1, string skillType2, bool isPremium) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ResumeScreenHiring" },
            { "profession", profession },
            { "hardCurrencyCost", hardCurrencyCost.ToString() },
            { "dollarCost", dollarCost.ToString() },
            { "skillLvl1", skillLvl1.ToString() },
            { "skillLvl2", skillLvl2.ToString() },
            { "skillType1", skillType1 },
            { "skillType2", skillType2 },
            { "isPremium", isPremium.ToString() },            
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxResumeScreenSlotPurchase(int slotNumber, int dollarCost) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ResumeScreenSlotPurchase" },
            { "slotNumber", slotNumber.ToString() },
            { "dollarCost", dollarCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    /// <summary>
    /// Flattens the staff list into numbered keys. Two entries give profession0,
    /// profession0skillType1, profession0skillLvl1, profession0skillType2, profession0skillLvl2,
    /// then the same five keys for profession1. An empty list sends only the metric and the spend,
    /// and a null list throws on Count.
    /// </summary>
    void InfluxResumeScreenUpdate(int hardCurrencyAmountSpent, List<StaffInfo> staffInfoList) {

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ResumeScreenUpdate" },
            { "hardCurrencyAmountSpent", hardCurrencyAmountSpent.ToString() },
        };

        for (int i = 0; i < staffInfoList.Count; i++) {
            StaffInfo staffInfo = staffInfoList[i];
            paramsDictionary.Add("profession" + i, staffInfo.profession);
            paramsDictionary.Add("profession" + i + "skillType1", staffInfo.skillType1);
            paramsDictionary.Add("profession" + i + "skillLvl1", staffInfo.skillLvl1.ToString());
            paramsDictionary.Add("profession" + i + "skillType2", staffInfo.skillType2);
            paramsDictionary.Add("profession" + i + "skillLvl2", staffInfo.skillLvl2.ToString());
        }
        InfluxSend(paramsDictionary);
    }

    void InfluxSocialInvite(int invitesCount) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "SocialInvite" },
            { "invitesCount", invitesCount.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxDailyLoginBonus(int dollarsReceived, 
                                int hardCurrencyReceived, 
                                int movieMagicReceived, 
                                int itemReceived, 
                                int marketingCardReceived) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "DailyLoginBonus" },
            { "dollarsReceived", dollarsReceived.ToString() },
            { "hardCurrencyReceived", hardCurrencyReceived.ToString() },
            { "movieMagicReceived", movieMagicReceived.ToString() },
            { "itemReceived", itemReceived.ToString() },
            { "marketingCardReceived", marketingCardReceived.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxCraftingCraftingSets(int decorId) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "CraftingCraftingSets" },
            { "decorId", decorId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxCraftingTransmute(int decor1Id, int decor2Id, int decor3Id, int decor4Id, int resultItemId, int dollarCost) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "CraftingTransmute" },
            { "decor1Id", decor1Id.ToString() },
            { "decor2Id", decor2Id.ToString() },
            { "decor3Id", decor3Id.ToString() },
            { "decor4Id", decor4Id.ToString() },
            { "resultItemId", resultItemId.ToString() },
            { "dollarCost", dollarCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxCraftingBuyingMoreSpace(int pageNumber, int hardCurrencyCost) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "CraftingBuyingMoreSpace" },
            { "pageNumber", pageNumber.ToString() },
            { "hardCurrencyCost", hardCurrencyCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxTrailersBuyingAdditionalSpace(int trailerId, int hardCurrencyCost, int openSlots) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "TrailersBuyingAdditionalSpace" },
            { "trailerId", trailerId.ToString() },
            { "hardCurrencyCost", hardCurrencyCost.ToString() },
            { "openSlots", openSlots.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxStartBuildingUpgrading(int price, string buildingType, int buildingId, int buildingLvl) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "StartBuildingUpgrading" },
            { "price", price.ToString() },
            { "buildingType", buildingType },
            { "buildingId", buildingId.ToString() },
            { "buildingLvl", buildingLvl.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxFinishBuildingUpgrade(int studioXpAmountReceived, string buildingType, int buildingId, int buildingLvl) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "FinishBuildingUpgrade" },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
            { "buildingType", buildingType },
            { "buildingId", buildingId.ToString() },
            { "buildingLvl", buildingLvl.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxLeaderboardRankAwardReceive(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "LeaderboardRankAwardReceive" },
            { "dollarsReceived", dollarsReceived.ToString() },
            { "hardCurrencyReceived", hardCurrencyReceived.ToString() },
            { "movieMagicReceived", movieMagicReceived.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxResearchCompletion(int movieMagicCost, int unlockId, int timeSpent, int studioXpAmountReceived) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "ResearchCompletion" },
            { "movieMagicCost", movieMagicCost.ToString() },
            { "unlockId", unlockId.ToString() },
            { "timeSpent", timeSpent.ToString() },
            { "studioXpAmountReceived", studioXpAmountReceived.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxUsaMapUnlockCities(string cityId, int dollarCost) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "UsaMapUnlockCities" },
            { "cityId", cityId },
            { "dollarCost", dollarCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxUsaMapUnlockRegions(string regionId, int dollarCost) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "UsaMapUnlockRegions" },
            { "regionId", regionId },
            { "dollarCost", dollarCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxUsaMapStore(int dollarAmount) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "UsaMapStore" },
            { "dollarAmount", dollarAmount.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxGachaNormalCrowbarBuy(int dollarCost) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "GachaNormalCrowbarBuy" },
            { "dollarCost", dollarCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxGachaPremiumCrowbarBuy(int hardCurrencyCost) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "GachaPremiumCrowbarBuy" },
            { "hardCurrencyCost", hardCurrencyCost.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxGachaNormalItemGet(int itemId) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "GachaNormalItemGet" },
            { "itemId", itemId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxGachaPremiumItemGet(int itemId) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "GachaPremiumItemGet" },
            { "itemId", itemId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxStudioLevelUp(int dollarsReceived, int hardCurrencyReceived, 
                                int movieMagicReceived, int studioLevel) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "StudioLevelUp" },
            { "dollarsReceived", dollarsReceived.ToString() },
            { "hardCurrencyReceived", hardCurrencyReceived.ToString() },
            { "movieMagicReceived", movieMagicReceived.ToString() },
            { "studioLevel", studioLevel.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxStudioExpand(int hardCurrencySpent, int dollarsSpent) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "StudioExpand" },
            { "hardCurrencySpent", hardCurrencySpent.ToString() },
            { "dollarsSpent", dollarsSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    /// <summary>
    /// localTime uses the "O" round-trip format, which for a local DateTime includes the UTC
    /// offset. The server can therefore line up session start and finish times from devices in
    /// different time zones.
    /// </summary>
    void InfluxStartPlayerSession() {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "StartPlayerSession" },
            { "localTime", DateTime.Now.ToString("O") },
            { "deviceId", Utils.GetUserAndroidDeviceId() },
            { "googleAid", Utils.GetUserGoogleAid() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxFinishPlayerSession() {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "FinishPlayerSession" },
            { "localTime", DateTime.Now.ToString("O") },
            { "deviceId", Utils.GetUserAndroidDeviceId() },
            { "googleAid", Utils.GetUserGoogleAid() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxMarketingCardUse(int cardId) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "MarketingCardUse" },
            { "cardId", cardId.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxMarketingCardPurchase(int cardId, int dollarsSpent) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "MarketingCardPurchase" },
            { "cardId", cardId.ToString() },
            { "dollarsSpent", dollarsSpent.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxPopcornManRewardCollected(int hardCurrencyReceived) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "PopcornManRewardCollected" },
            { "hardCurrencyReceived", hardCurrencyReceived.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxVisitStudio(string visitedUserId, GameSessionController.VisitStudioInitiativeSource source) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "VisitStudio" },
            { "visitedUserId", visitedUserId },
            { "source", source.ToString() },
        };
        InfluxSend(paramsDictionary);
    }

    void InfluxDailyDealPurchaseDollar(int hardCurrencySpent, int dollarsReceived) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "DailyDealPurchaseDollar" },
            { "hardCurrencySpent", hardCurrencySpent.ToString() },
            { "dollarsReceived", dollarsReceived.ToString() },
        };
        InfluxSend(paramsDictionary);    
    }

    void InfluxDailyDealPurchaseMovieMagic(int hardCurrencySpent, int movieMagicReceived) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "DailyDealPurchaseMovieMagic" },
            { "hardCurrencySpent", hardCurrencySpent.ToString() },
            { "movieMagicReceived", movieMagicReceived.ToString() },
        };
        InfluxSend(paramsDictionary);    
    }

    void InfluxDailyDealPurchaseSet(int hardCurrencySpent, int setIdReceived, 
                                    int setAmountRecevied, string setRarity) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "DailyDealPurchaseSet" },
            { "hardCurrencySpent", hardCurrencySpent.ToString() },
            { "setIdReceived", setIdReceived.ToString() },
            { "setAmountRecevied", setAmountRecevied.ToString() },
            { "setRarity", setRarity },
        };
        InfluxSend(paramsDictionary);    
    }

    /// <summary>
    /// A snapshot of the player's levels, balances and purchase count. Update sends it every 60
    /// seconds, and it is also sent at setup, on resume and on quit. The popcorn balance here goes
    /// through ToString, unlike the decrypted value used for the Tapjoy bucket.
    /// </summary>
    void InfluxPlayerInfoSummary() {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "PlayerInfoSummary" },
            { "studioLevel", GlobalVars.Instance.studioLvl.ToString() },
            { "hqLevel", GlobalVars.Instance.MainOfficeLevel.ToString() },
            { "popcornBalance", GlobalVars.Instance.popcorn.ToString() },
            { "dollarBalance", GlobalVars.Instance.money.ToString() },
            { "movieMagicBalance", GlobalVars.Instance.movieMagic.ToString() },
            { "purchaseCount", GlobalVars.Instance.RealMoneyPurchaseCount.ToString() },
        };
        InfluxSend(paramsDictionary);    
    }

    /// <summary>
    /// The float price goes through ToString with the current thread culture, so its decimal
    /// separator follows the device locale.
    /// </summary>
    void InfluxPurchase(string itemIdBought, float price, string currencyCode) {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string> {
            { "metric", "Purchase" },
            { "itemIdBought", itemIdBought },
            { "price", price.ToString() },
            { "currencyCode", currencyCode },
        };
        InfluxSend(paramsDictionary);    
    }



    /// <summary>
    /// Every metric runs its own coroutine on this component. In the editor nothing is sent,
    /// whatever NeedToSendAnalytics would say.
    /// </summary>
    void InfluxSend(Dictionary<string, string> paramsDictionary) {
        if (Application.isEditor) {
            return;
        }
        StartCoroutine(InfluxSendPostRequest(paramsDictionary));
    }

    /// <summary>
    /// Adds a studioName tag before every ",userId=" in the text. Spaces, commas and equals signs
    /// in the name get backslashes, as tag values in InfluxDB line protocol require. For example,
    /// "m,userId=7 v=1" with the studio "My Studio" becomes "m,studioName=My\ Studio,userId=7 v=1".
    /// Text without ",userId=" comes back unchanged.
    /// </summary>
    public string AddStudioNameTag(string textToSend) {
        string studioName = GameSessionController.StudioName;
        if (string.IsNullOrEmpty(studioName)) {
            // An empty or missing studio name is sent as the literal text "null", so the tag is
            // never left without a value.
            studioName = "null";
        }

        // Escape the name
        studioName = studioName.Replace(" ", "\\ ");
        studioName = studioName.Replace(",", "\\,");
        studioName = studioName.Replace("=", "\\=");

        string textReplace = "studioName=" + studioName;
        string textToSendWithStudioName = textToSend.Replace(",userId=", "," + textReplace + ",userId=");
        return textToSendWithStudioName;
    }

    /// <summary>
    /// Waits for the POST to MetricksSendPost, which runs through Coroutiner and not this
    /// component, and captures the answer through the callback. It then parses the answer as JSON.
    /// </summary>
    IEnumerator InfluxSendPostRequest(Dictionary<string, string> paramsDictionary) {
        string result = null;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.MetricksSendPost, 
                                    true, 
                                    (string answer) => {
                                        result = answer;
                                    },
                                    paramsDictionary,
                                    null));
        JSONNode node = JSON.Parse(result);
    }

    /// <summary>
    /// Stops this component's coroutines, including pending metric wrappers, and then starts the
    /// finish-session and summary sends. Those start after the stop, so they are not cancelled by
    /// it. Unlike the pause handler, this path does not check _isUserIdSet.
    /// </summary>
    void OnApplicationQuit() {
        StopAllCoroutines();
        if (NeedToSendAnalytics()) {
            InfluxFinishPlayerSession();
            InfluxPlayerInfoSummary();
        }
    }    

    #endregion
    #region Lean Plum

    /// <summary>
    /// Logs the event name to the Unity console and tracks it in Leanplum. It does not check
    /// NeedToSendAnalytics, so it sends whenever it is called on this component.
    /// </summary>
    public void SendTutorialEventInfoToLeanPlum(string eventName) {
        Debug.Log("TRACK=" + eventName);
        Leanplum.Track(eventName);
    }

    #endregion
}
