/*
 * Shows a popup that lets the player pay premium currency to finish one running timed task at
 * once: script writing, film shooting, VFX, construction, workshop order or research. A SetParams
 * overload records which task it is, then opens the popup and puts the camera in menu mode. Each
 * frame, Update reads the task's remaining time, refreshes the time and price texts, and hides the
 * popup once the time runs out. Tapping the speed-up button charges the price, zeroes or completes
 * the task, and broadcasts a speed-up message.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopUpSpeedUpEvents : PopUpBase
{
    public GameObject speedUpButton;
    public GameObject exitButton;
    public tk2dTextMesh timeMesh;
    public tk2dTextMesh priceMesh;
    /// <summary>
    /// Update and ShowMenu read only the field that matches _eventType; the other fields keep
    /// whatever an earlier SetParams call left in them.
    /// </summary>
    private ScriptersOfficeStage _scriptEvent;
    private bool _isScriptEventForContract;
    private FilmMaking _filmEvent;
    private bool _isFilmEventForContract;
    private PostProdOfficeStage _vfxEvent;
    private bool _isVfxEventForContract;
    private Construct _buildEvent;
    private BuildingWorkshop _workshopEvent;
    private ResearchLabStage _researchEvent;
    private EventTypes _eventType;

    /// <summary>
    /// Remaining seconds and the premium price derived from them. Update refreshes both every
    /// frame, and ShowMenu charges the price when the player pays.
    /// </summary>
    private ObscuredFloat _time;
    private ObscuredInt _premPrice;

    /// <summary>
    /// Tapping the popup's own background counts as exit, the same as the exit button. The speed-up
    /// button routes to ShowMenu, which here carries out the purchase rather than opening anything.
    /// </summary>
    protected override void CheckTap(GameObject g)
    {
        if (g == speedUpButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ShowMenu();
        }
        else if (g == exitButton || g == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    /// <summary>
    /// Each overload sets the event kind and its target before SetStartParams, so the first Update
    /// after activation already reads the right timer. The contract flag only changes which
    /// analytics call ShowMenu makes.
    /// </summary>
    public void SetParams(ScriptersOfficeStage inScriptEvent, bool isForContract)
    {
        _eventType = EventTypes.makeScript;
        _scriptEvent = inScriptEvent;
        _isScriptEventForContract = isForContract;

        SetStartParams();
    }

    public void SetParams(FilmMaking inFilmEvent, bool isForContract)
    {
        _eventType = EventTypes.castFilm;
        _filmEvent = inFilmEvent;
        _isFilmEventForContract = isForContract;

        SetStartParams();
    }

    public void SetParams(PostProdOfficeStage inVFXEvent, bool isVfxEventForContract)
    {
        _eventType = EventTypes.doVfx;
        _vfxEvent = inVFXEvent;
        _isVfxEventForContract = isVfxEventForContract;

        SetStartParams();
    }

    /// <summary>
    /// Construction, workshop and research tasks take no contract flag, so nothing is stored for
    /// them.
    /// </summary>
    public void SetParams(Construct inBuildEvent)
    {
        _eventType = EventTypes.build;
        _buildEvent = inBuildEvent;

        SetStartParams();
    }

    public void SetParams(BuildingWorkshop inWorkshopEvent)
    {
        _eventType = EventTypes.standartWorkshopOrder;
        _workshopEvent = inWorkshopEvent;

        SetStartParams();
    }

    public void SetParams(ResearchLabStage inResearchEvent)
    {
        _eventType = EventTypes.research;
        _researchEvent = inResearchEvent;

        SetStartParams();
    }

    /// <summary>
    /// Activates the popup and switches the camera to menu mode; CloseMenu and the timer-expired
    /// path in Update switch it back.
    /// </summary>
    private void SetStartParams()
    {
        gameObject.SetActive(true);
        GlobalVars.Instance.cameraStates = CameraStates.menu;
    }

    protected override void Update()
    {
        base.Update();

        // Copies the live timer of the selected task into _time, so the shown time and price
        // follow the task as it counts down.
        switch (_eventType)
        {
            case EventTypes.build:
                _time = _buildEvent.timeToBuild;
                break;
            case EventTypes.castFilm:
                _time = _filmEvent.time;
                break;
            case EventTypes.doVfx:
                _time = _vfxEvent.time;
                break;
            case EventTypes.makeScript:
                _time = _scriptEvent.time;
                break;
            case EventTypes.standartWorkshopOrder:
                _time = _workshopEvent.Time;
                break;
            case EventTypes.research:
                _time = _researchEvent.time;
                break;
        }

        // When the task finishes on its own, the popup hides itself. For workshop orders the
        // camera state is left as it is, as in CloseMenu.
        if (_time <= 0)
        {
            gameObject.SetActive(false);
            if (_eventType != EventTypes.standartWorkshopOrder)
            {
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }
        }

        // The float is truncated, so 12.7 seconds left is shown and priced as 12.
        timeMesh.text = Utils.FormatIntToUsualTimeString((int)_time, -1);

        // The price is recomputed from the remaining whole seconds every frame, so it drops as the
        // task nears completion.
        _premPrice = Utils.CalculateSpeedUpPrice((int)_time);
        priceMesh.text = Utils.ToNumberWithSpaces(_premPrice.ToString());

        var price = (int) _premPrice;

        // Colours the price by whether the player can afford it. The first argument to
        // CheckResources is 0, so only the premium amount is checked.
        if (Utils.CheckResources(0, price))
        {
            priceMesh.color = Constants.ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            priceMesh.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
        }
    }

    public override void ShowMenu()
    {
        // Pays only when the stars check passes. The helper is also given the button so it can
        // show its buy menu otherwise, and then nothing below runs.
        if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int) _premPrice, speedUpButton))
        {
            // Stars are deducted before the task is finished, using the price last computed in
            // Update.
            Utils.ChangeStars(-(int) _premPrice);
            
            AnalyticsManager.Instance.SpendPopcorn((int)_premPrice, AnalyticsManager.PopcornSpendType.SpeedUpEvent);

            // Setting a task's timer to 0 hands completion to that task's own logic. Workshop
            // orders are finished through SetSpeededUp instead and leave the camera state
            // untouched.
            switch (_eventType)
            {
                case EventTypes.build:
                    _buildEvent.timeToBuild = 0;
                    GlobalVars.Instance.cameraStates = CameraStates.normal;

                    NewSaveManager.SaveGameInfosByEvents();
                    
                    AnalyticsManager.Instance.HcSpentOnConstructionSpeedUp((int)_premPrice, _buildEvent.type.ToString(), _buildEvent.Id);
                    break;
                // Unlike the other branches apart from workshop orders, shooting saves no game
                // state here.
                case EventTypes.castFilm:
                    _filmEvent.time = 0;
                    GlobalVars.Instance.cameraStates = CameraStates.normal;
                    if (_isFilmEventForContract)
                    {
                        AnalyticsManager.Instance.HcSpentOnContractSpeedUp((int) _premPrice, "Shooting");
                    }
                    else
                    {
                        AnalyticsManager.Instance.HcSpentOnShootingSpeedup((int) _premPrice);
                    }
                    break;
                case EventTypes.doVfx:
                    _vfxEvent.time = 0;
                    GlobalVars.Instance.cameraStates = CameraStates.normal;

                    NewSaveManager.SaveGameInfosByEvents();
                    
                    if (_isVfxEventForContract)
                    {
                        AnalyticsManager.Instance.HcSpentOnContractSpeedUp((int) _premPrice, "VFX");
                    }
                    else
                    {
                        AnalyticsManager.Instance.HcSpentOnVfxSpeedUp((int) _premPrice);
                    }
                    break;
                case EventTypes.makeScript:
                    _scriptEvent.time = 0;
                    GlobalVars.Instance.cameraStates = CameraStates.normal;

                    NewSaveManager.SaveGameInfosByEvents();
                    
                    if (_isScriptEventForContract)
                    {
                        AnalyticsManager.Instance.HcSpentOnContractSpeedUp((int) _premPrice, "Script");
                    }
                    else
                    {
                        AnalyticsManager.Instance.HcSpentOnScreenwritingSpeedup((int) _premPrice);
                    }
                    break;
                case EventTypes.standartWorkshopOrder:
                    _workshopEvent.SetSpeededUp();

                    NewSaveManager.SaveGameInfosByEvents();
                    break;
                case EventTypes.research:
                    _researchEvent.time = 0;
                    GlobalVars.Instance.cameraStates = CameraStates.normal;

                    NewSaveManager.SaveGameInfosByEvents();
                    break;
            }

            // Runs after whichever branch matched, so listeners to speedUpAction learn of the
            // purchase whatever the task kind.
            gameObject.SetActive(false);
            Messenger.Broadcast("speedUpAction");
        }
    }

    public override void CloseMenu()
    {
        gameObject.SetActive(false);
        if (_eventType != EventTypes.standartWorkshopOrder)
        {
            GlobalVars.Instance.cameraStates = CameraStates.normal;
        }
    }
}
