/*
 * Tracks one quest's completion. SetParams adds one QuestJobObserver component per job to this
 * GameObject, each with the same callback. When any job reports completion, all jobs are
 * rechecked; the first time every job is done, OnCompleteJobs is raised. CompleteQuest later pays
 * the rewards and hands the quest to the callback given to SetParams.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class QuestObserver : MonoBehaviour
{
    private SecuredQuest _quest;
    private Action<SecuredQuest> _onCompleteQuest;
    private bool _allQuestJobsCompleted;
    private readonly List<QuestJobObserver> _questJobObserversList = new List<QuestJobObserver>();

    public event Action OnCompleteJobs;

    public SecuredQuest Quest { get { return _quest; } }
    public bool AllQuestJobsCompleted { get { return _allQuestJobsCompleted; } }
    public List<QuestJobObserver> QuestJobObserversList { get { return _questJobObserversList; } }
    
    /// <summary>
    /// Each call appends more job observers to the list, so it is meant to be called once per
    /// quest.
    /// </summary>
    public void SetParams(SecuredQuest quest, Action<SecuredQuest> onCompleteQuest)
    {
        _quest = quest;
        _onCompleteQuest = onCompleteQuest;
        foreach (SecuredQuestJob questJob in _quest.JobList)
        {
            QuestJobObserver questJobController = gameObject.AddComponent<QuestJobObserver>();
            questJobController.SetParams(questJob, OnCompleteQuestJob);
            _questJobObserversList.Add(questJobController);
        }
    }

    /// <summary>
    /// The _allQuestJobsCompleted latch makes the event and the notification fire only once, even
    /// if jobs report again. With no subscriber, the quest id and each job's state are logged
    /// instead.
    /// </summary>
    void OnCompleteQuestJob()
    {
        bool allQuestJobCompleted = true;
        foreach (QuestJobObserver questJobObserver in _questJobObserversList)
        {
            if (!questJobObserver.QuestJobCompleted)
            {
                allQuestJobCompleted = false;
            }
        }
        if (allQuestJobCompleted && !_allQuestJobsCompleted)
        {
            _allQuestJobsCompleted = true;

            if (OnCompleteJobs == null)
            {
                Debug.Log("OnCompleteJobs=null");
                Debug.Log("QuestId=" + _quest.QuestId);
                foreach (var t in _questJobObserversList)
                {
                    Debug.Log(t.QuestJobCompleted);
                }
            }
            else
            {
                OnCompleteJobs();
            }

            // The notification is sent only after game data has loaded; %questId% is replaced with
            // the localized quest description.
            if (NewSaveManager.GameDataWasLoaded)
            {
                Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_quest_complete").Replace("%questId%", Utils.FindTextInQuestLocKit(Quest.DescriptionCode)));
            }
        }
        // This is checked on every job completion, not only the last one, so the block is set as
        // soon as any job finishes.
        if (_quest.NeedBlockHangarRadialMenuAfter)
        {
            Debug.Log("SET RADIAL BLOCK");
            GlobalVars.Instance.BlockHangarRadialMenuByTutorial = true;
        }
    }

    /// <summary>
    /// questId is used only in the card call's last argument, which is true for id 3. The callback
    /// runs after all rewards are applied.
    /// </summary>
    public void CompleteQuest(int questId, List<CraftDecorationPart> craftDecorationPartsList = null, QuestRewardInfo questRewardInfo = null)
    {
        if (questRewardInfo != null)
        {
            GlobalVars.Instance.popUpCardDeck.AddNewCard(questRewardInfo.CardId, questRewardInfo.CardType, null, questId == 3);
        }
        if (craftDecorationPartsList != null)
        {
            foreach (CraftDecorationPart decorationPart in craftDecorationPartsList)
            {
                // A part's rarityBg child, when present, is switched on before the part goes to
                // the inventory.
                Transform rarityBg = decorationPart.transform.FindChild("rarityBg");
                if (rarityBg != null)
                {
                    rarityBg.gameObject.SetActive(true);
                }
                GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(decorationPart);
            }
        }
        Utils.ChangeMoney((int)_quest.Rewards.RewardMoney);
        Utils.ChangeMovieMagic((int)_quest.Rewards.RewardMovieMagic);
        Utils.ChangeStars((int)_quest.Rewards.RewardPop);
        GlobalVars.Instance.expGain.AddExp((int)_quest.Rewards.RewardXp);
        _onCompleteQuest(_quest);
    }
}
