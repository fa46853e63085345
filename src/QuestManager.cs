/*
 * Singleton component that decides which quests are open and reacts to their completion.
 * OpenQuests filters the global quest data through CanOpenQuest and adds a QuestObserver component
 * for each quest that passes, with OnCompleteQuest as its callback. Unless notifications are
 * suppressed, it raises OnQuestsListChange, sends a notification per new quest and replays saved
 * state into each job observer. OnCompleteQuest records the finished id and reruns OpenQuests, so
 * quests unlocked by that completion open in the same step. The public load and game-event methods
 * are all entry points into OpenQuests with different flags.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

class QuestManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so the last instance to wake replaces any earlier one.
    /// </summary>
    public static QuestManager Instance { get; private set; }

    /// <summary>
    /// Receives the withAnimation flag of the OpenQuests call that raised it.
    /// </summary>
    public event Action<bool> OnQuestsListChange;

    /// <summary>
    /// Keeps every observer ever added, completed ones included. OpenedQuestsList hides completed
    /// ids, but this list does not.
    /// </summary>
    private readonly List<QuestObserver> _openedQuestsList = new List<QuestObserver>();

    public List<SecuredQuest> OpenedQuestsList
    {
        get
        {
            // Builds a new list on each access, skipping quests whose id is already in the global
            // completed list.
            return
                _openedQuestsList.Select(t => t.Quest).Where(t => !GlobalVars.Instance.completedQuestsIdsList.Contains(t.QuestId)).ToList();
        }
    }

    private bool _questStarted;

    public void Awake()
    {
        Instance = this;
    }

    public void Update()
    {
    }

    /// <summary>
    /// Observers are created and subscribed, but there is no list event, no notification and no
    /// CheckQuestJobDone replay.
    /// </summary>
    public void LoadQuestsWithoutNotify()
    {
        OpenQuests(true, true);
    }

    /// <summary>
    /// Notifies and replays state like LoadQuests, but passes false for animation.
    /// </summary>
    public void LoadQuestsWithoutAnimation()
    {
        OpenQuests(false, false);
    }

    public void LoadQuests()
    {
        OpenQuests(false, true);
    }

    public QuestObserver GetQuestObserver(int questId)
    {
        // Searches completed observers too, and returns null when no observer has that id.
        return _openedQuestsList.FirstOrDefault(t => t.Quest.QuestId == questId);
    }

    public void OnTutorialPartFinish()
    {
        OpenQuests(false, true);
    }

    public void OnTutorialPartStart()
    {
        OpenQuests(false, true);
    }

    public void OnBuildingFinished()
    {
        Debug.Log("OnBuildingFinished");
        OpenQuests(false, true);
    }

    public void OnStudioLevelUp()
    {
        OpenQuests(false, true);
    }

    /// <summary>
    /// Вызывается при завершении основного квеста
    /// </summary>
    /// <param name="quest"></param>
    private void OnCompleteQuest(SecuredQuest quest)
    {
        // Maps the step name to a tutorial controller method. Names not in the switch are ignored.
        if (!string.IsNullOrEmpty(quest.CompleteTutorialStepNameWhenQuestDone))
        {
            Debug.Log("COMPLETE" + quest.CompleteTutorialStepNameWhenQuestDone);
            switch (quest.CompleteTutorialStepNameWhenQuestDone)
            {
                case "CompleteContractsTutorial":
                    GameUIManager.tutorialController.CompleteContractsTutorial();
                    break;
                case "CompleteBuildTutorial":
                    GameUIManager.tutorialController.CompleteBuildScriptwritersOfficeTutorial();
                    break;
                case "CompleteScriptingTutorial":
                    GameUIManager.tutorialController.CompleteScriptingTutorial();
                    break;
                case "CompleteUpgradingTutorial":
                    GameUIManager.tutorialController.CompleteUpgradingTutorial();
                    break;
                case "CompleteCraftingTutorial":
                    GameUIManager.tutorialController.CompleteCraftingTutorial();
                    break;
            }
        }

        // Negative ids are reported through the tutorial analytics call. Other ids are reported
        // with their reward values, with the two reward item ids joined by an underscore.
        if (quest.QuestId < 0)
        {
            AnalyticsManager.Instance.TutorialQuestCompleted(quest.QuestId);
        }
        else
        {
            AnalyticsManager.Instance.QuestCompleted(quest.QuestId, quest.Rewards.RewardMoney, quest.Rewards.RewardMovieMagic
                                                                            , quest.Rewards.RewardPop, quest.Rewards.RewardXp, quest.Rewards.RewardItemFirstId + "_" +
                                                                              quest.Rewards.RewardItemSecondId);
        }

        // The id must be recorded before OpenQuests runs, because CanOpenQuest checks this list
        // for prerequisites and to skip finished quests.
        GlobalVars.Instance.completedQuestsIdsList.Add(quest.QuestId);
        OpenQuests(doNotNotify:false, withAnimation:true);

        if (!string.IsNullOrEmpty(quest.StartTutorialWithCurrentNameAfter))
        {
            GameUIManager.tutorialController.StartNextQuest(quest.StartTutorialWithCurrentNameAfter);
            return;
        }
    }

    /// <summary>
    /// Откртытие доступных квестов
    /// </summary>
    /// <param name="doNotNotify"></param>
    /// <param name="withAnimation"></param>
    private void OpenQuests(bool doNotNotify = false, bool withAnimation = true)
    {
        // ToList evaluates CanOpenQuest for every quest before any observer is added, so observers
        // created in this pass do not affect which quests qualify.
        var questsDatas = GlobalVars.Instance.questData.Quests.Where(CanOpenQuest).ToList();
        var questObserversList = new List<QuestObserver>();

        foreach (var questData in questsDatas)
        {
            // Each quest's observer is added as another component on this same GameObject.
            var questGameObject = gameObject.AddComponent<QuestObserver>();
            questGameObject.SetParams(questData, OnCompleteQuest);
            questObserversList.Add(questGameObject);
            _openedQuestsList.Add(questGameObject);

            if (questGameObject.Quest.Requirements.CompletingTutorialStepNumber != 0)
            {
                GameUIManager.tutorialController.gameObject.SetActive(false);
            }

            foreach (var job in questData.JobList)
            {
                // A Building job targeting ConstructIds.id1 clears
                // BlockMainOfficeUpgradeByTutorial if that flag is set.
                if (job.JobType == QuestJobType.Building)
                {
                    var requirement = job.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuilding;
                    if (requirement.BuildingType == ConstructIds.id1 && GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial)
                    {
                        GlobalVars.Instance.BlockMainOfficeUpgradeByTutorial = false;
                    }
                }
            }

            AnalyticsManager.Instance.QuestReceived(questData.QuestId);
        }

        // Returning here also skips the popUpQuestList dialog check at the end.
        if (doNotNotify)
            return;

        OnQuestsListChange(withAnimation);

        foreach (var questObserver in questObserversList)
        {
            // The localized "new quest" text has its %questId% placeholder replaced by the quest's
            // localized description.
            Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_quest_new").Replace("%questId%", Utils.FindTextInQuestLocKit(questObserver.Quest.DescriptionCode)));
            foreach (var questJobObserver in questObserver.QuestJobObserversList)
            {
                // The replay runs after SetParams has subscribed each job, so jobs already
                // satisfied by the current game state are credited when the quest opens.
                questJobObserver.CheckQuestJobDone();
            }
        }

        GlobalVars.Instance.popUpQuestList.CheckDialog();
    }

    /// <summary>
    /// Доступность вкладки сделаток пока закрыта для пользователя
    /// </summary>
    public bool CanDoContracts()
    {
        // Contracts become available once quest 17 has an observer in the list or its id is in the
        // completed list.
        if (_openedQuestsList.Any(t => t.Quest.QuestId == 17))
            return true;

        if (GlobalVars.Instance.completedQuestsIdsList.Contains(17))
            return true;
        return false;
    }

    /// <summary>
    /// Можно ли открыть квест, могут возникать определенные требования
    /// </summary>
    /// <param name="quest"></param>
    /// <returns></returns>
    private bool CanOpenQuest(SecuredQuest quest)
    {
        // Already open or completed quests are rejected at once. The remaining checks only clear
        // result and never return early, so every requirement is evaluated. Example: a quest with
        // StudioLevel 5 at studio level 3 whose prerequisite quest is complete still returns
        // false.
        var result = true;

        if (OpenedQuestsList.Select(t => t.QuestId).Contains(quest.QuestId))
            return false;

        if (GlobalVars.Instance.completedQuestsIdsList.Contains(quest.QuestId))
            return false;

        if (quest.Requirements.StudioLevel != 0)
        {
            if (GlobalVars.Instance.studioLvl < quest.Requirements.StudioLevel)
                result = false;
        }

        // Any nonzero CompletingTutorialStepNumber makes the quest fail this check
        // unconditionally.
        if (quest.Requirements.CompletingTutorialStepNumber != 0)
        {
            result = false;
        }

        if (!string.IsNullOrEmpty(quest.Requirements.CompletingTutorialStepName))
        {
            if (!GameUIManager.tutorialController.IsTutorialPartFinished(quest.Requirements.CompletingTutorialStepName))
                result = false;
        }

        // The quest is shown while the named tutorial part is in progress or after it has
        // finished.
        if (!string.IsNullOrEmpty(quest.ShowThisQuestWhenStartTutorial))
        {
            if (!GameUIManager.tutorialController.IsTutorialPartInProcess(quest.ShowThisQuestWhenStartTutorial) && !GameUIManager.tutorialController.IsTutorialPartFinished(quest.ShowThisQuestWhenStartTutorial))
                result = false;
        }

        if (quest.Requirements.CompletingQuestId != 0)
        {
            if (!GlobalVars.Instance.completedQuestsIdsList.Contains(quest.Requirements.CompletingQuestId))
                result = false;
        }
        if (quest.Requirements.CompletedTutorial)
        {
            if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
                result = false;
        }
        // Every listed prerequisite id must be in the completed list; a single missing id blocks
        // the quest.
        if (quest.Requirements.CompletingQuestIds.Count > 0)
        {
            for (var i = 0; i < quest.Requirements.CompletingQuestIds.Count; i++)
            {
                int questId = quest.Requirements.CompletingQuestIds[i];
                if (!GlobalVars.Instance.completedQuestsIdsList.Contains(questId))
                    result = false;
            }
        }

        // The requirement is met when at least one construct of the given type has reached the
        // required level.
        if (quest.Requirements.Building != null)
        {
            var isContainBuilding = false;
            foreach (var construct in GlobalVars.Instance.allConstructs)
            {
                if (construct.type == quest.Requirements.Building.BuildingType)
                {
                    if (construct.buildingLvl >= quest.Requirements.Building.BuildingLevel)
                    {
                        isContainBuilding = true;
                    }
                }
            }
            if (!isContainBuilding)
            {
                result = false;
            }
        }
        return result;
    }
}
