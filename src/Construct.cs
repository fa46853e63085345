using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A building on the studio grid. buildingLvl counts the levels built; buildingLvls holds one
/// object per level (index 0 is level 1) carrying that level's office stage. Building the next
/// level (or the first) hides the working level, shows the building site with its timer and a
/// builder. When the time is up the check mark shows; tapping it shows the new level, grants studio
/// experience and tells the listeners of "buildingUpgrade".
/// </summary>
public class Construct : MonoBehaviour
{
    public enum States { builded, underConstruction, replace }

    private tk2dUIProgressBar _progressBar;
    private Builder _builder;
    private States _stateBeforeReplace;
    private Vector3 _positionBeforeReplace;

    public BuildingType type;
    public int Id;
    public ObscuredInt buildingLvl;
    public List<GameObject> buildingLvls = new List<GameObject>();
    /// <summary>
    /// The building's floors; builders work on one of them.
    /// </summary>
    public Stages stage;
    public States state = States.builded;

    /// <summary>
    /// Seconds left of the construction; the build timer decrements it by Time.deltaTime.
    /// </summary>
    public ObscuredFloat timeToBuild;
    public ObscuredFloat fullTimeToBuild;

    public GameObject underConstruction;
    /// <summary>
    /// The building site's tap target, which opens the speed-up pop-up.
    /// </summary>
    public GameObject callSpeedUpMenu;
    public GameObject checkMark;
    public GameObject timer;
    public tk2dTextMesh timerLeft;
    public tk2dTextMesh timerRight;
    public MoveBuildingArrow MoveBuildingArrow;

    // Written every frame by the level's office stage, read by the notifications and the
    // upgrade arrow.
    public bool AnyProductionActionInProcess;
    public float ActionTime;
    public bool AnyUpgradeActionIsAvailable;

    public bool AnyBuildActionInProcess
    {
        get { return state == States.underConstruction; }
    }

    /// <summary>
    /// The studio experience of the level built (the balance's xpReward of its row).
    /// </summary>
    public int ExpForBuilding
    {
        get
        {
            BuildingParams row = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == type && t.Level == buildingLvl);
            return row != null ? (int)row.Exp : 0;
        }
    }

    void OnDestroy()
    {
        GlobalVars.Instance.allConstructs.Remove(this);
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<int>.AddListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<int>.RemoveListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    void Start()
    {
        // A building of the studio has its level objects; a bare Construct is no building.
        if (buildingLvls.Count > 0 && !GlobalVars.Instance.allConstructs.Contains(this))
        {
            GlobalVars.Instance.allConstructs.Add(this);
        }
        if (state != States.underConstruction)
        {
            ShowLevel();
        }
    }

    void Update()
    {
        if (GlobalVars.Instance.mainOffice == this)
        {
            GlobalVars.Instance.MainOfficeLevel = buildingLvl;
        }

        // While being moved the building follows the pointer along the street.
        if (state == States.replace && Input.GetMouseButton(0) && Camera.main != null)
        {
            float x = Camera.main.ScreenToWorldPoint(Input.mousePosition).x;
            transform.position = new Vector3(x, transform.position.y, transform.position.z);
        }
    }

    private void CheckTap(GameObject go)
    {
        if (state == States.replace)
        {
            if (go == gameObject || go.transform.parent == transform)
            {
                FinishReplace();
            }
            return;
        }

        if (state != States.underConstruction || (go != callSpeedUpMenu && go != gameObject && go != checkMark))
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        if ((float)timeToBuild > 0f)
        {
            GlobalVars.Instance.popUpSpeedUpEvents.SetParams(this);
        }
        else
        {
            FinishBuild();
        }
    }

    #region building

    /// <summary>
    /// Starts building level buildingLvl + 1. The caller has charged the cost; secondsPassed is
    /// time already spent, e.g. while the game was closed.
    /// </summary>
    public void StartBuildNewOffice(int timeToBuildInSeconds, int buildersCount, int cost, int fullTimeInSeconds, int secondsPassed)
    {
        state = States.underConstruction;
        timeToBuild = timeToBuildInSeconds - secondsPassed;
        fullTimeToBuild = fullTimeInSeconds;

        foreach (GameObject level in buildingLvls)
        {
            level.SetActive(false);
        }
        underConstruction.SetActive(true);
        checkMark.SetActive(false);

        _builder = Utils.GetFreeBuilder();
        if (_builder != null)
        {
            _builder.SetBusy(this);
        }

        Coroutiner.StartCoroutine(Build());
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    private IEnumerator Build()
    {
        _progressBar = Utils.InstantiateTimeProgressbar(timer.transform);
        float maxTime = (float)fullTimeToBuild > 0f ? (float)fullTimeToBuild : 1f;
        timer.SetActive(true);

        while (state == States.underConstruction)
        {
            if ((float)timeToBuild <= 0f)
            {
                timerLeft.text = string.Empty;
                timerRight.text = string.Empty;
                timer.SetActive(false);
                Destroy(_progressBar.gameObject);
                _progressBar = null;
                checkMark.SetActive(true);
                LocalNotificationsManager.Instance.SendProductionNotification();
                yield break;
            }

            timeToBuild -= Time.deltaTime;
            Utils.FormatIntTo2PartsTimeString(timerLeft, timerRight, (int)(float)timeToBuild);
            _progressBar.Value = timeToBuild / maxTime;

            yield return 0;
        }
    }

    private void UpdateTimerByPauseTime(int seconds)
    {
        if (state == States.underConstruction && (float)timeToBuild > 0f)
        {
            timeToBuild -= seconds;
        }
    }

    /// <summary>
    /// Completes the construction: on the check mark's tap, or at once after a paid speed-up; a
    /// second call does nothing.
    /// </summary>
    public void FinishBuild()
    {
        if (state != States.underConstruction)
        {
            return;
        }

        state = States.builded;
        timeToBuild = 0;
        buildingLvl++;

        timerLeft.text = string.Empty;
        timerRight.text = string.Empty;
        timer.SetActive(false);
        if (_progressBar != null)
        {
            Destroy(_progressBar.gameObject);
            _progressBar = null;
        }
        underConstruction.SetActive(false);
        checkMark.SetActive(false);
        if (_builder != null)
        {
            _builder.SetNotBusy();
            _builder = null;
        }
        ShowLevel();

        if (type == BuildingType.office)
        {
            GlobalVars.Instance.MainOfficeLevel = buildingLvl;
            AnalyticsManager.Instance.MainOfficeLevelUp(buildingLvl);
        }

        FinishScenarioOrFilmManager.Instance.FinishBuilding(gameObject, this);
        AnalyticsManager.Instance.FinishBuildingUpgrade(ExpForBuilding, type.ToString(), Id, buildingLvl);
        Messenger<Construct>.Broadcast("buildingUpgrade", this);
        Messenger.Broadcast("Check building upgrade availability");
        LocalNotificationsManager.Instance.SendProductionNotification();
        NewSaveManager.SaveGameInfosByEvents();
    }

    /// <summary>
    /// Shows the object of the level built and tells its office stage its level.
    /// </summary>
    public void ShowLevel()
    {
        for (int i = 0; i < buildingLvls.Count; i++)
        {
            buildingLvls[i].SetActive(i == buildingLvl - 1);
        }
        if (buildingLvl < 1 || buildingLvl > buildingLvls.Count)
        {
            return;
        }

        GameObject level = buildingLvls[buildingLvl - 1];
        int lvl = buildingLvl;
        foreach (ScriptersOfficeStage s in level.GetComponentsInChildren<ScriptersOfficeStage>(true))
        {
            s.officeLvl = lvl;
        }
        foreach (PostProdOfficeStage s in level.GetComponentsInChildren<PostProdOfficeStage>(true))
        {
            s.lvl = lvl;
        }
        foreach (MarketingOfficeStage s in level.GetComponentsInChildren<MarketingOfficeStage>(true))
        {
            s.officeLvl = lvl;
        }
        foreach (TrailerController s in level.GetComponentsInChildren<TrailerController>(true))
        {
            s.lvl = lvl;
        }
        foreach (ResearchLabStage s in level.GetComponentsInChildren<ResearchLabStage>(true))
        {
            s.lvl = lvl;
        }
        foreach (Academy s in level.GetComponentsInChildren<Academy>(true))
        {
            s.lvl = lvl;
        }
    }

    #endregion

    #region moving

    public bool IsReplaceState()
    {
        return state == States.replace;
    }

    /// <summary>
    /// Picks the building up to move it along the street; a tap on it puts it down.
    /// </summary>
    public void ChangePlace()
    {
        if (state != States.builded)
        {
            return;
        }

        _stateBeforeReplace = state;
        _positionBeforeReplace = transform.position;
        state = States.replace;
        GlobalVars.Instance.cameraStates = CameraStates.replaceBuilding;
        MoveBuildingArrow.StopAnimation();
    }

    /// <summary>
    /// Puts the building down, or back where it was when it overlaps another building.
    /// </summary>
    private void FinishReplace()
    {
        bool overlaps = GetComponentsInChildren<BuildSlotController>().Any(t => t.red.enabled);
        if (overlaps)
        {
            transform.position = _positionBeforeReplace;
        }
        state = _stateBeforeReplace;
        GlobalVars.Instance.cameraStates = CameraStates.normal;
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        NewSaveManager.SaveGameInfosByEvents();
    }

    #endregion
}
