using System;
using System.Collections.Generic;

#pragma warning disable 1591

public interface IAnalyticsManager
{
  /// <summary>
  /// Received items are passed as a single string rather than a collection, so callers and
  /// implementations must agree on its format.
  /// </summary>
  void QuestCompleted(int questId, int dollarAmountReceived, int movieMagicAmountReceived,
      int hardCurrencyAmountReceived, int studioXpAmountReceived, string itemsReceived);

  void QuestReceived(int questId);

  void AchievementRewardCollected(int movieMagicAmountReceived,
      int hardCurrencyAmountReceived, string achievementType);
  void ContractForScriptCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
      int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived, int timeSpent);

  void ContractForShootingCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
      int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived, int timeSpent);

  /// <summary>
  /// The source value tags what started the studio visit, using an enum nested in
  /// GameSessionController.
  /// </summary>
  void VisitStudio(string visitedUserId, GameSessionController.VisitStudioInitiativeSource source);

  void DailyDealPurchaseDollar(int hardCurrencySpent, int dollarsReceived);
  void DailyDealPurchaseMovieMagic(int hardCurrencySpent, int movieMagicReceived);
  /// <summary>
  /// The set rarity arrives as a string here, while SpendPopcorn takes the typed RarityLevel.
  /// </summary>
  void DailyDealPurchaseSet(int hardCurrencySpent, int setIdReceived, int setAmountRecevied, string setRarity);

  void ContractForVfxCompleted(int dollarAmountReceived, int movieMagicAmountReceived,
      int studioXpAmountReceived, int screenwriterXpAmountReceived, string itemsReceived, int timeSpent);
  
  void HcSpentOnContractSpeedUp(int hardCurrencyAmountSpent, string contractType);
  void HcSpentOnScreenwritingSpeedup(int hardCurrencyAmountSpent);
  void HcSpentOnShootingSpeedup(int hardCurrencyAmountSpent);
  void HcSpentOnVfxSpeedUp(int hardCurrencyAmountSpent);
  void HcSpentOnConstructionSpeedUp(int hardCurrencyAmountSpent, string buildingType, int buildingId);
  void HcSpentOnContractUpdate(int hardCurrencyAmountSpent, string contractType);

  /// <summary>
  /// The two genres are passed as strings rather than FilmGenres values.
  /// </summary>
  void ScreenwritingCompletion(int screenplayNumber, int screenwriterXpAmountReceived, int dollarCost,
      int timeSpent, int studioXpAmountReceived, string genre1, string genre2);

  /// <summary>
  /// Experience is reported per crew slot: three actors, a director and a cameraman.
  /// </summary>
  void ShootingCompletion(int movieNumber, int dollarCost, int timeSpent, int actor1XpReceived,
      int actor2XpReceived, int actor3XpReceived, int directorXpReceived, int cameramanXpReceived, 
      int studioXpAmountReceived, string genre1, string genre2);

  void CrewTraining(string profession, int dollarCost, int hardCurrencyCost, int xpGained);
  /// <summary>
  /// The before and after levels of both skills are reported together, and skillType1 and
  /// skillType2 name which skills these are.
  /// </summary>
  void CrewLevelUp(string profession, int oldSkillLvl1, int newSkillLvl1, int oldSkillLvl2, int newSkillLvl2,
      int movieMagicCost, string skillType1, string skillType2);

  void StoreCurrencyExchange(int hardCurrencyCost, string recourceType, int resourceAmount);
  void ResumeScreenHiring(string profession, int hardCurrencyCost, int dollarCost, int skillLvl1, int skillLvl2,
      string skillType1, string skillType2, bool isPremium);

  void ResumeScreenSlotPurchase(int slotNumber, int dollarCost);
  /// <summary>
  /// Takes the whole list of staff shown after the resume refresh, not a single hire.
  /// </summary>
  void ResumeScreenUpdate(int hardCurrencyAmountSpent, List<AnalyticsManager.StaffInfo> staffInfoList);

  void DailyLoginBonus(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived, int itemReceived,
      int marketingCardReceived);

  void StudioLevelUp(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived, int studioLevel);
  void StudioExpand(int hardCurrencySpent, int dollarsSpent);
  void MarketingCardUse(int cardId);
  void MarketingCardPurchase(int cardId, int dollarsSpent);
  void PopcornManRewardCollected(int hardCurrencyReceived);
  void MainOfficeLevelUp(int mainOfficeLevel);

  // onboarding
  void TutorialCompleted();
  void FacebookRegistrationComplete();

  void FacebookFriendInvite(int invitesCount);

  void JoinGuild();
  /// <summary>
  /// Four category star ratings plus an overall raiting, alongside the money and movie magic earned
  /// against the budget.
  /// </summary>
  void RunFilm(int movieId, int money, int movieMagic, int budget, int storyStars, int actingStars, int directionStars, int visualsStars, int raiting);
  void VfxCompletion(int dollarCost, int movieBonusInDollars, int movieBonusInMovieMagic, int timeSpent, int studioXpAmountReceived);
  void CraftingCraftingSets(int decorId);
  /// <summary>
  /// Exactly four input decorations are reported by id, plus the resulting item.
  /// </summary>
  void CraftingTransmute(int decor1Id, int decor2Id, int decor3Id, int decor4Id, int resultItemId, int dollarCost);
  void CraftingBuyingMoreSpace(int pageNumber, int hardCurrencyCost);
  void TrailersBuyingAdditionalSpace(int trailerId, int hardCurrencyCost, int openSlots);
  void StartBuildingUpgrading(int price, string buildingType, int buildingId, int buildingLvl);
  void FinishBuildingUpgrade(int studioXpAmountReceived, string buildingType, int buildingId, int buildingLvl);
  void LeaderboardRankAwardReceive(int dollarsReceived, int hardCurrencyReceived, int movieMagicReceived);
  void ResearchCompletion(int movieMagicCost, int unlockId, int timeSpent, int studioXpAmountReceived);
  void UsaMapUnlockCities(string cityId, int dollarCost);
  void UsaMapUnlockRegions(string regionId, int dollarCost);
  void UsaMapStore(int dollarAmount);
  void GachaNormalCrowbarBuy(int dollarCost);
  void GachaPremiumCrowbarBuy(int hardCurrencyCost);
  void GachaNormalItemGet(int itemId);
  void GachaPremiumItemGet(int itemId);
  void SetLeagueLevel(int leagueLevel);
  /// <summary>
  /// Because finished defaults to false, callers reporting intermediate steps can omit it.
  /// </summary>
  void TutorialStep(string tutorialName, int stepNumber, bool finished = false);
  void TutorialQuestCompleted(int questId);
  /// <summary>
  /// Rarity defaults to RarityLevel.none for popcorn spending that is not tied to an item rarity.
  /// </summary>
  void SpendPopcorn(int count,
      AnalyticsManager.PopcornSpendType popcornSpendType, RarityLevel rarity = RarityLevel.none);
  void NewUser(string sex, int birthYear, int friendsCount);
  /// <summary>
  /// The price is a float, the sale is tagged with the social network type, and currencyCode
  /// defaults to "USD" when omitted.
  /// </summary>
  void BuyPopcorn(string bandleName, float price, SocNetType socNetType, string currencyCode = "USD");
  void BuyAction(string actionName, float price, SocNetType socNetType, string currencyCode = "USD");

  void ShareVkInfo();

  void ShareOkInfo();

  /// <summary>
  /// The ad outcome comes back through the bool callback, not a return value, so callers act on it
  /// inside the callback.
  /// </summary>
  void TjShowVideoAd(Action<bool> isTjVideoAdSuccess);
  void TjShowMainMenuAd();
  /// <summary>
  /// Takes a parameterless callback tied to the offer wall request.
  /// </summary>
  void TjShowOfferWall(Action onOfferwallRequested);
  void SendTutorialEventInfoToLeanPlum(string eventName);
}
