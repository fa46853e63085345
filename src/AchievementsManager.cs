/*
 * Checks player progress against tiered achievement goals and records each tier as it is reached.
 * CheckAchievements runs one category method after another; each looks up an AchievementParams
 * entry by AchievementType in GlobalVars and passes it, with a value from a getter, to
 * CheckAchievementDone. That method appends new tier records to the shared
 * GlobalVars.AchievementsUnlockedInfos list and broadcasts a localized notification once game data
 * has loaded. It then reports every recorded tier of that type to the social network connector.
 * The getters either read counters kept on GlobalVars or compute a maximum level or a count over
 * buildings, map towns or staff.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

class AchievementsManager : MonoBehaviour
{

	/// <summary>
	/// Backing field for the singleton; it stays null until some instance's Awake has run, so
	/// callers of Instance before then get null.
	/// </summary>
	static AchievementsManager _instance;
	public static AchievementsManager Instance { get { return _instance; } private set { _instance = value; } }

	/// <summary>
	/// Assigns the singleton unconditionally, so if more than one AchievementsManager wakes, the
	/// last one to run Awake becomes Instance.
	/// </summary>
	public void Awake()
	{
		Instance = this;
	}

	#region Checking achievements
	public void CheckAchievements()
	{
		// Returns before any check, so nothing is recorded, notified or sent while
		// GameSessionController reports a visit to another studio.
		if (GameSessionController.IsVisitingAnotherStudio())
			return;
		// The category checks run in a fixed order inside one try, so an exception in any of them
		// skips every check listed after it for this call; records already added earlier in the
		// pass stay in the list.
		try
		{
			CheckBuildingsUpgrade();
			CheckShootedFilms();
			CheckReleasedFilms();
			CheckMapTowns();
			CheckCharactersLevelUp();
			CheckAssembledDecorations();
			CheckGainedItems();
			CheckFriends();
			CheckDeliveries();
			CheckGainedTotalResources();
		}
		catch (Exception e)
		{
			// Only the exception message is logged; the exception is swallowed, so callers of
			// CheckAchievements never see the failure.
			UnityEngine.Debug.Log("Error in achievements " + e.Message);
		}

	}

	void CheckBuildingsUpgrade()
	{
		// List.Find returns null when no balance entry has this type; CheckAchievementDone then
		// throws on its first goal read and the catch in CheckAchievements ends the whole pass.
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.MainOfficeUpgrade);
		CheckAchievementDone(achievementParams, GetMainOfficeUpgradeCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.UpgradeScriptBuilding);
		CheckAchievementDone(achievementParams, GetUpgradeScriptBuildingCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.UpgradeVfxBuilding);
		CheckAchievementDone(achievementParams, GetUpgradeVfxBuildingCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.UpgradeLabBuilding);
		CheckAchievementDone(achievementParams, GetUpgradeLabBuildingCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.UpgradeTrailerBuilding);
		CheckAchievementDone(achievementParams, GetUpgradeTrailerBuildingCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.BuildHangarCount);
		CheckAchievementDone(achievementParams, GetBuildHangarCount());
	}

	/// <summary>
	/// Compares the total shot-film counter against the FilmShootCount goals.
	/// </summary>
	void CheckShootedFilms()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.FilmShootCount);
		CheckAchievementDone(achievementParams, GetFilmShootCount());
	}

	/// <summary>
	/// Each genre count is read from a dictionary indexer, so a genre missing from
	/// ReleasedFilmsInGenresDictionary throws KeyNotFoundException and ends the pass.
	/// </summary>
	void CheckReleasedFilms()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ReleaseComedyCount);
		CheckAchievementDone(achievementParams, GetReleaseComedyCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ReleaseActionCount);
		CheckAchievementDone(achievementParams, GetReleaseActionCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ReleaseDramaCount);
		CheckAchievementDone(achievementParams, GetReleaseDramaCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ReleaseRomanceCount);
		CheckAchievementDone(achievementParams, GetReleaseRomanceCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ReleaseHorrorCount);
		CheckAchievementDone(achievementParams, GetReleaseHorrorCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ReleaseSciFiCount);
		CheckAchievementDone(achievementParams, GetReleaseSciFiCount());
	}

	/// <summary>
	/// Store, fan club and workshop achievements use the number of towns holding that building,
	/// while the two upgrade ones use the highest building level among those towns.
	/// </summary>
	void CheckMapTowns()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.OpenCityCount);
		CheckAchievementDone(achievementParams, GetOpenCityCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.BuildStoreCount);
		CheckAchievementDone(achievementParams, GetBuildStoreCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.BuildFanClubCount);
		CheckAchievementDone(achievementParams, GetBuildFanClubCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.BuildWorkshopCount);
		CheckAchievementDone(achievementParams, GetBuildWorkshopCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.UpgradeStore);
		CheckAchievementDone(achievementParams, GetUpgradeStoreCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.UpgradeFanClub);
		CheckAchievementDone(achievementParams, GetUpgradeFanClubCount());
	}

	/// <summary>
	/// Each staff type is measured by its single highest-level member, not by how many members were
	/// levelled.
	/// </summary>
	void CheckCharactersLevelUp()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.LevelUpActor);
		CheckAchievementDone(achievementParams, GetLevelUpActorCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.LevelUpDirector);
		CheckAchievementDone(achievementParams, GetLevelUpDirectorCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.LevelUpCameraman);
		CheckAchievementDone(achievementParams, GetLevelUpCameramanCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.LevelUpScript);
		CheckAchievementDone(achievementParams, GetLevelUpScriptCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.LevelUpVfx);
		CheckAchievementDone(achievementParams, GetLevelUpVfxCount());
	}

	void CheckAssembledDecorations()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.AssembleDecorCommonCount);
		CheckAchievementDone(achievementParams, GetAssembleDecorCommonCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.AssembleDecorRareCount);
		CheckAchievementDone(achievementParams, GetAssembleDecorRareCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.AssembleDecorUniqueCount);
		CheckAchievementDone(achievementParams, GetAssembleDecorUniqueCount());
	}

	void CheckGainedItems()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.GainCommonItemCount);
		CheckAchievementDone(achievementParams, GetGainCommonItemCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.GainRareItemCount);
		CheckAchievementDone(achievementParams, GetGainRareItemCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.GainUniqueItemCount);
		CheckAchievementDone(achievementParams, GetGainUniqueItemCount());
	}

	void CheckFriends()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.HaveFriendsNumber);
		CheckAchievementDone(achievementParams, GetHaveFriendsNumberCount());
	}

	/// <summary>
	/// Compares the chart score and the global and local climb values from GlobalVars against their
	/// goals, the same way as the other categories.
	/// </summary>
	void CheckChartsPosition()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.GainGlobalChartPoints);
		CheckAchievementDone(achievementParams, GetGainGlobalChartPointsCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ClimbGlobalChartPosition);
		CheckAchievementDone(achievementParams, GetClimbGlobalChartPositionCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.ClimbLocalChartPosition);
		CheckAchievementDone(achievementParams, GetClimbLocalChartPositionCount());
	}

	void CheckDeliveries()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.OrderDeliveryCount);
		CheckAchievementDone(achievementParams, GetOrderDeliveryCount());
	}

	void CheckGainedTotalResources()
	{
		var achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.GainTotalDollarCount);
		CheckAchievementDone(achievementParams, GetGainTotalDollarCount());
		achievementParams = GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == AchievementType.GainTotalMovieMagicCount);
		CheckAchievementDone(achievementParams, GetGainTotalMovieMagicCount());
	}
	#endregion

	#region Achievement's values getters

	/// <summary>
	/// The main office level is used directly as the progress value.
	/// </summary>
	public int GetMainOfficeUpgradeCount()
	{
		return GlobalVars.Instance.MainOfficeLevel;
	}

	/// <summary>
	/// Takes the highest buildingLvl among all constructs of type scriptWrittersOffice; for levels
	/// 2, 5 and 3 it returns 5. Starting from 0 means no such building yields 0, and a building
	/// whose level is 0 or below never raises the result.
	/// </summary>
	public int GetUpgradeScriptBuildingCount()
	{
		// Where is deferred, so the filter over allConstructs runs when the foreach below
		// enumerates it.
		var scriptBuildings = GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.scriptWrittersOffice);
		int maxLvl = 0;
		foreach (var scriptBuilding in scriptBuildings)
		{
			if (scriptBuilding.buildingLvl > maxLvl)
				maxLvl = scriptBuilding.buildingLvl;
		}
		return maxLvl;
	}

	public int GetUpgradeVfxBuildingCount()
	{
		// Same maximum-level scan as the script building, applied to BuildingType.postproduction
		// constructs.
		var vfxBuildings = GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.postproduction);
		int maxLvl = 0;
		foreach (var vfxBuilding in vfxBuildings)
		{
			if (vfxBuilding.buildingLvl > maxLvl)
				maxLvl = vfxBuilding.buildingLvl;
		}
		return maxLvl;
	}

	public int GetUpgradeLabBuildingCount()
	{
		// Same maximum-level scan, applied to BuildingType.researchLab constructs.
		var labBuildings = GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.researchLab);
		int maxLvl = 0;
		foreach (var labBuilding in labBuildings)
		{
			if (labBuilding.buildingLvl > maxLvl)
				maxLvl = labBuilding.buildingLvl;
		}
		return maxLvl;
	}

	public int GetUpgradeTrailerBuildingCount()
	{
		// Filters BuildingType.trailer constructs despite the variable name; the result is the
		// highest trailer level, or 0 when there are none.
		var labBuildings = GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.trailer);
		int maxLvl = 0;
		foreach (var labBuilding in labBuildings)
		{
			if (labBuilding.buildingLvl > maxLvl)
				maxLvl = labBuilding.buildingLvl;
		}
		return maxLvl;
	}

	public int GetBuildHangarCount()
	{
		// Counts hangars rather than measuring their levels, so three hangars of any level give 3.
		return GlobalVars.Instance.allConstructs.Count(t => t.type == BuildingType.hangar);
	}

	public int GetFilmShootCount()
	{
		return GlobalVars.Instance.ShootedFilmsCount;
	}

	public int GetReleaseComedyCount()
	{
		return GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Comedy];
	}

	public int GetReleaseActionCount()
	{
		return GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Action];
	}

	public int GetReleaseDramaCount()
	{
		return GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Drama];
	}

	public int GetReleaseRomanceCount()
	{
		return GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Romance];
	}

	public int GetReleaseHorrorCount()
	{
		return GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Horror];
	}

	public int GetReleaseSciFiCount()
	{
		return GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Scifi];
	}

	/// <summary>
	/// Counts towns where an office exists, as reported by the map menu.
	/// </summary>
	public int GetOpenCityCount()
	{
		return GlobalVars.Instance.MapMenu.GetTownsWithOfficeCount();
	}

	public int GetBuildStoreCount()
	{
		// Uses the size of the list of towns with a store, so each town contributes at most 1.
		return GlobalVars.Instance.MapMenu.GetTownsWithStore().Count;
	}

	public int GetBuildFanClubCount()
	{
		return GlobalVars.Instance.MapMenu.GetTownsWithFanClub().Count;
	}

	public int GetBuildWorkshopCount()
	{
		return GlobalVars.Instance.MapMenu.GetTownsWithWorkshop().Count;
	}

	public int GetUpgradeStoreCount()
	{
		// Highest CurrentBuildingLevel among towns with a store; towns at level 1 and 4 give 4,
		// and an empty list gives 0.
		List<MapTown> towns = GlobalVars.Instance.MapMenu.GetTownsWithStore();
		int maxLevel = 0;
		foreach (MapTown town in towns)
		{
			if (town.CurrentBuildingLevel > maxLevel)
				maxLevel = town.CurrentBuildingLevel;
		}
		return maxLevel;
	}

	public int GetUpgradeFanClubCount()
	{
		// Same maximum-level scan as for stores, over the towns that have a fan club.
		List<MapTown> towns = GlobalVars.Instance.MapMenu.GetTownsWithFanClub();
		int maxLevel = 0;
		foreach (MapTown town in towns)
		{
			if (town.CurrentBuildingLevel > maxLevel)
				maxLevel = town.CurrentBuildingLevel;
		}
		return maxLevel;
	}

	public int GetLevelUpActorCount()
	{
		// Filters allStaff to actors and fetches each one's FilmStaff component; Unity's
		// GetComponent returns null when the component is absent, and reading lvl on it would then
		// throw inside the loop and end the pass.
		var actors = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.actor).Select(t => t.GetComponent<FilmStaff>());
		int maxLvl = 0;
		foreach (var filmStaff in actors)
		{
			if (filmStaff.lvl > maxLvl)
				maxLvl = filmStaff.lvl;
		}
		return maxLvl;
	}

	public int GetLevelUpDirectorCount()
	{
		// Same maximum-level scan over staff of type director.
		var directors = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.director).Select(t => t.GetComponent<FilmStaff>());
		int maxLvl = 0;
		foreach (var filmStaff in directors)
		{
			if (filmStaff.lvl > maxLvl)
				maxLvl = filmStaff.lvl;
		}
		return maxLvl;
	}

	public int GetLevelUpCameramanCount()
	{
		// Same maximum-level scan over staff of type cameraman.
		var cameramen = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.cameraman).Select(t => t.GetComponent<FilmStaff>());
		int maxLvl = 0;
		foreach (var filmStaff in cameramen)
		{
			if (filmStaff.lvl > maxLvl)
				maxLvl = filmStaff.lvl;
		}
		return maxLvl;
	}

	public int GetLevelUpScriptCount()
	{
		// Same maximum-level scan over staff of type scripter.
		var scripters = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.scripter).Select(t => t.GetComponent<FilmStaff>());
		int maxLvl = 0;
		foreach (var filmStaff in scripters)
		{
			if (filmStaff.lvl > maxLvl)
				maxLvl = filmStaff.lvl;
		}
		return maxLvl;
	}

	public int GetLevelUpVfxCount()
	{
		// Same maximum-level scan over staff of type postProdWorker.
		var vfxers = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.postProdWorker).Select(t => t.GetComponent<FilmStaff>());
		int maxLvl = 0;
		foreach (var filmStaff in vfxers)
		{
			if (filmStaff.lvl > maxLvl)
				maxLvl = filmStaff.lvl;
		}
		return maxLvl;
	}

	/// <summary>
	/// Decoration and item counters are plain totals kept on GlobalVars and are passed through
	/// unchanged.
	/// </summary>
	public int GetAssembleDecorCommonCount()
	{
		return GlobalVars.Instance.AssembleDecorCommonCount;
	}

	public int GetAssembleDecorRareCount()
	{
		return GlobalVars.Instance.AssembleDecorRareCount;
	}

	public int GetAssembleDecorUniqueCount()
	{
		return GlobalVars.Instance.AssembleDecorUniqueCount;
	}

	public int GetGainCommonItemCount()
	{
		return GlobalVars.Instance.GainCommonItemCount;
	}

	public int GetGainRareItemCount()
	{
		return GlobalVars.Instance.GainRareItemCount;
	}

	public int GetGainUniqueItemCount()
	{
		return GlobalVars.Instance.GainUniqueItemCount;
	}

	public int GetHaveFriendsNumberCount()
	{
		// Friend count comes from the social network connector, not from GlobalVars fields.
		return GlobalVars.Instance.SocialNetworkConnector.PlayerFriendsCount;
	}

	/// <summary>
	/// Reads GlobalChartNewPlayerScore as the chart points value.
	/// </summary>
	public int GetGainGlobalChartPointsCount()
	{
		return GlobalVars.Instance.GlobalChartNewPlayerScore;
	}

	public int GetClimbGlobalChartPositionCount()
	{
		return GlobalVars.Instance.ClimbGlobalChartPosition;
	}

	public int GetClimbLocalChartPositionCount()
	{
		return GlobalVars.Instance.ClimbLocalChartPosition;
	}

	/// <summary>
	/// Returns the delivery counter kept on GlobalVars unchanged.
	/// </summary>
	public int GetOrderDeliveryCount()
	{
		return GlobalVars.Instance.OrderDeliveryCount;
	}

	/// <summary>
	/// Dollar and movie magic totals are cumulative counters on GlobalVars, used as they stand.
	/// </summary>
	public int GetGainTotalDollarCount()
	{
		return GlobalVars.Instance.GainTotalDollarCount;
	}

	public int GetGainTotalMovieMagicCount()
	{
		return GlobalVars.Instance.GainTotalMovieMagicCount;
	}
	#endregion

	#region Checking achievement done
	/// <summary>
	/// Tests the three tiers in independent ifs, so one call can unlock several tiers. With goals
	/// 5, 20 and 50 and a value of 25, tiers 1 and 2 are added in that order, if not already
	/// present, and tier 3 is not. Goals are not required to rise from tier to tier, because each
	/// tier is compared on its own.
	/// </summary>
	void CheckAchievementDone(AchievementParams achievementParams, int value)
	{
		// Uses >=, so a value exactly equal to the goal unlocks the tier.
		if (value >= achievementParams.Tier1Goal)
		{
			// The Any lookup keeps one record per type and tier pair, so repeated calls with the
			// same or higher value do not add duplicates or repeat the notification.
			if (!GlobalVars.Instance.AchievementsUnlockedInfos.Any(t => t.AchievementType == achievementParams.AchievementType && t.TierLevelAchieved == 1))
			{
				GlobalVars.Instance.AchievementsUnlockedInfos.Add(new AchievementUnlockedInfo { AchievementType = achievementParams.AchievementType, TierLevelAchieved = 1 });
				// When NewSaveManager.GameDataWasLoaded is false, the tier is still recorded and
				// logged but no notification is broadcast. The text is built from the
				// notif_achievement_complete template with %achievementId% replaced by the
				// localized name, looked up with the enum name's first character lowered.
				if (NewSaveManager.GameDataWasLoaded)
					Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_achievement_complete").Replace("%achievementId%", Utils.FindTextInLocKit(Helper.FirstCharToLower(achievementParams.AchievementType.ToString()))));
				// This log line is written once per new tier record, whether or not a notification
				// was sent.
				UnityEngine.Debug.Log("Achieved name=" + achievementParams.AchievementType + " level=1");
			}
		}
		if (value >= achievementParams.Tier2Goal)
		{
			// Tier 2 is checked even when tier 1 was not reached in this call, so its record can
			// exist without a tier 1 record if the tier 2 goal is not above the tier 1 goal.
			if (!GlobalVars.Instance.AchievementsUnlockedInfos.Any(t => t.AchievementType == achievementParams.AchievementType && t.TierLevelAchieved == 2))
			{
				GlobalVars.Instance.AchievementsUnlockedInfos.Add(new AchievementUnlockedInfo { AchievementType = achievementParams.AchievementType, TierLevelAchieved = 2 });
				if (NewSaveManager.GameDataWasLoaded)
					Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_achievement_complete").Replace("%achievementId%", Utils.FindTextInLocKit(Helper.FirstCharToLower(achievementParams.AchievementType.ToString()))));
				UnityEngine.Debug.Log("Achieved name=" + achievementParams.AchievementType + " level=2");
			}
		}
		// Tier 3 follows the same record, notify and log steps as the first two tiers, with level
		// 3.
		if (value >= achievementParams.Tier3Goal)
		{
			if (!GlobalVars.Instance.AchievementsUnlockedInfos.Any(t => t.AchievementType == achievementParams.AchievementType && t.TierLevelAchieved == 3))
			{
				GlobalVars.Instance.AchievementsUnlockedInfos.Add(new AchievementUnlockedInfo { AchievementType = achievementParams.AchievementType, TierLevelAchieved = 3 });
				if (NewSaveManager.GameDataWasLoaded)
					Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_achievement_complete").Replace("%achievementId%", Utils.FindTextInLocKit(Helper.FirstCharToLower(achievementParams.AchievementType.ToString()))));
				UnityEngine.Debug.Log("Achieved name=" + achievementParams.AchievementType + " level=3");
			}
		}
		// Runs after the tier checks, so tiers unlocked in this call are included. It sends every
		// stored tier of this type, including ones recorded in earlier calls, so each pass sends
		// the connector the same tiers again.
		foreach (var c in GlobalVars.Instance.AchievementsUnlockedInfos.Where(t => t.AchievementType == achievementParams.AchievementType))
		{
			GlobalVars.Instance.SocialNetworkConnector.SendInfoAboutAchievement(c.AchievementType, c.TierLevelAchieved);
		}
	}
	#endregion
}
