/*
 * Runs one production job at a time in a hangar, either a film shooting or a contracter's
 * contract. A start call fills the crew, script and budget state, marks the hangar busy and sends
 * the crew into the building. It also launches a timer coroutine that counts time down to zero and
 * then raises the check mark. Collecting pays a contract's crew experience and frees its
 * contracter at once. A film is built from the script and crew and shown in the finish pop-up. It
 * only reaches the inventory, with the hangar freed, when ShootingFinished runs.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The hangar's shooting. SetParamsForStartCast sends the crew in and starts the shooting timer;
/// when it runs out the check mark shows, and tapping it collects the work: a new FilmItem made
/// from the script and the crew (shown by the finish pop-up, which calls ShootingFinished on
/// closing) or, for a hangar contract, the contracter's completed contract.
/// </summary>
public class FilmMaking : MonoBehaviour
{
    /// <summary>
    /// Made by each timer run and destroyed when the timer completes.
    /// </summary>
    private tk2dUIProgressBar _progressBar;
    private GameObject _newBuildingRibbon;
    private Contracter _contracter;
    /// <summary>
    /// Set once the countdown reaches zero. It stops the timer loop, makes a second CompleteTimer
    /// call do nothing and stops pause time from being subtracted.
    /// </summary>
    private bool _timerFinished;
    /// <summary>
    /// Counts started timers. Each coroutine keeps the number it started with and quits once a
    /// newer job has changed it, so only one loop drives time.
    /// </summary>
    private int _jobNumber;

    public GameObject timer;
    public tk2dTextMesh timerLeft;
    public tk2dTextMesh timerRight;
    public GameObject checkMark;
    public Transform leftPoint;
    public Transform rightPoint;
    public ArrowJumping BuildingArrow;
    public ArrowJumping ContracterArrow;

    /// <summary>
    /// True from a job's start until collection (contract) or ShootingFinished (film); StartWork
    /// refuses to start while it is set.
    /// </summary>
    public bool busy;
    /// <summary>
    /// Seconds left of the current job; at or below zero the job is done and waits to be collected.
    /// </summary>
    public ObscuredFloat time;
    /// <summary>
    /// Full job length in seconds, used for the progress bar and for the studio experience.
    /// </summary>
    public int fullTime;
    public Scenario script;
    public FilmItem film;
    public FilmStaff director;
    public FilmStaff cameraman;
    public List<FilmStaff> actors = new List<FilmStaff>();
    /// <summary>
    /// Everyone working on the current shooting.
    /// </summary>
    public List<FilmStaff> staff = new List<FilmStaff>();
    public List<int> scenesToCast = new List<int>();
    public List<DecorationsInfoAfterFilmMaking> decorationsInfo = new List<DecorationsInfoAfterFilmMaking>();
    public ObscuredInt budget;
    /// <summary>
    /// Set by StartWork when a contracter was given. It sends collection down the contract path and
    /// makes ShootingFinished return at once.
    /// </summary>
    public bool isContract;
    public int contractCharacterExp;
    public int FamePointsBonus;
    public bool ExpForFilmAddedToCharacters;

    /// <summary>
    /// Studio experience for the job, derived from its full length by the shared action formula.
    /// </summary>
    public int StudioExp
    {
        get { return Utils.GetExpForAnyAction(fullTime); }
    }

    /// <summary>
    /// The Construct on the parent object, or null when there is no parent.
    /// </summary>
    private Construct Building
    {
        get { return transform.parent != null ? transform.parent.GetComponent<Construct>() : null; }
    }

    void Awake()
    {
        // Awake expects a child named NewRibbon; it is hidden on the first tap or move of the
        // hangar.
        _newBuildingRibbon = transform.FindChild("NewRibbon").gameObject;
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<GameObject>.AddListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.AddListener("Long tap on target part", CheckLongTap);
        // The pause event lets seconds spent paused come off the running countdown.
        Messenger<int>.AddListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<GameObject>.RemoveListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.RemoveListener("Long tap on target part", CheckLongTap);
        Messenger<int>.RemoveListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    /// <summary>
    /// Copies busy and the remaining time into the parent building every frame, so the building
    /// reports this hangar's job state.
    /// </summary>
    void Update()
    {
        Construct building = Building;
        if (building != null)
        {
            building.AnyProductionActionInProcess = busy;
            building.ActionTime = time;
        }
    }

    /// <summary>
    /// Finished but not yet collected: still busy with the countdown at or below zero.
    /// </summary>
    public bool IsBusyAndJobIsFinished()
    {
        return busy && (float)time <= 0f;
    }

    #region taps

    /// <summary>
    /// Taps are ignored while a building is being placed from the shop, while the camera is in
    /// replace mode, or while any construct is being moved.
    /// </summary>
    private bool IsInputBlocked()
    {
        return GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
               GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace);
    }

    private void CheckTap(GameObject go)
    {
        if (IsInputBlocked())
        {
            return;
        }

        // Any tap on the hangar hides the new-building ribbon, whatever branch follows.
        if (go == gameObject)
        {
            HideNewRibbon();
        }

        if (go == gameObject && !busy)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Scenario tutorialScript = GlobalVars.Instance.inventory.GetScenarios().FirstOrDefault();
            // During the ShootFilm tutorial the first script in the inventory goes straight to
            // casting, when there is one.
            if (GameUIManager.tutorialController.currentTutorial == Tutorials.ShootFilm && tutorialScript != null)
            {
                // The first tutorial shoots its free script straight from the hangar.
                GlobalVars.Instance.popUpCastingMenu.SetParams(this, tutorialScript, false);
            }
            else if (GlobalVars.Instance.BlockHangarRadialMenuByTutorial)
            {
                GlobalVars.Instance.popUpTutorError.ShowMenu();
            }
            else
            {
                // Shooting starts from a script, which the movie hub lists.
                GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
            }
        }
        else if (busy && (float)time > 0f)
        {
            // While the countdown runs, only a tap on the hangar itself opens the speed-up pop-up.
            // The pop-up is told whether the job is a contract.
            if (go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpSpeedUpEvents.SetParams(this, isContract);
            }
        }
        else if (go == checkMark || (go == gameObject && IsBusyAndJobIsFinished()))
        {
            // Reached by a tap on the check mark, or on the hangar once its job is done. The
            // called method checks again and returns when nothing waits, for instance on a stray
            // check-mark tap on an idle hangar.
            DoFinishWorkAfterClickMark();
        }
    }

    private void CheckLongTap(GameObject go)
    {
        // A busy hangar cannot be moved. An idle one starts moving unless it is already in replace
        // state.
        if (IsInputBlocked() || go != gameObject || busy)
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        Construct building = Building;
        if (!building.IsReplaceState())
        {
            building.ChangePlace();
            HideNewRibbon();
        }
    }

    /// <summary>
    /// Unlike the plain long tap, this one works whether or not the hangar is busy, and only starts
    /// the move arrow's animation for the given part.
    /// </summary>
    private void CheckLongTap(GameObject go, int partNumber)
    {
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
    /// Starts shooting a script. The caller has charged the money; totalBudget is what the film
    /// cost. A contract run this way names its contracter by Index and gives the crew
    /// contractCharacterExperience.
    /// </summary>
    public void SetParamsForStartCast(FilmStaff newDirector, FilmStaff newCameraman, List<FilmStaff> newActors, List<int> sets, Scenario newScript,
        List<DecorationsInfoAfterFilmMaking> decorations, int totalBudget, int timeToShoot, int fullTimeToShoot, int contracterIndex,
        bool isForContract, int contractCharacterExperience)
    {
        // The contracter is matched by hangar and Index. When none matches, it stays null and
        // StartWork runs the job as a film shooting.
        Contracter contracter = isForContract
            ? GlobalVars.Instance.ContractersInHangarList.FirstOrDefault(t => t.hangar == this && t.Index == contracterIndex)
            : null;
        StartWork(newDirector, newCameraman, newActors, sets, newScript, decorations, totalBudget, timeToShoot, fullTimeToShoot, contracter,
            contractCharacterExperience);
    }

    /// <summary>
    /// Sends one crew member to shoot for a contracter's contract: it takes the contract's time
    /// per required skill star and gives the contract's character experience.
    /// </summary>
    public void StartContract(Contracter contracter, FilmStaff member)
    {
        HangarContractParamsData contract = contracter.currContract;
        // Per-star time times the required stars, at least one. For example, 60 seconds per star
        // with currVal 3 gives 180 seconds, and currVal 0 still gives 60.
        int seconds = (int)contract.hardContractTime * Mathf.Max((int)contract.currVal, 1);
        // The member fills the director or cameraman slot by type, or else becomes the only actor.
        // No script, sets or budget are used, and the reward is the contract's minimum character
        // experience.
        StartWork(member.Type == CharacterType.director ? member : null, member.Type == CharacterType.cameraman ? member : null,
            member.Type == CharacterType.director || member.Type == CharacterType.cameraman ? new List<FilmStaff>() : new List<FilmStaff> { member },
            new List<int>(), null, new List<DecorationsInfoAfterFilmMaking>(), 0, seconds, seconds, contracter, contract.minRewardCharXp);
    }

    private void StartWork(FilmStaff newDirector, FilmStaff newCameraman, List<FilmStaff> newActors, List<int> sets, Scenario newScript,
        List<DecorationsInfoAfterFilmMaking> decorations, int totalBudget, int timeToShoot, int fullTimeToShoot, Contracter contracter,
        int contractCharacterExperience)
    {
        // A start while a job runs is ignored, so the running crew and timer are never
        // overwritten.
        if (busy)
        {
            return;
        }

        busy = true;
        _contracter = contracter;
        isContract = contracter != null;
        contractCharacterExp = contractCharacterExperience;
        director = newDirector;
        cameraman = newCameraman;
        // Lists are copied so later changes to the caller's lists do not reach the running job.
        actors = new List<FilmStaff>(newActors);
        staff = new List<FilmStaff>();
        // Staff holds the director, then the cameraman, then each non-null actor. The experience
        // payout and ReleaseStaff walk this list.
        if (director != null)
        {
            staff.Add(director);
        }
        if (cameraman != null)
        {
            staff.Add(cameraman);
        }
        staff.AddRange(actors.Where(t => t != null));
        scenesToCast = new List<int>(sets);
        decorationsInfo = new List<DecorationsInfoAfterFilmMaking>(decorations);
        script = newScript;
        if (script != null)
        {
            // The script points back at this hangar while it is being shot.
            script.hangar = this;
        }
        budget = totalBudget;
        time = timeToShoot;
        fullTime = fullTimeToShoot;
        // Clearing film makes collection build a fresh FilmItem for this job.
        film = null;
        FamePointsBonus = 0;
        ExpForFilmAddedToCharacters = false;

        foreach (FilmStaff member in staff)
        {
            member.canBeUsed = false;
            // getBusyTime reads the live countdown, so a member's busy display shows the time left
            // when asked; 125.7 seconds left is passed on as 125.
            member.getBusyTime = () => Utils.FormatIntToUsualTimeString((int)(float)time, 2);
            member.pc.MoveToBuilding(leftPoint, rightPoint);
        }

        StartTimer();
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void StartTimer()
    {
        _timerFinished = false;
        // Bumping the job number ends any earlier timer loop at its next check.
        _jobNumber++;
        checkMark.SetActive(false);
        Coroutiner.StartCoroutine(RunTimer(_jobNumber));
    }

    private IEnumerator RunTimer(int jobNumber)
    {
        _progressBar = Utils.InstantiateTimeProgressbar(timer.transform);
        // A zero full time becomes 1 so the division below stays finite. With fullTime 300 and 150
        // seconds left, the bar reads 0.5.
        float maxTime = fullTime > 0 ? fullTime : 1f;

        while (!_timerFinished && jobNumber == _jobNumber)
        {
            // Reaching zero by countdown, pause catch-up or speed-up completes the job here and
            // ends the coroutine.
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
            _progressBar.Value = time / maxTime;

            yield return 0;
        }
    }

    private void CompleteTimer()
    {
        // Both the coroutine and SpeedUpFilmMaking can call this; the flag keeps a second call
        // from redoing the teardown.
        if (_timerFinished)
        {
            return;
        }
        _timerFinished = true;
        // A countdown that overshot below zero is clamped, so the finished test and the building's
        // shown time read exactly zero.
        time = 0;

        timerLeft.text = string.Empty;
        timerRight.text = string.Empty;
        timer.SetActive(false);
        if (_progressBar != null)
        {
            Destroy(_progressBar.gameObject);
            _progressBar = null;
        }
        checkMark.SetActive(true);
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    /// <summary>
    /// Once the timer has completed, pause time is ignored, so time stays at zero.
    /// </summary>
    private void UpdateTimerByPauseTime(int seconds)
    {
        if (busy && !_timerFinished)
        {
            time -= seconds;
        }
    }

    /// <summary>
    /// Ends the shooting time at once (after a paid speed-up); the film still has to be collected.
    /// </summary>
    public void SpeedUpFilmMaking(bool completeNow)
    {
        if (busy)
        {
            // With completeNow false, time is left at zero and the running timer coroutine
            // completes the job on its next frame.
            time = 0;
            if (completeNow)
            {
                CompleteTimer();
            }
        }
    }

    /// <summary>
    /// Collects finished work: the crew of a contract earn its experience and the contracter is
    /// marked complete, paying when tapped; a shot film goes to the finish pop-up.
    /// </summary>
    public void DoFinishWorkAfterClickMark()
    {
        // Nothing happens until the job is both busy and at zero, so early or repeated taps are
        // harmless.
        if (!IsBusyAndJobIsFinished())
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        checkMark.SetActive(false);

        if (isContract)
        {
            foreach (FilmStaff member in staff)
            {
                // Each crew member gains the contract experience, is checked for a level-up and
                // shows the gain as an animation.
                member.SetExp(member.exp + contractCharacterExp);
                member.CheckLvl();
                Coroutiner.StartCoroutine(HelperManager.ShowCharacterAddedExpAnimation(member, contractCharacterExp));
            }
            // Contracts never reach ShootingFinished, so the crew, the contracter and the busy
            // flag are all released here.
            ReleaseStaff();
            if (_contracter != null)
            {
                _contracter.ReleaseContracter();
            }
            _contracter = null;
            isContract = false;
            busy = false;

            // Contract completion is announced both with this building and without it, for
            // listeners of either event.
            Messenger<Construct>.Broadcast("buildingContract", Building);
            Messenger.Broadcast("contract");
            NewSaveManager.SaveGameInfosByEvents();
            return;
        }

        // The film is built once per job, so tapping again while the pop-up shows reuses the same
        // object.
        if (film == null)
        {
            film = CreateFilm();
        }
        // Each set's wear or broken line is queued for display over the hangar.
        foreach (DecorationsInfoAfterFilmMaking decoration in decorationsInfo)
        {
            HelperManager.ShowDecorationsInfoAnimationInOrder(decoration.DecorationName, decoration.Text, gameObject);
        }

        FinishScenarioOrFilmManager.Instance.FinishFilm(gameObject, this);
        // The pop-up is opened only if it is not already showing.
        if (!GlobalVars.Instance.popUpFinishFilm.gameObject.activeSelf)
        {
            GlobalVars.Instance.popUpFinishFilm.ShowMenu(this, film);
        }
    }

    /// <summary>
    /// The film takes the script's story and the crew's skills in its genre (summed over both
    /// genres of a mix, as the script's story is): acting is the actors' average. It earns the
    /// crew's revenue rows plus the script's share.
    /// </summary>
    private FilmItem CreateFilm()
    {
        // The film object takes the script's name as its title. It is parked under the inventory
        // object at y -10000 and disabled.
        var newFilm = new GameObject(script.name).AddComponent<FilmItem>();
        newFilm.transform.parent = GlobalVars.Instance.inventory.transform;
        newFilm.transform.position = new Vector3(0, -10000, 0);
        newFilm.gameObject.SetActive(false);

        // A single-genre script counts as a one-genre mix, so GetSkill always sums over a list.
        List<FilmGenres> genres = script.multigenres.Count > 0 ? script.multigenres : new List<FilmGenres> { script.genre };
        newFilm.id = NewSaveManager.GetId();
        newFilm.genre = script.genre;
        newFilm.multigenres = new List<FilmGenres>(script.multigenres);
        newFilm.FilmTier = script.FilmTier;
        newFilm.story = script.story;
        // Acting is the actors' average summed skill, truncated: skills 40 and 45 give 42.
        newFilm.acting = actors.Count > 0 ? (int)actors.Average(t => GetSkill(t, genres)) : 0;
        newFilm.direction = director != null ? GetSkill(director, genres) : 0;
        newFilm.cinematography = cameraman != null ? GetSkill(cameraman, genres) : 0;
        newFilm.actorsCount = actors.Count;
        newFilm.actorName = actors.Count > 0 ? actors[0].name : string.Empty;
        newFilm.directorName = director != null ? director.name : string.Empty;
        newFilm.CharactersIdsList = staff.Select(t => t.pc.Id).ToList();
        newFilm.scenesToCast = new List<int>(scenesToCast);
        newFilm.budget = budget;

        // Crew revenue needs both a director and a cameraman; without either it is 0 and the film
        // earns only the script's share.
        int crewRevenue = director != null && cameraman != null
            ? Formulas.GetFilmBudgetToTakeWithoutScripter(actors, director, cameraman, script.genre)
            : 0;
        newFilm.budgetToTakeOnlyFromCrew = crewRevenue;
        newFilm.budgetToTake = crewRevenue + script.budgetToTake;
        newFilm.famePointsBonus = FamePointsBonus;
        newFilm.filmingDurationTimeInSeconds = fullTime;
        return newFilm;
    }

    private static int GetSkill(FilmStaff member, List<FilmGenres> genres)
    {
        // Sums every main skill whose genre is in the list. For a comedy-action mix with comedy
        // 20, action 30 and drama 50, the result is 50.
        return member.GetMainSkills().Where(t => genres.Contains(t.genre)).Sum(t => (int)t.skill);
    }

    /// <summary>
    /// Called when the finish pop-up closes: the script is used up, the film goes to the
    /// inventory and the hangar is free again.
    /// </summary>
    public void ShootingFinished()
    {
        // Only a busy film job is finished here, because contracts complete in
        // DoFinishWorkAfterClickMark.
        if (!busy || isContract)
        {
            return;
        }

        busy = false;
        ReleaseStaff();

        if (script != null)
        {
            // The script is used up: it leaves the inventory and its object is destroyed.
            GlobalVars.Instance.inventory.RemoveItem(script);
            Destroy(script.gameObject);
            script = null;
        }
        if (film != null)
        {
            GlobalVars.Instance.inventory.AddItem(film);
            // The "shootFilm" event fires only after the film is in the inventory.
            Messenger<FilmItem>.Broadcast("shootFilm", film);
        }
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void ReleaseStaff()
    {
        foreach (FilmStaff member in staff)
        {
            // Each member becomes usable again and walks out to a point 150 below the hangar and
            // up to 100 to either side.
            member.canBeUsed = true;
            member.getBusyTime = null;
            PersonController pc = member.pc;
            pc.busy = false;
            pc.target = null;
            pc.state = PersMovingStates.moveOutOfBuilding;
            pc.SetMovement(transform.position + new Vector3(Random.Range(-100f, 100f), -150f, 0f));
        }
        staff.Clear();
        actors.Clear();
        director = null;
        cameraman = null;
    }

    #endregion

    #region contracts and arrows

    private List<Contracter> GetContracters()
    {
        // Only active contracters of this hangar count, ordered left to right by x so that list
        // neighbours match their placement.
        return GlobalVars.Instance.ContractersInHangarList.Where(t => t.hangar == this && t.IsContracterActive())
            .OrderBy(t => t.transform.position.x).ToList();
    }

    public bool CanChooseContracterOnTheLeft(Contracter contracter)
    {
        // IndexOf gives -1 for a contracter not in the list, so both side checks return false for
        // it.
        return GetContracters().IndexOf(contracter) > 0;
    }

    public bool CanChooseContracterOnTheRight(Contracter contracter)
    {
        List<Contracter> contracters = GetContracters();
        int index = contracters.IndexOf(contracter);
        return index >= 0 && index < contracters.Count - 1;
    }

    public void ChooseContracterOnTheLeft(Contracter contracter)
    {
        List<Contracter> contracters = GetContracters();
        int index = contracters.IndexOf(contracter);
        if (index > 0)
        {
            // The flag passed to the pop-up is false when stepping left and true when stepping
            // right.
            GlobalVars.Instance.popUpScenarioContracts.ShowMenu(contracters[index - 1], false);
        }
    }

    public void ChooseContracterOnTheRight(Contracter contracter)
    {
        List<Contracter> contracters = GetContracters();
        int index = contracters.IndexOf(contracter);
        if (index >= 0 && index < contracters.Count - 1)
        {
            GlobalVars.Instance.popUpScenarioContracts.ShowMenu(contracters[index + 1], true);
        }
    }

    public void ShowBuildingArrow()
    {
        Utils.ShowHelpArrow(BuildingArrow, true);
    }

    /// <summary>
    /// Points at a free contracter of this hangar, or at the hangar when none is free.
    /// </summary>
    public void ShowArrow()
    {
        // The free contracter farthest to the left gets the arrow.
        Contracter free = GetContracters().FirstOrDefault(t => t.IsContracterFree());
        if (free == null)
        {
            ShowBuildingArrow();
            return;
        }
        // The arrow sits 120 above the contracter and offset by -10 in z.
        ContracterArrow.transform.position = free.transform.position + new Vector3(0f, 120f, -10f);
        Utils.ShowHelpArrow(ContracterArrow, true);
    }

    #endregion
}
