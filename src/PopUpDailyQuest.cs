/*
 * Daily quest popup. It either rolls a fresh random set of jobs or restores saved ones, creating
 * one DailyQuestJobObserver per goal slot on QuestManager's game object. It turns the number of
 * completed goals into points, which drive the text, the progress bar and the crates. The _added
 * flag controls regeneration: ShowMenu builds new jobs only while it is false, and the refresh
 * button and ClearAdd reset it. Update shows the time left in the day and closes the popup when
 * that time runs out.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopUpDailyQuest : PopUpBase
{
    public GameObject ExitButton;
    public GameObject RefreshButton;

    public List<DailyQuestGoal> DailyQuestGoalsList;
    public List<DailyQuestCrate> DailyQuestCrateList;
    public tk2dTextMesh TotalPointsText;
    public tk2dUIProgressBar TotalPointsProgressBar;
    public tk2dTextMesh TimerText;

    /// <summary>
    /// True once the goal slots hold jobs for the current set. It is cleared by the refresh button
    /// and by ClearAdd so that the next CreateQuestJobObservers rolls new jobs.
    /// </summary>
    private bool _added;
    public bool Added { get { return _added; } }

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == RefreshButton)
        {
            // Clearing the flag first makes CreateQuestJobObservers discard the current jobs and
            // roll a new set.
            _added = false;
            CreateQuestJobObservers();
        }
    }

    public override void ShowMenu()
    {
        base.ShowMenu();

        CreateQuestJobObservers();

        // The tutorial trigger runs only once. The flag is saved right away so that it persists.
        if (!GameUIManager.tutorialController.DailyQuestsTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Daily Quests");
            GameUIManager.tutorialController.DailyQuestsTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    public void CreateQuestJobObservers()
    {
        if (!_added)
        {
            // Goals release their observers first. Then every observer component on QuestManager's
            // object is destroyed, and each one's OnDestroy unregisters its Messenger listener.
            foreach (var job in DailyQuestGoalsList)
            {
                job.FreeObserver();
            }

            var jobObservers = QuestManager.Instance.gameObject.GetComponents<DailyQuestJobObserver>();
            foreach (var observer in jobObservers)
            {
                Destroy(observer);
            }
            
            var jobTypes = (Enum.GetValues(typeof(DailyQuestJobType)) as IEnumerable<DailyQuestJobType>).ToList();

            // These two types are never offered as daily jobs.
            jobTypes.Remove(DailyQuestJobType.BuyItem);
            jobTypes.Remove(DailyQuestJobType.CollectMoneyMap);

            var townsWithoutOfficeCount = GlobalVars.Instance.MapMenu.GetTownsWithoutOfficeCount();
            var openOfficeParams = GlobalVars.Instance.dailyQuestInfosParams.First(t => t.DailyQuestJobType == DailyQuestJobType.OpenOffice);

            // For example, with MinCount 2 and MaxCount 5: 1 town without an office drops the job
            // type, while 3 towns keep it and lower MaxCount to 3, so the target can never exceed
            // what is achievable.
            if (townsWithoutOfficeCount < openOfficeParams.MinCount)
            {
                jobTypes.Remove(DailyQuestJobType.OpenOffice);
            }
            else if (townsWithoutOfficeCount < openOfficeParams.MaxCount)
            {
                openOfficeParams.MaxCount = townsWithoutOfficeCount;
            }
            
            var freeResearchesCount = GlobalVars.Instance.popUpResearchLab.FreeResearchesCount();
            var finishingResearchParams = GlobalVars.Instance.dailyQuestInfosParams.First(t => t.DailyQuestJobType == DailyQuestJobType.FinishResearch);

            // Same clamp as for offices, applied to the number of free researches.
            if (freeResearchesCount < finishingResearchParams.MinCount)
            {
                jobTypes.Remove(DailyQuestJobType.FinishResearch);
            }
            else if (freeResearchesCount < finishingResearchParams.MaxCount)
            {
                finishingResearchParams.MaxCount = freeResearchesCount;
            }

            foreach (var job in DailyQuestGoalsList)
            {
                // Types are drawn without replacement because each chosen type is removed at the
                // end of the loop body. The list must therefore hold at least as many types as
                // there are goal slots.
                var index = Helper.Random.Next(0, jobTypes.Count);
                var questType = jobTypes[index];
                var questTypeParams = GlobalVars.Instance.dailyQuestInfosParams.First(t => t.DailyQuestJobType == questType);
                // Random.Next excludes its upper bound, so the +1 makes MaxCount a possible
                // target.
                int count = Helper.Random.Next((int)questTypeParams.MinCount, (int)questTypeParams.MaxCount + 1);
                
                if (questType == DailyQuestJobType.EarnDollar)
                {
                    // Rounds down to a multiple of 10000, so 47500 becomes 40000. Any value below
                    // 10000 becomes 0, and CheckFinish never completes a job with a target of 0.
                    count = count - count % 10000;
                }

                if (questType == DailyQuestJobType.EarnMm)
                {
                    // Rounds down to a multiple of 10, so 37 becomes 30.
                    count = count - count % 10;
                }

                var addedObserver = QuestManager.Instance.gameObject.AddComponent<DailyQuestJobObserver>();
                addedObserver.SetParams(new DailyQuestJob() { Count = count, JobType = questType });
                job.SetParams(addedObserver, CheckCompletedQuest);
                jobTypes.Remove(questType);
            }

            foreach (var crate in DailyQuestCrateList)
            {
                crate.Clear();
            }
        }

        // This is reached whether or not jobs were regenerated, so the points and crates are
        // refreshed and the game is saved every time.
        _added = true;
        CheckCompletedQuest();
        NewSaveManager.SaveGameInfosByEvents(false);
    }

    public void LoadQuestJobObservers(DailyQuestInfo dailyQuestInfo)
    {
        if (dailyQuestInfo == null) return;
        
        var jobList = new List<DailyQuestJobObserver>();
        
        foreach (var job in DailyQuestGoalsList)
        {
            // Saved jobs are matched to goal slots by position, so the saved list needs at least
            // as many entries as there are slots.
            var jobInfo = dailyQuestInfo.DailyQuestJobList[DailyQuestGoalsList.IndexOf(job)];
            var addedObserver = QuestManager.Instance.gameObject.AddComponent<DailyQuestJobObserver>();
            jobList.Add(addedObserver);
            addedObserver.SetParams(new DailyQuestJob() { Count = jobInfo.MaxCount, JobType = jobInfo.DailyQuestJobType });
            // The saved progress is applied after SetParams. Setting Count fires no events, which
            // is why CheckFinish is called explicitly further down.
            addedObserver.Count = jobInfo.CurrentCount;
            job.SetParams(addedObserver, CheckCompletedQuest);
        }

        _added = true;

        foreach (var crate in DailyQuestCrateList)
        {
            crate.LoadRewardState(dailyQuestInfo.CratesOpenedList[DailyQuestCrateList.IndexOf(crate)]);
        }

        // Runs after the crates have loaded their opened state, so any completion handlers already
        // see the restored crates.
        foreach (var job in jobList)
        {
            job.CheckFinish();
        }
        
        CheckCompletedQuest();
    }

    void CheckCompletedQuest()
    {
        // Each completed goal is worth 5 points, and the bar is full at 50. For example, 3
        // completed goals give 15 points and a bar value of 0.3.
        var points = DailyQuestGoalsList.Count(t => t.Completed) * 5;
        TotalPointsText.text = points + " " + Utils.FindTextInLocKit("daily_quest_points", 0);
        TotalPointsProgressBar.Value = points / 50f;
        
        foreach (var crate in DailyQuestCrateList)
        {
            crate.SetParams(points);
        }
    }

    public void ClearAdd()
    {
        _added = false;
    }

    protected override void Update()
    {
        base.Update();

        // Once the day's remaining time reaches 0, the popup closes itself.
        if (GlobalVars.Instance.TimeToEndOfDay > 0)
        {
            TimerText.text = Utils.FormatIntToUsualTimeString(GlobalVars.Instance.TimeToEndOfDay, -1);
        }
        else
        {
            CloseMenu();
        }
    }
}
