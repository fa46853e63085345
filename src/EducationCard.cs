/*
 * Runs one staff member's training card. Normal training costs money and runs on a timer; premium
 * training costs stars and grants experience at once. Taps arrive through the "Tap on target"
 * message, and CheckTap charges the price. For a normal training it stores an absolute deadline in
 * time, marks the staff busy and seats them in the academy. Update polls CheckEducationProgress
 * every frame; once the deadline passes, that call pays the experience and releases the staff.
 * Update then sets the timer, button and error panel, while SetFromLoad restores a running
 * training and pause time is taken off the deadline.
 */
using System;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class EducationCard : MonoBehaviour
{
    private bool _isStaffNeedAcademyErrorActive = false;
    private bool _isStaffNeedTrailerErrorActive = false;

    public GameObject educationObject;

    public GameObject educateButton, speedUpEducation, startEducation, educateForPremium, educationError;

    public tk2dTextMesh usualEducationPriceMesh, usualEducationXpMesh, usualEducationTimeMesh, premiumEducationPriceMesh,
        premiumEducationTimeMesh, premiumEducationXpMesh, speedUpPriceMesh, educationErrorMesh;

    public GameObject timer;

    public tk2dTextMesh timeMesh;

    public tk2dTextMesh educationButtonText;

    public FilmStaff targetStaff;
    
    /// <summary>
    /// Zero while the tutorial is showing and its current quest is "Trigger Train Characters";
    /// otherwise read from the trainingParams row whose CharLvl matches the staff's level.
    /// </summary>
    private int PremiumEducationCost
    {
        get
        {
            if (GameUIManager.tutorialController.gameObject.activeInHierarchy)
            { if(GameUIManager.tutorialController.currentTutorialQuest.name== "Trigger Train Characters")
                    return 0;
            }
            return GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).PremiumTrainingCost;
        }
    }

    /// <summary>
    /// True from the start of a normal training, or its restore by SetFromLoad, until
    /// CheckEducationProgress pays it out; this flag, not time alone, marks a pending deadline.
    /// </summary>
    private bool educationInProgress;

    /// <summary>
    /// An absolute deadline in Time.time seconds, not a duration, so the remaining time is time -
    /// Time.time.
    /// </summary>
    private ObscuredFloat time;

    /// <summary>
    /// Reset and set again by RefreshErrorInfo every frame, so this reflects the latest Update
    /// only.
    /// </summary>
    public bool IsStaffNeedAcademyErrorActive
    {
        get
        {
            return _isStaffNeedAcademyErrorActive;
        }
    }

    public bool IsStaffNeedTrailerErrorActive
    {
        get
        {
            return _isStaffNeedTrailerErrorActive;
        }
    }

    /// <summary>
    /// Checked on each enable: the train button works only if any academy exists among the
    /// constructs; otherwise it shows the locked text.
    /// </summary>
    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<int>.AddListener("Update Timer By Pause Time", UpdateTimerByPauseTime);

        if (GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.academy))
        {
            educateButton.GetComponent<TapOnElement>().ChangeActive(true);
            educationButtonText.text = Utils.FindTextInLocKit("char_train_btn");
        }
        else
        {
            educateButton.GetComponent<TapOnElement>().ChangeActive(false);
            educationButtonText.text = Utils.FindTextInLocKit("char_train_locked");
        }
    }

    private void OnDisable()
    {
        // Mirrors OnEnable, so a disabled card ignores taps and pause corrections.
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<int>.RemoveListener("Update Timer By Pause Time", UpdateTimerByPauseTime);
    }

    /// <summary>
    /// The money and star checks sit inside the conditions, so on a shortfall the check shows the
    /// buy menu and no branch runs.
    /// </summary>
    private void CheckTap(GameObject go)
    {
        if (go == startEducation && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingCost, go))
        {
            int cost = GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingCost;
            int xp = GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingXp;

            Utils.ChangeMoney(-cost);
            // Example: NormalTrainingTime 300 at Time.time 1000 gives a deadline of 1300, and the
            // busy-time callback counts down from 300.
            time = Time.time + GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingTime;
            targetStaff.getBusyTime = () => Utils.FormatIntToUsualTimeString((int)(time - Time.time), 2);
            educationInProgress = true;
            targetStaff.icon.GetComponent<CharInfo>().Refresh(false);
            // Stays false until CheckEducationProgress pays out the training.
            targetStaff.canBeUsed = false;
            educationObject.SetActive(false);

            SetStaffToAcademy();

            Messenger.Broadcast("trainingCharacter");

            AnalyticsManager.Instance.CrewTraining(targetStaff.Type.ToString(), cost, 0, xp);

            NewSaveManager.SaveGameInfosByEvents();
        }
        else if (go == educateForPremium && Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(PremiumEducationCost, go))
        {
            int cost = PremiumEducationCost;
            Utils.ChangeStars(-cost);
            int xp = GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).PremiumtrainingXp;
            // Premium training has no timer: the experience is added now, SetLvl re-evaluates the
            // level, and the staff stays usable.
            targetStaff.exp += xp;
            targetStaff.SetLvl();
            targetStaff.icon.GetComponent<CharInfo>().Refresh(false);
            educationObject.SetActive(false);

            Messenger.Broadcast("trainingCharacter");

            AnalyticsManager.Instance.CrewTraining(targetStaff.Type.ToString(), 0, cost, xp);

            NewSaveManager.SaveGameInfosByEvents();
        }
        else if (go == educateButton)
        {
            ShowHideEducation(true);
        }
        else if (go == speedUpEducation && Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(Utils.CalculateSpeedUpPrice(GetTime()), go))
        {
            // Time.time is fixed within a frame, so this charge equals the price just checked.
            Utils.ChangeStars(-Utils.CalculateSpeedUpPrice(GetTime()));
            // A deadline of 0 makes time - Time.time negative, so the next CheckEducationProgress
            // completes the training and pays the normal experience.
            time = 0f;
            NewSaveManager.SaveGameInfosByEvents();
        }
    }

    /// <summary>
    /// Showing refills both options' price, time and experience texts from the row for the current
    /// level, so they follow level changes; hiding only deactivates the panel.
    /// </summary>
    public void ShowHideEducation(bool b)
    {
        if (b == false)
        {
            educationObject.SetActive(false);
        }
        else
        {
            usualEducationPriceMesh.text = Utils.ToNumberWithSpaces(GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingCost.ToString());
            premiumEducationPriceMesh.text = Utils.ToNumberWithSpaces(PremiumEducationCost.ToString());
            usualEducationTimeMesh.text = Utils.FormatIntToUsualTimeString(GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingTime, -1);
            premiumEducationTimeMesh.text = Utils.FindTextInLocKit("char_train_instant_btn");
            usualEducationXpMesh.text = "+" + Utils.ToNumberWithSpaces(GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingXp.ToString());
            premiumEducationXpMesh.text = "+" + Utils.ToNumberWithSpaces(GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).PremiumtrainingXp.ToString());
            educationObject.SetActive(true);
        }
    }

    /// <summary>
    /// Only a building under construction gets both calls, using the object at index buildingLvl. In
    /// any other state SetupCharacter alone runs, on the object one index below.
    /// </summary>
    private void SetStaffToAcademy()
    {
        if (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.academy) != null)
        {
            Construct academy = GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.academy);

            if (academy.state == Construct.States.underConstruction)
            {
                    academy.buildingLvls[(int)academy.buildingLvl].GetComponent<Academy>().SetupCharacter(targetStaff.GetComponent<PersonController>());
                    academy.buildingLvls[(int)academy.buildingLvl].GetComponent<Academy>().SetStaffFree(targetStaff.GetComponent<PersonController>(), true);
            }
            else
            {
                academy.buildingLvls[(int)academy.buildingLvl - 1].GetComponent<Academy>().SetupCharacter(targetStaff.GetComponent<PersonController>());
            }
        }
    }

    /// <summary>
    /// Uses the academy's active level object, or falls back to index buildingLvl when none is
    /// active. It releases the staff with false, where SetStaffToAcademy passes true during
    /// construction.
    /// </summary>
    private void SetStaffFree()
    {
        if (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.academy) != null)
        {
            Construct academy = GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.academy);
            GameObject buildingLVL = academy.buildingLvls.FirstOrDefault(t => t.activeSelf);

            if (buildingLVL == null)
            {
                buildingLVL = academy.buildingLvls[(int)academy.buildingLvl];
            }
            
            if (buildingLVL != null)
            {
                buildingLVL.GetComponent<Academy>().SetStaffFree(targetStaff.GetComponent<PersonController>(), false);
            }
        }
    }

    /// <summary>
    /// Called every frame from Update. It first clears the panel and both flags, then picks at most
    /// one message. With free skill points, the academy error shows only if the character cannot
    /// use them and the last row with AcademyLvlReq 0 has a CharLvl at or below the staff's level.
    /// Without free skill points, it does nothing more unless the hire popup is open.
    /// </summary>
    private void RefreshErrorInfo()
    {
        educationError.SetActive(false);

        _isStaffNeedAcademyErrorActive = false;
        _isStaffNeedTrailerErrorActive = false;

        if (targetStaff.freeSkillPoints > 0)
        {
            if (!Utils.CanCharacterUseFreePoints(targetStaff))
            {
                educationErrorMesh.text = Utils.FindTextInLocKit("error_academy_train");
                educationErrorMesh.text = educationErrorMesh.text.Replace("%academylvl%", 1.ToString());
                TrainingParams tp = GlobalVars.Instance.trainingParams.FindLast(t => t.AcademyLvlReq == 0);

                if (tp.CharLvl <= targetStaff.lvl)
                {
                    _isStaffNeedAcademyErrorActive = true;
                    SetErrorButtonStateActive(true);
                }
            }
        }
        else
        {
            if (!GlobalVars.Instance.popUpHireStaff.gameObject.activeSelf)
            {
                return;
            }

            // Level 25 is treated as the top level: the max message replaces the train button.
            if (targetStaff.lvl == 25)
            {
                educationErrorMesh.text = Utils.FindTextInLocKit("char_train_max");
                SetErrorButtonStateActive(true);
            }
            else
            {
                if (targetStaff.Type == CharacterType.actor && !targetStaff.CanGetExp())
                {
                    educationErrorMesh.text = Utils.FindTextInLocKit("menu_char_actor_notrailer");

					ActorsTrailersParams actorTrailer = null;
					// Keeps the last entry, in list order, whose ActorLevel is at or below the
					// staff level; with ActorLevel 1, 5, 10 and a level-7 actor, the 5 entry wins.
					foreach (var item in GlobalVars.Instance.actorsTrailersBalanceParams)
                    {
						if (targetStaff.lvl >= item.ActorLevel)
						{
							actorTrailer = item;
						}
					}

					educationErrorMesh.text = educationErrorMesh.text.Replace("%trailerlvl%", actorTrailer.TrailerLevel.ToString());

                    SetErrorButtonStateActive(true);
                    _isStaffNeedTrailerErrorActive = true;
                }
                else
                {
                    if (GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.academy))
                    {
                        educationErrorMesh.text = Utils.FindTextInLocKit("error_academy_train");
                        // The message names the next academy level, buildingLvl + 1. The error
                        // shows when the last row requiring the current buildingLvl has a CharLvl
                        // at or below the staff's level. Example: buildingLvl 1 shows "2", and a
                        // level-10 staff against a row with CharLvl 10 gets the error.
                        educationErrorMesh.text = educationErrorMesh.text.Replace("%academylvl%", (((int)(GlobalVars.Instance.allConstructs.Find(t => t.type == BuildingType.academy).buildingLvl)) + 1).ToString());
                        TrainingParams tp = GlobalVars.Instance.trainingParams.FindLast(t => t.AcademyLvlReq == (int)(GlobalVars.Instance.allConstructs.Find(k => k.type == BuildingType.academy).buildingLvl));

                        if (tp.CharLvl <= targetStaff.lvl)
                        {
                            _isStaffNeedAcademyErrorActive = true;
                            SetErrorButtonStateActive(true);
                        }
                    }
                    else
                    {
                        educationErrorMesh.text = Utils.FindTextInLocKit("error_academy_train");
                        educationErrorMesh.text = educationErrorMesh.text.Replace("%academylvl%", 1.ToString());
                        TrainingParams tp = GlobalVars.Instance.trainingParams.FindLast(t => t.AcademyLvlReq == 0);

                        if (tp.CharLvl <= targetStaff.lvl)
                        {
                            _isStaffNeedAcademyErrorActive = true;
                            SetErrorButtonStateActive(true);
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// The error panel and the train button are shown in place of each other, never together.
    /// </summary>
    private void SetErrorButtonStateActive(bool active)
    {
        educationError.SetActive(active);
        educateButton.SetActive(!active);
    }

    /// <summary>
    /// Returns true only while a training runs with time left. After the deadline it pays out
    /// exactly once, since educationInProgress is cleared. The experience is read for the level
    /// before SetLvl. afterBusyState re-enables this component.
    /// </summary>
    public bool CheckEducationProgress(bool afterBusyState = false)
    {
        if (educationInProgress && time - Time.time > 0)
        {
            return true;
        }
        else if (educationInProgress && time - Time.time <= 0)
        {
            targetStaff.exp += GlobalVars.Instance.trainingParams.Find(t => t.CharLvl == targetStaff.lvl).NormalTrainingXp;
            targetStaff.SetLvl();
            targetStaff.canBeUsed = true;
            educationInProgress = false;
            targetStaff.icon.GetComponent<CharInfo>().Refresh(false);
            SetStaffFree();

            if (afterBusyState)
            {
                enabled = true;
            }

            return false;
        }

        return false;
    }

    public int GetTime()
    {
        // Whole seconds left, truncated; it goes negative after the deadline.
        return (int)(time - Time.time);
    }

    /// <summary>
    /// inTime is the remaining seconds: 120 at Time.time 30 gives a deadline of 150. Only staff at
    /// level 5 or above are seated in the academy again.
    /// </summary>
    public void SetFromLoad(int inTime)
    {
        educationInProgress = true;
        time = inTime + Time.time;
        targetStaff.getBusyTime = () => Utils.FormatIntToUsualTimeString((int)(time - Time.time), 2);

        if (targetStaff.lvl >= 5)
        {
            SetStaffToAcademy();
        }
    }

    /// <summary>
    /// The branches run in order: a running training shows the timer; an idle staff on the popup's
    /// education tab gets the button; any other popup state hides the panel. RefreshErrorInfo runs
    /// last, so its error panel can override the button set here.
    /// </summary>
    void Update()
    {
        if (CheckEducationProgress())
        {
            timer.SetActive(true);
            educateButton.SetActive(false);
            timeMesh.text = Utils.FormatIntToUsualTimeString(GetTime(), -1);
            speedUpPriceMesh.text = Utils.CalculateSpeedUpPrice(GetTime()).ToString();
        }
        else if (targetStaff.freeSkillPoints == 0 && targetStaff.canBeUsed && GlobalVars.Instance.popUpHireStaff.gameObject.activeSelf 
            && !educationObject.activeSelf && GlobalVars.Instance.popUpHireStaff.isEducationState)
        {
            educateButton.SetActive(true);
            timer.SetActive(false);
        }
        else if(targetStaff.canBeUsed && GlobalVars.Instance.popUpHireStaff.gameObject.activeSelf && !GlobalVars.Instance.popUpHireStaff.isEducationState)
        {
            ShowHideEducation(false);
            timer.SetActive(false);
            educateButton.SetActive(false);
        }
        else
        {
            timer.SetActive(false);
            educateButton.SetActive(false);
        }

        RefreshErrorInfo();
    }

    private void UpdateTimerByPauseTime(int pauseTimeInSeconds)
    {
        // Example: a deadline of 1300 with a 60-second pause becomes 1240, so time spent paused
        // counts toward the training.
        time = time - pauseTimeInSeconds;
    }
}
