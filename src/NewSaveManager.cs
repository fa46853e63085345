/*
 * Keeps the player's studio in step with a save held on the game server. A load clears the static
 * state, fetches the save as JSON (for another player's id when visiting), and on success fills
 * SaveData, the id counter and the order and gift code lists. CreateLoadedData then writes that
 * data into GlobalVars, the tutorial and the scene in a fixed order: buildings first, then staff,
 * scripts, films and items, and last the running jobs, which look up buildings, staff and scripts
 * by their saved ids. Saving builds a fresh GameSaveData from the live game in Collect and posts
 * it through Send, which also makes it the new SaveData. Event saves are merged into one send a
 * frame later through _savePending. SyncValues moves the named counters and flags in either
 * direction.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The player's save on the game server. LoadGameInfosEnumerator fetches it (LoadRequest, GET) into
/// SaveData, CreateLoadedData rebuilds the studio from it, and the Save* calls collect the game's
/// state and send it (SaveRequest, POST field "data"). The server answers the load with the text it
/// was last sent, or "{}" when the account has none yet.
/// </summary>
public static class NewSaveManager
{
    /// <summary>
    /// The highest id handed out so far. A load restores it from the save, CreateStartingData
    /// resets it, and every Collect writes it back, so ids go on rising across sessions.
    /// </summary>
    private static int _lastId;
    /// <summary>
    /// Set by StopSave and cleared only by Initialization. CanSave checks it, but SaveAtEndOfFrame
    /// does not, so an event save already queued still goes out.
    /// </summary>
    private static bool _saveStopped;
    /// <summary>
    /// True from an event save request until its queued coroutine runs. Later requests in that span
    /// are dropped, so only one send goes out.
    /// </summary>
    private static bool _savePending;
    /// <summary>
    /// Built from the tutorial quest list the first time it is needed and then kept for the whole
    /// run, even after finished quests are removed from that list.
    /// </summary>
    private static List<string> _tutorialQuestNames;
    /// <summary>
    /// Order ids whose items were granted. They are loaded from the save, added to as orders are
    /// granted and copied into each Collect.
    /// </summary>
    private static readonly List<string> UsedOrders = new List<string>();
    /// <summary>
    /// Gift code activation ids already redeemed. They are used to filter LoadedPromocodesList on
    /// load and are written back with each save.
    /// </summary>
    private static readonly List<string> UsedPromocodes = new List<string>();

    /// <summary>The loaded (or last sent) save; null when nothing was loaded or the save was empty.</summary>
    public static GameSaveData SaveData { get; private set; }

    /// <summary>The seconds from the loaded save to its load, while the game was closed (time goes on meanwhile).</summary>
    public static float SecondsAway { get; set; }

    /// <summary>Set when the last load failed (no answer, or an error answer).</summary>
    public static bool Error { get; private set; }

    /// <summary>True once the studio was rebuilt from the save; saving waits for it.</summary>
    public static bool GameDataWasLoaded { get; set; }

    /// <summary>Gift codes waiting in the save, redeemed by SaveManagerJSON after loading.</summary>
    public static List<string> LoadedPromocodesList = new List<string>();

    /// <summary>A new id for a building, person, script, film, decoration or part; kept in the save.</summary>
    public static int GetId()
    {
        // Pre-increment, so the first id after a reset to 0 is 1. For example, _lastId 41 gives 42
        // and stays at 42.
        _lastId++;
        return _lastId;
    }

    #region server

    /// <summary>
    /// A new account: sends its first save, the starting studio (see CreateStartingData).
    /// </summary>
    public static IEnumerator Initialization()
    {
        // Clears a stop set earlier in the run, so a new account always sends its first save. Send
        // itself checks nothing, so this goes out before GameDataWasLoaded is set.
        _saveStopped = false;
        // CreateStartingData also sets _lastId and the ids of the scene buildings, so the live
        // scene matches the data that is sent.
        GameSaveData data = CreateStartingData();
        yield return Coroutiner.StartCoroutine(Send(data));
    }

    public static IEnumerator LoadGameInfosEnumerator()
    {
        // The state is cleared first, so a failed or empty load leaves no older save behind.
        // GameDataWasLoaded false makes CanSave refuse until CreateLoadedData finishes.
        SaveData = null;
        Error = false;
        GameDataWasLoaded = false;
        // A save asked for before a reload never ran; the new load's events save again.
        _savePending = false;

        string answer = null;
        // When visiting, the request asks for the other player's save. For example, UserIdToVisit
        // 17 adds "&userId=17"; otherwise nothing is added.
        string visit = GameSessionController.IsVisitingAnotherStudio() ? "&userId=" + GameSessionController.UserIdToVisit : string.Empty;
        // The success callback stores the body in answer, and the error callback only sets Error.
        // The coroutine waits here until the request is done.
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadRequest, true, a => answer = a, visit, e => Error = true));

        // An empty body also counts as a failure. An account without a save answers "{}", which is
        // not empty and goes on.
        if (Error || string.IsNullOrEmpty(answer))
        {
            Error = true;
            yield break;
        }

        JSONNode node;
        try
        {
            // JSON.Parse can throw on malformed text. The exception is logged and the load counts
            // as failed, with SaveData still null.
            node = JSON.Parse(answer);
        }
        catch (Exception exception)
        {
            Debug.LogError("Save could not be read: " + exception.Message);
            Error = true;
            yield break;
        }

        // An answer with any "error" key counts as failed, whatever the value, and the whole
        // answer is logged.
        if (node["error"] != null)
        {
            Debug.LogError("Save load error: " + answer);
            Error = true;
            yield break;
        }
        // "{}" parses to a node with no children, so this is a new account: SaveData stays null
        // and Error stays false. Callers tell this apart from a failure by those two values.
        if (node.Count == 0)
        {
            yield break;
        }

        // Only a non-empty, error-free answer gets here; everything below reads the SaveData it
        // builds.
        SaveData = SaveDataJson.Read(node);
        // Seconds since the save was written. For example, SavedAt 1000 and now 1600 give 600. A
        // clock behind the save gives 0 rather than a negative value, and a save without SavedAt
        // (0) also gives 0.
        SecondsAway = SaveData.SavedAt > 0 ? Mathf.Max(0f, DateTimeOffset.UtcNow.ToUnixTimeSeconds() - SaveData.SavedAt) : 0f;
        // New ids continue after the loaded ones, so buildings, staff and items created later do
        // not reuse a saved id.
        _lastId = SaveData.LastId;
        UsedOrders.Clear();
        // Clear then AddRange, so a second load in the same run replaces the lists rather than
        // adding to them.
        UsedOrders.AddRange(SaveData.UsedOrders);
        UsedPromocodes.Clear();
        UsedPromocodes.AddRange(SaveData.UsedPromocodes);
        // Codes in the save that were already used are dropped. For example, Promocodes [A, B]
        // with UsedPromocodes [B] leave [A].
        LoadedPromocodesList = SaveData.Promocodes.Where(t => !UsedPromocodes.Contains(t)).ToList();
    }

    /// <summary>
    /// A save made before the first tutorial checkpoint (still at the shooting tutorial) starts the
    /// tutorials again, as for a new account.
    /// </summary>
    public static bool CheckReload()
    {
        // False for a new account or a failed load, since SaveData is then null.
        return SaveData != null && SaveData.TutorialInfo.CurrentTutorial == Tutorials.ShootFilm;
    }

    /// <summary>
    /// A save for events: sent once at the end of the frame, however many events asked. During the
    /// tutorials only the tutorial's own checkpoints (duringTutorial) are saved, since a reload
    /// resumes at the last checkpoint.
    /// </summary>
    public static void SaveGameInfosByEvents(bool duringTutorial = false)
    {
        // A save is asked for only when loading has finished, saving is not stopped and the player
        // is not visiting.
        if (!CanSave())
        {
            return;
        }
        // Once the tutorials are complete, every event saves. Before that, only calls that pass
        // duringTutorial save.
        if (!duringTutorial && GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            return;
        }
        // A send is already queued for the next frame and will collect the latest state, so this
        // request adds nothing.
        if (_savePending)
        {
            return;
        }
        // The flag is set before the coroutine starts, so more calls in this frame return at the
        // check above.
        _savePending = true;
        // The coroutine runs on Coroutiner, so it does not depend on the caller staying alive.
        Coroutiner.StartCoroutine(SaveAtEndOfFrame());
    }

    private static IEnumerator SaveAtEndOfFrame()
    {
        // Waits one frame, so every request made in this frame ends in a single Collect and Send.
        yield return null;
        // Cleared before the send, so events during the send queue another save.
        _savePending = false;
        // A save asked for before StopSave still goes (the speed-hack lock-out saves once, then stops).
        if (GameDataWasLoaded && !GameSessionController.IsVisitingAnotherStudio())
        {
            // Progress changed: the achievement tiers it reached are unlocked and saved with it.
            AchievementsManager.Instance.CheckAchievements();
            // Collect runs after CheckAchievements, so tiers it unlocks are part of this save.
            yield return Coroutiner.StartCoroutine(Send(Collect()));
        }
    }

    /// <summary>Saves now.</summary>
    public static void SaveGameInfos()
    {
        if (CanSave())
        {
            // This immediate save does not touch _savePending, so a queued event save still goes
            // out after it.
            Coroutiner.StartCoroutine(Send(Collect()));
        }
    }

    /// <summary>No more saving this run (a detected cheater).</summary>
    public static void StopSave()
    {
        // Only Initialization clears this flag; a reload does not.
        _saveStopped = true;
    }

    private static bool CanSave()
    {
        // The same conditions that the event path checks. Initialization does not use them.
        return !_saveStopped && GameDataWasLoaded && !GameSessionController.IsVisitingAnotherStudio();
    }

    private static IEnumerator Send(GameSaveData data)
    {
        // SaveData becomes the sent data before the post. CheckReload and CollectTutorial then see
        // what was sent, and the empty answer callback below ignores the server's reply.
        SaveData = data;
        // The whole save is serialized by SaveDataJson.Write into the one POST field "data", which
        // a later load reads back.
        var parameters = new Dictionary<string, string> { { "data", SaveDataJson.Write(data) } };
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveRequest, false, answer => { }, parameters));
    }

    #endregion

    #region orders and gift codes

    /// <summary>A paid order whose items were granted; kept so it is known as used.</summary>
    public static void AddUsedOrder(string orderId)
    {
        // The order is written only with the next save; nothing here sends it.
        UsedOrders.Add(orderId);
    }

    /// <summary>A paid popcorn order: grants the popcorn and keeps the order as used.</summary>
    public static void AddPopcorn(string orderId, int count)
    {
        // Grants the popcorn and shows the reward before the order is recorded as used. The order
        // reaches the server only with the next save.
        Utils.ChangeStars(count);
        GlobalVars.Instance.popUpRewardItem.SetPopcorn(count);
        AddUsedOrder(orderId);
    }

    public static void AddUsedPromocode(string activationId)
    {
        // LoadedPromocodesList is not changed here, so a redeemed code is still written to
        // Promocodes; the next load filters it out.
        UsedPromocodes.Add(activationId);
    }

    #endregion

    #region starting studio

    /// <summary>
    /// The studio of a new account: the start resources of the balance, the buildings already in the
    /// scene plus a hangar when there is none, a director, a cameraman and two actors, and two sets,
    /// which the first (shooting) tutorial needs.
    /// </summary>
    private static GameSaveData CreateStartingData()
    {
        // Everything here is read from the balance tables and the scene as they stand before any
        // save is loaded.
        GlobalVars g = GlobalVars.Instance;
        // Reset so the new account's ids start at 1.
        _lastId = 0;
        var data = new GameSaveData();
        data.Studio.Name = GameSessionController.StudioName;
        data.Studio.Money = g.globalVarsBalanceParams.StartDollars;
        data.Studio.MovieMagic = g.globalVarsBalanceParams.StartMovieMagic;
        data.Studio.Popcorn = g.globalVarsBalanceParams.StartPopcorn;
        data.Studio.Level = 0;
        // The experience needed for the first level comes from the balance row for studio level 1.
        // Without that row it is 0.
        StudioExpParams firstLevel = g.studioExpBalanceParams.FirstOrDefault(t => t.StudioLevel == 1);
        data.Studio.NextLevelExp = firstLevel != null ? (int)firstLevel.Exp : 0;
        data.TutorialInfo.CurrentTutorial = Tutorials.ShootFilm;

        // Each building already in the scene gets a fresh id, both on the object and in the save,
        // so later saves and loads match them by that id.
        foreach (Construct construct in g.allConstructs)
        {
            construct.Id = GetId();
            data.Buildings.Add(BuildingOf(construct));
        }
        // A hangar is added only when the scene has none. It is placed 700 units to the right of
        // the main office, or at the origin when there is no main office.
        if (!data.Buildings.Any(t => t.Type == BuildingType.hangar))
        {
            Vector3 position = g.mainOffice != null ? g.mainOffice.transform.position + new Vector3(700f, 0f, 0f) : Vector3.zero;
            data.Buildings.Add(new BuildingSaveInfo { Id = GetId(), Type = BuildingType.hangar, Level = 1, X = position.x, Y = position.y, Z = position.z });
        }

        // Four staff members, two of them actors. Each is level 1 with skill 1 in comedy and
        // drama, -1 appearance ids and an empty name.
        foreach (CharacterType type in new[] { CharacterType.director, CharacterType.cameraman, CharacterType.actor, CharacterType.actor })
        {
            var staff = new StaffSaveInfo();
            staff.Info.Id = GetId();
            staff.Info.StaffType = type;
            staff.Info.Gender = -1;
            staff.Info.HeadId = -1;
            staff.Info.BodyId = -1;
            staff.Info.LegsId = -1;
            staff.Info.Name = string.Empty;
            staff.Info.Lvl = 1;
            staff.Info.FirstSkillGenre = FilmGenres.Comedy;
            staff.Info.FirstSkillValue = 1;
            staff.Info.SecondSkillGenre = FilmGenres.Drama;
            staff.Info.SecondSkillValue = 1;
            data.Staff.Add(staff);
        }

        // The first two common fits, in the order of g.fits, become decorations with maintenance
        // 100 and are marked as used. If fewer exist, fewer are added.
        foreach (MainFit fit in g.fits.Where(t => t.rarity == RarityLevel.common).Take(2))
        {
            data.Decorations.Add(new DecorationsInfo { Id = GetId(), DecorationId = fit.decorId, Maintenance = 100 });
            data.UsedDecorations.Add(fit.decorId);
        }

        // The counter after all the ids above is stored, so a later load continues from it.
        data.LastId = _lastId;
        return data;
    }

    #endregion

    #region collecting the game's state

    /// <summary>
    /// Builds a complete snapshot of the live game; nothing is carried over from SaveData except
    /// through CollectTutorial.
    /// </summary>
    private static GameSaveData Collect()
    {
        GlobalVars g = GlobalVars.Instance;
        var data = new GameSaveData();

        data.Studio.Name = GameSessionController.StudioName;
        // Rewards still flying to their counters (the pop-outs' pending extras) are the player's already.
        data.Studio.Money = g.money + g.extraMoney;
        // Popcorn has no pending extra, unlike money and movie magic above.
        data.Studio.Popcorn = g.popcorn;
        data.Studio.MovieMagic = g.movieMagic + g.extraMovieMagic;
        data.Studio.Level = g.studioLvl;
        data.Studio.Exp = g.exp;
        data.Studio.NextLevelExp = g.nextLvlExp;
        CollectTutorial(data.TutorialInfo);
        // Writes every named counter and flag into the save's dictionaries.
        SyncValues(data, true);

        // Buildings are saved in allConstructs order; BuildingOf adds any job under way in each.
        data.Buildings = g.allConstructs.Select(BuildingOf).ToList();
        foreach (PersonController pc in g.allStaff)
        {
            FilmStaff fs = pc.GetComponent<FilmStaff>();
            // Every staff member's icon must carry an EducationCard, since it is read without a
            // null check.
            EducationCard education = fs.icon.GetComponent<EducationCard>();
            data.Staff.Add(new StaffSaveInfo
            {
                Info = StaffInfoOf(pc),
                FreeSkillPoints = fs.freeSkillPoints,
                TrailerId = fs.trailer != null ? fs.trailer.Id : -1,
                EducationTimeLeft = education.CheckEducationProgress() ? Mathf.Max(education.GetTime(), 1) : 0
            });
        }
        // Each script is copied field by field; its multigenre list is copied so later changes to
        // the script do not alter the saved data.
        data.Scenarios = g.inventory.GetScenarios().Select(t => new ScenarioSaveInfo
        {
            Id = t.id,
            Name = t.name,
            Genre = t.genre,
            Multigenres = new List<FilmGenres>(t.multigenres),
            FilmTier = t.FilmTier,
            Price = t.price,
            BudgetToTake = t.budgetToTake,
            Story = t.story,
            NumberOfScenes = t.numberOfScenes,
            ActorsCount = t.actorsCount,
            NumberOfScriptWritters = t.numberOfScriptWritters,
            ShootTimeInSeconds = t.shootTimeInSeconds
        }).ToList();
        // FilmOf copies every film field, released or not; on load the released films also go back
        // onto the map.
        data.Films = g.inventory.GetFilms().Select(FilmOf).ToList();
        data.Decorations = g.inventory.GetDecorationItems().Select(t => new DecorationsInfo
        {
            Id = t.Id,
            DecorationId = t.decor_id,
            Maintenance = t.maintenance
        }).ToList();
        // Each craft part keeps its page and grid cell, and the load puts it back into the same
        // cell.
        data.CraftParts = g.inventory.GetCraftDecorationParts().Select(t => new CraftPartSaveInfo
        {
            Id = t.id,
            DecorationId = t.decor_id,
            PartType = t.typePart,
            PageIndex = t.page_index,
            CellX = t.gridObj.CellPos.x,
            CellY = t.gridObj.CellPos.y
        }).ToList();

        data.CompletedQuests = new List<int>(g.completedQuestsIdsList);
        data.Achievements = g.AchievementsUnlockedInfos.ToList();
        // Only the decoration ids are saved; the load builds new UsedDecoration objects from them.
        data.UsedDecorations = g.usedDecorations.Select(t => (int)t.decorId).ToList();
        data.CompletedFits = g.completedFits.ToList();
        data.OpenVfxIds = new List<int>(g.OpenVfxIdsList);
        // Marketing cards are saved first, then boost cards. A boost card's CardId is its
        // BoostCardType value plus 1; for example, value 0 is saved as 1.
        data.DeckCards = g.popUpCardDeck.MarketingCardsList.Select(t => new DeckCardSaveInfo
        {
            Type = MarketingCardType.Marketing,
            CardId = t.CardId,
            Genres = new List<FilmGenres>(t.CardGenresList)
        }).Concat(g.popUpCardDeck.BoostCardsList.Select(t => new DeckCardSaveInfo
        {
            Type = MarketingCardType.Boost,
            CardId = (int)t.BoostCardType + 1
        })).ToList();
        // Boosts are stored as they are; the load restarts each one's timer from its
        // TimeToEndInSeconds.
        data.Boosts = new List<BoostCardEffect>(g.boostCards);
        // Enum values and keys are stored as ints or names for JSON. The load reverses this with
        // casts and Enum.Parse.
        data.ResearchedCards = g.researchedCardIdsDictionary.ToDictionary(t => t.Key, t => (int)t.Value);
        data.Demands = g.demandsDictionary.ToDictionary(t => t.Key.ToString(), t => t.Value);
        data.ReleasedFilmsInGenres = g.ReleasedFilmsInGenresDictionary.ToDictionary(t => t.Key.ToString(), t => t.Value);
        data.ActiveStudioDecorations = g.ActiveStudioDecorations.ToDictionary(t => t.Key.ToString(), t => (int)t.Value);
        data.OpenedStudioDecorations = g.OpenedStudioDecorations.Select(t => (int)t).ToList();
        data.VanityStudioDecorationIds = g.VanityStudioDecorationIds.Select(t => (int)t).ToList();
        data.StudioLevelsUp = new List<int>(g.StudioLevelsUpList);
        data.ReadedNews = new List<int>(g.ReadedNews);
        data.MutedChatPlayers = new List<string>(g.MutedChatPlayers);

        // Daily quests are written only once they have been added; otherwise DailyQuests keeps
        // whatever value a new GameSaveData gives it.
        if (g.popUpDailyQuest.Added)
        {
            data.DailyQuests = new DailyQuestInfo
            {
                DailyQuestJobList = g.popUpDailyQuest.DailyQuestGoalsList.Select(t => new DailyQuestInfos
                {
                    DailyQuestJobType = t.DailyQuestJobType,
                    MaxCount = t.MaxCount,
                    CurrentCount = t.CurrentCount
                }).ToList(),
                CratesOpenedList = g.popUpDailyQuest.DailyQuestCrateList.Select(t => t.RewardTaken).ToList()
            };
        }

        PopUpShop shop = g.popUpShop;
        // shop.time is an absolute Time.time, so it is saved as the seconds remaining. For
        // example, time 130 at Time.time 100 is saved as 30, and a time already past is saved as
        // 0.
        data.Shop.ResumesTimeLeft = Mathf.Max(0f, shop.time - Time.time);
        // An empty card slot is saved as null, so each candidate keeps its slot index on load.
        data.Shop.Candidates = shop.staffCards.Select(t => t.currPerson != null ? StaffInfoOf(t.currPerson.GetComponent<PersonController>()) : null).ToList();
        data.Shop.SecondsUntillNewDeal = shop.SecondsUntillNewDeal;
        // Cards without a deal are left out, so the saved deals do not keep their card positions.
        data.Shop.DailyDeals = shop.DailyDealCards.Select(t => t.CurrentDailyDealInfo).Where(t => t != null).ToList();

        data.PopcornManSpawnTime = PopcornManController.SecondsUntillPopcornManSpawn;
        // Each attempt timer is truncated to whole seconds.
        data.PopcornManFreeAttempts = PopcornManController.SecondsUntillFreePopcornAttempts.Select(t => (int)t).ToList();
        data.Crowbars = g.popUpGacha.CrowbarsCount;
        data.PremiumCrowbars = g.popUpGacha.CrowbarsPremiumCount;

        // Only open regions are saved, by name; the load opens these and closes none.
        data.UnlockedRegions = g.MapMenu.MapRegions.Where(t => t.IsOpen).Select(t => t.Name).ToList();
        foreach (MapTown town in g.MapMenu.Towns)
        {
            var townInfo = new MapTownSaveInfo
            {
                Name = town.Name,
                WasOfficeOpened = town.WasOfficeOpened,
                BuildingType = town.CurrentBuildingType,
                BuildingLevel = town.CurrentBuildingLevel
            };
            // Order details are saved only for towns whose building is a workshop.
            if (town.CurrentBuildingType == MapBuildingType.Workshop)
            {
                BuildingWorkshop workshop = town.BuildingWorkshop;
                townInfo.OrderInProcess = workshop.IsOrderInProcess();
                townInfo.OrderReady = workshop.IsOrderReady;
                // The remaining order time is truncated; for example, 12.9 seconds is saved as 12.
                townInfo.OrderTimeLeft = (int)workshop.Time;
                townInfo.OrderPremium = workshop.IsGachaPremium;
                townInfo.OrderDecorations = new List<int>(workshop.DecorationsIdsList);
            }
            data.Towns.Add(townInfo);
        }

        // Copies of the lists are saved, so orders and codes added later do not change data
        // already sent.
        data.UsedOrders = new List<string>(UsedOrders);
        data.Promocodes = new List<string>(LoadedPromocodesList);
        data.UsedPromocodes = new List<string>(UsedPromocodes);
        data.LastId = _lastId;
        // Unix seconds at collection time; the next load measures SecondsAway from it.
        data.SavedAt = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        return data;
    }

    /// <summary>
    /// Saves a building's place, level and construction timers, plus each job under way in it. A
    /// job is saved only when its stage is busy, is not a contract and has its script, film or
    /// card.
    /// </summary>
    private static BuildingSaveInfo BuildingOf(Construct c)
    {
        Vector3 position = c.transform.position;
        var building = new BuildingSaveInfo
        {
            Id = c.Id,
            Type = c.type,
            Level = c.buildingLvl,
            X = position.x,
            Y = position.y,
            Z = position.z,
            UnderConstruction = c.state == Construct.States.underConstruction,
            TimeToBuild = Mathf.Max(0f, c.timeToBuild),
            FullTimeToBuild = c.fullTimeToBuild
        };

        // Trailer slots are saved only for buildings with a TrailerController among their
        // children.
        TrailerController trailer = c.GetComponentInChildren<TrailerController>();
        if (trailer != null)
        {
            building.TrailerSlots = trailer.TrailerSlotsCount;
        }

        ScriptersOfficeStage office = c.GetComponentInChildren<ScriptersOfficeStage>();
        // A script written for a contract is not saved, so it is not running after a reload.
        if (office != null && office.isStageBusy && !office.IsForContract && office.makingScript != null)
        {
            building.Scripting = new ScriptingJobSaveInfo
            {
                ScriptName = office.makingScript.name,
                Genre = office.genre,
                Multigenres = new List<FilmGenres>(office.multigenres),
                TimeLeft = Mathf.Max(0f, office.time),
                FullTime = office.fullTime,
                Price = office.price,
                CharacterExp = office.CharacterExp,
                ScripterIds = office.scripters.Select(t => t.pc.Id).ToList()
            };
        }

        FilmMaking hangar = c.GetComponentInChildren<FilmMaking>();
        if (hangar != null && hangar.busy && !hangar.isContract && hangar.script != null)
        {
            building.Shooting = new ShootingJobSaveInfo
            {
                ScriptId = hangar.script.id,
                DirectorId = hangar.director != null ? hangar.director.pc.Id : -1,
                CameramanId = hangar.cameraman != null ? hangar.cameraman.pc.Id : -1,
                ActorIds = hangar.actors.Where(t => t != null).Select(t => t.pc.Id).ToList(),
                Sets = new List<int>(hangar.scenesToCast),
                Decorations = new List<DecorationsInfoAfterFilmMaking>(hangar.decorationsInfo),
                Budget = hangar.budget,
                TimeLeft = Mathf.Max(0f, hangar.time),
                FullTime = hangar.fullTime,
                FamePointsBonus = hangar.FamePointsBonus
            };
        }

        ResearchLabStage lab = c.GetComponentsInChildren<ResearchLabStage>().FirstOrDefault();
        if (lab != null && lab.isBusy && lab.CardEffect != null)
        {
            // The research is saved by card id and type; RestoreJobs rebuilds the card effect from
            // these.
            building.Research = new ResearchJobSaveInfo
            {
                CardId = lab.CardEffect.CardId,
                Type = lab.CardEffect.ResearchType,
                TimeLeft = Mathf.Max(0f, lab.time),
                FullTime = lab.fullTime
            };
        }

        PostProdOfficeStage vfx = c.GetComponentInChildren<PostProdOfficeStage>();
        if (vfx != null && vfx.busy && !vfx.IsForContract && vfx.film != null)
        {
            building.PostProduction = new PostProductionJobSaveInfo
            {
                FilmId = vfx.film.id,
                WorkerIds = vfx.postProdWorkers.Select(t => t.pc.Id).ToList(),
                Cards = new List<CardEffect>(vfx.CardEffectsList),
                TimeLeft = Mathf.Max(0f, vfx.time),
                FullTime = Mathf.RoundToInt(vfx.fullTime)
            };
        }
        return building;
    }

    private static StaffInfo StaffInfoOf(PersonController pc)
    {
        FilmStaff fs = pc.GetComponent<FilmStaff>();
        // Needs at least two main skills, since the first two are read by index; RestoreStaff
        // writes the same two back.
        List<StaffSkills> skills = fs.GetMainSkills();
        return new StaffInfo
        {
            Id = pc.Id,
            Name = pc.name,
            StaffType = pc.type,
            Gender = pc.Gender,
            HeadId = pc.HeadId,
            BodyId = pc.BodyId,
            LegsId = pc.LegsId,
            IsPrem = pc.isPremium,
            Lvl = fs.lvl,
            Expirience = fs.exp,
            Visuals = fs.visuals,
            FirstSkillGenre = skills[0].genre,
            FirstSkillValue = skills[0].skill,
            SecondSkillGenre = skills[1].genre,
            SecondSkillValue = skills[1].skill
        };
    }

    /// <summary>
    /// Every FilmItem field that the load sets is copied here; a field added to one side must be
    /// added to RestoreFilm as well.
    /// </summary>
    private static FilmSaveInfo FilmOf(FilmItem f)
    {
        return new FilmSaveInfo
        {
            Id = f.id,
            Name = f.name,
            Genre = f.genre,
            Multigenres = new List<FilmGenres>(f.multigenres),
            FilmTier = f.FilmTier,
            Story = f.story,
            Acting = f.acting,
            Direction = f.direction,
            Cinematography = f.cinematography,
            ActorsCount = f.actorsCount,
            ActorName = f.actorName,
            DirectorName = f.directorName,
            CharactersIds = new List<int>(f.CharactersIdsList),
            ExtraCharactersIds = new List<int>(f.ExtraCharactersIdsList),
            ScenesToCast = new List<int>(f.scenesToCast),
            Budget = f.budget,
            BudgetToTake = f.budgetToTake,
            BudgetToTakeOnlyFromCrew = f.budgetToTakeOnlyFromCrew,
            BudgetTaken = f.budgetTaken,
            MovieMagicToTake = f.movieMagicToTake,
            BudgetToTakeModificator = f.budgetToTakeModificator,
            BudgetToTakeDecorationsModificator = f.budgetToTakeDecorationsModificator,
            BudgetToTakePrCardsModificator = f.budgetToTakePrCardsModificator,
            BudgetToTakeVfxCardsModificator = f.budgetToTakeVfxCardsModificator,
            MovieMagicToTakeModificator = f.movieMagicToTakeModificator,
            FamePointsBonus = f.famePointsBonus,
            FamePointsBonusInPercents = f.famePointsBonusInPercents,
            StinkyRating = f.stinkyRating,
            ScriptingDurationTimeInSeconds = f.scriptingDurationTimeInSeconds,
            FilmingDurationTimeInSeconds = f.filmingDurationTimeInSeconds,
            Released = f.released,
            DoneMarketing = f.doneMarketing,
            DoneVfx = f.doneVFX,
            GoodVfx = f.goodVfx,
            CinemaMiniGameDone = f.cinemaMiniGameDone,
            UsedMarketingCards = new List<int>(f.usedMarketingCardsList),
            UsedVfxCards = new List<int>(f.usedVfxCardsList),
            SplitRevenue = f.SplitRevenue,
            SplitRevenueTimeInSeconds = f.SplitRevenueTimeInSeconds,
            SplitRevenueTimeLeft = f.splitRevenueTimeInSecondsRemaining
        };
    }

    /// <summary>
    /// Finished parts come from the cached quest names plus those in the last save or load. They
    /// are deduplicated and kept only if the controller still reports them finished.
    /// </summary>
    private static void CollectTutorial(TutorialSaveInfo info)
    {
        TutorialController tutorial = GameUIManager.tutorialController;
        info.CurrentTutorial = tutorial.currentTutorial;
        IEnumerable<string> known = TutorialQuestNames();
        if (SaveData != null)
        {
            // The parts from the save also cover names that are not in the cached list.
            known = known.Concat(SaveData.TutorialInfo.FinishedParts);
        }
        info.FinishedParts = known.Distinct().Where(tutorial.IsTutorialPartFinished).ToList();
        // Each trigger flag that is currently true is saved under its field name.
        info.ShownTriggers = TriggerFlags().Where(t => (bool)t.GetValue(tutorial)).Select(t => t.Name).ToList();
    }

    /// <summary>The names of all tutorial quests, taken before finished ones leave the list.</summary>
    private static List<string> TutorialQuestNames()
    {
        // Built once per run. CreateLoadedData calls this before it removes finished quests, so
        // the cache still holds their names.
        if (_tutorialQuestNames == null)
        {
            _tutorialQuestNames = GameUIManager.tutorialController.tutorialQuests.Select(t => t.name).ToList();
        }
        return _tutorialQuestNames;
    }

    /// <summary>TutorialController's one-time "...Showed" flags of the trigger tutorials.</summary>
    private static IEnumerable<FieldInfo> TriggerFlags()
    {
        // Found by reflection: every public instance bool field whose name ends in "Showed".
        // Renaming such a field changes its save key, and a loaded save then leaves it false.
        return typeof(TutorialController).GetFields(BindingFlags.Public | BindingFlags.Instance)
            .Where(t => t.FieldType == typeof(bool) && t.Name.EndsWith("Showed"));
    }

    #endregion

    #region counters and flags

    /// <summary>
    /// The GlobalVars counters and flags kept by name, in both directions: into the save (toSave)
    /// or back from it; a value missing from the save keeps its current value.
    /// </summary>
    private static void SyncValues(GameSaveData d, bool toSave)
    {
        // The string names are the keys in the save. Renaming one loses the stored value on load,
        // because a missing key keeps the current value.
        GlobalVars g = GlobalVars.Instance;
        Counter(d, toSave, "MainOfficeLevel", ref g.MainOfficeLevel);
        Counter(d, toSave, "shopStaffSlotsCount", ref g.shopStaffSlotsCount);
        Counter(d, toSave, "craft_pages", ref g.craft_pages);
        Counter(d, toSave, "leftSideExpanded", ref g.leftSideExpanded);
        Counter(d, toSave, "rightSideExpanded", ref g.rightSideExpanded);
        Counter(d, toSave, "MapFanLvl", ref g.MapFanLvl);
        Counter(d, toSave, "MapStoreLvl", ref g.MapStoreLvl);
        Counter(d, toSave, "MapWorkshop", ref g.MapWorkshop);
        Counter(d, toSave, "BoostActors", ref g.BoostActors);
        Counter(d, toSave, "BoostDirectors", ref g.BoostDirectors);
        Counter(d, toSave, "BoostScenarists", ref g.BoostScenarists);
        Counter(d, toSave, "BoostOperators", ref g.BoostOperators);
        Counter(d, toSave, "BoostVFXs", ref g.BoostVFXs);
        Counter(d, toSave, "ShootedFilmsCount", ref g.ShootedFilmsCount);
        Counter(d, toSave, "AssembleDecorCommonCount", ref g.AssembleDecorCommonCount);
        Counter(d, toSave, "AssembleDecorRareCount", ref g.AssembleDecorRareCount);
        Counter(d, toSave, "AssembleDecorUniqueCount", ref g.AssembleDecorUniqueCount);
        Counter(d, toSave, "GainCommonItemCount", ref g.GainCommonItemCount);
        Counter(d, toSave, "GainRareItemCount", ref g.GainRareItemCount);
        Counter(d, toSave, "GainUniqueItemCount", ref g.GainUniqueItemCount);
        Counter(d, toSave, "GainTotalDollarCount", ref g.GainTotalDollarCount);
        Counter(d, toSave, "GainTotalMovieMagicCount", ref g.GainTotalMovieMagicCount);
        Counter(d, toSave, "GlobalChartNewPlayerScore", ref g.GlobalChartNewPlayerScore);
        Counter(d, toSave, "ClimbGlobalChartPosition", ref g.ClimbGlobalChartPosition);
        Counter(d, toSave, "ClimbLocalChartPosition", ref g.ClimbLocalChartPosition);
        Counter(d, toSave, "OrderDeliveryCount", ref g.OrderDeliveryCount);
        Counter(d, toSave, "RealMoneyPurchaseCount", ref g.RealMoneyPurchaseCount);
        Counter(d, toSave, "DailyLoginSavedDayNumber", ref g.DailyLoginSavedDayNumber);
        Counter(d, toSave, "DailyRewardsCollectedCount", ref g.DailyRewardsCollectedCount);
        Counter(d, toSave, "PlayerPositionToGetReward", ref g.PlayerPositionToGetReward);
        Counter(d, toSave, "PlayerLeagueToGetReward", ref g.PlayerLeagueToGetReward);
        Counter(d, toSave, "NewbieSaleActionTime", ref g.NewbieSaleActionTime);

        Flag(d, toSave, "IsMultiGenreAvailable", ref g.IsMultiGenreAvailable);
        Flag(d, toSave, "IsTransmuteAvailable", ref g.IsTransmuteAvailable);
        Flag(d, toSave, "NeedToTakeDailyRatingReward", ref g.NeedToTakeDailyRatingReward);
        Flag(d, toSave, "NewbieSaleActionStarted", ref g.NewbieSaleActionStarted);
        Flag(d, toSave, "NewbieSaleActionTaken", ref g.NewbieSaleActionTaken);
        Flag(d, toSave, "WeeklySaleActionTaken", ref g.WeeklySaleActionTaken);
        Flag(d, toSave, "FreePopcornRewardTaken", ref g.FreePopcornRewardTaken);
        Flag(d, toSave, "FreePopcornFirstJobDone", ref g.FreePopcornFirstJobDone);
        Flag(d, toSave, "FreePopcornSecondJobDone", ref g.FreePopcornSecondJobDone);
        Flag(d, toSave, "FreePopcornThirdJobDone", ref g.FreePopcornThirdJobDone);
        Flag(d, toSave, "StudioNameWasChangedSecondTime", ref g.StudioNameWasChangedSecondTime);
        Flag(d, toSave, "IsFinishScenarioArrowShowed", ref g.IsFinishScenarioArrowShowed);
        Flag(d, toSave, "IsNewSctiptArrowShowed", ref g.IsNewSctiptArrowShowed);
        Flag(d, toSave, "DataWasMigrated", ref g.DataWasMigrated);
        Flag(d, toSave, "DataWasMigratedNew", ref g.DataWasMigratedNew);
        Flag(d, toSave, "IsCheater", ref g.IsCheater);
    }

    private static void Counter(GameSaveData d, bool toSave, string name, ref int value)
    {
        if (toSave)
        {
            // Saving writes every key, overwriting any earlier value under the same name.
            d.Counters[name] = value;
        }
        else if (d.Counters.ContainsKey(name))
        {
            value = d.Counters[name];
        }
    }

    private static void Counter(GameSaveData d, bool toSave, string name, ref ObscuredInt value)
    {
        // The ObscuredInt goes through a plain int, because the int overload takes a ref int. The
        // value is written back even when saving, where it is unchanged.
        int plain = value;
        Counter(d, toSave, name, ref plain);
        value = plain;
    }

    private static void Flag(GameSaveData d, bool toSave, string name, ref bool value)
    {
        if (toSave)
        {
            d.Flags[name] = value;
        }
        else if (d.Flags.ContainsKey(name))
        {
            value = d.Flags[name];
        }
    }

    private static void Flag(GameSaveData d, bool toSave, string name, ref ObscuredBool value)
    {
        // The same round trip through a plain bool for ObscuredBool fields.
        bool plain = value;
        Flag(d, toSave, name, ref plain);
        value = plain;
    }

    #endregion

    #region rebuilding the game

    /// <summary>
    /// Rebuilds the studio from SaveData: resources and counters, buildings with their timers and
    /// jobs, staff, scripts, films, decorations and parts, quests, daily quests, shop, map and the
    /// tutorial's state. After a tutorial reload (reloadedByTutorial) the tutorial state is left to
    /// the fresh start.
    /// </summary>
    public static IEnumerator CreateLoadedData(bool reloadedByTutorial)
    {
        // SaveData must not be null here, since d is used throughout without a check.
        GlobalVars g = GlobalVars.Instance;
        GameSaveData d = SaveData;
        TutorialController tutorial = GameUIManager.tutorialController;
        // Fills the name cache before finished quests are removed below, so later saves still know
        // those names.
        TutorialQuestNames();

        // A studio name already set for this session is kept; only an empty one is taken from the
        // save.
        if (string.IsNullOrEmpty(GameSessionController.StudioName))
        {
            GameSessionController.SetNewStudioName(d.Studio.Name);
        }
        g.money = d.Studio.Money;
        g.popcorn = d.Studio.Popcorn;
        g.movieMagic = d.Studio.MovieMagic;
        g.studioLvl = d.Studio.Level;
        g.exp = d.Studio.Exp;
        g.nextLvlExp = d.Studio.NextLevelExp;
        // Counters and flags missing from the save keep their current values.
        SyncValues(d, false);

        g.completedQuestsIdsList = new List<int>(d.CompletedQuests);
        g.AchievementsUnlockedInfos = d.Achievements.ToList();
        g.usedDecorations = d.UsedDecorations.Select(t => new UsedDecoration { decorId = t }).ToList();
        g.completedFits = d.CompletedFits.ToList();
        g.OpenVfxIdsList = new List<int>(d.OpenVfxIds);
        g.researchedCardIdsDictionary = d.ResearchedCards.ToDictionary(t => t.Key, t => (ResearchCardsType)t.Value);
        // Saved genres overwrite their entries and other genres keep their values. A name that is
        // not a FilmGenres member makes Enum.Parse throw.
        foreach (KeyValuePair<string, int> pair in d.Demands)
        {
            g.demandsDictionary[(FilmGenres)Enum.Parse(typeof(FilmGenres), pair.Key)] = pair.Value;
        }
        foreach (KeyValuePair<string, int> pair in d.ReleasedFilmsInGenres)
        {
            g.ReleasedFilmsInGenresDictionary[(FilmGenres)Enum.Parse(typeof(FilmGenres), pair.Key)] = pair.Value;
        }
        foreach (KeyValuePair<string, int> pair in d.ActiveStudioDecorations)
        {
            g.ActiveStudioDecorations[(StudioDecorationType)Enum.Parse(typeof(StudioDecorationType), pair.Key)] = pair.Value;
        }
        g.OpenedStudioDecorations = d.OpenedStudioDecorations.Select(t => (ObscuredInt)t).ToList();
        g.VanityStudioDecorationIds = d.VanityStudioDecorationIds.Select(t => (ObscuredInt)t).ToList();
        g.StudioLevelsUpList = new List<int>(d.StudioLevelsUp);
        g.ReadedNews = new List<int>(d.ReadedNews);
        g.MutedChatPlayers = new List<string>(d.MutedChatPlayers);

        // Each finished part is marked as finished, and its quest leaves the tutorial quest list.
        foreach (string part in d.TutorialInfo.FinishedParts)
        {
            tutorial.AddTutorialPartFinished(part);
            tutorial.tutorialQuests.RemoveAll(t => t.name == part);
        }
        foreach (FieldInfo flag in TriggerFlags())
        {
            // Every trigger flag is set, to true only if the save lists its name, so flags shown
            // in the running game but not saved become false.
            flag.SetValue(tutorial, d.TutorialInfo.ShownTriggers.Contains(flag.Name));
        }

        // Maps saved ids to restored buildings. Staff trailers and the running jobs are looked up
        // in it.
        var constructs = new Dictionary<int, Construct>();
        foreach (BuildingSaveInfo building in d.Buildings)
        {
            // Buildings already restored are passed in, so two saved buildings of one type do not
            // both land on the same scene building.
            Construct construct = RestoreBuilding(building, constructs.Values);
            if (construct != null)
            {
                constructs[building.Id] = construct;
            }
        }
        // Staff, items and jobs are restored one frame after the buildings are placed.
        yield return null;

        var staff = new Dictionary<int, FilmStaff>();
        foreach (StaffSaveInfo info in d.Staff)
        {
            // Keyed by saved id for the job lookups; a duplicate id keeps the later person.
            staff[info.Info.Id] = RestoreStaff(info, constructs);
        }

        var scenarios = new Dictionary<int, Scenario>();
        foreach (ScenarioSaveInfo info in d.Scenarios)
        {
            scenarios[info.Id] = RestoreScenario(info);
        }
        foreach (FilmSaveInfo info in d.Films)
        {
            // Films are created without a prefab; LoadItem adds them to the inventory, and
            // released ones also go onto the map's list.
            FilmItem film = RestoreFilm(info);
            g.inventory.LoadItem(film);
            if (film.released)
            {
                g.MapMenu.Films.Add(film);
            }
        }
        foreach (DecorationsInfo info in d.Decorations)
        {
            GameObject decoration = Object.Instantiate(g.decorationPrefab);
            decoration.GetComponent<DecorationItem>().SetParams(info.Id, info.DecorationId, info.Maintenance);
            g.inventory.AddItem(decoration.GetComponent<DecorationItem>(), true);
        }
        // The craft grid's bought pages (craft_pages leaves out the first one) before its parts.
        while (g.popUpCraftDecorations.grid.gridPages.Count < g.craft_pages + 1)
        {
            g.popUpCraftDecorations.grid.gridPages.Add(new Grid());
        }
        foreach (CraftPartSaveInfo info in d.CraftParts)
        {
            GameObject partObject = Object.Instantiate(g.decorCraftPartPrefab);
            CraftDecorationPart part = partObject.GetComponent<CraftDecorationPart>();
            part.SetupCraftPart(info.DecorationId, info.Id, info.PartType);
            // The saved id and page are set again after SetupCraftPart, then the part goes into
            // its saved grid cell.
            part.id = info.Id;
            part.gridObj.CellPos = new Vector2(info.CellX, info.CellY);
            part.page_index = info.PageIndex;
            g.inventory.AddItem(part);
            g.popUpCraftDecorations.SetItemFromLoad(part, info.PageIndex);
        }

        // Jobs come after buildings, staff, scripts and films because they look these up by id.
        // Buildings that could not be restored are skipped.
        foreach (BuildingSaveInfo building in d.Buildings.Where(t => constructs.ContainsKey(t.Id)))
        {
            RestoreJobs(building, constructs[building.Id], staff, scenarios);
        }
        foreach (DeckCardSaveInfo card in d.DeckCards)
        {
            g.popUpCardDeck.AddNewCard(card.CardId, card.Type, card.Genres);
        }
        foreach (BoostCardEffect boost in d.Boosts)
        {
            g.boostCards.Add(boost);
            // Each boost's countdown restarts from its saved remaining time.
            Coroutiner.StartCoroutine(Utils.ChangeBoostCardTime(boost.TimeToEndInSeconds, boost));
        }

        g.popUpDailyQuest.LoadQuestJobObservers(d.DailyQuests);
        RestoreShop(d.Shop);
        PopcornManController.LoadInfo((int)d.PopcornManSpawnTime, d.PopcornManFreeAttempts);
        g.popUpGacha.LoadInfo(d.Crowbars, d.PremiumCrowbars);
        RestoreMap(d);
        g.popUpSettingsMenu.LoadStates();

        // When visiting, the tutorial value is copied as it is, and no tutorial resume or quest
        // loading happens.
        if (GameSessionController.IsVisitingAnotherStudio())
        {
            tutorial.currentTutorial = d.TutorialInfo.CurrentTutorial;
        }
        else
        {
            // After a tutorial reload, the tutorial stays where the fresh start put it.
            if (!reloadedByTutorial)
            {
                RestoreTutorial(d.TutorialInfo.CurrentTutorial);
            }
            QuestManager.Instance.LoadQuestsWithoutAnimation();
        }

        // The tiers that the loaded progress reaches are unlocked without a notice.
        AchievementsManager.Instance.CheckAchievements();
        // Set last, so no save can go out while the rebuild is only partly done.
        GameDataWasLoaded = true;
    }

    /// <summary>
    /// A building already in the scene (the same id, else the same type) takes the saved state;
    /// any other is taken from the buildings buffer, as placing one does.
    /// </summary>
    private static Construct RestoreBuilding(BuildingSaveInfo info, IEnumerable<Construct> restored)
    {
        GlobalVars g = GlobalVars.Instance;
        // Candidates are scene buildings of the same type not yet used by this load. For example,
        // with scene hangar id 3, a saved hangar 3 takes it, and a second saved hangar comes from
        // the buffer.
        List<Construct> free = g.allConstructs.Where(t => !restored.Contains(t) && t.type == info.Type).ToList();
        Construct construct = free.FirstOrDefault(t => t.Id == info.Id) ?? free.FirstOrDefault();
        if (construct == null)
        {
            BuildingsBuffer buffer = g.popUpShop.placeBuilding.GetComponent<PlaceBuilding>().buildingsBuffer;
            // With no building of this type in the buffer, the saved building is skipped. Its jobs
            // are dropped, and so are staff links to it as a trailer.
            GameObject building = buffer.GetParent(info.Type);
            if (building == null)
            {
                Debug.LogWarning("No building of type " + info.Type + " to load the save into");
                return null;
            }
            building.transform.parent = buffer.transform.parent;
            building.SetActive(true);
            construct = building.GetComponent<Construct>();
            // A buffer building may already be registered, so it is added only once.
            if (!g.allConstructs.Contains(construct))
            {
                g.allConstructs.Add(construct);
            }
        }

        construct.transform.position = new Vector3(info.X, info.Y, info.Z);
        construct.type = info.Type;
        // The scene building takes the saved id, which later saves and the id lookups use.
        construct.Id = info.Id;
        construct.buildingLvl = info.Level;
        if (info.UnderConstruction)
        {
            // Remaining and full build times are rounded up; for example, 12.3 seconds restarts as
            // 13.
            construct.StartBuildNewOffice(Mathf.CeilToInt(info.TimeToBuild), 0, 0, Mathf.CeilToInt(info.FullTimeToBuild), 0);
        }
        else
        {
            construct.ShowLevel();
        }
        if (construct == g.mainOffice)
        {
            // The main office level counter follows the restored building, overriding the value
            // from SyncValues.
            g.MainOfficeLevel = info.Level;
        }
        return construct;
    }

    private static FilmStaff RestoreStaff(StaffSaveInfo save, Dictionary<int, Construct> constructs)
    {
        GlobalVars g = GlobalVars.Instance;
        StaffInfo info = save.Info;
        GameObject person = Object.Instantiate(g.commonPersonPrefab);
        person.tag = info.StaffType.ToString();
        // New staff start at a random x between -500 and 500.
        person.transform.position = new Vector3(UnityEngine.Random.Range(-500f, 500f), -105, -100);
        PersonController pc = person.GetComponent<PersonController>();
        pc.isPremium = info.IsPrem;
        pc.InstantiateUsualPerson(info.StaffType, info.Id, info.Gender, info.Name, info.HeadId, info.BodyId, info.LegsId);
        person.SetActive(true);

        FilmStaff fs = person.GetComponent<FilmStaff>();
        // The first two main skills are overwritten after the person is set up, so the saved
        // skills replace any that setup gave.
        List<StaffSkills> skills = fs.GetMainSkills();
        skills[0].genre = info.FirstSkillGenre;
        skills[0].skill = info.FirstSkillValue;
        skills[1].genre = info.SecondSkillGenre;
        skills[1].skill = info.SecondSkillValue;
        fs.lvl = info.Lvl;
        fs.SetExp(info.Expirience);
        fs.visuals = info.Visuals;
        fs.freeSkillPoints = save.FreeSkillPoints;
        // A person is settled only into a trailer that was restored; otherwise they live in none.
        if (save.TrailerId >= 0 && constructs.ContainsKey(save.TrailerId))
        {
            fs.SettleToTrailer(constructs[save.TrailerId]);
        }
        fs.icon.GetComponent<CharInfo>().SetParams(fs);
        fs.icon.SetActive(false);
        g.allStaff.Add(pc);

        // A person with education time left cannot be used, and their education timer resumes from
        // the saved seconds.
        if (save.EducationTimeLeft > 0)
        {
            fs.canBeUsed = false;
            fs.icon.GetComponent<EducationCard>().SetFromLoad(save.EducationTimeLeft);
        }
        return fs;
    }

    private static Scenario RestoreScenario(ScenarioSaveInfo info)
    {
        GlobalVars g = GlobalVars.Instance;
        GameObject go = Object.Instantiate(g.scenarioPref);
        go.name = info.Name;
        // Scripts are kept inactive and out of view under the inventory; only the Scenario
        // component's data matters.
        go.transform.position = new Vector3(0, -10000, 0);
        go.transform.parent = g.inventory.transform;
        go.SetActive(false);

        Scenario scenario = go.GetComponent<Scenario>();
        scenario.id = info.Id;
        scenario.genre = info.Genre;
        scenario.multigenres = new List<FilmGenres>(info.Multigenres);
        scenario.FilmTier = info.FilmTier;
        scenario.price = info.Price;
        scenario.budgetToTake = info.BudgetToTake;
        scenario.story = info.Story;
        scenario.numberOfScenes = info.NumberOfScenes;
        scenario.actorsCount = info.ActorsCount;
        scenario.numberOfScriptWritters = info.NumberOfScriptWritters;
        scenario.shootTimeInSeconds = info.ShootTimeInSeconds;
        g.inventory.AddItem(scenario);
        return scenario;
    }

    private static FilmItem RestoreFilm(FilmSaveInfo info)
    {
        // Films get an empty GameObject with a FilmItem added, named after the film and placed out
        // of view under the inventory.
        var go = new GameObject(info.Name);
        go.transform.parent = GlobalVars.Instance.inventory.transform;
        go.transform.position = new Vector3(0, -10000, 0);
        FilmItem f = go.AddComponent<FilmItem>();
        f.id = info.Id;
        f.genre = info.Genre;
        f.multigenres = new List<FilmGenres>(info.Multigenres);
        f.FilmTier = info.FilmTier;
        f.story = info.Story;
        f.acting = info.Acting;
        f.direction = info.Direction;
        f.cinematography = info.Cinematography;
        f.actorsCount = info.ActorsCount;
        f.actorName = info.ActorName;
        f.directorName = info.DirectorName;
        f.CharactersIdsList = new List<int>(info.CharactersIds);
        f.ExtraCharactersIdsList = new List<int>(info.ExtraCharactersIds);
        f.scenesToCast = new List<int>(info.ScenesToCast);
        f.budget = info.Budget;
        f.budgetToTake = info.BudgetToTake;
        f.budgetToTakeOnlyFromCrew = info.BudgetToTakeOnlyFromCrew;
        f.budgetTaken = info.BudgetTaken;
        f.movieMagicToTake = info.MovieMagicToTake;
        f.budgetToTakeModificator = info.BudgetToTakeModificator;
        f.budgetToTakeDecorationsModificator = info.BudgetToTakeDecorationsModificator;
        f.budgetToTakePrCardsModificator = info.BudgetToTakePrCardsModificator;
        f.budgetToTakeVfxCardsModificator = info.BudgetToTakeVfxCardsModificator;
        f.movieMagicToTakeModificator = info.MovieMagicToTakeModificator;
        f.famePointsBonus = info.FamePointsBonus;
        f.famePointsBonusInPercents = info.FamePointsBonusInPercents;
        f.stinkyRating = info.StinkyRating;
        f.scriptingDurationTimeInSeconds = info.ScriptingDurationTimeInSeconds;
        f.filmingDurationTimeInSeconds = info.FilmingDurationTimeInSeconds;
        f.released = info.Released;
        f.doneMarketing = info.DoneMarketing;
        f.doneVFX = info.DoneVfx;
        f.goodVfx = info.GoodVfx;
        f.cinemaMiniGameDone = info.CinemaMiniGameDone;
        f.usedMarketingCardsList = new List<int>(info.UsedMarketingCards);
        f.usedVfxCardsList = new List<int>(info.UsedVfxCards);
        f.SplitRevenue = info.SplitRevenue;
        f.SplitRevenueTimeInSeconds = info.SplitRevenueTimeInSeconds;
        f.splitRevenueTimeInSecondsRemaining = info.SplitRevenueTimeLeft;
        f.icon.SetActive(false);
        return f;
    }

    /// <summary>Gives a trailer its places and starts again the script writing, the shooting, the research and the post-production that were under way.</summary>
    private static void RestoreJobs(BuildingSaveInfo info, Construct construct, Dictionary<int, FilmStaff> staff, Dictionary<int, Scenario> scenarios)
    {
        // A level outside the building's level list restores no jobs. Level 1 uses list index 0.
        if (info.Level < 1 || info.Level > construct.buildingLvls.Count)
        {
            return;
        }
        GameObject level = construct.buildingLvls[info.Level - 1];

        // true includes inactive children, since the saved level's objects may not be active yet.
        TrailerController trailer = level.GetComponentsInChildren<TrailerController>(true).FirstOrDefault();
        // A TrailerSlots value of 0 keeps the trailer's current count.
        if (trailer != null && info.TrailerSlots > 0)
        {
            trailer.TrailerSlotsCount = info.TrailerSlots;
        }

        ScriptingJobSaveInfo scripting = info.Scripting;
        ScriptersOfficeStage office = level.GetComponentsInChildren<ScriptersOfficeStage>(true).FirstOrDefault();
        if (scripting != null && office != null)
        {
            // Scripters whose ids did not come back as staff are left out, and the job starts with
            // the rest.
            List<FilmStaff> scripters = scripting.ScripterIds.Where(staff.ContainsKey).Select(t => staff[t]).ToList();
            office.StartScript(scripters, scripting.Genre, Mathf.CeilToInt(scripting.TimeLeft), Mathf.CeilToInt(scripting.FullTime),
                scripting.CharacterExp, scripting.Price, scripting.ScriptName, scripting.Multigenres, false, 0, null);
        }

        ShootingJobSaveInfo shooting = info.Shooting;
        FilmMaking hangar = level.GetComponentsInChildren<FilmMaking>(true).FirstOrDefault();
        // Shooting resumes only when its script was restored; a missing director or cameraman
        // becomes null.
        if (shooting != null && hangar != null && scenarios.ContainsKey(shooting.ScriptId))
        {
            hangar.SetParamsForStartCast(
                staff.ContainsKey(shooting.DirectorId) ? staff[shooting.DirectorId] : null,
                staff.ContainsKey(shooting.CameramanId) ? staff[shooting.CameramanId] : null,
                shooting.ActorIds.Where(staff.ContainsKey).Select(t => staff[t]).ToList(),
                shooting.Sets, scenarios[shooting.ScriptId], shooting.Decorations, shooting.Budget,
                Mathf.CeilToInt(shooting.TimeLeft), shooting.FullTime, 0, false, 0);
            hangar.FamePointsBonus = shooting.FamePointsBonus;
        }

        ResearchJobSaveInfo research = info.Research;
        ResearchLabStage lab = level.GetComponentsInChildren<ResearchLabStage>(true).FirstOrDefault();
        if (research != null && lab != null)
        {
            // The research card effect is rebuilt from its type and id, and the times are rounded
            // up.
            lab.StartResearch(Utils.CreateResearchedCardEffect(research.Type, research.CardId),
                Mathf.CeilToInt(research.TimeLeft), Mathf.CeilToInt(research.FullTime));
        }

        PostProductionJobSaveInfo postProduction = info.PostProduction;
        PostProdOfficeStage vfx = level.GetComponentsInChildren<PostProdOfficeStage>(true).FirstOrDefault();
        // The post-production film is looked up by id among the inventory films loaded above.
        FilmItem film = postProduction == null ? null : GlobalVars.Instance.inventory.GetFilms().FirstOrDefault(t => t.id == postProduction.FilmId);
        if (film != null && vfx != null)
        {
            vfx.SetParams(film, postProduction.WorkerIds.Where(staff.ContainsKey).Select(t => staff[t]).ToList(), postProduction.Cards,
                Mathf.CeilToInt(postProduction.TimeLeft), postProduction.FullTime);
        }
    }

    private static void RestoreShop(ShopSaveInfo info)
    {
        PopUpShop shop = GlobalVars.Instance.popUpShop;
        // The saved remaining seconds become an absolute time again; for example, 30 seconds at
        // Time.time 500 gives 530.
        shop.time = Time.time + info.ResumesTimeLeft;
        // Candidates go back by slot index, up to the shorter of the two lists; null slots stay as
        // they are.
        for (int i = 0; i < shop.staffCards.Count && i < info.Candidates.Count; i++)
        {
            if (info.Candidates[i] != null)
            {
                shop.staffCards[i].SetStaffFromLoad(info.Candidates[i]);
            }
        }
        // Daily deals are loaded only when some were saved; otherwise the shop keeps its own.
        if (info.DailyDeals.Count > 0)
        {
            shop.LoadInfoAboutDailyDeals((int)info.SecondsUntillNewDeal, info.DailyDeals);
        }
    }

    private static void RestoreMap(GameSaveData d)
    {
        Map map = GlobalVars.Instance.MapMenu;
        foreach (MapRegion region in map.MapRegions)
        {
            // A load only opens regions; one open in the scene stays open even when the save does
            // not list it.
            region.IsOpen = region.IsOpen || d.UnlockedRegions.Contains(region.Name);
        }
        foreach (MapTownSaveInfo info in d.Towns)
        {
            // Towns are matched by name, and a saved town missing from the map is skipped.
            MapTown town = map.Towns.FirstOrDefault(t => t.Name == info.Name);
            if (town == null)
            {
                continue;
            }
            town.WasOfficeOpened = info.WasOfficeOpened;
            town.TownWithOffice.SetActive(info.WasOfficeOpened);
            town.TownWithoutOffice.SetActive(!info.WasOfficeOpened);
            if (info.BuildingType == MapBuildingType.None)
            {
                continue;
            }

            town.SetBuildingAfterLoad(info.BuildingType);
            switch (info.BuildingType)
            {
                case MapBuildingType.Store:
                    // The store gets back only its level; the other values are passed as 0.
                    town.BuildingStore.SetParamsAfterLoad(info.BuildingLevel, 0, 0, 0);
                    break;
                case MapBuildingType.FanClub:
                    town.BuildingFanClub.SetLevelAfterLoad(info.BuildingLevel);
                    break;
                case MapBuildingType.Workshop:
                    // A ready order takes priority over one in process. Its items are set without
                    // a timer, while an order in process restarts its countdown.
                    if (info.OrderReady)
                    {
                        town.BuildingWorkshop.SetOrderParams(info.OrderPremium, info.OrderDecorations);
                    }
                    else if (info.OrderInProcess)
                    {
                        town.BuildingWorkshop.DoStandartOrderAfterLoad(info.OrderTimeLeft, info.OrderPremium, info.OrderDecorations);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Puts the tutorials where the save left them: a save made at a tutorial checkpoint resumes
    /// with the next tutorial quest, as finishing the previous tutorial does.
    /// </summary>
    private static void RestoreTutorial(Tutorials current)
    {
        TutorialController tutorial = GameUIManager.tutorialController;
        // The saved value names the tutorial that comes next. It is reached by completing the
        // previous one; for example, a saved QuestAndHiring completes the build scriptwriters
        // office tutorial.
        switch (current)
        {
            case Tutorials.BuildScriptwritersOffice:
                tutorial.CompleteShootingFilmTutorial();
                break;
            case Tutorials.QuestAndHiring:
                tutorial.CompleteBuildScriptwritersOfficeTutorial();
                break;
            case Tutorials.ScriptingScenario:
                tutorial.CompleteQuestsAndHiringTutorial();
                break;
            case Tutorials.TutorialCompleted:
                tutorial.currentTutorial = Tutorials.TutorialCompleted;
                // With the tutorials complete, every menu button is shown at once.
                GlobalVars.Instance.menuController.ShowAllButtons();
                break;
            default:
                // Any other tutorial value is set as it is, with no completion step.
                tutorial.currentTutorial = current;
                break;
        }
    }

    #endregion
}
