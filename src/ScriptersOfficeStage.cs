using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// The scriptwriters' office at one building level. StartScript sends a screenwriter in and starts
/// the writing timer; when it runs out the check mark shows, and tapping it collects the work: a
/// finished Scenario (shown by the finish pop-up, which calls FinishScripting on closing) or, for a
/// contract, the contractor's completed contract.
/// </summary>
public class ScriptersOfficeStage : MonoBehaviour
{
    private tk2dUIProgressBar _progressBar;
    private GameObject _newBuildingRibbon;
    private ScenarioContract _scenarioContract;
    private bool _timerFinished;
    private int _jobNumber;

    public int officeLvl;
    public GameObject timer;
    public tk2dTextMesh timerLeft;
    public tk2dTextMesh timerRight;
    public GameObject checkMark;
    public Transform leftPoint;
    public Transform rightPoint;
    public ArrowJumping BuildingArrow;
    public ArrowJumping ContracterArrow;

    public bool isStageBusy;
    /// <summary>
    /// Seconds left of the current job; the timer decrements it by Time.deltaTime each frame.
    /// </summary>
    public ObscuredFloat time;
    public ObscuredFloat fullTime;
    public Scenario makingScript;
    public FilmGenres genre = FilmGenres.None;
    public List<FilmGenres> multigenres = new List<FilmGenres>();
    public List<FilmStaff> scripters = new List<FilmStaff>();
    public ObscuredInt price;
    /// <summary>
    /// Experience the screenwriter gets for the job (the contract's reward for a contract).
    /// </summary>
    public int CharacterExp;
    public bool IsForContract;
    public bool ExpForFilmAddedToCharacters;
    public bool ScenarioEventDone;

    // Set by the paid scenario event of the finish pop-up and applied by FillExtraScenarioParams.
    public int ExtraActor;
    public int ExtraDecoration;
    public int ExtraRevenueBonusInPercents;
    public int ExtraMovieMagicBonusInPercents;
    public int ExtraFamePointsInPercents;

    public int StudioExp
    {
        get { return Utils.GetExpForAnyAction((int)(float)fullTime); }
    }

    private Construct Building
    {
        get { return transform.parent != null ? transform.parent.GetComponent<Construct>() : null; }
    }

    void Awake()
    {
        _newBuildingRibbon = transform.FindChild("NewRibbon").gameObject;
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<GameObject>.AddListener("Long tap on target", CheckLongTap);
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
            building.AnyProductionActionInProcess = isStageBusy;
            building.ActionTime = time;
        }
    }

    public bool IsBusyAndJobIsFinished()
    {
        return isStageBusy && (float)time <= 0f;
    }

    #region taps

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

        if (go == gameObject)
        {
            HideNewRibbon();
        }

        if (go == gameObject && !isStageBusy)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (GlobalVars.Instance.BlockWritingScenarioByTutorial)
            {
                GlobalVars.Instance.popUpTutorError.ShowMenu();
            }
            else
            {
                GlobalVars.Instance.popUpWriteNewScript.ShowMenu(this);
            }
        }
        else if (isStageBusy && (float)time > 0f)
        {
            if (go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpSpeedUpEvents.SetParams(this, IsForContract);
            }
        }
        else if (go == checkMark || (go == gameObject && IsBusyAndJobIsFinished()))
        {
            DoFinishWorkAfterClickMark();
        }
    }

    private void CheckLongTap(GameObject go)
    {
        if (IsInputBlocked() || go != gameObject || isStageBusy)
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
    /// Starts writing. A common script is paid by the caller and becomes a new Scenario named
    /// scenarioName; a contract's script only earns the contract's reward and is not kept.
    /// </summary>
    public void StartScript(List<FilmStaff> newScripters, FilmGenres mainGenre, int timeToWrite, int fullTimeToWrite, int characterExp,
        int scriptPrice, string scenarioName, List<FilmGenres> secondaryGenres, bool isForContract, int contractCharacterExp,
        ScenarioContract scenarioContract)
    {
        if (isStageBusy)
        {
            return;
        }

        isStageBusy = true;
        IsForContract = isForContract;
        _scenarioContract = isForContract ? scenarioContract : null;
        CharacterExp = isForContract ? contractCharacterExp : characterExp;
        time = timeToWrite;
        fullTime = fullTimeToWrite;
        price = scriptPrice;
        genre = mainGenre;
        multigenres = new List<FilmGenres>(secondaryGenres);
        scripters = new List<FilmStaff>(newScripters);
        ExpForFilmAddedToCharacters = false;
        ScenarioEventDone = false;
        ExtraActor = 0;
        ExtraDecoration = 0;
        ExtraRevenueBonusInPercents = 0;
        ExtraMovieMagicBonusInPercents = 0;
        ExtraFamePointsInPercents = 0;

        makingScript = CreateScenario(scenarioName, scriptPrice);

        foreach (FilmStaff scripter in scripters)
        {
            scripter.canBeUsed = false;
            scripter.getBusyTime = () => Utils.FormatIntToUsualTimeString((int)(float)time, 2);
            scripter.pc.MoveToBuilding(leftPoint, rightPoint);
        }

        StartTimer();
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    /// <summary>
    /// The script's qualities come from the screenwriter: story is the skill in the genre (the sum
    /// of both skills for a mix, shown halved), and the story picks the tier row that sets actors,
    /// scenes and shooting time. The screenwriter's revenue row gives the script's share of the
    /// box office.
    /// </summary>
    private Scenario CreateScenario(string scenarioName, int scriptPrice)
    {
        FilmStaff scripter = scripters.FirstOrDefault();
        int story = 0;
        if (scripter != null)
        {
            story = multigenres.Count > 0 ? multigenres.Sum(g => GetSkill(scripter, g)) : GetSkill(scripter, genre);
        }
        int storyStars = multigenres.Count > 0 ? story / 2 : story;

        List<ScenarioParams> tiers = GlobalVars.Instance.scenarioBalanceParams;
        ScenarioParams tier = tiers.FirstOrDefault(t => storyStars >= t.StoryFrom && storyStars <= t.StoryTo) ??
                              tiers.LastOrDefault(t => storyStars >= t.StoryFrom) ?? tiers.FirstOrDefault();

        GameObject go = Instantiate(GlobalVars.Instance.scenarioPref);
        // A contract's script has no name: it is written for the contractor, not kept.
        go.name = string.IsNullOrEmpty(scenarioName) && !IsForContract ? Utils.GetRandomScriptName() : scenarioName;
        go.transform.parent = GlobalVars.Instance.inventory.transform;
        go.transform.position = new Vector3(0, -10000, 0);
        go.SetActive(false);

        Scenario scenario = go.GetComponent<Scenario>();
        scenario.id = NewSaveManager.GetId();
        scenario.genre = genre;
        scenario.multigenres = new List<FilmGenres>(multigenres);
        scenario.price = scriptPrice;
        scenario.story = story;
        scenario.numberOfScriptWritters = scripters.Count;
        scenario.hangar = null;
        if (tier != null)
        {
            scenario.FilmTier = tier.FilmTier;
            scenario.actorsCount = Random.Range((int)tier.ActorsMin, (int)tier.ActorsMax + 1);
            scenario.numberOfScenes = Random.Range((int)tier.ScenesMin, (int)tier.ScenesMax + 1);
            scenario.shootTimeInSeconds = tier.ShootTimeMinutes * 60;
        }

        List<SalaryParams> revenue = GlobalVars.Instance.revenueBalanceParams;
        if (revenue.Count > 0)
        {
            scenario.budgetToTake = revenue[Mathf.Clamp(storyStars, 1, revenue.Count) - 1].ScreenwriterPrice;
        }
        return scenario;
    }

    /// <summary>
    /// The skill in the genre; without it half the best skill, and at least 1.
    /// </summary>
    private static int GetSkill(FilmStaff staff, FilmGenres skillGenre)
    {
        StaffSkills skill = staff.GetMainSkills().FirstOrDefault(t => t.genre == skillGenre);
        int value = skill != null ? (int)skill.skill : 0;
        if (value == 0)
        {
            value = staff.GetMainSkills().Select(t => (int)t.skill / 2).DefaultIfEmpty(0).Max();
        }
        return Mathf.Max(value, 1);
    }

    private void StartTimer()
    {
        _timerFinished = false;
        _jobNumber++;
        checkMark.SetActive(false);
        // Runs through Coroutiner, as the research lab's timer does, so it keeps counting while
        // the office object is hidden during an upgrade.
        Coroutiner.StartCoroutine(RunTimer(_jobNumber));
    }

    private IEnumerator RunTimer(int jobNumber)
    {
        _progressBar = Utils.InstantiateTimeProgressbar(timer.transform);
        float maxTime = (float)fullTime > 0f ? (float)fullTime : 1f;

        while (!_timerFinished && jobNumber == _jobNumber)
        {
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
        checkMark.SetActive(true);
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void UpdateTimerByPauseTime(int seconds)
    {
        if (isStageBusy && !_timerFinished)
        {
            time -= seconds;
        }
    }

    /// <summary>
    /// Ends the writing time at once (after a paid speed-up); the work still has to be collected.
    /// </summary>
    public void BreakScripting()
    {
        if (isStageBusy)
        {
            CompleteTimer();
        }
    }

    /// <summary>
    /// Collects finished work: a contract is handed to its contractor, whose tap pays the reward;
    /// a common script goes to the finish pop-up.
    /// </summary>
    public void DoFinishWorkAfterClickMark()
    {
        if (!IsBusyAndJobIsFinished())
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        checkMark.SetActive(false);

        if (IsForContract)
        {
            foreach (FilmStaff scripter in scripters)
            {
                scripter.SetExp(scripter.exp + CharacterExp);
                scripter.CheckLvl();
            }
            ReleaseScripters();
            Destroy(makingScript.gameObject);
            makingScript = null;
            if (_scenarioContract != null)
            {
                _scenarioContract.Finish();
            }
            _scenarioContract = null;
            IsForContract = false;
            isStageBusy = false;

            Messenger<Construct>.Broadcast("buildingContract", Building);
            Messenger.Broadcast("contract");
            NewSaveManager.SaveGameInfosByEvents();
            return;
        }

        FinishScenarioOrFilmManager.Instance.FinishScenario(gameObject, this);
        if (!GlobalVars.Instance.popUpFinishScript.gameObject.activeSelf)
        {
            GlobalVars.Instance.popUpFinishScript.ShowMenu(this, makingScript, scripters.FirstOrDefault(), CharacterExp, !ScenarioEventDone);
        }
    }

    /// <summary>
    /// Applies what the paid scenario event won to the finished script.
    /// </summary>
    public void FillExtraScenarioParams()
    {
        makingScript.actorsCount += ExtraActor;
        makingScript.numberOfScenes += ExtraDecoration;
        makingScript.budgetToTake += makingScript.budgetToTake * ExtraRevenueBonusInPercents / 100;
    }

    /// <summary>
    /// Called when the finish pop-up closes: the script goes to the inventory and the office is
    /// free again.
    /// </summary>
    public void FinishScripting()
    {
        if (!isStageBusy)
        {
            return;
        }

        Scenario scenario = makingScript;
        isStageBusy = false;
        makingScript = null;
        ReleaseScripters();

        GlobalVars.Instance.inventory.AddItem(scenario);
        Messenger<Scenario>.Broadcast("writeScript", scenario);
        AnalyticsManager.Instance.ScreenwritingCompletion(scenario.id, CharacterExp, price, (int)(float)fullTime, StudioExp,
            multigenres.Count > 0 ? multigenres[0].ToString() : genre.ToString(), multigenres.Count > 1 ? multigenres[1].ToString() : string.Empty);
        NewSaveManager.SaveGameInfosByEvents();
    }

    private void ReleaseScripters()
    {
        foreach (FilmStaff scripter in scripters)
        {
            scripter.canBeUsed = true;
            scripter.getBusyTime = null;
            PersonController pc = scripter.pc;
            pc.busy = false;
            pc.target = null;
            pc.state = PersMovingStates.moveOutOfBuilding;
            pc.SetMovement(transform.position + new Vector3(Random.Range(-100f, 100f), -150f, 0f));
        }
        scripters.Clear();
    }

    #endregion

    #region contracts and arrows

    private List<ScenarioContract> GetContracters()
    {
        return GlobalVars.Instance.ContractersInScenarioList.Where(t => t.Office == this && t.IsContracterActive())
            .OrderBy(t => t.transform.position.x).ToList();
    }

    public bool CanChooseContracterOnTheLeft(ScenarioContract contract)
    {
        return GetContracters().IndexOf(contract) > 0;
    }

    public bool CanChooseContracterOnTheRight(ScenarioContract contract)
    {
        List<ScenarioContract> contracters = GetContracters();
        int index = contracters.IndexOf(contract);
        return index >= 0 && index < contracters.Count - 1;
    }

    public void ChooseContracterOnTheLeft(ScenarioContract contract)
    {
        List<ScenarioContract> contracters = GetContracters();
        int index = contracters.IndexOf(contract);
        if (index > 0)
        {
            GlobalVars.Instance.popUpScenarioContracts.ShowMenu(contracters[index - 1], false);
        }
    }

    public void ChooseContracterOnTheRight(ScenarioContract contract)
    {
        List<ScenarioContract> contracters = GetContracters();
        int index = contracters.IndexOf(contract);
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
    /// Points at a free contractor of this office, or at the office when none is free.
    /// </summary>
    public void ShowArrow()
    {
        ScenarioContract free = GetContracters().FirstOrDefault(t => t.IsContracterFree());
        if (free == null)
        {
            ShowBuildingArrow();
            return;
        }
        ContracterArrow.transform.position = free.transform.position + new Vector3(0f, 120f, -10f);
        Utils.ShowHelpArrow(ContracterArrow, true);
    }

    #endregion
}
