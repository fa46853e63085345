/*
 * Implements IAnalyticsManager with every method body left empty, so each analytics event reported
 * through it is accepted and then discarded without side effects. It keeps no state and needs no
 * call order. Any method can be called any number of times, in any order, with any argument
 * values, including null strings or lists. It can be used wherever an IAnalyticsManager is
 * expected but events should not be recorded.
 */
using System;
using System.Collections.Generic;

/// <summary>
/// Has no fields, so separate instances behave the same and no call affects another.
/// </summary>
internal class AnalyticsManagerMock : IAnalyticsManager
{
    /// <summary>
    /// The constructor is empty, so nothing has to be set up before the methods are called.
    /// </summary>
    public AnalyticsManagerMock()
    {
    }

    /// <summary>
    /// Reward amounts and itemsReceived are not read, so negative values, zero and null are all
    /// accepted in the same way.
    /// </summary>
    public void QuestCompleted(
      int questId,
      int dollarAmountReceived,
      int movieMagicAmountReceived,
      int hardCurrencyAmountReceived,
      int studioXpAmountReceived,
      string itemsReceived)
    {
    }

    /// <summary>
    /// Accepts any quest id, and QuestCompleted does not need an earlier QuestReceived call here.
    /// </summary>
    public void QuestReceived(int questId)
    {
    }

    public void AchievementRewardCollected(int movieMagicAmountReceived, int hardCurrencyAmountReceived, string achievementType)
    {
    }

    /// <summary>
    /// Has the same parameter list as ContractForShootingCompleted and ContractForVfxCompleted, and
    /// all three discard every argument, timeSpent included.
    /// </summary>
    public void ContractForScriptCompleted(
      int dollarAmountReceived,
      int movieMagicAmountReceived,
      int studioXpAmountReceived,
      int screenwriterXpAmountReceived,
      string itemsReceived,
      int timeSpent)
    {
    }

    public void ContractForShootingCompleted(
      int dollarAmountReceived,
      int movieMagicAmountReceived,
      int studioXpAmountReceived,
      int screenwriterXpAmountReceived,
      string itemsReceived,
      int timeSpent)
    {
    }

    /// <summary>
    /// Reads neither the visited user id nor the GameSessionController.VisitStudioInitiativeSource
    /// value.
    /// </summary>
    public void VisitStudio(string visitedUserId, GameSessionController.VisitStudioInitiativeSource source)
    {
    }

    public void DailyDealPurchaseDollar(int hardCurrencySpent, int dollarsReceived)
    {
    }

    public void DailyDealPurchaseMovieMagic(int hardCurrencySpent, int movieMagicReceived)
    {
    }

    public void DailyDealPurchaseSet(int hardCurrencySpent, int setIdReceived, int setAmountRecevied, string setRarity)
    {
    }

    public void ContractForVfxCompleted(
      int dollarAmountReceived,
      int movieMagicAmountReceived,
      int studioXpAmountReceived,
      int screenwriterXpAmountReceived,
      string itemsReceived,
      int timeSpent)
    {
    }

    public void HcSpentOnContractSpeedUp(int hardCurrencyAmountSpent, string contractType)
    {
    }

    public void HcSpentOnScreenwritingSpeedup(int hardCurrencyAmountSpent)
    {
    }

    public void HcSpentOnShootingSpeedup(int hardCurrencyAmountSpent)
    {
    }

    public void HcSpentOnVfxSpeedUp(int hardCurrencyAmountSpent)
    {
    }

    /// <summary>
    /// Ignores buildingType and buildingId, as StartBuildingUpgrading and FinishBuildingUpgrade
    /// also do.
    /// </summary>
    public void HcSpentOnConstructionSpeedUp(int hardCurrencyAmountSpent, string buildingType, int buildingId)
    {
    }

    public void HcSpentOnContractUpdate(int hardCurrencyAmountSpent, string contractType)
    {
    }

    /// <summary>
    /// genre1 and genre2 are plain strings that are never read, so their format is not checked.
    /// </summary>
    public void ScreenwritingCompletion(
      int screenplayNumber,
      int screenwriterXpAmountReceived,
      int dollarCost,
      int timeSpent,
      int studioXpAmountReceived,
      string genre1,
      string genre2)
    {
    }

    /// <summary>
    /// The XP values for the three actors, the director and the cameraman are all ignored.
    /// </summary>
    public void ShootingCompletion(
      int movieNumber,
      int dollarCost,
      int timeSpent,
      int actor1XpReceived,
      int actor2XpReceived,
      int actor3XpReceived,
      int directorXpReceived,
      int cameramanXpReceived,
      int studioXpAmountReceived,
      string genre1,
      string genre2)
    {
    }

    public void CrewTraining(string profession, int dollarCost, int hardCurrencyCost, int xpGained)
    {
    }

    public void CrewLevelUp(
      string profession,
      int oldSkillLvl1,
      int newSkillLvl1,
      int oldSkillLvl2,
      int newSkillLvl2,
      int movieMagicCost,
      string skillType1,
      string skillType2)
    {
    }

    public void StoreCurrencyExchange(int hardCurrencyCost, string recourceType, int resourceAmount)
    {
    }

    public void ResumeScreenHiring(
      string profession,
      int hardCurrencyCost,
      int dollarCost,
      int skillLvl1,
      int skillLvl2,
      string skillType1,
      string skillType2,
      bool isPremium)
    {
    }

    public void ResumeScreenSlotPurchase(int slotNumber, int dollarCost)
    {
    }

    /// <summary>
    /// staffInfoList is never enumerated, so a null, an empty and a filled list are handled the
    /// same way.
    /// </summary>
    public void ResumeScreenUpdate(int hardCurrencyAmountSpent, List<AnalyticsManager.StaffInfo> staffInfoList)
    {
    }

    public void DailyLoginBonus(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived, int itemReceived, int marketingCardReceived)
    {
    }

    public void StudioLevelUp(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived, int studioLevel)
    {
    }

    public void StudioExpand(int hardCurrencySpent, int dollarsSpent)
    {
    }

    public void MarketingCardUse(int cardId)
    {
    }

    public void MarketingCardPurchase(int cardId, int dollarsSpent)
    {
    }

    public void PopcornManRewardCollected(int hardCurrencyReceived)
    {
    }

    public void MainOfficeLevelUp(int mainOfficeLevel)
    {
    }

    public void TutorialCompleted()
    {
    }

    public void FacebookRegistrationComplete()
    {
    }

    public void FacebookFriendInvite(int invitesCount)
    {
    }

    public void JoinGuild()
    {
    }

    /// <summary>
    /// The star ratings and the raiting value are neither range-checked nor stored.
    /// </summary>
    public void RunFilm(
      int movieId,
      int money,
      int movieMagic,
      int budget,
      int storyStars,
      int actingStars,
      int directionStars,
      int visualsStars,
      int raiting)
    {
    }

    public void VfxCompletion(
      int dollarCost,
      int movieBonusInDollars,
      int movieBonusInMovieMagic,
      int timeSpent,
      int studioXpAmountReceived)
    {
    }

    public void CraftingCraftingSets(int decorId)
    {
    }

    /// <summary>
    /// The four ingredient decor ids, the result id and the dollar cost are all discarded.
    /// </summary>
    public void CraftingTransmute(
      int decor1Id,
      int decor2Id,
      int decor3Id,
      int decor4Id,
      int resultItemId,
      int dollarCost)
    {
    }

    public void CraftingBuyingMoreSpace(int pageNumber, int hardCurrencyCost)
    {
    }

    public void TrailersBuyingAdditionalSpace(
      int trailerId,
      int hardCurrencyCost,
      int openSlots)
    {
    }

    public void StartBuildingUpgrading(int price, string buildingType, int buildingId, int buildingLvl)
    {
    }

    public void FinishBuildingUpgrade(int studioXpAmountReceived, string buildingType, int buildingId, int buildingLvl)
    {
    }

    public void LeaderboardRankAwardReceive(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived)
    {
    }

    public void ResearchCompletion(int movieMagicCost, int unlockId, int timeSpent, int studioXpAmountReceived)
    {
    }

    public void UsaMapUnlockCities(string cityId, int dollarCost)
    {
    }

    public void UsaMapUnlockRegions(string regionId, int dollarCost)
    {
    }

    public void UsaMapStore(int dollarAmount)
    {
    }

    public void GachaNormalCrowbarBuy(int dollarCost)
    {
    }

    public void GachaPremiumCrowbarBuy(int hardCurrencyCost)
    {
    }

    public void GachaNormalItemGet(int itemId)
    {
    }

    public void GachaPremiumItemGet(int itemId)
    {
    }

    public void SetLeagueLevel(int leagueLevel)
    {
    }

    /// <summary>
    /// finished defaults to false when it is left out, and it has no effect here.
    /// </summary>
    public void TutorialStep(string tutorialName, int stepNumber, bool finished = false)
    {
    }

    public void TutorialQuestCompleted(int questId)
    {
    }

    /// <summary>
    /// rarity defaults to RarityLevel.none when it is left out, and the spend type is not read.
    /// </summary>
    public void SpendPopcorn(
      int count,
      AnalyticsManager.PopcornSpendType popcornSpendType,
      RarityLevel rarity = RarityLevel.none)
    {
    }

    public void NewUser(string sex, int birthYear, int friendsCount)
    {
    }

    /// <summary>
    /// currencyCode defaults to "USD", and the float price is not rounded, converted or stored.
    /// </summary>
    public void BuyPopcorn(string bandleName, float price, SocNetType socNetType, string currencyCode = "USD")
    {
    }


    /// <summary>
    /// Uses the same defaults as BuyPopcorn and also has an empty body.
    /// </summary>
    public void BuyAction(string actionName, float price, SocNetType socNetType, string currencyCode = "USD")
    {
    }

    public void ShareVkInfo()
    {
    }

    public void ShareOkInfo()
    {
    }

    /// <summary>
    /// isTjVideoAdSuccess is never invoked, so code that waits for its true or false result gets no
    /// answer from this type.
    /// </summary>
    public void TjShowVideoAd(Action<bool> isTjVideoAdSuccess)
    {
    }

    public void TjShowMainMenuAd()
    {
    }

    /// <summary>
    /// onOfferwallRequested is never invoked.
    /// </summary>
    public void TjShowOfferWall(Action onOfferwallRequested)
    {
    }

    /// <summary>
    /// eventName is discarded and nothing is sent.
    /// </summary>
    public void SendTutorialEventInfoToLeanPlum(string eventName)
    {
    }
}
