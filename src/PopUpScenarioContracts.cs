/*
 * Drives one contract pop-up that can show a scenario contract, a VFX contract or a hangar
 * contracter. It switches its title, goal panel, reward cards and action planes by the active
 * ContractMode. One of the three ShowMenu overloads stores the source object, sets the mode, fills
 * the window and re-arms the timer flag. Update then polls that same source every frame to refresh
 * countdowns and speed-up prices, and it redraws the window once the job timer reaches zero.
 * CheckTap and the keyboard check route input to paying for a speed-up, finishing a job, handing
 * the chosen contract to the next pop-up, or moving to a neighbouring contracter. Every path
 * dereferences the source for the current mode, so a ShowMenu call must come before Update and
 * taps.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Window that shows on left-button-click in scenario/vfx/hangar.
/// Allows choosing/sending contracts from these locations.
/// </summary>
public class PopUpScenarioContracts : PopUpBase
{
    /// <summary>
    /// Selects which of ScenarioContract, VfxContract or hangarParams is live. Its default value is
    /// Scenario, so until a ShowMenu overload runs, every mode switch in this class reads
    /// ScenarioContract.
    /// </summary>
    internal enum ContractMode
    {
        Scenario,
        Vfx,
        Hangar
    }

    #region Fields
    /// <summary>
    /// Written only by the ShowMenu overloads, each time before UpdateContractWindowState switches
    /// on it. CheckTap, Update, the left/right helpers and CheckLeftRightButtons all branch on it.
    /// </summary>
    private ContractMode _contractMode;

    public GameObject ExitButton = null;

    public GameObject IsReadyToDoItPlaneOkButton = null;

    /// <summary>
    /// OK buttons on the two busy planes: the finished one completes the job, and the not-finished
    /// one pays stars to zero the job timer.
    /// </summary>
    public GameObject IsBusyAndJobIsFinishedPlaneOkButton = null;
    public GameObject IsBusyAndJobIsNotFinishedPlaneOkButton = null;

    /// <summary>
    /// After UpdateContractWindowState runs with a known mode, exactly one of these three planes is
    /// active. CheckTap picks its action from which plane's OK button was tapped.
    /// </summary>
    public GameObject IsReadyToDoItPlane = null;
    public GameObject IsBusyAndJobIsFinishedPlane = null;
    public GameObject IsBusyAndJobIsNotFinishedPlane = null;

    /// <summary>
    /// Countdown and price texts on the not-finished plane, rewritten every frame by Update from
    /// the live source's job timer.
    /// </summary>
    public tk2dTextMesh IsBusyAndJobIsNotFinishedPlaneAvailableInTimeText = null;
    public tk2dTextMesh IsBusyAndJobIsNotFinishedPlaneSpeedUpCostText = null;

    /// <summary>
    /// Navigation arrows; CheckLeftRightButtons sets their visibility every frame from the live
    /// source's CanChooseContracterOnTheLeft/Right.
    /// </summary>
    public GameObject LeftButton = null;
    public GameObject RightButton = null;

    /// <summary>
    /// Reward slots whose local x is reset to -205, -45 and 125 by each ShowMenu overload, keeping
    /// their current y and z.
    /// </summary>
    public GameObject MoneyReward = null;
    public GameObject MovieMagicReward = null;
    public GameObject ItemReward = null;
    #endregion

    #region Properties
    /// <summary>
    /// Sources for the three modes. Each ShowMenu overload overwrites only its own field, so the
    /// other two keep whatever they held before.
    /// </summary>
    public ScenarioContract ScenarioContract = null;
    public VfxContract VfxContract = null;
    public Contracter hangarParams = null;
    #endregion

    #region Vars
    public tk2dTextMesh TitleText = null;
    public tk2dTextMesh MoneyText = null;
    public tk2dTextMesh MovieMagicText = null;
    public tk2dTextMesh ExpiresTimeText = null;
    public tk2dTextMesh GenreText = null;
    public tk2dTextMesh ButtonText = null;
    /// <summary>
    /// Goal lines loaded from a text key whose placeholders (%vfxid%, %charcontype%, %genre%,
    /// %setcSetting%) are then replaced with further localized text.
    /// </summary>
    public tk2dTextMesh VfxGoalText = null;
    public tk2dTextMesh hangarGoalText = null;
    public tk2dTextMesh scenarioGoalText = null;
    /// <summary>
    /// Set to "film_icn" for hangar contracts with no setting and to "decor_icn" for setting
    /// contracts.
    /// </summary>
    public tk2dSprite hangarContractIcon = null;

    /// <summary>
    /// Star bar filled from the scenario contract's Stars; the VFX and hangar overloads leave it
    /// untouched.
    /// </summary>
    public ProgressBarStars Story = null;
    /// <summary>
    /// Parent of the reward cards made by CreateReward; its children named "rewardObject" are
    /// destroyed at the start of every fill.
    /// </summary>
    public GameObject RewardsParent = null;
    /// <summary>
    /// Template cloned by CreateReward for the item card; it must have a child named "3. Chance To
    /// Get Item Text" carrying a tk2dTextMesh.
    /// </summary>
    public GameObject RewardsItem = null;
    public GameObject RewardsHardVal = null;
    public GameObject ScenarioGoal = null;
    public GameObject VfxGoal = null;
    public GameObject HangarGoal = null;

    /// <summary>
    /// Shown only for hangar contracts whose setting is none, with stars set from currVal.
    /// </summary>
    public ProgressBarStars HangarProgressbar = null;
    public Tooltip itemTooltip = null;

    /// <summary>
    /// Pays stars either to end the contract's remaining life (scenario and VFX) or to roll a new
    /// hangar contract. Update refreshes its price text every frame.
    /// </summary>
    public GameObject ButtonSpeedUp = null;
    public tk2dTextMesh SpeedUpCostText = null;
    #endregion

    // flag to prevent several updates on 0 seconds time
    bool _isTimeFinished;

    #region SpeedUp
    /// <summary>
    /// The first chain (exit/shadow and the three plane OK buttons) is exclusive. The left, right
    /// and speed-up checks after it are separate ifs, so they are tested for every tap.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        Debug.Log(go.name);
        // Any object named "shadow" closes the window as well, not only the exit button reference.
        if (go == ExitButton || go.name == "shadow")
        {
            // Every action branch broadcasts "Make a noise" with "acceptButton" before doing its
            // work.
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == IsBusyAndJobIsNotFinishedPlaneOkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            int hcCost = 0;
            Debug.Log(_contractMode);
            switch (_contractMode)
            {
                case ContractMode.Scenario:
                    // The price comes from the remaining job time cast to int, so 125.7 is priced
                    // as 125. If the star check fails, the case breaks before anything is spent,
                    // zeroed or saved.
                    hcCost = Utils.CalculateSpeedUpPrice((int)ScenarioContract.Office.time);
                    if (!Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(hcCost))
                    {
                        break;
                    }
                    // Stars are deducted only after the check succeeds, and the spend is reported
                    // to analytics as a speed-up event.
                    Utils.ChangeStars(-hcCost);
                    AnalyticsManager.Instance.SpendPopcorn(hcCost, AnalyticsManager.PopcornSpendType.SpeedUpEvent);
                    // With the timer at zero, Update sees restTime 0 on the next frame and calls
                    // UpdateContractWindowState, which picks the plane again from the office's job
                    // state.
                    ScenarioContract.Office.time = 0;
                    // The save follows the deduction and the zeroed timer, so both are written in
                    // the same save.
                    NewSaveManager.SaveGameInfosByEvents(false);
                    // The second analytics call depends on whether the office job belongs to a
                    // contract. The contract variant carries a location label ("Script", "VFX",
                    // "Shooting").
                    if(ScenarioContract.Office.IsForContract)
                    {
                        AnalyticsManager.Instance.HcSpentOnContractSpeedUp(hcCost, "Script");
                    }
                    else
                    {
                        AnalyticsManager.Instance.HcSpentOnScreenwritingSpeedup(hcCost);
                    }
                    break;
                case ContractMode.Vfx:
                    hcCost = Utils.CalculateSpeedUpPrice((int)VfxContract.Office.time);
                    if (!Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(hcCost))
                    {
                        break;
                    }
                    Utils.ChangeStars(-hcCost);
                    AnalyticsManager.Instance.SpendPopcorn(hcCost, AnalyticsManager.PopcornSpendType.SpeedUpEvent);
                    VfxContract.Office.time = 0;
                    NewSaveManager.SaveGameInfosByEvents(false);
                    if (VfxContract.Office.IsForContract)
                    {
                        AnalyticsManager.Instance.HcSpentOnContractSpeedUp(hcCost, "VFX");
                    }
                    else
                    {
                        AnalyticsManager.Instance.HcSpentOnVfxSpeedUp(hcCost);
                    }
                    break;

                // Hangar mode reads the hangar's own time and isContract flag but otherwise
                // follows the same steps: check, pay, zero, save, report.
                case ContractMode.Hangar:
                    hcCost = Utils.CalculateSpeedUpPrice((int)hangarParams.hangar.time);
                    if (!Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(hcCost))
                    {
                        break;
                    }
                    Utils.ChangeStars(-hcCost);
                    AnalyticsManager.Instance.SpendPopcorn(hcCost, AnalyticsManager.PopcornSpendType.SpeedUpEvent);
                    hangarParams.hangar.time = 0;
                    NewSaveManager.SaveGameInfosByEvents(false);
                    if (hangarParams.hangar.isContract)
                    {
                        AnalyticsManager.Instance.HcSpentOnContractSpeedUp(hcCost, "Shooting");
                    }
                    else
                    {
                        AnalyticsManager.Instance.HcSpentOnShootingSpeedup(hcCost);
                    }
                    break;
            }
        }
        else if (go == IsBusyAndJobIsFinishedPlaneOkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The window is closed before the source check, so it closes even when the check below
            // logs an error and returns.
            CloseMenu();
            Debug.Log(_contractMode);
            // if the object of the current mode is empty
            if ((_contractMode == ContractMode.Scenario && ScenarioContract == null) || (_contractMode == ContractMode.Vfx && VfxContract == null) || (_contractMode == ContractMode.Hangar && hangarParams == null))
            {
                Debug.LogError("Empty contract object type " + _contractMode);
                return;
            }
            switch (_contractMode)
            {
                case ContractMode.Scenario:
                    // Each mode finishes its job through DoFinishWorkAfterClickMark. In hangar
                    // mode it is the contracter's hangar, not the contracter, that finishes.
                    ScenarioContract.Office.DoFinishWorkAfterClickMark();
                    break;
                case ContractMode.Vfx:
                    VfxContract.Office.DoFinishWorkAfterClickMark();
                    break;
                case ContractMode.Hangar:
                    hangarParams.hangar.DoFinishWorkAfterClickMark();
                    break;
                default:
                    Debug.LogError("Unknown _contractMode in IsBusyAndJobIsFinishedPlaneOkButton: " + _contractMode);
                    break;
            }
        }
        else if (go == IsReadyToDoItPlaneOkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Calls the base close directly; the override in this class only forwards to it, so
            // the effect is the same.
            base.CloseMenu();
            switch (_contractMode)
            {
                case ContractMode.Scenario:
                    // Scenario and VFX mark the contract chosen and then open their follow-up
                    // pop-up with it. Hangar mode makes no chosen call and passes the contracter,
                    // its current contract and its hangar to the hangar contracts pop-up.
                    ScenarioContract.ContractChoosen();
                    GlobalVars.Instance.popUpWriteNewScript.ShowMenuFromContracts(ScenarioContract);
                    break;
                case ContractMode.Vfx:
                    VfxContract.ContractChoosen();
                    GlobalVars.Instance.popUpApplyVfx.ShowMenuFromContracts(VfxContract);
                    break;
                case ContractMode.Hangar:
                    GlobalVars.Instance.popUpHangarContracts.SetMenu(hangarParams, hangarParams.currContract, hangarParams.hangar);
                    break;
            }
        }

        // These arrows share ChooseLeftContract/ChooseRightContract with the A/D and arrow keys
        // polled in CheckButtonClick.
        if (go == LeftButton)
        {
            ChooseLeftContract();
        }
        if (go == RightButton)
        {
            ChooseRightContract();
        }
        // This button works on the contract's own life timer, not the job timer. Its price comes
        // from TimeContractLife read through GetDecryptedValue, or from GetTime for the hangar.
        if (go == ButtonSpeedUp)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            switch (_contractMode)
            {
                case ContractMode.Scenario:
                    int hcCost = Utils.CalculateSpeedUpPrice((int)ScenarioContract.ScenarioContractData.TimeContractLife.GetDecryptedValue());
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(hcCost, ButtonSpeedUp))
                    {
                        Utils.ChangeStars(-hcCost);
                        // Ends the scenario contract's remaining life at the paid price, then
                        // reports it as a contract update and saves.
                        ScenarioContract.SetContractTimeToZero();
                        AnalyticsManager.Instance.HcSpentOnContractUpdate(hcCost, "Script");
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
                case ContractMode.Vfx:
                    int vfxCost = Utils.CalculateSpeedUpPrice((int)VfxContract.VfxContractData.TimeContractLife.GetDecryptedValue());
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(vfxCost, ButtonSpeedUp))
                    {
                        Utils.ChangeStars(-vfxCost);
                        VfxContract.SetContractTimeToZero();
                        AnalyticsManager.Instance.HcSpentOnContractUpdate(vfxCost, "VFX");
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
                case ContractMode.Hangar:
                    // Hangar pricing uses GetTime, the same value Update shows as the hangar's
                    // expiry and speed-up price.
                    int hangarCost = Utils.CalculateSpeedUpPrice((int)hangarParams.GetTime());
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(hangarCost, ButtonSpeedUp))
                    {
                        Utils.ChangeStars(-hangarCost);
                        // Instead of zeroing a timer, the hangar contracter generates a new
                        // contract right away.
                        hangarParams.CalculateNewContract();
                        AnalyticsManager.Instance.HcSpentOnContractUpdate(hangarCost, "Shooting");
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
            }
        }
    }
    #endregion

    /// <summary>
    /// Each frame refreshes the live mode's countdown texts and prices and redraws the window once
    /// when the job timer reaches zero. It then syncs arrow visibility and polls the keyboard.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        int restTime = 0;
        switch (_contractMode)
        {
            case ContractMode.Scenario:
                // The flag limits this redraw to once per fill. ShowMenu clears it, so setting it
                // true must follow the call; later frames then skip the redraw while the time
                // stays at or below zero.
                if (!_isTimeFinished && ScenarioContract.Office.time <= 0)
                {
                    ShowMenu(ScenarioContract, false, true);
                    _isTimeFinished = true;
                }
                // While WasContractChanged is true the window is refilled on each frame.
                // dontNeedShowAnimation is passed, so no slide plays.
                if (ScenarioContract.WasContractChanged == true)
                {
                    ShowMenu(ScenarioContract, false, true);
                    _isTimeFinished = true;
                }
                ExpiresTimeText.text = Utils.FormatIntToUsualTimeString((int)ScenarioContract.ScenarioContractData.TimeContractLife, 2);
                // The speed-up button's price is recomputed every frame from the contract's life
                // timer, so the shown price follows the countdown.
                SpeedUpCostText.text = Utils.CalculateSpeedUpPrice((int)ScenarioContract.ScenarioContractData.TimeContractLife.GetDecryptedValue()).ToString();

                // The int cast truncates, so restTime is 0 for any remaining time below 1, such as
                // 0.4. From then on UpdateContractWindowState runs every frame and keeps the
                // planes in step with the job state.
                restTime = (int)ScenarioContract.Office.time;
                IsBusyAndJobIsNotFinishedPlaneAvailableInTimeText.text = Utils.FormatIntToUsualTimeString(restTime, 2);
                if (restTime == 0)
                {
                    UpdateContractWindowState();
                }
                // The not-finished plane is priced from the same truncated job time that CheckTap
                // charges when its OK button is tapped.
                IsBusyAndJobIsNotFinishedPlaneSpeedUpCostText.text = Utils.CalculateSpeedUpPrice((int)ScenarioContract.Office.time).ToString();
                break;
            case ContractMode.Vfx:
                if (!_isTimeFinished && VfxContract.Office.time <= 0)
                {
                    ShowMenu(VfxContract, false, true);
                    _isTimeFinished = true;
                }
                if (VfxContract.WasContractChanged == true)
                {
                    ShowMenu(VfxContract, false, true);
                    // Here the flag is set only when the refill leaves WasContractChanged false.
                    // While it stays true, the time-zero redraw above can still fire.
                    if (!VfxContract.WasContractChanged)
                    {
                        _isTimeFinished = true;
                    }
                }
                ExpiresTimeText.text = Utils.FormatIntToUsualTimeString((int)VfxContract.VfxContractData.TimeContractLife, 2);
                SpeedUpCostText.text = Utils.CalculateSpeedUpPrice((int)VfxContract.VfxContractData.TimeContractLife.GetDecryptedValue()).ToString();

                restTime = (int)VfxContract.Office.time;
                IsBusyAndJobIsNotFinishedPlaneAvailableInTimeText.text = Utils.FormatIntToUsualTimeString(restTime, 2);
                if (restTime == 0)
                {
                    UpdateContractWindowState();
                }
                IsBusyAndJobIsNotFinishedPlaneSpeedUpCostText.text = Utils.CalculateSpeedUpPrice((int)VfxContract.Office.time).ToString();
                break;
            case ContractMode.Hangar:
                // The hangar case has no changed-contract check. Its expiry text rounds GetTime
                // with Mathf.RoundToInt and passes -1 where the other modes pass 2.
                if (!_isTimeFinished && hangarParams.hangar.time <= 0)
                {
                    ShowMenu(hangarParams, false, true);
                    _isTimeFinished = true;
                }
                ExpiresTimeText.text = Utils.FormatIntToUsualTimeString(Mathf.RoundToInt(hangarParams.GetTime()), -1);
                SpeedUpCostText.text = Utils.CalculateSpeedUpPrice((int)hangarParams.GetTime()).ToString();

                restTime = (int)hangarParams.hangar.time;
                IsBusyAndJobIsNotFinishedPlaneAvailableInTimeText.text = Utils.FormatIntToUsualTimeString(restTime, 2);
                if (restTime == 0)
                {
                    UpdateContractWindowState();
                }
                IsBusyAndJobIsNotFinishedPlaneSpeedUpCostText.text = Utils.CalculateSpeedUpPrice((int)hangarParams.hangar.time).ToString();
                break;
            // An unrecognised mode only blanks the expiry text. The arrow check below then matches
            // no mode, and the key polling still runs.
            default:
                ExpiresTimeText.text = string.Empty;
                break;
        }
        // Arrow visibility is re-evaluated every frame, not only when a ShowMenu overload fills
        // the window.
        CheckLeftRightButtons();
        CheckButtonClick();
    }

    /// <summary>
    /// Checks left or right button click.
    /// </summary>
    private void CheckButtonClick()
    {
        // GetKeyUp fires on the frame a key is released, so holding a key moves at most one
        // contracter per press.
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            ChooseLeftContract();
        }
        if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            ChooseRightContract();
        }
    }

    /// <summary>
    /// Left button click logic.
    /// </summary>
    private void ChooseLeftContract()
    {
        // The sound plays even when no mode matches. The three checks are independent ifs, but at
        // most one can be true.
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        if (_contractMode == ContractMode.Scenario)
        {
            ScenarioContract.ChooseContracterOnTheLeft();
        }
        if (_contractMode == ContractMode.Vfx)
        {
            VfxContract.ChooseContracterOnTheLeft();
        }
        if (_contractMode == ContractMode.Hangar)
        {
            hangarParams.ChooseContracterOnTheLeft();
        }
    }

    /// <summary>
    /// Right button click logic.
    /// </summary>
    private void ChooseRightContract()
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        if (_contractMode == ContractMode.Scenario)
        {
            ScenarioContract.ChooseContracterOnTheRight();
        }
        if (_contractMode == ContractMode.Vfx)
        {
            VfxContract.ChooseContracterOnTheRight();
        }
        if (_contractMode == ContractMode.Hangar)
        {
            hangarParams.ChooseContracterOnTheRight();
        }
    }

    /// <summary>
    /// CloseMenu() override
    /// </summary>
    public override void CloseMenu()
    {
        // Only forwards to the base close.
        base.CloseMenu();
    }

    /// <summary>
    /// Fills buttons with data, shows corresponding buttons depending on contract time left.
    /// </summary>
    public void ShowMenu(ScenarioContract contract, bool toTheRight = false, bool dontNeedShowAnimation = false)
    {
        // Returns before touching the window when there is no contract or no contract data,
        // leaving the mode and stored fields as they were.
        if (contract == null || contract.ScenarioContractData == null)
        {
            return;
        }
        // The animation choice reads activeSelf before the window is activated below. An open
        // window plays the hide slide, which chains into the show slide, while a closed one plays
        // only the show slide; toTheRight picks the direction.
        if (!dontNeedShowAnimation)
        {
            if (toTheRight)
            {
                if (gameObject.activeSelf)
                {
                    PlayHideMenuAnimationRight();
                }
                else
                {
                    PlayShowMenuAnimationRight();
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    PlayHideMenuAnimationLeft();
                }
                else
                {
                    PlayShowMenuAnimationLeft();
                }
            }
        }

        // The tutorial trigger fires once: the flag is set and saved right away, so later openings
        // skip it.
        if(!GameUIManager.tutorialController.ContractsMenuTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Contracts Menu");
            GameUIManager.tutorialController.ContractsMenuTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }

        MoneyReward.transform.localPosition = new Vector3(-205, MoneyReward.transform.localPosition.y, MoneyReward.transform.localPosition.z);
        MovieMagicReward.transform.localPosition = new Vector3(-45, MovieMagicReward.transform.localPosition.y, MovieMagicReward.transform.localPosition.z);
        ItemReward.transform.localPosition = new Vector3(125, ItemReward.transform.localPosition.y, ItemReward.transform.localPosition.z);

        // Stored before UpdateContractWindowState, which reaches ScenarioContract through the mode
        // set below.
        ScenarioContract = contract;
        RewardsHardVal.SetActive(true);
        // The hangar goal text's parent is hidden here; only the hangar overload shows it.
        hangarGoalText.transform.parent.gameObject.SetActive(false);

        if (GameUIManager.tutorialController.WaitingForClickOnScenarioContracter)
        {
            GameUIManager.tutorialController.ContinueTutorialAfterClickOnScenarioContracter();
        }
        // The mode must be set before UpdateContractWindowState, whose switch chooses the planes
        // from it.
        _contractMode = ContractMode.Scenario;
        UpdateContractWindowState();
        // Activated only after the animation choice above, which depends on whether the window was
        // already active.
        gameObject.SetActive(true);

        GlobalVars.Instance.cameraStates = CameraStates.menu;

        TitleText.text = Utils.FindTextInLocKit("menu_contract_s_header");
        MoneyText.text = Helper.GetCostView((int)ScenarioContract.ScenarioContractData.RewardDollarTotal);
        MovieMagicText.text = Helper.GetCostView((int)ScenarioContract.ScenarioContractData.RewardMovieMagicTotal);
        Story.SetStars((int)ScenarioContract.ScenarioContractData.Stars, false);
        ExpiresTimeText.text = Utils.FormatIntToUsualTimeString((int)ScenarioContract.ScenarioContractData.TimeContractLife, 2);
        scenarioGoalText.text = Utils.FindTextInLocKit("menu_contract_s_name");
        // The genre key is built from the lowercased enum name, so Comedy gives
        // "global_genres_comedy". Its text then replaces %genre% in the goal line.
        string genreText = Utils.FindTextInLocKit("global_genres_" + ScenarioContract.ScenarioContractData.Genre.ToString().ToLower());
        scenarioGoalText.text = scenarioGoalText.text.Replace("%genre%",genreText);
        // The button label changes through its GetTextFromFile component: the caption is set to a
        // text key, and UpdateText reloads the text.
        GetTextFromFile b = ButtonText.GetComponent<GetTextFromFile>();
        b.caption = "menu_newcontract_btn";
        b.UpdateText();

        ScenarioGoal.SetActive(true);
        VfxGoal.SetActive(false);
        HangarGoal.SetActive(false);
        //Для удаления предыдущих наград
        List<GameObject> objectsToDelete = new List<GameObject>();
        // Old cards are gathered first and destroyed afterwards. The new card is renamed only
        // after this sweep, so the sweep never catches it.
        for (int i = 0; i < RewardsParent.transform.childCount; i++)
        {
            Transform child = RewardsParent.transform.GetChild(i);
            if (child.name == "rewardObject")
            {
                objectsToDelete.Add(child.gameObject);
            }
        }
        objectsToDelete.ForEach(Destroy);

        // Create icon for item reward
        if ((int)ScenarioContract.ScenarioContractData.ItemId != 0)
        {
            // Only a nonzero ItemId gets an item card. It is placed at reward index 1, so its x is
            // -10 + 160 * 1 = 150.
            GameObject reward = CreateReward(RewardsItem, 1);
            reward.name = "rewardObject";

            // The craft part is instantiated under this window with addToInventoryFromStart off,
            // unit scale and no rotation. It is moved under the reward card further down.
            GameObject itemPart = Instantiate(GlobalVars.Instance.decorCraftPartPrefab) as GameObject;
            CraftDecorationPart craftDecorationPart = itemPart.GetComponent<CraftDecorationPart>();
            craftDecorationPart.addToInventoryFromStart = false;
            craftDecorationPart.transform.parent = transform;
            craftDecorationPart.transform.localScale = Vector3.one;
            craftDecorationPart.transform.localEulerAngles = Vector3.zero;

            tk2dTextMesh rewardText = reward.transform.FindChild("3. Chance To Get Item Text").GetComponent<tk2dTextMesh>();

            // The drop chance maps to three labels: up to 20 is low, above 20 up to 40 is medium,
            // above 40 is high. For example, 20 gives low, 35 gives medium and 41 gives high.
            if (ScenarioContract.ScenarioContractData.DropItemChanceFromBalance <= 20)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_low");
            }
            else if (ScenarioContract.ScenarioContractData.DropItemChanceFromBalance > 20 && ScenarioContract.ScenarioContractData.DropItemChanceFromBalance <= 40)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_medium");
            }
            if (ScenarioContract.ScenarioContractData.DropItemChanceFromBalance > 40)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_high");
            }

            craftDecorationPart.SetupCraftPart((int)ScenarioContract.ScenarioContractData.ItemId, 2, ScenarioContract.ScenarioContractData.ItemPartType, false);

            // itemPart and item are the same GameObject. It is switched off, its rarityBg child is
            // hidden if present, and it is switched back on before being reparented.
            itemPart.SetActive(false);
            Transform rarityBg = itemPart.transform.FindChild("rarityBg");
            if (rarityBg != null)
            {
                rarityBg.gameObject.SetActive(false);
            }

            GameObject item = craftDecorationPart.gameObject;
            item.SetActive(true);
            item.transform.parent = reward.transform;

            var newDeco = item.GetComponent<CraftDecorationPart>();
            newDeco.transform.localScale = Vector3.one;
            // The offset grows with the part's grid size: a 1x1 part sits at (-58, 0), a 2x2 part
            // at (-80.5, 22.5), and z is always -3.
            newDeco.transform.localPosition = new Vector3(-58f + -22.5f * (newDeco.gridObj.Size.x - 1f), 22.5f * (newDeco.gridObj.Size.y - 1f), -3);
        }

        // Re-arms Update's one-time redraw for when this contract's job timer reaches zero.
        _isTimeFinished = false;
        CheckLeftRightButtons();
    }

    /// <summary>
    /// Updates state of contract window, shows/hides planes due to job status.
    /// </summary>
    private void UpdateContractWindowState()
    {
        // For each known mode exactly one flag ends true. Busy and unfinished shows the waiting
        // plane; otherwise a finished job shows the finished plane; otherwise the ready plane
        // shows. An unknown mode leaves all three hidden.
        bool needShowReadyToDoItPlane = false;
        bool needShowIsBusyAndJobIsFinishedPlane = false;
        bool needShowIsBusyAndJobIsNotFinishedPlane = false;
        switch (_contractMode)
        {
            case ContractMode.Scenario:
                // Scenario offices are tested through isStageBusy, while VFX offices and hangars
                // use busy. Finishing is always asked through IsBusyAndJobIsFinished.
                if (ScenarioContract.Office.isStageBusy == true && !ScenarioContract.Office.IsBusyAndJobIsFinished())
                {
                    needShowIsBusyAndJobIsNotFinishedPlane = true;
                }
                else
                {
                    if (ScenarioContract.Office.IsBusyAndJobIsFinished())
                    {
                        needShowIsBusyAndJobIsFinishedPlane = true;
                    }
                    else
                    {
                        needShowReadyToDoItPlane = true;
                    }
                }
                break;
            case ContractMode.Vfx:
                if (VfxContract.Office.busy == true && !VfxContract.Office.IsBusyAndJobIsFinished())
                {
                    needShowIsBusyAndJobIsNotFinishedPlane = true;
                }
                else
                {
                    if (VfxContract.Office.IsBusyAndJobIsFinished())
                    {
                        needShowIsBusyAndJobIsFinishedPlane = true;
                    }
                    else
                    {
                        needShowReadyToDoItPlane = true;
                    }
                }
                break;
            case ContractMode.Hangar:
                if (hangarParams.hangar.busy == true && !hangarParams.hangar.IsBusyAndJobIsFinished())
                {
                    needShowIsBusyAndJobIsNotFinishedPlane = true;
                }
                else
                {
                    if (hangarParams.hangar.IsBusyAndJobIsFinished())
                    {
                        needShowIsBusyAndJobIsFinishedPlane = true;
                    }
                    else
                    {
                        needShowReadyToDoItPlane = true;
                    }
                }
                break;
            default:
                Debug.LogError("Unknown ContractMode in UpdateContractWindowState");
                break;
        }

        // All three planes are set on every call, so a plane left on by an earlier mode or state
        // is switched off.
        IsReadyToDoItPlane.SetActive(needShowReadyToDoItPlane);
        IsBusyAndJobIsFinishedPlane.SetActive(needShowIsBusyAndJobIsFinishedPlane);
        IsBusyAndJobIsNotFinishedPlane.SetActive(needShowIsBusyAndJobIsNotFinishedPlane);
    }

    /// <summary>
    /// Fill VFX reward info.
    /// </summary>
    public void ShowMenu(VfxContract contract, bool toTheRight = false, bool dontNeedShowAnimation = false)
    {
        // Follows the scenario overload with VFX texts and the "contract_v_btn" caption. It has no
        // tutorial continuation step and leaves the Story bar as it was.
        if (contract == null || contract.VfxContractData == null)
        {
            return;
        }
        if (!dontNeedShowAnimation)
        {
            if (toTheRight)
            {
                if (gameObject.activeSelf)
                {
                    PlayHideMenuAnimationRight();
                }
                else
                {
                    PlayShowMenuAnimationRight();
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    PlayHideMenuAnimationLeft();
                }
                else
                {
                    PlayShowMenuAnimationLeft();
                }
            }
        }

        if(!GameUIManager.tutorialController.ContractsMenuTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Contracts Menu");
            GameUIManager.tutorialController.ContractsMenuTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }

        MoneyReward.transform.localPosition = new Vector3(-205, MoneyReward.transform.localPosition.y, MoneyReward.transform.localPosition.z);
        MovieMagicReward.transform.localPosition = new Vector3(-45, MovieMagicReward.transform.localPosition.y, MovieMagicReward.transform.localPosition.z);
        ItemReward.transform.localPosition = new Vector3(125, ItemReward.transform.localPosition.y, ItemReward.transform.localPosition.z);

        VfxContract = contract;
        RewardsHardVal.SetActive(true);
        hangarGoalText.transform.parent.gameObject.SetActive(false);

        _contractMode = ContractMode.Vfx;
        UpdateContractWindowState();
        gameObject.SetActive(true);

        GlobalVars.Instance.cameraStates = CameraStates.menu;

        TitleText.text = Utils.FindTextInLocKit("menu_contract_v_header");
        MoneyText.text = Helper.GetCostView((int)VfxContract.VfxContractData.RewardDollarTotal);
        MovieMagicText.text = Helper.GetCostView((int)VfxContract.VfxContractData.RewardMovieMagicTotal);
        ExpiresTimeText.text = Utils.FormatIntToUsualTimeString((int)VfxContract.VfxContractData.TimeContractLife, 2);
        VfxGoalText.text = Utils.FindTextInLocKit("menu_contract_v_name");
        // %vfxid% is replaced with the text found under "menu_vfx_id" followed by the contract's
        // VfxId.
        VfxGoalText.text = VfxGoalText.text.Replace("%vfxid%", Utils.FindTextInLocKit("menu_vfx_id" + VfxContract.VfxContractData.VfxId));
        GetTextFromFile b = ButtonText.GetComponent<GetTextFromFile>();
        b.caption = "contract_v_btn";
        b.UpdateText();

        ScenarioGoal.SetActive(false);
        VfxGoal.SetActive(true);
        HangarGoal.SetActive(false);
        //Для удаления предыдущих наград
        List<GameObject> objectsToDelete = new List<GameObject>();
        for (int i = 0; i < RewardsParent.transform.childCount; i++)
        {
            Transform child = RewardsParent.transform.GetChild(i);
            if (child.name == "rewardObject")
            {
                objectsToDelete.Add(child.gameObject);
            }
        }
        objectsToDelete.ForEach(Destroy);

        // Create icon for item reward
        if ((int)VfxContract.VfxContractData.ItemId != 0)
        {
            // Same item card flow as the scenario overload, driven by the VFX contract's ItemId,
            // ItemPartType and DropItemChanceFromBalance.
            GameObject reward = CreateReward(RewardsItem, 1);
            reward.name = "rewardObject";

            GameObject itemPart = Instantiate(GlobalVars.Instance.decorCraftPartPrefab) as GameObject;
            CraftDecorationPart craftDecorationPart = itemPart.GetComponent<CraftDecorationPart>();
            craftDecorationPart.addToInventoryFromStart = false;
            craftDecorationPart.transform.parent = transform;
            craftDecorationPart.transform.localScale = Vector3.one;
            craftDecorationPart.transform.localEulerAngles = Vector3.zero;

            craftDecorationPart.SetupCraftPart((int)VfxContract.VfxContractData.ItemId, 2, VfxContract.VfxContractData.ItemPartType, false);


            tk2dTextMesh rewardText = reward.transform.FindChild("3. Chance To Get Item Text").GetComponent<tk2dTextMesh>();

            // Same thresholds as the scenario card: up to 20 is low, 21 to 40 is medium, above 40
            // is high.
            if (VfxContract.VfxContractData.DropItemChanceFromBalance <= 20)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_low");
            }
            else if (VfxContract.VfxContractData.DropItemChanceFromBalance > 20 && VfxContract.VfxContractData.DropItemChanceFromBalance <= 40)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_medium");
            }
            if (VfxContract.VfxContractData.DropItemChanceFromBalance > 40)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_high");
            }

            itemPart.SetActive(false);
            Transform rarityBg = itemPart.transform.FindChild("rarityBg");
            if (rarityBg != null)
            {
                rarityBg.gameObject.SetActive(false);
            }

            GameObject item = craftDecorationPart.gameObject;
            item.SetActive(true);
            item.transform.parent = reward.transform;

            var newDeco = item.GetComponent<CraftDecorationPart>();
            newDeco.transform.localScale = Vector3.one;
            newDeco.transform.localPosition = new Vector3(-58f + -22.5f * (newDeco.gridObj.Size.x - 1f), 22.5f * (newDeco.gridObj.Size.y - 1f), -3);
        }

        _isTimeFinished = false;
        CheckLeftRightButtons();
    }

    public void ShowMenu(Contracter contracter, bool toTheRight = false, bool dontNeedShowAnimation = false)
    {
        // если нет контракта или не активен, или уже выполнен, то и показывать нечего
        if (contracter.currContract == null || !contracter.IsContracterFree() || !contracter.IsContracterActive()
            || contracter.currContract.isComplete || contracter.bodyAnim.IsPlaying("happy"))
        {
            // When any guard holds, nothing is changed. A contracter that is not free, or whose
            // body animation is playing "happy", also counts as having nothing to show.
            return;
        }
        if (!dontNeedShowAnimation)
        {
            if (toTheRight)
            {
                if (gameObject.activeSelf)
                {
                    PlayHideMenuAnimationRight();
                }
                else
                {
                    PlayShowMenuAnimationRight();
                }
            }
            else
            {
                if (gameObject.activeSelf)
                {
                    PlayHideMenuAnimationLeft();
                }
                else
                {
                    PlayShowMenuAnimationLeft();
                }
            }
        }

        if(!GameUIManager.tutorialController.ContractsMenuTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Contracts Menu");
            GameUIManager.tutorialController.ContractsMenuTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }

        MoneyReward.transform.localPosition = new Vector3(-205, MoneyReward.transform.localPosition.y, MoneyReward.transform.localPosition.z);
        MovieMagicReward.transform.localPosition = new Vector3(-45, MovieMagicReward.transform.localPosition.y, MovieMagicReward.transform.localPosition.z);
        ItemReward.transform.localPosition = new Vector3(125, ItemReward.transform.localPosition.y, ItemReward.transform.localPosition.z);

        // Unlike the other overloads, the window is activated before the mode and planes are set;
        // UpdateContractWindowState runs after the goal text is filled.
        RewardsHardVal.SetActive(true);
        VfxGoal.SetActive(false);
        ScenarioGoal.SetActive(false);
        gameObject.SetActive(true);

        GlobalVars.Instance.cameraStates = CameraStates.menu;

        // During the hangar contracts tutorial, the contract is overwritten with fixed values
        // (actor staff, Comedy genre, zero item chance, currVal 1) before its reward is derived.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.HangarContracts)
        {
            contracter.currContract.staffType = CharacterType.actor;
            contracter.currContract.itemChance = 0;
            contracter.currContract.genre = FilmGenres.Comedy;
            contracter.currContract.currVal = 1;
        }

        // A zero hard reward is derived and stored on the contract as currVal * hardContractTime *
        // timeCostHardVal, so 3 * 2 * 5 gives 30. A nonzero stored value is shown unchanged.
        if (contracter.currContract.rewardHardCurrency == 0)
        {
            contracter.currContract.rewardHardCurrency = contracter.currContract.currVal * contracter.currContract.hardContractTime * contracter.currContract.timeCostHardVal;
        }
        MoneyText.text = Helper.GetCostView((int)contracter.currContract.rewardHardCurrency);
        // Movie magic is shown with plain ToString here, not through Helper.GetCostView as the
        // money reward is.
        MovieMagicText.text = contracter.currContract.rewardMM.ToString();

        // Assigned only after the guards pass, so an early return leaves the previously shown
        // contracter in place.
        hangarParams = contracter;
        hangarGoalText.transform.parent.gameObject.SetActive(true);

        // в зависимости от типа контракта пишем разный комментарий
        if (contracter.currContract.setting == Setting.none)
        {
            // A contract with no setting is shown as a film contract: the star bar shows currVal,
            // and the goal names a staff type and a genre.
            HangarProgressbar.gameObject.SetActive(true);
            HangarProgressbar.SetStars((int)contracter.currContract.currVal, false);
            hangarContractIcon.SetSprite("film_icn");
            TitleText.text = Utils.FindTextInLocKit("menu_contract_h_header");
            hangarGoalText.text = Utils.FindTextInLocKit("menu_contract_h_name");
            var charsText = string.Empty;
            switch (hangarParams.currContract.staffType)
            {
                case CharacterType.actor:
                    charsText = "global_chartype_actor";
                    break;
                case CharacterType.director:
                    charsText = "global_chartype_dir";
                    break;
                case CharacterType.cameraman:
                    charsText = "global_chartype_camera";
                    break;
                default:
                    break;
            }
            // %charcontype% and %genre% are filled from text keys chosen by the contract's
            // staffType and genre.
            hangarGoalText.text = hangarGoalText.text.Replace("%charcontype%", Utils.FindTextInLocKit(charsText));
            string genreText = Utils.FindTextInLocKit("global_genres_" + hangarParams.currContract.genre.ToString().ToLower());
            hangarGoalText.text = hangarGoalText.text.Replace("%genre%", genreText);
        }
        else
        {
            // Setting contracts hide the star bar, switch icon and title, and fill %setcSetting%
            // with one of six setting text keys.
            HangarProgressbar.gameObject.SetActive(false);
            hangarContractIcon.SetSprite("decor_icn");
            TitleText.text = Utils.FindTextInLocKit("menu_contract_h_set_header");
            hangarGoalText.text = Utils.FindTextInLocKit("menu_contract_h_set");
            var settingsText = string.Empty;
            switch (hangarParams.currContract.setting)
            {
                case Setting.Adventure:
                    settingsText = "global_settings_adv";
                    break;
                case Setting.Fantasy:
                    settingsText = "global_settings_fntsy";
                    break;
                case Setting.Historical:
                    settingsText = "global_settings_hist";
                    break;
                case Setting.Modern:
                    settingsText = "global_settings_modern";
                    break;
                case Setting.Space:
                    settingsText = "global_settings_spc";
                    break;
                case Setting.War:
                    settingsText = "global_settings_war";
                    break;
                default:
                    break;
            }
            hangarGoalText.text = hangarGoalText.text.Replace("%setcSetting%", Utils.FindTextInLocKit(settingsText));
        }

        // Set after the goal text is filled; UpdateContractWindowState reads hangarParams.hangar
        // through it.
        _contractMode = ContractMode.Hangar;
        UpdateContractWindowState();
        //Для удаления предыдущих наград
        List<GameObject> objectsToDelete = new List<GameObject>();
        for (int i = 0; i < RewardsParent.transform.childCount; i++)
        {
            Transform child = RewardsParent.transform.GetChild(i);
            if (child.name == "rewardObject")
            {
                objectsToDelete.Add(child.gameObject);
            }
        }
        objectsToDelete.ForEach(Destroy);

        // Create icon for item reward
        if (hangarParams.currContract.ItemId != 0)
        {
            // Same item card flow as the other overloads, driven by the hangar contract's ItemId,
            // ItemPartType and DropItemChanceFromBalance.
            GameObject reward = CreateReward(RewardsItem, 1);
            reward.name = "rewardObject";

            GameObject itemPart = Instantiate(GlobalVars.Instance.decorCraftPartPrefab) as GameObject;
            CraftDecorationPart craftDecorationPart = itemPart.GetComponent<CraftDecorationPart>();
            craftDecorationPart.addToInventoryFromStart = false;
            craftDecorationPart.transform.parent = transform;
            craftDecorationPart.transform.localScale = Vector3.one;
            craftDecorationPart.transform.localEulerAngles = Vector3.zero;

            craftDecorationPart.SetupCraftPart((int)hangarParams.currContract.ItemId, 2, hangarParams.currContract.ItemPartType, false);
            tk2dTextMesh rewardText = reward.transform.FindChild("3. Chance To Get Item Text").GetComponent<tk2dTextMesh>();

            if (hangarParams.currContract.DropItemChanceFromBalance <= 20)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_low");
            }
            else if (hangarParams.currContract.DropItemChanceFromBalance > 20 && hangarParams.currContract.DropItemChanceFromBalance <= 40)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_medium");
            }
            if (hangarParams.currContract.DropItemChanceFromBalance > 40)
            {
                rewardText.text = Utils.FindTextInLocKit("menu_contract_itemchance_high");
            }

            itemPart.SetActive(false);
            Transform rarityBg = itemPart.transform.FindChild("rarityBg");
            if (rarityBg != null)
            {
                rarityBg.gameObject.SetActive(false);
            }

            GameObject item = craftDecorationPart.gameObject;
            item.SetActive(true);
            item.transform.parent = reward.transform;

            var newDeco = item.GetComponent<CraftDecorationPart>();
            newDeco.transform.localScale = Vector3.one;
            newDeco.transform.localPosition = new Vector3(-58f + -22.5f * (newDeco.gridObj.Size.x - 1f), 22.5f * (newDeco.gridObj.Size.y - 1f), -3);
        }

        // Re-arms Update's one-time redraw for when the hangar's job timer reaches zero.
        _isTimeFinished = false;
        CheckLeftRightButtons();
    }

    /// <summary>
    /// Создание при необходимости объекта вознаграждения
    /// </summary>
    /// <param name="rewardsMoneyPrefab">Префаб вознаграждения материальной частью</param>
    /// <param name="currentRewardIndex">Номер вознаграждения</param>
    private GameObject CreateReward(GameObject rewardsMoneyPrefab, int currentRewardIndex, int numericText = 0)
    {
        GameObject reward;
        // Clones the template under RewardsParent at unit scale. x = -10 + 160 *
        // currentRewardIndex, so index 0 sits at -10 and index 1 at 150; y is fixed at 85.
        reward = Instantiate(rewardsMoneyPrefab);
        reward.gameObject.SetActive(true);
        reward.transform.parent = RewardsParent.transform;
        reward.transform.localScale = new Vector3(1f, 1f, 1f);
        reward.transform.localPosition = new Vector3(-10 + 160 * currentRewardIndex, 85f, 0f);
        // numericText defaults to 0 and is handed to QuestRewardInfo.Show; every call in this
        // class uses that default.
        reward.GetComponent<QuestRewardInfo>().Show(numericText);

        return reward;
    }

    /// <summary>
    /// Each mode asks its own source whether a neighbour exists on either side and shows the arrow
    /// only then. The source for the current mode is dereferenced without a check, so it must be
    /// set.
    /// </summary>
    private void CheckLeftRightButtons()
    {
        if (_contractMode == ContractMode.Hangar)
        {
            LeftButton.SetActive(hangarParams.CanChooseContracterOnTheLeft());
            RightButton.SetActive(hangarParams.CanChooseContracterOnTheRight());
        }
        if (_contractMode == ContractMode.Scenario)
        {
            LeftButton.SetActive(ScenarioContract.CanChooseContracterOnTheLeft());
            RightButton.SetActive(ScenarioContract.CanChooseContracterOnTheRight());
        }
        if (_contractMode == ContractMode.Vfx)
        {
            LeftButton.SetActive(VfxContract.CanChooseContracterOnTheLeft());
            RightButton.SetActive(VfxContract.CanChooseContracterOnTheRight());
        }
    }

    #region Animations
    private void PlayHideMenuAnimationLeft()
    {
        // Slides the first child from x 0 to 900 and hands PlayShowMenuAnimationLeft to
        // Utils.ShowWindow as an action, which slides the child back in from x -1000.
        var showAnimation = new System.Action(PlayShowMenuAnimationLeft);
        Coroutiner.StartCoroutine(Utils.ShowWindow(gameObject.transform.GetChild(0), new Vector3(
                0, 0), new Vector3(900, 0), false, 0.0f, showAnimation));
    }
    private void PlayShowMenuAnimationLeft()
    {
        // The first child is activated before its slide from x -1000 to 0 starts.
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(gameObject.transform.GetChild(0), new Vector3(
                -1000, 0), new Vector3(0, 0), true, 0.0f));
    }
    private void PlayHideMenuAnimationRight()
    {
        // Mirror of the left pair: the child slides out to x -900, and PlayShowMenuAnimationRight
        // brings it back in from x 1000.
        var showAnimation = new System.Action(PlayShowMenuAnimationRight);
        Coroutiner.StartCoroutine(Utils.ShowWindow(gameObject.transform.GetChild(0), new Vector3(
                0, 0), new Vector3(-900, 0), false, 0.0f, showAnimation));
    }
    private void PlayShowMenuAnimationRight()
    {
        gameObject.transform.GetChild(0).gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(gameObject.transform.GetChild(0), new Vector3(
                1000, 0), new Vector3(0, 0), true, 0.0f));
    }
    #endregion
}
