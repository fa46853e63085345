/*
 * Tracks progress toward one daily quest job. SetParams stores the job and subscribes one handler
 * to the Messenger event for that job type. Each handler returns at once if the job is already
 * done; otherwise it adds to a running count, raises OnJobChanged with the new total, then calls
 * CheckFinish. Most events add one, while the movie-magic and money events add the amount they
 * carry. CheckFinish sets the completed flag and raises OnCompleteJob, and OnDestroy reads the job
 * type stored by SetParams to remove the same listener it added.
 */
using System;
using UnityEngine;

public class DailyQuestJobObserver : MonoBehaviour
{
    /// <summary>
    /// Both events start with an empty handler, so they can be invoked directly without a null
    /// check even when nobody has subscribed.
    /// </summary>
    public event Action OnCompleteJob = () => { };
    public event Action<int> OnJobChanged = i => { };

    private DailyQuestJob _questJob;

    /// <summary>
    /// Every Observe handler checks this flag first, so events arriving after completion are
    /// ignored. Only CheckFinish sets it, and nothing here clears it.
    /// </summary>
    private bool _questJobCompleted;

    /// <summary>
    /// Progress toward the job's target. For EarnMm and EarnDollar it is a sum of the amounts
    /// received; for every other type it counts events.
    /// </summary>
    private int _count;

    public bool QuestJobCompleted
    {
        get { return _questJobCompleted; }
    }

    public DailyQuestJob QuestJob
    {
        get { return _questJob; }
    }

    public int Count
    {
        get { return _count; }
        // Setting the count raises no OnJobChanged and runs no CheckFinish, so a caller restoring
        // progress must call CheckFinish itself, as PopUpDailyQuest.LoadQuestJobObservers does
        // after loading.
        set { _count = value; }
    }

    /// <summary>
    /// Adds exactly one listener, chosen by job type. A job type with no case here gets no
    /// listener, so its count can change only through the Count setter.
    /// </summary>
    public void SetParams(DailyQuestJob questJob)
    {
        _questJob = questJob;

        switch (_questJob.JobType)
        {
            case DailyQuestJobType.WriteScript:
                Messenger<Scenario>.AddListener("writeScript", ObserveScenario);
                break;
            case DailyQuestJobType.ShootMovie:
                Messenger<FilmItem>.AddListener("shootFilm", ObserveFilm);
                break;
            case DailyQuestJobType.AddVfx:
                Messenger<FilmItem>.AddListener("vfxFilm", ObserveVfx);
                break;
            case DailyQuestJobType.AddPr:
                Messenger.AddListener("usingMarketingCard", ObserveMarketingCards);
                break;
            // The three contract job types all listen to the same "buildingContract" event with
            // the same handler. ObserveBuildingContract then filters by building type, so each
            // observer counts only its own kind of contract.
            case DailyQuestJobType.MakeContractScript:
                Messenger<Construct>.AddListener("buildingContract", ObserveBuildingContract);
                break;
            case DailyQuestJobType.MakeContractHangar:
                Messenger<Construct>.AddListener("buildingContract", ObserveBuildingContract);
                break;
            case DailyQuestJobType.MakeContractVFX:
                Messenger<Construct>.AddListener("buildingContract", ObserveBuildingContract);
                break;
            case DailyQuestJobType.OrderDelivery:
                Messenger.AddListener("usingOrderDelivery", ObserveOrderDelivery);
                break;
            case DailyQuestJobType.OpenOffice:
                Messenger.AddListener("openingOffice", ObserveOpenOffice);
                break;
            case DailyQuestJobType.CollectMoneyMap:
                Messenger.AddListener("collectingMapMoney", ObserveCollectMoneyMap);
                break;
            case DailyQuestJobType.GetPrCard:
                Messenger.AddListener("buyingMarketingCard", ObserveBuyingMarketingCard);
                break;
            case DailyQuestJobType.SpeedUp:
                Messenger.AddListener("speedUpAction", ObserveSpeedUp);
                break;
            case DailyQuestJobType.EarnMm:
                // These two events carry an int amount rather than signalling a single action, and
                // their handlers add that amount to the count.
                Messenger<int>.AddListener("gettingMovieMagic", ObserveGettingMovieMagic);
                break;
            case DailyQuestJobType.EarnDollar:
                Messenger<int>.AddListener("gettingMoney", ObserveGettingMoney);
                break;
            case DailyQuestJobType.BuyItem:
                Messenger.AddListener("buyingItem", ObserveBuyingItem);
                break;
            case DailyQuestJobType.CraftDecor:
                Messenger.AddListener("craftingDecoration", ObserveCraftingDecoration);
                break;
            case DailyQuestJobType.CraftItem:
                Messenger.AddListener("craftingItem", ObserveCraftingItem);
                break;
            case DailyQuestJobType.HireChar:
                Messenger.AddListener("hiringCharacter", ObserveHiringCharacter);
                break;
            case DailyQuestJobType.FinishResearch:
                Messenger.AddListener("finishingResearch", ObserveFinishingResearch);
                break;
            case DailyQuestJobType.TrainChar:
                Messenger.AddListener("trainingCharacter", ObserveTrainingCharacter);
                break;
        }
    }

    private void ObserveScenario(Scenario scenario)
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveFilm(FilmItem film)
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveVfx(FilmItem film)
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveMarketingCards()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveOrderDelivery()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveBuildingContract(Construct construct)
    {
        if (_questJobCompleted) return;

        // Because && binds tighter than ||, each line pairs one building type with one job type.
        // For example, a hangar contract seen by a MakeContractScript observer matches none of the
        // pairs and leaves the count unchanged.
        if (construct.type == BuildingType.scriptWrittersOffice && _questJob.JobType == DailyQuestJobType.MakeContractScript
            || construct.type == BuildingType.hangar && _questJob.JobType == DailyQuestJobType.MakeContractHangar
            || construct.type == BuildingType.postproduction && _questJob.JobType == DailyQuestJobType.MakeContractVFX)
        {
            _count++;
            OnJobChanged(_count);
        }

        // Runs even when the construct did not match. In that case it re-checks the unchanged
        // count.
        CheckFinish();
    }

    private void ObserveOpenOffice()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveCollectMoneyMap()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveBuyingMarketingCard()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveSpeedUp()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveGettingMovieMagic(int movieMagic)
    {
        if (_questJobCompleted) return;

        // The amount is added as received. For example, with a target of 50000, payments of 30000
        // and then 30000 give 30000 and then 60000, and the job completes on the second payment.
        _count += movieMagic;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveGettingMoney(int dollars)
    {
        if (_questJobCompleted) return;

        _count += dollars;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveBuyingItem()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveCraftingDecoration()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveCraftingItem()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveHiringCharacter()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);
        CheckFinish();
    }

    private void ObserveFinishingResearch()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);

        CheckFinish();
    }

    private void ObserveTrainingCharacter()
    {
        if (_questJobCompleted) return;

        _count++;
        OnJobChanged(_count);

        CheckFinish();
    }

    public void CheckFinish()
    {
        // The >= lets an overshoot complete the job, which matters for the summed money and
        // movie-magic jobs. The second test means a target of 0 or below never completes. This
        // method does not check _questJobCompleted, so every call made while the count meets the
        // target raises OnCompleteJob again.
        if (_count >= _questJob.Count && _questJob.Count > 0)
        {
            Debug.Log("Daily quest completed " + _questJob.JobType);
            // The flag is set before OnCompleteJob is raised, so the handlers ignore any event
            // that reaches this observer afterwards.
            _questJobCompleted = true;
            OnCompleteJob();
        }
    }

    /// <summary>
    /// Mirrors the switch in SetParams. Each removal must use the same event name, payload type and
    /// handler that were used when the listener was added, or the listener stays registered after
    /// this component is gone.
    /// </summary>
    void OnDestroy()
    {
        switch (_questJob.JobType)
        {
            case DailyQuestJobType.WriteScript:
                Messenger<Scenario>.RemoveListener("writeScript", ObserveScenario);
                break;
            case DailyQuestJobType.ShootMovie:
                Messenger<FilmItem>.RemoveListener("shootFilm", ObserveFilm);
                break;
            case DailyQuestJobType.AddVfx:
                Messenger<FilmItem>.RemoveListener("vfxFilm", ObserveVfx);
                break;
            case DailyQuestJobType.AddPr:
                Messenger.RemoveListener("usingMarketingCard", ObserveMarketingCards);
                break;
            case DailyQuestJobType.MakeContractScript:
                Messenger<Construct>.RemoveListener("buildingContract", ObserveBuildingContract);
                break;
            case DailyQuestJobType.MakeContractHangar:
                Messenger<Construct>.RemoveListener("buildingContract", ObserveBuildingContract);
                break;
            case DailyQuestJobType.MakeContractVFX:
                Messenger<Construct>.RemoveListener("buildingContract", ObserveBuildingContract);
                break;
            case DailyQuestJobType.OrderDelivery:
                Messenger.RemoveListener("usingOrderDelivery", ObserveOrderDelivery);
                break;
            case DailyQuestJobType.OpenOffice:
                Messenger.RemoveListener("openingOffice", ObserveOpenOffice);
                break;
            case DailyQuestJobType.CollectMoneyMap:
                Messenger.RemoveListener("collectingMapMoney", ObserveCollectMoneyMap);
                break;
            case DailyQuestJobType.GetPrCard:
                Messenger.RemoveListener("buyingMarketingCard", ObserveBuyingMarketingCard);
                break;
            case DailyQuestJobType.SpeedUp:
                Messenger.RemoveListener("speedUpAction", ObserveSpeedUp);
                break;
            case DailyQuestJobType.EarnMm:
                Messenger<int>.RemoveListener("gettingMovieMagic", ObserveGettingMovieMagic);
                break;
            case DailyQuestJobType.EarnDollar:
                Messenger<int>.RemoveListener("gettingMoney", ObserveGettingMoney);
                break;
            case DailyQuestJobType.BuyItem:
                Messenger.RemoveListener("buyingItem", ObserveBuyingItem);
                break;
            case DailyQuestJobType.CraftDecor:
                Messenger.RemoveListener("craftingDecoration", ObserveCraftingDecoration);
                break;
            case DailyQuestJobType.CraftItem:
                Messenger.RemoveListener("craftingItem", ObserveCraftingItem);
                break;
            case DailyQuestJobType.HireChar:
                Messenger.RemoveListener("hiringCharacter", ObserveHiringCharacter);
                break;
            case DailyQuestJobType.FinishResearch:
                Messenger.RemoveListener("finishingResearch", ObserveFinishingResearch);
                break;
            case DailyQuestJobType.TrainChar:
                Messenger.RemoveListener("trainingCharacter", ObserveTrainingCharacter);
                break;
        }
    }
}
