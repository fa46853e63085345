/*
 * Daily login reward popup. ShowMenu turns the stored login day into a 1-based day that wraps
 * around the rewards table. If another popup, an unfinished tutorial or the street menu is in the
 * way, it defers itself; otherwise it fills the calendar cells and the current reward and puts the
 * camera into menu state. Update shows the deferred popup once nothing blocks it. Closing grants
 * the reward, copies the login day into the saved day, counts the collection and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using Random = UnityEngine.Random;


public class PopUpDailyRewards : PopUpBase
{
    private ObscuredInt _currentLoginDay;
    /// <summary>
    /// Set when showing was deferred; Update keeps retrying while it is true.
    /// </summary>
    private bool _needToShow;

    public GameObject MenuChild;
    public List<DailyRewardInfo> DailyRewards;
    public CurrentRewardInfo CurrentDayReward;
    public GameObject GetRewardButton;
    public tk2dTextMesh DescriptionText;

    /// <summary>
    /// Метод, проверяющий нажатие кнопок объектов.
    /// </summary>
    /// <param name="go">Объект</param>
    protected override void CheckTap(GameObject go)
    {
        if (go == GetRewardButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    public void ShowMenu(int currentLoginDay)
    {
        // Converts the day to 1-based and wraps it: with a 7-day table, a stored day of 6 gives 7,
        // 7 gives 8 and then 1, and 13 gives 14 and then 7.
        _currentLoginDay = currentLoginDay + 1;

        while (_currentLoginDay > GlobalVars.Instance.dailyRewardsBalanceParams.Count)
        {
            _currentLoginDay -= GlobalVars.Instance.dailyRewardsBalanceParams.Count;
        }

        Debug.Log("CURRENTLOGINDAY=" + _currentLoginDay);
        // The popup is activated before the check so that its Update keeps running even when the
        // window itself is hidden.
        gameObject.SetActive(true);
        MenuChild.SetActive(true);

        if (CheckNeedToHideMenu())
        {
            _needToShow = true;
            MenuChild.SetActive(false);
            return;
        }

        Coroutiner.StartCoroutine(Utils.ShowWindow(MenuChild.transform, new Vector3(1000, 0, 0), new Vector3(0, 0, 0), true));

        GlobalVars.Instance.cameraStates = CameraStates.menu;

        for (int i = 0; i < DailyRewards.Count; i++)
        {
            var daily = DailyRewards[i];
            daily.SetParams(i + 1, _currentLoginDay);
        }

        // Makes the random picks that CloseMenu later grants.
        CurrentDayReward.SetParams(_currentLoginDay);

        // The last day of the table shows the final congratulations text instead of the usual
        // description.
        if (_currentLoginDay == GlobalVars.Instance.dailyRewardsBalanceParams.Count)
        {
            DescriptionText.text = Utils.FindTextInLocKit("d_login_congrats_final");
        }
        else
        {
            DescriptionText.text = Utils.FindTextInLocKit("d_login_description");
        }

        if (!GameUIManager.tutorialController.DailyRewardTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Daily Reward");
            GameUIManager.tutorialController.DailyRewardTriggerShowed = true;

            NewSaveManager.SaveGameInfosByEvents();
        }
    }

    public override void CloseMenu()
    {
        base.CloseMenu();
        // Every CloseMenu call grants the current reward and increases the collected count.
        CurrentDayReward.GiveReward();

        // Copies the current login day number into the saved day number before saving.
        GlobalVars.Instance.DailyLoginSavedDayNumber = GlobalVars.Instance.DailyLoginDayNumber;
        GlobalVars.Instance.DailyRewardsCollectedCount++;

        NewSaveManager.SaveGameInfosByEvents();
    }

    protected override void Update()
    {
        base.Update();

        // Keeps the camera in menu state for as long as the window is visible.
        if (MenuChild.activeInHierarchy && GlobalVars.Instance.cameraStates != CameraStates.menu)
        {
            GlobalVars.Instance.cameraStates = CameraStates.menu;
        }

        if (_needToShow 
            && !GlobalVars.Instance.popUpRearrange.gameObject.activeInHierarchy
            && !GlobalVars.Instance.popUpCraftDecorations.gameObject.activeInHierarchy
            && !GameUIManager.tutorialController.gameObject.activeInHierarchy
            && GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted
            && !GlobalVars.Instance.streetGenerator.menuObject.activeInHierarchy)
        {
            // Retries with the current login day; ShowMenu runs the same blocking checks again.
            ShowMenu(GlobalVars.Instance.DailyLoginDayNumber);
            _needToShow = false;
        }
    }

    private bool CheckNeedToHideMenu()
    {
        // Showing is blocked while the rearrange or crafting popup is open, the tutorial object is
        // visible or not completed, or the street menu is open.
        if (GlobalVars.Instance.popUpRearrange.gameObject.activeInHierarchy 
            || GlobalVars.Instance.popUpCraftDecorations.gameObject.activeInHierarchy 
            || GameUIManager.tutorialController.gameObject.activeInHierarchy
            || GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted
            || GlobalVars.Instance.streetGenerator.menuObject.activeInHierarchy)
        {
            return true;
        }

        return false;
    }
}
