/*
 * Tracks progress on one quest job and reports when it is done. SetParams stores the job and a
 * completion callback, then subscribes, by job type, to the matching Messenger broadcasts. Each
 * handler checks the event against the job's requirement object, either adds one to _count or sets
 * it to an absolute total, raises OnJobChanged and calls CheckFinish. CheckQuestJobDone replays
 * existing game state through the same handlers after a load, resetting _count first. SetParams
 * must run before anything else, because every handler reads _questJob; once the job is complete,
 * handlers return early.
 */
using System;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class QuestJobObserver : MonoBehaviour
{
    /// <summary>
    /// Both events start with an empty delegate, so they can be invoked directly even when nothing
    /// has subscribed.
    /// </summary>
    public event Action OnCompleteJob = () => { };
    public event Action<int> OnJobChanged = i => { };

    private SecuredQuestJob _questJob;
    private bool _questJobCompleted;
    /// <summary>
    /// Progress toward _questJob.Count. Most handlers add one per matching event, but the
    /// territory, resume-slot and office handlers overwrite it with a total taken from the event.
    /// </summary>
    private int _count;

    /// <summary>
    /// Supplied by SetParams and invoked by CheckFinish just before OnCompleteJob, so it must not
    /// be null when the job finishes.
    /// </summary>
    private Action _onCompleteQuestJob;

    public bool QuestJobCompleted
    {
        get { return _questJobCompleted; }
    }

    public SecuredQuestJob QuestJob
    {
        get { return _questJob; }
    }

    public int Count
    {
        get { return _count; }
        // Setting progress here does not call CheckFinish, so completion is only re-evaluated on
        // the next handler call or an explicit CheckFinish.
        set { _count = value; }
    }

    /// <summary>
    /// Установка начальных настроек
    /// </summary>
    /// <param name="questJob"></param>
    /// <param name="onCompleteQuestJob"></param>
    public void SetParams(SecuredQuestJob questJob, Action onCompleteQuestJob)
    {
        _questJob = questJob;
        _onCompleteQuestJob = onCompleteQuestJob;

        // Only the listeners for this job's type are registered, and job types missing from this
        // switch get none. ActionWithTown registers both ObserveActionWithTown overloads: the
        // one-string form for opening a town and the string-and-level form for upgrades. No
        // listener is removed in this class.
        switch (_questJob.JobType)
        {
            case QuestJobType.Scenario:
                Messenger<Scenario>.AddListener("writeScript", ObserveScenario);
                break;
            case QuestJobType.Film:
                Messenger<FilmItem>.AddListener("shootFilm", ObserveFilm);
                break;
            case QuestJobType.Vfx:
                Messenger<FilmItem>.AddListener("vfxFilm", ObserveVfx);
                break;
            case QuestJobType.Research:
                Messenger<int>.AddListener("research", ObserveResearch);
                break;
            case QuestJobType.Building:
                Messenger<Construct>.AddListener("buildingUpgrade", ObserveBuilding);
                break;
            case QuestJobType.RunFilm:
                Messenger<FilmItem>.AddListener("releaseFilm", ObserveReleaseFilm);
                break;
            case QuestJobType.ActionWithCharacter:
                Messenger<FilmStaff>.AddListener("actionWithCharacter", ObserveActionWithCharacter);
                Messenger<FilmStaff>.AddListener("actionWithCharacterLevelUp", ObserveActionWithCharacterLevelUp);
                break;
            case QuestJobType.ActionWithTown:
                Messenger<string>.AddListener("openTown", ObserveActionWithTown);
                Messenger<string, int>.AddListener("upgradeTown", ObserveActionWithTown);
                break;
            case QuestJobType.Contract:
                Messenger.AddListener("contract", ObserveContract);
                break;
            case QuestJobType.BuildingContract:
                Messenger<Construct>.AddListener("buildingContract", ObserveBuildingContract);
                break;
            case QuestJobType.CreateDecoration:
                Messenger<int>.AddListener("createDecoration", ObserveCreateDecoration);
                break;
            case QuestJobType.OpenRegion:
                Messenger<string>.AddListener("openRegion", ObserveOpenRegion);
                break;
            case QuestJobType.JoinGuild:
                Messenger.AddListener("joinGuild", ObserveJoinGuild);
                break;
            case QuestJobType.BuyNewTerritory:
                Messenger<int>.AddListener("buyNewTerritory", ObserveBuyNewTerritory);
                break;
            case QuestJobType.OrderDelivery:
                Messenger.AddListener("usingOrderDelivery", ObserveOrderDelivery);
                break;
            case QuestJobType.OpenResumeSlot:
                Messenger<int>.AddListener("openResumeSlot", ObserveOpenResumeSlot);
                break;
            case QuestJobType.GetAchievementReward:
                Messenger.AddListener("getAchievementReward", ObserveGetAchievementReward);
                break;
            case QuestJobType.OpenOfficeInTown:
                Messenger<int>.AddListener("openOfficeInTown", ObserveOpenOfficeInTown);
                break;
        }
    }

    /// <summary>
    /// Проверка выполнения квеста при загрузке сцены
    /// </summary>
    public void CheckQuestJobDone()
    {
        // Only the job types listed here are rebuilt from saved state. Scenario, Film, Vfx,
        // RunFilm, Contract and the other unlisted types gain progress only from live broadcasts.
        switch (_questJob.JobType)
        {
            case QuestJobType.Research:
                // The reset stops a repeated load check from counting the same cards twice.
                _count = 0;
                // Each researched card id goes through ObserveResearch as if it had just been
                // researched. Example: three researched cards and a job Count of 2 with ResearchId
                // 0 bring _count to 2 on the second card and complete the job. The third call then
                // takes the completed branch, which pins _count at 2.
                foreach (var researchCard in GlobalVars.Instance.researchedCardIdsDictionary)
                    ObserveResearch(researchCard.Key);
                break;
            case QuestJobType.OpenRegion:
                _count = 0;
                foreach (var mapRegion in GlobalVars.Instance.MapMenu.MapRegions.Where(t => t.IsOpen))
                {
                    ObserveOpenRegion(mapRegion.Name);
                }
                break;
            case QuestJobType.ActionWithTown:
                _count = 0;
                // The first pass treats every town with an opened office as an "Open" action for
                // that town's name.
                foreach (var mapRegion in GlobalVars.Instance.MapMenu.Towns.Where(t => t.WasOfficeOpened))
                {
                    ObserveActionWithTown(mapRegion.Name);
                }

                // The second pass reports one upgrade per town that has an office and any
                // building, preferring FanClub, then Store, then Workshop. Workshop is always
                // reported at level 1. Example: a town with a level-3 FanClub and a level-2 Store
                // reports only ("FanClub", 3).
                foreach (var mapRegion in GlobalVars.Instance.MapMenu.Towns.Where(t => t.WasOfficeOpened && (t.BuildingFanClub != null || t.BuildingStore != null || t.BuildingWorkshop != null)))
                {
                    ObserveActionWithTown((mapRegion.BuildingFanClub != null
                        ? "FanClub"
                        : mapRegion.BuildingStore != null
                            ? "Store"
                            : "Workshop"),
                        mapRegion.BuildingFanClub != null
                            ? mapRegion.BuildingFanClub.FanClubLevel
                            : (mapRegion.BuildingStore != null ? mapRegion.BuildingStore.StoreLevel : 1));
                }
                
                break;
            case QuestJobType.ActionWithCharacter:
                _count = 0;
                // Hire checks run for all staff first, then level-up checks. Both share _count,
                // but each handler filters on ActionType, so only one of the two loops can add
                // progress for a given job.
                foreach (var staff in GlobalVars.Instance.allStaff)
                {
                    ObserveActionWithCharacter(staff.GetComponent<FilmStaff>());
                }

                foreach (var staff in GlobalVars.Instance.allStaff)
                {
                    ObserveActionWithCharacterLevelUp(staff.GetComponent<FilmStaff>());
                }
                break;
            case QuestJobType.Building:
                _count = 0;
                // Buildings still under construction are left out, so only finished constructs can
                // count.
                foreach (var construct in GlobalVars.Instance.allConstructs.Where(t => t.state != Construct.States.underConstruction))
                {
                    ObserveBuilding(construct);
                }
                break;
            case QuestJobType.BuyNewTerritory:
                _count = 0;
                // The territory total is the sum of right-side and left-side expansions, passed as
                // an absolute count rather than as an increment.
                ObserveBuyNewTerritory(GlobalVars.Instance.rightSideExpanded + GlobalVars.Instance.leftSideExpanded);
                break;
            case QuestJobType.OpenResumeSlot:
                _count = 0;
                ObserveOpenResumeSlot(GlobalVars.Instance.shopStaffSlotsCount);
                break;
            case QuestJobType.OpenOfficeInTown:
                _count = 0;
                // Passes the number of towns whose office has been opened as the absolute
                // progress.
                ObserveOpenOfficeInTown(GlobalVars.Instance.MapMenu.Towns.Count(t => t.WasOfficeOpened));
                break;
            case QuestJobType.CreateDecoration:
                _count = 0;
                    // The loading variant ignores RandomDecoration, so a job with DecorationId 0
                    // gains nothing from existing decorations here.
                    foreach (var decoration in GlobalVars.Instance.inventory.GetDecorationItems())
                    {
                        ObserveCreateDecorationOnLoading(decoration.decor_id);
                    }
                break;
            
        }
    }

    /// <summary>
    /// Counts a written script whose story value meets the required minimum and whose genre
    /// matches. A requirement genre of FilmGenres.None accepts any genre.
    /// </summary>
    private void ObserveScenario(Scenario scenario)
    {
        if (_questJobCompleted)
            return;

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementScenario;
        if (scenario.story >= jobDescription.Story)
        {
            if (scenario.genre == jobDescription.Genre || jobDescription.Genre == FilmGenres.None)
            {
                _count++;
                OnJobChanged(_count);
                CheckFinish();
            }
        }
    }

    /// <summary>
    /// A shot film counts only when acting, direction, cinematography and story all meet their
    /// minimums, the genre matches (None means any), and every required decoration id appears in
    /// scenesToCast. If the requirement is not the film type, the as cast yields null, and the
    /// resulting NullReferenceException is caught and logged below.
    /// </summary>
    private void ObserveFilm(FilmItem film)
    {
        if (_questJobCompleted)
            return;

        Debug.Log("Съемка фильма завершена, проверка квеста");

        try
        {
            var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementFilm;

            if (film.acting >= jobDescription.Acting && film.direction >= jobDescription.Direction &&
                film.cinematography >= jobDescription.Visuals && film.story >= jobDescription.Script)
            {
                if (film.genre == jobDescription.Genre || jobDescription.Genre == FilmGenres.None)
                {
                    Debug.Log(jobDescription.Genre + " " + film.genre);

                    var decorationsIds = true;
                    // With an empty DecorationsIds list the loop never runs and the film passes.
                    // Example: ids {5, 7} against scenesToCast {5} fails on 7, so no progress is
                    // added, although CheckFinish still runs.
                    foreach (ObscuredInt decorationId in jobDescription.DecorationsIds)
                    {
                        if (!film.scenesToCast.Contains(decorationId.GetDecrypted()))
                        {
                            decorationsIds = false;
                            break;
                        }
                    }

                    if (decorationsIds)
                    {
                        _count++;
                        OnJobChanged(_count);
                    }
                    CheckFinish();
                }
            }
        }
        catch (NullReferenceException e)
        {
            Debug.Log("null quest job description requirement, error: " + e);
        }
    }
    /// <summary>
    /// A VFX-finished film of the matching genre counts when VfxId is 0. Otherwise the required
    /// card id must be among the film's used VFX cards.
    /// </summary>
    private void ObserveVfx(FilmItem film)
    {
        if (_questJobCompleted)
            return;

        Debug.Log("_questJob=" + _questJob.Count);

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementVfx;


        if (jobDescription.Genre == film.genre || jobDescription.Genre == FilmGenres.None)
        {
            var allVfxsNullUsed = film.usedVfxCardsList.ToList();

            foreach (int vfxUsedCard in allVfxsNullUsed)
            {
                Debug.Log("USED CARD = " + vfxUsedCard);
            }

            Debug.Log("Requeried CARD = " + jobDescription.VfxId);

            if (jobDescription.VfxId != 0)
            { 
                if (allVfxsNullUsed.Contains((int)jobDescription.VfxId))
                {
                    _count++;
                    OnJobChanged(_count);
                }
            }
            else
            {
                _count++;
                OnJobChanged(_count);
            }
            
            CheckFinish();
        }
    }

    /// <summary>
    /// On the completed branch, _count is set to the job's Count, so replayed events after
    /// completion leave progress showing exactly the target. A ResearchId of 0 makes any card
    /// count.
    /// </summary>
    private void ObserveResearch(int cardId)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementResearch;

        if (jobDescription.ResearchId != 0)
        {
            if (jobDescription.ResearchId == cardId)
            {
                _count++;
                OnJobChanged(_count);
            }
        }
        else
        {
            _count++;
            OnJobChanged(_count);
        }

        CheckFinish();
    }

    /// <summary>
    /// Each construct of the required type at or above the required level adds one, so Count acts
    /// as the number of qualifying buildings. During a load replay, every such existing building
    /// contributes.
    /// </summary>
    private void ObserveBuilding(Construct construct)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuilding;

        if (construct.type == jobDescription.BuildingType && construct.buildingLvl >= jobDescription.BuildingLevel)
        {
            _count++;
            OnJobChanged(_count);
        }

        CheckFinish();
    }

    /// <summary>
    /// Applies the same quality, genre and decoration checks as ObserveFilm. It also requires
    /// budgetToTake to reach Revenue and, when MarketingCardId is nonzero, that marketing card to
    /// be among the used ones. The decorationsIds flag carries both of these extra conditions.
    /// </summary>
    private void ObserveReleaseFilm(FilmItem film)
    {
        if (_questJobCompleted)
            return;

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementRunFilm;

        if (film.acting >= jobDescription.Acting && film.direction >= jobDescription.Direction &&
            film.cinematography >= jobDescription.Visuals && film.story >= jobDescription.Script)
        {
            if (film.genre == jobDescription.Genre || jobDescription.Genre == FilmGenres.None)
            {
                if (film.budgetToTake >= jobDescription.Revenue)
                {
                    var decorationsIds = true;
                    foreach (ObscuredInt decorationId in jobDescription.DecorationsIds)
                    {
                        if (!film.scenesToCast.Contains(decorationId.GetDecrypted()))
                        {
                            decorationsIds = false;
                            break;
                        }
                    }

                    if (jobDescription.MarketingCardId != 0)
                    {
                        if (!film.usedMarketingCardsList.Contains(jobDescription.MarketingCardId))
                            decorationsIds = false;
                    }

                    if (decorationsIds)
                    {
                        _count++;
                        OnJobChanged(_count);
                    }
                    CheckFinish();
                }
            }
        }
    }

    private void ObserveActionWithCharacter(FilmStaff staff)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithCharacter;

        if (jobDescription.ActionType == ActionWithCharacterType.Hire && jobDescription.CharacterType == staff.Type)
        {
            // Because && binds tighter than ||, the check is: genre None, or else (not a
            // post-production worker and the genre matches either of the first two main skills).
            // Post-production workers therefore qualify only when CharacterGenre is None.
            if (jobDescription.CharacterGenre == FilmGenres.None || staff.Type != CharacterType.postProdWorker && (jobDescription.CharacterGenre == staff.mainSkill[0].genre || jobDescription.CharacterGenre == staff.mainSkill[1].genre))
            {
                _count++;
                OnJobChanged(_count);
                Debug.Log("COMPLETED Hire");
            }
        }

        CheckFinish();
    }

    private void ObserveActionWithCharacterLevelUp(FilmStaff staff)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithCharacter;

        // Staff at or above the required level count. Example: Level 3 accepts staff at lvl 3 or
        // 5, but not at lvl 2.
        if (jobDescription.ActionType == ActionWithCharacterType.TakeLevel && jobDescription.CharacterType == staff.Type && jobDescription.Level <= staff.lvl)
        {
            _count++;
            OnJobChanged(_count);
            Debug.Log("COMPLETED TakeLevel");
        }

        CheckFinish();
    }

    private void ObserveActionWithTown(string townName)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithTown;


        // TownId is compared directly with the town name string carried by the "openTown"
        // broadcast.
        if (jobDescription.ActionType == ActionWithTownType.Open && jobDescription.TownId == townName)
        {
            _count++;
            OnJobChanged(_count);
        }
        CheckFinish();
    }

    /// <summary>
    /// Handles upgrade broadcasts. The action type must match the building string, and the level
    /// must match exactly, except that a required Level of 0 accepts only level 1. Example: Level 2
    /// with buildingLevel 3 adds nothing.
    /// </summary>
    private void ObserveActionWithTown(string buildingType, int buildingLevel)
    {
        if (_questJobCompleted)
            return;

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithTown;

        if (jobDescription.ActionType == ActionWithTownType.UpgradeStore && buildingType == "Store")
        {
            if (jobDescription.Level == buildingLevel || (jobDescription.Level == 0 && buildingLevel == 1))
            {
                _count++;
                OnJobChanged(_count);
            }
        }

        if (jobDescription.ActionType == ActionWithTownType.UpgradeFanClub && buildingType == "FanClub")
        {
            if (jobDescription.Level == buildingLevel || (jobDescription.Level == 0 && buildingLevel == 1))
            {
                _count++;
                OnJobChanged(_count);
            }
        }

        if (jobDescription.ActionType == ActionWithTownType.UpgradeWorkshop && buildingType == "Workshop")
        {
            if (jobDescription.Level == buildingLevel || (jobDescription.Level == 0 && buildingLevel == 1))
            {
                _count++;
                OnJobChanged(_count);
            }
        }

        CheckFinish();
    }

    /// <summary>
    /// Every "contract" broadcast adds one, with no further condition.
    /// </summary>
    private void ObserveContract()
    {
        if (_questJobCompleted)
            return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    /// <summary>
    /// Only the construct's type is checked here; its level is ignored.
    /// </summary>
    private void ObserveBuildingContract(Construct construct)
    {
        if (_questJobCompleted)
            return;

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuildingContract;

        if (construct.type == jobDescription.BuildingType)
        {
            _count++;
            OnJobChanged(_count);
        }

        CheckFinish();
    }

    /// <summary>
    /// Used only by the load replay. It counts an existing decoration only when a specific
    /// DecorationId is set and matches.
    /// </summary>
    private void ObserveCreateDecorationOnLoading(int decorationId)
    {
        if (_questJobCompleted)
            return;

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementCreateDecoration;

        if (jobDescription.DecorationId != 0)
        {
            if (decorationId == jobDescription.DecorationId)
            {
                _count++;
                OnJobChanged(_count);
            }
        }

        CheckFinish();
    }

    /// <summary>
    /// A live creation counts when it matches a nonzero DecorationId, or for any decoration when
    /// RandomDecoration is set.
    /// </summary>
    private void ObserveCreateDecoration(int decorationId)
    {
        if (_questJobCompleted)
            return;

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementCreateDecoration;

        if ((jobDescription.DecorationId != 0 && decorationId == jobDescription.DecorationId) || jobDescription.RandomDecoration)
        {
            _count++;
            OnJobChanged(_count);
        }

        CheckFinish();
    }

    /// <summary>
    /// Progress rises only when the opened region's id equals the required RegionId.
    /// </summary>
    private void ObserveOpenRegion(string regionId)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        var jobDescription = _questJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementOpenRegion;

        if (regionId == jobDescription.RegionId)
        {
            _count++;
            OnJobChanged(_count);
        }

        CheckFinish();
    }

    private void ObserveJoinGuild()
    {
        if (_questJobCompleted)
            return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    /// <summary>
    /// Sets the territory total rather than adding to it. Example: with Count 3, a broadcast of 3
    /// completes the job immediately.
    /// </summary>
    private void ObserveBuyNewTerritory(int territoriesCount)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        _count = territoriesCount;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveOrderDelivery()
    {
        if (_questJobCompleted)
            return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    /// <summary>
    /// Like territories, the slot count from the event replaces _count, and completion pins it at
    /// the job's Count.
    /// </summary>
    private void ObserveOpenResumeSlot(int slotsCount)
    {
        if (_questJobCompleted)
        {
            _count = _questJob.Count;
            return;
        }

        _count = slotsCount;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveGetAchievementReward()
    {
        if (_questJobCompleted)
            return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    /// <summary>
    /// Completion depends only on _count reaching the job's Count. With a Count of 0, the first
    /// call completes the job. The completed flag is set before either callback runs, and the
    /// handlers then return early on it.
    /// </summary>
    public void CheckFinish()
    {
        if (_count >= _questJob.Count)
        {
            _questJobCompleted = true;
            _onCompleteQuestJob();
            OnCompleteJob();
        }
    }

    /// <summary>
    /// Sets the office total from the event. Unlike the territory and slot handlers, its completed
    /// branch leaves _count unchanged.
    /// </summary>
    private void ObserveOpenOfficeInTown(int officesCount)
    {
        if (_questJobCompleted)
            return;

        _count = officesCount;
        OnJobChanged(_count);
        CheckFinish();
    }
}
