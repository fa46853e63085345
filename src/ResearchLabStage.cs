/*
 * Runs one research building. It reacts to tap and long-tap broadcasts by opening the research
 * menu or the speed-up popup, counts down a running research, and applies the research card's
 * effect when the player taps the finished check mark. StartResearch sets isBusy, time and
 * fullTime, then starts StartNewResearch. That coroutine lowers time each frame and shows
 * checkMark once time reaches zero. Update reads isBusy, checkMark and time every frame to pick a
 * minimap icon and passes the busy flag and remaining time to the parent Construct. A research is
 * collectable only while isBusy is true and checkMark is active.
 */
using System.Collections;
using System.Linq;
using UnityEngine;

public class ResearchLabStage : MonoBehaviour
{
    /// <summary>
    /// Assigned only inside StartNewResearch. CheckTap reads it when the check mark is tapped, and
    /// CardEffect exposes it to other code.
    /// </summary>
    private IResearchCardEffect _cardEffect;
    private tk2dUIProgressBar _progressBar;
    private GameObject _canUpgradeBuildingArrowSprite;
    private GameObject _actionReadySpriteMiniMap;
    private GameObject _actionInProcessSpriteMiniMap;
    private tk2dTextMesh _actionInProcessTextMiniMap;
    private GameObject _buildingSpriteMiniMap;
    private GameObject _newBuildingRibbon;

    public int lvl;
    public StageWork stageWork;
    public bool isBusy;
    public GameObject timer;
    public tk2dTextMesh timerLeft;
    public tk2dTextMesh timerRight;
    public GameObject checkMark;

    /// <summary>
    /// time is the remaining countdown in seconds and fullTime the whole duration. Both are
    /// ObscuredFloat and are cast to float wherever they are compared, shown or passed on.
    /// </summary>
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat time;
    public CodeStage.AntiCheat.ObscuredTypes.ObscuredFloat fullTime;

    public IResearchCardEffect CardEffect
    {
        get { return _cardEffect; }
    }

    /// <summary>
    /// Listeners are added on enable and removed on disable, so an inactive stage ignores taps. The
    /// two long-tap channels go to the CheckLongTap overload whose parameters match the message
    /// type.
    /// </summary>
    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<GameObject>.AddListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.AddListener("Long tap on target part", CheckLongTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<GameObject>.RemoveListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.RemoveListener("Long tap on target part", CheckLongTap);
    }

    void Awake()
    {
        // The ribbon is found in Awake rather than Start, so HideNewRibbon works even if it is
        // called before Start runs.
        _newBuildingRibbon = transform.FindChild("NewRibbon").gameObject;
    }

    void Start()
    {
        _actionReadySpriteMiniMap = transform.FindChild("NavigationItem").FindChild("actionReadyIcon").gameObject;
        _actionInProcessSpriteMiniMap = transform.FindChild("NavigationItem").FindChild("actionInProcess").gameObject;
        _actionInProcessTextMiniMap = transform.FindChild("NavigationItem").FindChild("actionInProcessText").GetComponent<tk2dTextMesh>();
        _buildingSpriteMiniMap = transform.FindChild("NavigationItem").FindChild("icon").gameObject;
        _canUpgradeBuildingArrowSprite = transform.FindChild("arrow").gameObject;
    }

    void Update()
    {
        // The upgrade arrow is shown whenever the parent building type could be built at the next
        // level. This is re-checked every frame.
        _canUpgradeBuildingArrowSprite.SetActive(CheckAvailability.ToBuild(transform.parent.GetComponent<Construct>().type, lvl + 1));

        // The order of these lines matters because each one reads the state the line above it just
        // set. The ready icon wins, the in-process icon shows only when busy and not ready, and
        // the plain building icon shows only when neither is visible.
        _actionReadySpriteMiniMap.SetActive(IsBusyAndJobIsFinished());
        _actionInProcessSpriteMiniMap.SetActive(isBusy && !_actionReadySpriteMiniMap.activeInHierarchy);
        _actionInProcessTextMiniMap.gameObject.SetActive(_actionInProcessSpriteMiniMap.activeInHierarchy);
        _buildingSpriteMiniMap.SetActive(!_actionReadySpriteMiniMap.activeInHierarchy && !_actionInProcessSpriteMiniMap.activeInHierarchy);
        if (_actionInProcessTextMiniMap.gameObject.activeInHierarchy)
        {
            // The remaining time is truncated before formatting; for example, 125.7 seconds is
            // passed as 125.
            _actionInProcessTextMiniMap.text = Utils.FormatIntToUsualTimeString((int) (float) time, 1);
        }

        // The parent counts as having an action in process whenever the plain icon is hidden. That
        // covers both a running research and a finished one that has not been collected.
        transform.parent.GetComponent<Construct>().AnyProductionActionInProcess = !_buildingSpriteMiniMap.activeInHierarchy;
        transform.parent.GetComponent<Construct>().ActionTime = (float) time;
    }

    public bool IsBusyAndJobIsFinished()
    {
        return isBusy && checkMark.activeInHierarchy;
    }

    private void CheckLongTap(GameObject go)
    {
        // Every tap handler returns early while a shop building is being placed, the camera is in
        // replace mode, or any construct is in the replace state.
        if (GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
            GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace)) return;

        // Only an idle lab can be moved this way. This overload gets the Construct through
        // stageWork's parent, while the part-number overload uses this object's own parent.
        if (go == gameObject && !isBusy)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Construct currbuilding = stageWork.transform.parent.GetComponent<Construct>();

            if (!currbuilding.IsReplaceState())
            {
                currbuilding.ChangePlace();
                HideNewRibbon();
            }
        }
    }

    private void CheckLongTap(GameObject go, int partNumber)
    {
        if (GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
            GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace)) return;

        if (go == gameObject)
        {
            var currbuilding = transform.parent.GetComponent<Construct>();

            if (!currbuilding.IsReplaceState())
            {
                // This overload does not check isBusy, so the move-arrow animation for a part can
                // start during a research.
                currbuilding.MoveBuildingArrow.StartMovingAnimation(partNumber);
            }
        }
    }

    private void CheckTap(GameObject go)
    {
        if (GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
            GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace)) return;

        if (go == gameObject)
        {
            // The new-building ribbon is hidden on any tap on the lab, whether it is busy or not.
            HideNewRibbon();
        }

        // The branches are tried in order: an idle lab opens the research menu; a busy lab with
        // time left opens the speed-up popup; otherwise a tap on checkMark collects the result.
        // While the countdown runs, the second branch takes every tap, so a tap on checkMark does
        // nothing.
        if (go == gameObject && !isBusy)
        {
            Utils.FocusOn(transform);
            GlobalVars.Instance.popUpResearchLab.ShowMenu(this, false, false, false);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        else if (isBusy && (float) time > 0f)
        {
            if (go == gameObject)
            {
                GlobalVars.Instance.popUpSpeedUpEvents.SetParams(this);
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }
        }
        else if (go == checkMark)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Collection order: apply the effect, broadcast the card id and the finishing event,
            // then clear checkMark and isBusy before awarding experience, showing the result popup
            // and saving. The save therefore records the lab as idle.
            _cardEffect.SetEffect();
            Messenger<int>.Broadcast("research", _cardEffect.CardId);
            Messenger.Broadcast("finishingResearch");
            checkMark.SetActive(false);
            isBusy = false;

            FinishScenarioOrFilmManager.Instance.FinishResearch(gameObject, Utils.GetExpForAnyAction(fullTime));
            GlobalVars.Instance.popUpFinishResearch.ShowMenu(_cardEffect.CardId);
            NewSaveManager.SaveGameInfosByEvents();

            // The price is looked up by matching card id in scienceBalanceParams. First throws if
            // no entry matches.
            CodeStage.AntiCheat.ObscuredTypes.ObscuredInt priceMm = GlobalVars.Instance.scienceBalanceParams.First(t => ((int) t.Id) == _cardEffect.CardId).CostMm;
            AnalyticsManager.Instance.ResearchCompletion(priceMm, _cardEffect.CardId, (int) fullTime, Utils.GetExpForAnyAction((int) fullTime));
        }
    }

    /// <summary>
    /// Calls are ignored while a research is running. The remaining time and the full time are
    /// separate parameters, so the countdown can start below the full duration while rewards still
    /// use fullTime.
    /// </summary>
    public void StartResearch(IResearchCardEffect cardEffect, int timeToResearch, int fullTimeToResearch)
    {
        if (!isBusy)
        {
            isBusy = true;
            time = timeToResearch;
            fullTime = fullTimeToResearch;
            Coroutiner.StartCoroutine(StartNewResearch(cardEffect));
            LocalNotificationsManager.Instance.SendProductionNotification();
            NewSaveManager.SaveGameInfosByEvents();
        }
    }

    /// <summary>
    /// maxTime is captured once and used as the denominator of the progress bar. For example, with
    /// maxTime 60, after 15 seconds time is 45 and the bar shows 0.75.
    /// </summary>
    private IEnumerator StartNewResearch(IResearchCardEffect cardEffect)
    {
        _progressBar = Utils.InstantiateTimeProgressbar(timer.transform);
        float maxTime = time;
        _cardEffect = cardEffect;

        while (true)
        {
            // Completion is checked before the decrement, so it is seen on the frame after time
            // drops to zero or below. A start value of zero or less finishes on the first step,
            // before any division. On the last counting frame, time, and with it the bar value,
            // can end slightly below zero.
            if ((float) time <= 0f)
            {
                timerLeft.text = string.Empty;
                timerRight.text = string.Empty;
                timer.SetActive(false);
                LocalNotificationsManager.Instance.SendProductionNotification();
                checkMark.SetActive(true);
                Destroy(_progressBar.gameObject);
                NewSaveManager.SaveGameInfosByEvents();
                Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_lab_complete", 0));
                yield break;
            }

            if ((float) time >= 0f)
            {
                if (!timer.activeSelf)
                {
                    timer.SetActive(true);
                }

                time -= Time.deltaTime;
                Utils.FormatIntTo2PartsTimeString(timerLeft, timerRight, (int) (float) time);
            }

            _progressBar.Value = time / maxTime;

            // Yielding 0 resumes the loop on the next frame.
            yield return 0;
        }
    }

    public void HideNewRibbon()
    {
        _newBuildingRibbon.SetActive(false);
    }
}
