/*
 * Runs one VFX job at a time for this office. SetParams locks the office, the film and the
 * workers, then starts a coroutine countdown. CompleteTimer ends that countdown; it is reached
 * from the countdown itself, from a speed-up, or from time lost while paused. A tap on the check
 * mark then collects the work. A contract job is paid out and freed inside
 * DoFinishWorkAfterClickMark, but a film job stays busy until the finish pop-up calls
 * BreakPostProd. Every frame the busy flag and time left are copied onto the parent Construct, and
 * the main job state changes are saved.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The VFX (post-production) office at one building level. SetParams sends the VFX workers in with
/// a film and its effect cards and starts the timer; when it runs out the check mark shows, and
/// tapping it collects the work: the finish pop-up for a film (whose closing calls BreakPostProd,
/// which puts the effects on the film) or, for a contract, the contractor's completed contract.
/// </summary>
public class PostProdOfficeStage : MonoBehaviour
{
    /// <summary>
    /// Created for each run of RunTimer under the timer object and destroyed in CompleteTimer.
    /// </summary>
    private tk2dUIProgressBar _progressBar;
    private GameObject _newBuildingRibbon;
    private VfxContract _vfxContract;
    /// <summary>
    /// Set once a run's countdown has ended. It keeps CompleteTimer from running twice and stops
    /// pause time being taken from a finished job.
    /// </summary>
    private bool _timerFinished;
    /// <summary>
    /// Raised by each StartTimer. A RunTimer loop carries the number it started with and stops once
    /// a newer job has raised it, so only one countdown changes time.
    /// </summary>
    private int _jobNumber;

    /// <summary>
    /// Office level. GetMaxVfxLevel compares it with each card's opening level.
    /// </summary>
    public int lvl;
    public GameObject timer;
    public tk2dTextMesh timerLeft;
    public tk2dTextMesh timerRight;
    public GameObject checkMark;
    public Transform leftPoint;
    public Transform rightPoint;
    public ArrowJumping BuildingArrow;
    public ArrowJumping ContracterArrow;
    public PopUpFinishVfx popUpFinishVfx;

    /// <summary>
    /// True from SetParams until the work is collected: for a contract in
    /// DoFinishWorkAfterClickMark, for a film only in BreakPostProd.
    /// </summary>
    public bool busy;
    /// <summary>
    /// Seconds left of the current job.
    /// </summary>
    public ObscuredFloat time;
    /// <summary>
    /// Length of the job in minutes.
    /// </summary>
    public ObscuredFloat fullTime;
    /// <summary>
    /// Null for a contract job.
    /// </summary>
    public FilmItem film;
    public List<FilmStaff> postProdWorkers = new List<FilmStaff>();
    public List<CardEffect> CardEffectsList = new List<CardEffect>();
    /// <summary>
    /// Picks the collect path in DoFinishWorkAfterClickMark and makes BreakPostProd do nothing.
    /// </summary>
    public bool IsForContract;
    public int contractCharacterExp;
    public bool ExpForFilmAddedToCharacters;

    public int StudioExp
    {
        // fullTime is in minutes, so it is turned into seconds first: 5 minutes gives
        // GetExpForAnyAction 300.
        get { return Utils.GetExpForAnyAction((int)((float)fullTime * 60)); }
    }

    private Construct Building
    {
        // Null when the office has no parent, and Update then skips its copy.
        get { return transform.parent != null ? transform.parent.GetComponent<Construct>() : null; }
    }

    void Awake()
    {
        // Needs a child named NewRibbon. The ribbon stays shown until the office is tapped or
        // long-tapped into moving.
        _newBuildingRibbon = transform.FindChild("NewRibbon").gameObject;
    }

    void OnEnable()
    {
        // Listeners are added here and removed in OnDisable, so an inactive office ignores taps
        // and pause-time updates.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<GameObject>.AddListener("Long tap on target", CheckLongTap);
        // The part variant of the long tap goes to the two-argument CheckLongTap overload.
        Messenger<GameObject, int>.AddListener("Long tap on target part", CheckLongTap);
        Messenger<int>.AddListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<GameObject>.RemoveListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.RemoveListener("Long tap on target part", CheckLongTap);
        Messenger<int>.RemoveListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    void Update()
    {
        Construct building = Building;
        if (building != null)
        {
            // Copied every frame so the building reflects the office's current state; time is a
            // countdown in seconds.
            building.AnyProductionActionInProcess = busy;
            building.ActionTime = time;
        }
    }

    public bool IsBusyAndJobIsFinished()
    {
        // After CompleteTimer, time is exactly 0. It can also sit below 0 for a frame when the
        // countdown or pause time overshoots.
        return busy && (float)time <= 0f;
    }

    /// <summary>
    /// The highest VFX card this office level has opened (at least the first).
    /// </summary>
    public int GetMaxVfxLevel()
    {
        // Example: cards 1, 2 and 3 open at levels 1, 3 and 5; with lvl 4 the result is 2. When no
        // card is open, DefaultIfEmpty makes the result 1.
        return GlobalVars.Instance.vfxBalanceParams.Where(t => t.BuildLevelToOpenCard <= lvl).Select(t => (int)t.Id).DefaultIfEmpty(1).Max();
    }

    #region taps

    private bool IsInputBlocked()
    {
        // Taps are ignored while a building is being placed from the shop, while the camera is in
        // its replace state, or while any building is being moved.
        return GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
               GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace);
    }

    private void CheckTap(GameObject go)
    {
        if (IsInputBlocked())
        {
            return;
        }

        // Any tap on the office hides the new-building ribbon, whatever the branch below does.
        if (go == gameObject)
        {
            HideNewRibbon();
        }

        // The branches follow the job's state: an idle office opens film selection, a running job
        // opens the speed-up pop-up, and a finished job is collected.
        if (go == gameObject && !busy)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpSelectFilmForVfx.ShowMenu(this);
        }
        else if (busy && (float)time > 0f)
        {
            // While the job runs, a tap on anything else, the check mark included, ends in this
            // branch and does nothing.
            if (go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpSpeedUpEvents.SetParams(this, IsForContract);
            }
        }
        else if (go == checkMark || (go == gameObject && IsBusyAndJobIsFinished()))
        {
            // Tapping the office itself also collects once the job is done.
            // DoFinishWorkAfterClickMark checks the state again, so a check-mark tap on an idle
            // office does nothing.
            DoFinishWorkAfterClickMark();
        }
    }

    private void CheckLongTap(GameObject go)
    {
        // Moving the building by long tap is only allowed while the office is idle.
        if (IsInputBlocked() || go != gameObject || busy)
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        Construct building = Building;
        // ChangePlace is not called again while the building is already being replaced.
        if (!building.IsReplaceState())
        {
            building.ChangePlace();
            HideNewRibbon();
        }
    }

    private void CheckLongTap(GameObject go, int partNumber)
    {
        // Unlike the one-argument overload, this runs while busy too. partNumber goes to the
        // move-arrow animation.
        if (IsInputBlocked() || go != gameObject)
        {
            return;
        }

        Construct building = Building;
        if (!building.IsReplaceState())
        {
            building.MoveBuildingArrow.StartMovingAnimation(partNumber);
        }
    }

    private void HideNewRibbon()
    {
        _newBuildingRibbon.SetActive(false);
    }

    #endregion

    #region work

    /// <summary>
    /// Starts post-production: timeInSeconds to wait, the same length in minutes kept as
    /// fullTime. A contract has no film; its workers earn contractExp.
    /// </summary>
    public void SetParams(FilmItem newFilm, List<FilmStaff> workers, List<CardEffect> cardEffects, int timeInSeconds, int timeInMinutes,
        bool isForContract = false, int contractExp = 0, VfxContract vfxContract = null)
    {
        // A second call while a job runs is ignored, and the first job is left as it was.
        if (busy)
        {
            return;
        }

        busy = true;
        IsForContract = isForContract;
        contractCharacterExp = contractExp;
        // A contract is kept only for contract jobs, so a film job never finishes a contract.
        _vfxContract = isForContract ? vfxContract : null;
        film = newFilm;
        if (film != null)
        {
            // The film is linked to this office and marked busy until BreakPostProd unlinks it.
            film.vfxOffice = this;
            film.busy = true;
        }
        // Both lists are copied, so later changes to the caller's lists do not reach the running
        // job.
        postProdWorkers = new List<FilmStaff>(workers);
        CardEffectsList = new List<CardEffect>(cardEffects);
        // The seconds drive the countdown and the minutes only feed StudioExp. The two values are
        // not checked against each other.
        time = timeInSeconds;
        fullTime = timeInMinutes;
        ExpForFilmAddedToCharacters = false;

        foreach (FilmStaff worker in postProdWorkers)
        {
            worker.canBeUsed = false;
            // The closure reads the live time, so a worker's busy label counts down. For example,
            // 125.7 seconds left is cut to 125 before formatting.
            worker.getBusyTime = () => Utils.FormatIntToUsualTimeString((int)(float)time, 2);
            worker.pc.MoveToBuilding(leftPoint, rightPoint);
        }

        StartTimer();
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void StartTimer()
    {
        _timerFinished = false;
        _jobNumber++;
        checkMark.SetActive(false);
        Coroutiner.StartCoroutine(RunTimer(_jobNumber));
    }

    private IEnumerator RunTimer(int jobNumber)
    {
        _progressBar = Utils.InstantiateTimeProgressbar(timer.transform);
        // Snapshot of the starting time for the bar. A zero start uses 1 to avoid dividing by
        // zero, and the loop then completes on its first pass.
        float maxTime = (float)time > 0f ? (float)time : 1f;

        while (!_timerFinished && jobNumber == _jobNumber)
        {
            // Checked before subtracting, so time can dip below 0 for one frame. CompleteTimer
            // then sets it to exactly 0.
            if ((float)time <= 0f)
            {
                CompleteTimer();
                yield break;
            }

            if (!timer.activeSelf)
            {
                timer.SetActive(true);
            }
            time -= Time.deltaTime;
            Utils.FormatIntTo2PartsTimeString(timerLeft, timerRight, (int)(float)time);
            // The bar empties from 1 down to 0: 30 of 120 seconds left shows 0.25.
            _progressBar.Value = time / maxTime;

            yield return 0;
        }
    }

    private void CompleteTimer()
    {
        // Both RunTimer and SpeedUpVfx can reach this point; the flag makes any second call do
        // nothing.
        if (_timerFinished)
        {
            return;
        }
        _timerFinished = true;
        time = 0;

        timerLeft.text = string.Empty;
        timerRight.text = string.Empty;
        timer.SetActive(false);
        if (_progressBar != null)
        {
            Destroy(_progressBar.gameObject);
            _progressBar = null;
        }
        // The check mark is the cue to collect; the job stays busy until then.
        checkMark.SetActive(true);
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void UpdateTimerByPauseTime(int seconds)
    {
        if (busy && !_timerFinished)
        {
            // Seconds spent paused come off the countdown. With 100 seconds left and 250 paused,
            // time becomes -150 and the next RunTimer frame completes the job.
            time -= seconds;
        }
    }

    /// <summary>
    /// Ends the post-production time at once (after a paid speed-up); the work still has to be
    /// collected.
    /// </summary>
    public void SpeedUpVfx()
    {
        // Does nothing when idle. On a job that has already finished, CompleteTimer returns early.
        if (busy)
        {
            CompleteTimer();
        }
    }

    /// <summary>
    /// Collects finished work: a contract is handed to its contractor, whose tap pays the reward;
    /// a film goes to the finish pop-up.
    /// </summary>
    public void DoFinishWorkAfterClickMark()
    {
        if (!IsBusyAndJobIsFinished())
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        // Hidden before either path, so a film job waiting in its pop-up shows no check mark
        // though it is still busy.
        checkMark.SetActive(false);

        if (IsForContract)
        {
            foreach (FilmStaff worker in postProdWorkers)
            {
                // Every worker gets the same contractCharacterExp and is then checked for a
                // level-up.
                worker.SetExp(worker.exp + contractCharacterExp);
                worker.CheckLvl();
                Coroutiner.StartCoroutine(HelperManager.ShowCharacterAddedExpAnimation(worker, contractCharacterExp));
            }
            ReleaseWorkers();
            if (_vfxContract != null)
            {
                _vfxContract.Finish();
            }
            _vfxContract = null;
            IsForContract = false;
            // A contract job is freed here, since BreakPostProd skips contract jobs.
            busy = false;

            Messenger<Construct>.Broadcast("buildingContract", Building);
            Messenger.Broadcast("contract");
            NewSaveManager.SaveGameInfosByEvents();
            return;
        }

        // The film path leaves busy set; the office is freed only when the pop-up calls
        // BreakPostProd.
        FinishScenarioOrFilmManager.Instance.FinishVfx(gameObject, this);
        popUpFinishVfx.ShowMenu(this, film);
    }

    /// <summary>
    /// Frees the office when the finish pop-up closes. With applyEffects the cards' effects go on
    /// the film and it is done with VFX; otherwise the film leaves without them.
    /// </summary>
    public void BreakPostProd(bool applyEffects)
    {
        // Nothing to do for an idle office or a contract job.
        if (!busy || IsForContract)
        {
            return;
        }

        busy = false;
        // Kept in a local because film is cleared before the effects are applied.
        FilmItem doneFilm = film;
        film = null;
        if (doneFilm != null)
        {
            if (applyEffects)
            {
                foreach (CardEffect effect in CardEffectsList)
                {
                    effect.SetEffectToFilm(doneFilm);
                    doneFilm.usedVfxCardsList.Add(effect.CardId);
                }
                // Good VFX needs at least one card and every card at full effect; an empty list
                // gives false.
                doneFilm.goodVfx = CardEffectsList.Count > 0 && CardEffectsList.All(t => t.FullEffect);
                doneFilm.doneVFX = true;
                // The VFX workers' ids join the film's extra characters.
                doneFilm.ExtraCharactersIdsList.AddRange(postProdWorkers.Select(t => t.pc.Id));
            }
            doneFilm.vfxOffice = null;
            doneFilm.busy = false;
        }
        ReleaseWorkers();
        CardEffectsList.Clear();

        if (doneFilm != null && applyEffects)
        {
            // Only a film that received the effects is announced.
            Messenger<FilmItem>.Broadcast("vfxFilm", doneFilm);
        }
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void ReleaseWorkers()
    {
        foreach (FilmStaff worker in postProdWorkers)
        {
            worker.canBeUsed = true;
            worker.getBusyTime = null;
            PersonController pc = worker.pc;
            pc.busy = false;
            pc.target = null;
            pc.state = PersMovingStates.moveOutOfBuilding;
            // Each worker walks to a random spot between 100 left and 100 right of the office, 150
            // below it.
            pc.SetMovement(transform.position + new Vector3(Random.Range(-100f, 100f), -150f, 0f));
        }
        // Cleared so a later release or collect does not touch these workers again.
        postProdWorkers.Clear();
    }

    #endregion

    #region contracts and arrows

    /// <summary>
    /// The contractors waiting at this office.
    /// </summary>
    public List<GameObject> ContractersList
    {
        // Includes contractors whether or not they are active, unlike GetContracters.
        get { return GlobalVars.Instance.ContractersInVfxList.Where(t => t.Office == this).Select(t => t.gameObject).ToList(); }
    }

    private List<VfxContract> GetContracters()
    {
        // Active contractors only, sorted left to right by x. This is the order the left and right
        // choosers step through.
        return GlobalVars.Instance.ContractersInVfxList.Where(t => t.Office == this && t.IsContracterActive())
            .OrderBy(t => t.transform.position.x).ToList();
    }

    public bool CanChooseContracterOnTheLeft(VfxContract contract)
    {
        // IndexOf gives -1 for a contractor outside the active list, so both Can checks are false
        // for it.
        return GetContracters().IndexOf(contract) > 0;
    }

    public bool CanChooseContracterOnTheRight(VfxContract contract)
    {
        List<VfxContract> contracters = GetContracters();
        int index = contracters.IndexOf(contract);
        return index >= 0 && index < contracters.Count - 1;
    }

    public void ChooseContracterOnTheLeft(VfxContract contract)
    {
        List<VfxContract> contracters = GetContracters();
        int index = contracters.IndexOf(contract);
        if (index > 0)
        {
            GlobalVars.Instance.popUpScenarioContracts.ShowMenu(contracters[index - 1], false);
        }
    }

    public void ChooseContracterOnTheRight(VfxContract contract)
    {
        List<VfxContract> contracters = GetContracters();
        int index = contracters.IndexOf(contract);
        if (index >= 0 && index < contracters.Count - 1)
        {
            GlobalVars.Instance.popUpScenarioContracts.ShowMenu(contracters[index + 1], true);
        }
    }

    private void ShowBuildingArrow()
    {
        Utils.ShowHelpArrow(BuildingArrow, true);
    }

    /// <summary>
    /// Points at a free contractor of this office, or at the office when none is free.
    /// </summary>
    public void ShowArrow()
    {
        VfxContract free = GetContracters().FirstOrDefault(t => t.IsContracterFree());
        if (free == null)
        {
            ShowBuildingArrow();
            return;
        }
        // Places the arrow 120 units above the contractor and 10 units lower on z.
        ContracterArrow.transform.position = free.transform.position + new Vector3(0f, 120f, -10f);
        Utils.ShowHelpArrow(ContracterArrow, true);
    }

    #endregion
}
