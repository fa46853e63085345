/*
 * Shows the detail popup for one opened quest: its name and description, a goal row for each quest
 * job, the rewards, an optional character dialog, and an OK button once all jobs are done.
 * ShowMenu looks up the quest and its observer, UpdateMenu rebuilds the goal rows and reward
 * slots, and CheckView sizes the backgrounds from the goal count and the reward shapes. Item and
 * card rewards are built once per quest id and kept in two dictionaries, so reopening a quest
 * shows the same ones until OK passes them to CompleteQuest. Each goal row gets CheckView and
 * DoQuest as callbacks; DoQuest closes the popup and points the player at the building, menu or
 * map element that moves that job forward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpQuestInfo : PopUpBase
{
    /// <summary>
    /// Set by ShowMenu and read by almost every other method here, so ShowMenu has to run before
    /// UpdateMenu, CheckView, the dialog methods or a tap on OK.
    /// </summary>
    private SecuredQuest _currentQuest;
    /// <summary>
    /// Observer fetched from QuestManager for _currentQuest. It supplies the job observers that
    /// become goal rows, AllQuestJobsCompleted for the OK button and description, and CompleteQuest
    /// for the OK tap.
    /// </summary>
    private QuestObserver _currentQuestObserver;

    public tk2dTextMesh QuestNameText;
    public tk2dTextMesh QuestDescriptionText;
    public GameObject OkButton;
    public GameObject ExitButton;

    /// <summary>
    /// Goal row templates. GetCurrentGoalGameObject picks one by job type and UpdateMenu clones it
    /// under GoalsParent; some job types share a template.
    /// </summary>
    public GameObject GoalsFilmPrefab;
    public GameObject GoalsFilmWithParamsPrefab;
    public GameObject GoalsScenarioPrefab;
    public GameObject GoalsScenarioWithParamsPrefab;
    public GameObject GoalsVfxPrefab;
    public GameObject GoalsResearchPrefab;
    public GameObject GoalsBuildingPrefab;
    public GameObject GoalsCharactersPrefab;
    public GameObject GoalsTownsPrefab;
    public GameObject GoalsContractPrefab;
    public GameObject GoalsBuildingContractPrefab;
    public GameObject GoalsCreateDecorationsPrefab;
    public GameObject GoalsOpenRegionPrefab;
    public GameObject GoalsJoinGuildPrefab;
    public GameObject GoalsBuyNewTerritoryPrefab;
    public GameObject GoalsOrderDeliveryPrefab;
    public GameObject GoalsOpenResumeSlotPrefab;
    public GameObject GoalsGetAchievementRewardPrefab;

    public GameObject GoalsParent;
    public GameObject GoalsSeparatorPrefab;

    /// <summary>
    /// Reward slot templates. CreateReward clones them into RewardsParent, one slot per reward,
    /// laid out left to right.
    /// </summary>
    public GameObject RewardsMoneyPrefab;
    public GameObject RewardsMovieMagicPrefab;
    public GameObject RewardsPopcornPrefab;
    public GameObject RewardsExpPrefab;
    public GameObject RewardsItemPrefab;
    public GameObject RewardsCardPrefab;
    public GameObject RewardsParent;

    /// <summary>
    /// Sliced backgrounds whose vertical scale CheckView recomputes on each call from the goal
    /// count and the reward shapes.
    /// </summary>
    public tk2dSlicedSprite CommonBackground;
    public tk2dSlicedSprite GoalsBackground;
    public tk2dSlicedSprite RewardsBackground;

    public GameObject Rewards;

    /// <summary>
    /// Parent of the five portraits that UpdateMenu chooses from by the quest's CharacterId.
    /// ShowDialogIfNeed hides it while a dialog phrase is showing and shows it again when the
    /// dialog ends.
    /// </summary>
    public GameObject CharactersParent;
    public GameObject CharacterAaron;
    public GameObject CharacterDoc;
    public GameObject CharacterOlive;
    public GameObject CharacterCharlie;
    public GameObject CharacterTristan;

    public GameObject Dialog;
    /// <summary>
    /// Dialog portraits for each side, indexed by the single digit that follows "charid" in a
    /// phrase code, minus one; a digit larger than the list's count would index past its end.
    /// </summary>
    public List<GameObject> LeftCharactersList;
    public List<GameObject> RightCharactersList;
    public tk2dTextMesh DialogText;
    /// <summary>
    /// Shown by DoQuest when a Building upgrade job has no building of that type below the required
    /// level; tapping it hides it again.
    /// </summary>
    public GameObject HolderNoBuilding;

    /// <summary>
    /// Item reward cache keyed by quest id. CreateNewReward fills it with decoration part objects,
    /// both random and fixed ones; the entry stays across opens and closes and is removed only when
    /// OK completes that quest.
    /// </summary>
    private readonly Dictionary<int, List<GameObject>> _questsItemDictionary = new Dictionary<int, List<GameObject>>();
    /// <summary>
    /// Card reward cache keyed by quest id, holding the card slot made in UpdateMenu so a random
    /// card keeps its roll until the quest is completed.
    /// </summary>
    private readonly Dictionary<int, GameObject> _questsCardDictionary = new Dictionary<int, GameObject>();

    /// <summary>
    /// Returns the cache itself rather than a copy, so any change made through it alters what
    /// UpdateMenu and CheckTap see.
    /// </summary>
    public Dictionary<int, List<GameObject>> QuestsItemDictionary
    {
        get { return _questsItemDictionary; }
    }

    public Dictionary<int, GameObject> QuestsCardDictionary
    {
        get { return _questsCardDictionary; }
    }

    /// <summary>
    /// Handles taps on the exit button or popup background, the OK button, the no-building notice
    /// and the dialog box; any other object is ignored.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        // A tap on the popup's own object closes it as the exit button does.
        if (go == ExitButton || go == this.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == OkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Messenger<string>.Broadcast("Make a noise", "Collect reward");

            // tutorial event fire
            if ((int)_currentQuestObserver.Quest.QuestId == -21)
            {
                AnalyticsManager.Instance.SendTutorialEventInfoToLeanPlum(Constants.LeanPlumTutorialEventNamesConstants.TutorialQuestCollected);
            }

            // CompleteQuest gets the decoration parts built for this quest and the card slot's
            // reward info, or null for either one when the cache holds no entry for this quest id.
            _currentQuestObserver.CompleteQuest(
                (int)_currentQuest.QuestId,
                _questsItemDictionary.ContainsKey((int)_currentQuest.QuestId)
                    ? _questsItemDictionary[(int)_currentQuest.QuestId].Select(t => t.GetComponent<CraftDecorationPart>()).ToList()
                    : null,
                _questsCardDictionary.ContainsKey((int)_currentQuest.QuestId)
                    ? _questsCardDictionary[(int)_currentQuest.QuestId].GetComponent<QuestRewardInfo>()
                    : null);
            
            // Each rewarded part is also handed to the reward item popup by its decor id and part
            // type, one SetItem call per part.
            if (_questsItemDictionary.ContainsKey((int)_currentQuest.QuestId))
            {
                foreach (GameObject obj in _questsItemDictionary[(int)_currentQuest.QuestId]) 
                {
                    CraftDecorationPart part = obj.GetComponent<CraftDecorationPart>();
                    GlobalVars.Instance.popUpRewardItem.SetItem(part.decor_id, part.typePart);    
                }
            }

            // The entries are dropped only after CompleteQuest and the reward popup have read
            // them; a later open of the same id would build new rewards.
            if (_questsItemDictionary.ContainsKey((int)_currentQuest.QuestId)) 
            {
                _questsItemDictionary.Remove((int)_currentQuest.QuestId);
            }

            if (_questsCardDictionary.ContainsKey((int)_currentQuest.QuestId))
            {
                _questsCardDictionary.Remove((int)_currentQuest.QuestId);
            }

            // Items cached for other quests may still sit under reward slots of this popup; they
            // are moved back under the popup and hidden so they survive when the next UpdateMenu
            // destroys the slots.
            foreach (List<GameObject> objects in _questsItemDictionary.Values)
            {
                foreach (GameObject obj in objects)
                {
                    obj.transform.parent = transform;
                    obj.SetActive(false);
                }
            }

            // The popup is hidden directly here instead of through CloseMenu.
            this.gameObject.SetActive(false);

            // The camera goes back to the normal state only while the rearrange popup is not open
            // in the hierarchy.
            if (!GlobalVars.Instance.popUpRearrange.gameObject.activeInHierarchy)
            {
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }

            // For quest ids 152 and 49, and only while ExpandStudioTriggerShowed is false, a
            // tutorial step starts and the camera pans toward whichever checkpoint lies nearer the
            // popup, at height 165 and depth -750, in the learning camera state; the flag is then
            // set so this runs once.
            if(_currentQuest.QuestId == 152 || _currentQuest.QuestId == 49)
                if (!GameUIManager.tutorialController.ExpandStudioTriggerShowed) {
                    GameUIManager.tutorialController.StartNextQuest("Trigger Expand Studio");
                    Vector3 posToMove = Vector3.zero;
                    if(Vector3.Distance(this.transform.position,GameObject.Find("right checkpoint").transform.position)<
                       Vector3.Distance(this.transform.position,GameObject.Find("left checkpoint").transform.position))
                     posToMove = GameObject.Find("right checkpoint").transform.position;
                    else
                      posToMove = GameObject.Find("left checkpoint").transform.position;
                    posToMove.y = 165f;
                    posToMove.z = -750f;
                     Coroutiner.StartCoroutine(Utils.MoveCameraTo(Camera.main.transform.position, posToMove, CameraStates.learning, true));
                    GameUIManager.tutorialController.ExpandStudioTriggerShowed = true;
                }

            // Completing quest id 161 also reports the join-guild analytics event.
            if (_currentQuest.QuestId == 161) {
                AnalyticsManager.Instance.JoinGuild();
            }

            // The quest list is refreshed and its dialog check run after this quest's state has
            // changed, and the game is then saved.
            GlobalVars.Instance.popUpQuestList.UpdateQuests();
            GlobalVars.Instance.popUpQuestList.CheckDialog();

            NewSaveManager.SaveGameInfosByEvents(false);
        }
        else if (go == HolderNoBuilding)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            HolderNoBuilding.SetActive(false);
        }
        else if (go == Dialog)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ShowDialogIfNeed();
        }
    }

    /// <summary>
    /// Besides closing, parks every cached item and card under this popup, inactive, so the reward
    /// slots they were put in can be destroyed by the next UpdateMenu without taking them along,
    /// and refreshes the quest list.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();
        foreach (List<GameObject> objects in _questsItemDictionary.Values)
        {
            foreach (GameObject obj in objects)
            {
                obj.gameObject.transform.parent = transform;
                obj.SetActive(false);
            }
        }

        foreach (GameObject card in _questsCardDictionary.Values)
        {
            card.gameObject.transform.parent = transform;
            card.SetActive(false);
        }

        GlobalVars.Instance.popUpQuestList.UpdateQuests();
        GlobalVars.Instance.popUpQuestList.CheckDialog();
    }

    /// <summary>
    /// Opens the popup for questId, which must be in OpenedQuestsList; First throws
    /// InvalidOperationException if it is not. OK is hidden first and only CheckView turns it back
    /// on, once all jobs are complete. The dialog check runs after UpdateMenu so a dialog can hide
    /// the portrait UpdateMenu has just enabled.
    /// </summary>
    public void ShowMenu(int questId)
    {
        base.ShowMenu();
        OkButton.SetActive(false);

        _currentQuest = QuestManager.Instance.OpenedQuestsList.First(t => (int)t.QuestId == questId);
        _currentQuestObserver = QuestManager.Instance.GetQuestObserver((int)_currentQuest.QuestId);
        UpdateMenu();
        CheckDialog(questId);
    }

    /// <summary>
    /// Queue of phrase codes for the current dialog, consumed from the front by ShowDialogIfNeed.
    /// </summary>
    private List<string> _dialogPhrasesCodes = new List<string>();
    /// <summary>
    /// Rebuilds the phrase queue for questId. The dialog and all side portraits are hidden first so
    /// nothing from an earlier quest lingers, and nothing more happens once the quest's
    /// DialogWasShown is set.
    /// </summary>
    private void CheckDialog(int questId)
    {
        _dialogPhrasesCodes.Clear();
        Dialog.SetActive(false);

        foreach (var charact in LeftCharactersList) charact.SetActive(false);
        foreach (var charact in RightCharactersList) charact.SetActive(false);

        if (_currentQuest.DialogWasShown) return;

        // For quest id 7 the lookups are "qdialog_qid7_", then "qdialog_qid7_pnumber1",
        // "qdialog_qid7_pnumber2" and so on; the loop stops at the first empty result, so phrases
        // must be numbered from 1 without gaps and a gap ends the dialog early.
        string name = "qdialog_qid" + questId + "_";
        string text = Utils.FindCodeInQuestLocKit(name);

        if (!string.IsNullOrEmpty(text))
        {
            bool isAvailablePhrases = true;
            int i = 0;

            while (isAvailablePhrases)
            {
                string phraseName = Utils.FindCodeInQuestLocKit(name + "pnumber" + (i + 1));
                if (!string.IsNullOrEmpty(phraseName))
                {
                    _dialogPhrasesCodes.Add(phraseName);
                    i++;
                }
                else
                {
                    isAvailablePhrases = false;
                }
            }
        }

        // The dialog opens only when at least one phrase code was found; otherwise the popup keeps
        // its normal portrait view.
        if (_dialogPhrasesCodes.Count > 0)
        {
            ShowDialogIfNeed();
        }
    }

    /// <summary>
    /// Shows one phrase per call and removes it from the queue. When the queue is empty it restores
    /// the portrait view, marks the quest's dialog as shown and saves, so the dialog is not shown
    /// on later opens.
    /// </summary>
    private void ShowDialogIfNeed()
    {
        foreach (var charact in LeftCharactersList) charact.SetActive(false);
        foreach (var charact in RightCharactersList) charact.SetActive(false);

        // Reached on the tap after the last phrase, since CheckDialog only calls this with a
        // non-empty queue.
        if (_dialogPhrasesCodes.Count == 0)
        {
            CharactersParent.SetActive(true);
            Dialog.SetActive(false);

            _currentQuest.DialogWasShown = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        else
        {
            CharactersParent.SetActive(false);
            Dialog.SetActive(true);
            string dialogCode = _dialogPhrasesCodes[0];
            _dialogPhrasesCodes.RemoveAt(0);
            DialogText.text = Utils.FindTextInQuestLocKit(dialogCode); 

            // Only the one character after "charid" is read as the side index. A code containing
            // "charid2" and "left" shows LeftCharactersList[1]; without "left", compared in lower
            // case, the same code shows RightCharactersList[1].
            int num = Convert.ToInt32(dialogCode[dialogCode.IndexOf("charid", StringComparison.Ordinal) + 6].ToString());
            bool isLeftSide = dialogCode.ToLower().Contains("left");
            if (isLeftSide)
            {
                LeftCharactersList[num- 1].SetActive(true);
            }
            else
            {
                RightCharactersList[num- 1].SetActive(true);
            }
        }
    }

    /// <summary>
    /// Rebuilds the popup's content for _currentQuest: name and description, the quest-giver
    /// portrait, one row per job with separators, the reward slots, and finally the layout through
    /// CheckView.
    /// </summary>
    private void UpdateMenu()
    {
        // With a description code, the name comes from GetTextFromFile: the caption is set, the
        // text loaded, and the caption cleared again so the component keeps no code afterwards.
        // Without a code, fixed text plus the quest id is shown.
        if (!string.IsNullOrEmpty(_currentQuest.DescriptionCode))
        {
            GetTextFromFile getTextFromFile = QuestNameText.GetComponent<GetTextFromFile>();
            getTextFromFile.caption = _currentQuest.DescriptionCode;
            getTextFromFile.UpdateText();
            getTextFromFile.caption = string.Empty;

            // A finished quest shows the shared completed text instead of its own description.
            if (_currentQuestObserver.AllQuestJobsCompleted)
            {
                QuestDescriptionText.text = Utils.FindTextInLocKit("menu_quest_quest_complete");
            }
            else
            {
            	QuestDescriptionText.text = Utils.FindTextInQuestLocKit(_currentQuest.DescriptionCode + "_descr");
            }                
        }
        else
        {
            QuestNameText.text = "Quest Name " + _currentQuest.QuestId;

            if (_currentQuestObserver.AllQuestJobsCompleted)
            {
                QuestDescriptionText.text = Utils.FindTextInLocKit("menu_quest_quest_complete");
            }
            else
            {
                QuestDescriptionText.text = "Quest Description " + _currentQuest.QuestId;
            }              
        }

        // All five portraits are hidden before one is shown, so a CharacterId outside these five
        // leaves none visible.
        CharacterAaron.SetActive(false);
        CharacterDoc.SetActive(false);
        CharacterOlive.SetActive(false);
        CharacterCharlie.SetActive(false);
        CharacterTristan.SetActive(false);

        if (_currentQuest.CharacterId == CharacterIDs.aaron) 
        {
            CharacterAaron.SetActive(true);
        }

        if (_currentQuest.CharacterId == CharacterIDs.felix)
        {
            CharacterDoc.SetActive(true);
        }

        if (_currentQuest.CharacterId == CharacterIDs.olvvia)
        {
            CharacterOlive.SetActive(true);
        }

        if (_currentQuest.CharacterId == CharacterIDs.carlos)
        {
            CharacterCharlie.SetActive(true);
        }

        if (_currentQuest.CharacterId == CharacterIDs.tristan)
        {
            CharacterTristan.SetActive(true);
        }

        // Only active children are destroyed; the goal clones from the last call were made active,
        // while inactive children stay. Destroy takes effect at the end of the frame, so counting
        // children in the loop is not affected.
        List<GameObject> objectsToDestroy = new List<GameObject>();

        for (int i = 0; i < GoalsParent.transform.childCount; i++)
        {
            Transform tr = GoalsParent.transform.GetChild(i);
            if (tr.gameObject.activeInHierarchy)
            {
                objectsToDestroy.Add(tr.gameObject);
            }
        }

        objectsToDestroy.ForEach(Destroy);

        // Row y is 100 - 60 * index. With three jobs the rows sit at 100, 40 and -20, and
        // separators at 70 and 10.
        foreach (QuestJobObserver questJobObserver in _currentQuestObserver.QuestJobObserversList)
        {
            GameObject currentGoal = GetCurrentGoalGameObject(questJobObserver);
            GameObject obj = Instantiate(currentGoal);
            obj.SetActive(true);
            obj.transform.parent = GoalsParent.transform;
            obj.transform.localScale = new Vector3(1f, 1f, 1f);
            obj.transform.localPosition = new Vector3(0f, 100 - 60 * _currentQuestObserver.QuestJobObserversList.IndexOf(questJobObserver));

            // Character jobs turn on one icon under "1. Image List": cameraman 0, director 1,
            // actor 2, scripter 3, post-production 4.
            if (questJobObserver.QuestJob.JobType == QuestJobType.ActionWithCharacter)
            {
                Transform _questJobDescrItemsList = obj.transform.FindChild("1. Image List");
                SecuredQuestJobDescriptionRequirementActionWithCharacter reqNeed = questJobObserver.QuestJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithCharacter;
                int index = 0;
                if (reqNeed.CharacterType == CharacterType.cameraman) { index = 0; }
                if (reqNeed.CharacterType == CharacterType.director)  { index = 1; }
                if (reqNeed.CharacterType == CharacterType.actor)     { index = 2; }
                if (reqNeed.CharacterType == CharacterType.scripter)  { index = 3; }
                if (reqNeed.CharacterType == CharacterType.postProdWorker) { index = 4; }
                Transform tr = _questJobDescrItemsList.GetChild(index);
                tr.gameObject.SetActive(true);
            }



            // The row receives CheckView and DoQuest as callbacks, so it can ask this popup to
            // redo its layout or to lead the player to the job; the goal text is filled in after
            // Show.
            obj.GetComponent<QuestGoal>().Show(questJobObserver, CheckView, DoQuest);
            SetCurrentGoalTextCode(questJobObserver, obj.GetComponent<QuestGoal>());
            obj.GetComponent<QuestGoal>().UpdateText();

            // A separator follows each row except the last one.
            if (_currentQuestObserver.QuestJobObserversList.IndexOf(questJobObserver) + 1 < _currentQuestObserver.QuestJobObserversList.Count)
            {
                GameObject separator = Instantiate(GoalsSeparatorPrefab);
                separator.SetActive(true);
                separator.transform.parent = GoalsParent.transform;
                separator.transform.localScale = new Vector3(1f, 1f, 1f);
                separator.transform.localPosition = new Vector3(0f, 70 - 60 * _currentQuestObserver.QuestJobObserversList.IndexOf(questJobObserver));
            }
        }

        // Reward slots are cleared the same way. Cached items and the cached card sit under these
        // slots only between UpdateMenu and CloseMenu, which parks them first.
        objectsToDestroy = new List<GameObject>();

        for (int i = 0; i < RewardsParent.transform.childCount; i++)
        {
            Transform tr = RewardsParent.transform.GetChild(i);
            if (tr.gameObject.activeInHierarchy)
            {
                objectsToDestroy.Add(tr.gameObject);
            }
        }

        objectsToDestroy.ForEach(Destroy);

        // Passed by reference so each new slot takes the next x position. Slots are filled in this
        // order: money, movie magic, popcorn, experience, card, items; an amount of zero gets no
        // slot.
        int currentRewardIndex = 0;

        if (_currentQuest.Rewards.RewardMoney != 0)
        {
            CreateReward(RewardsMoneyPrefab, ref currentRewardIndex, _currentQuest.Rewards.RewardMoney);
        }

        if (_currentQuest.Rewards.RewardMovieMagic != 0)
        {
            CreateReward(RewardsMovieMagicPrefab, ref currentRewardIndex, _currentQuest.Rewards.RewardMovieMagic);
        }

        if (_currentQuest.Rewards.RewardPop != 0)
        {
            CreateReward(RewardsPopcornPrefab, ref currentRewardIndex, _currentQuest.Rewards.RewardPop);
        }

        if (_currentQuest.Rewards.RewardXp != 0)
        {
            CreateReward(RewardsExpPrefab, ref currentRewardIndex, _currentQuest.Rewards.RewardXp);
        }

        // A card is created only when none is cached for this quest; a cached card is reused,
        // keeping its x, taking the template's y, and still using up one slot index.
        if (!_questsCardDictionary.ContainsKey((int)_currentQuest.QuestId))
        {
            if (_currentQuest.Rewards.RewardCard != null)
            {
                if (_currentQuest.Rewards.RewardCard.RewardRandomCard)
                {
                    // For a random card the type is Marketing and the id is a random number from 1
                    // to the number of marketing card balance entries; the level is a random index
                    // into MarketingCardLevel.
                    MarketingCardType type = MarketingCardType.Marketing;
                    int rndCardsCount = 0;

                    if (type == MarketingCardType.Boost)
                    {
                        rndCardsCount = 1;
                    }

                    if (type == MarketingCardType.Marketing)
                    {
                        rndCardsCount = Helper.Random.Next(1, GlobalVars.Instance.marketingCardsBalanceParams.Count + 1);
                    }

                    MarketingCardLevel level = (MarketingCardLevel) Helper.Random.Next(0, Enum.GetNames(typeof (MarketingCardLevel)).Length - 1);

					int cardId = rndCardsCount;

                    // The card slot is stored under the quest id, so the next open shows the same
                    // card and OK can pass its reward info on.
                    var card = CreateReward(RewardsCardPrefab, ref currentRewardIndex,  0, cardId, level, type);
                    _questsCardDictionary.Add((int)_currentQuest.QuestId, card.gameObject);
                }
                else
                {
                    int cardId = (int) _currentQuest.Rewards.RewardCard.RewardCardId;
                    var card = CreateReward(RewardsCardPrefab, ref currentRewardIndex, 0, cardId, _currentQuest.Rewards.RewardCard.RewardCardLevel, _currentQuest.Rewards.RewardCard.RewardCardType);
                    _questsCardDictionary.Add((int)_currentQuest.QuestId, card.gameObject);
                }
            }
        }
        else if (_questsCardDictionary.ContainsKey((int)_currentQuest.QuestId))
        {
            GameObject card = _questsCardDictionary[(int)_currentQuest.QuestId];
            card.SetActive(true);
            card.transform.parent = RewardsParent.transform;
            card.transform.localPosition = new Vector3(card.transform.localPosition.x, RewardsCardPrefab.transform.localPosition.y, card.transform.localPosition.z);
            currentRewardIndex++;
        }

        // Items are built only when no list is cached. A random item is requested with (-1, -1),
        // and each fixed pair is built when its id or part number is non-zero, so up to three
        // items can exist.
        if (!_questsItemDictionary.ContainsKey((int)_currentQuest.QuestId))
        {
            if (_currentQuest.Rewards.RewardRandomItem)
            {
                CreateNewReward(-1, -1);
            }

            if (_currentQuest.Rewards.RewardItemFirstId != 0 || _currentQuest.Rewards.RewardItemFirstPartNumber != 0)
            {
                CreateNewReward((int)_currentQuest.Rewards.RewardItemFirstId, (int)_currentQuest.Rewards.RewardItemFirstPartNumber);
            }

            if (_currentQuest.Rewards.RewardItemSecondId != 0 || _currentQuest.Rewards.RewardItemSecondPartNumber != 0)
            {
                CreateNewReward((int)_currentQuest.Rewards.RewardItemSecondId, (int)_currentQuest.Rewards.RewardItemSecondPartNumber);
            }
        }

        // Each cached part is put into its own new item slot and given the slot's layer. A 2x2
        // part lands at (-172.5, 22.5, -3) inside the slot and a 1x1 part at (-150, 0, -3).
        if (_questsItemDictionary.ContainsKey((int)_currentQuest.QuestId))
        {
            foreach (GameObject item in _questsItemDictionary[(int)_currentQuest.QuestId])
            {
                var rewardItemGameObject = CreateReward(RewardsItemPrefab, ref currentRewardIndex);
                GameObject obj = item;
                obj.SetActive(true);
                obj.transform.parent = rewardItemGameObject.transform;
                Utils.SetLayer(obj, rewardItemGameObject.layer);
                CraftDecorationPart part = obj.GetComponent<CraftDecorationPart>();
                part.transform.localPosition = new Vector3(-150 + -45 / 2f * (part.gridObj.Size.x - 1), 45 / 2f * (part.gridObj.Size.y - 1), -3);
            }
        }

        // The layout runs last so it sees the final OK state and the cached items and card.
        CheckView();
    }

    /// <summary>
    /// Builds one decoration part for the current quest's reward and appends it to that quest's
    /// item list, creating the list on first use. The part is kept out of the inventory at start
    /// and stays inactive until UpdateMenu places it.
    /// </summary>
    private void CreateNewReward(int rewardItemId, int rewardItemNumber)
    {
        GameObject decorPartPref = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
        CraftDecorationPart tempItemInList = decorPartPref.GetComponent<CraftDecorationPart>();

        tempItemInList.addToInventoryFromStart = false;
        tempItemInList.transform.parent = transform;
        tempItemInList.transform.localScale = Vector3.one;
        tempItemInList.transform.localEulerAngles = Vector3.zero;

        // The pair (-1, -1) means a random item from Utils.GetRandomItemInfo; any other pair with
        // a non-zero member is used as the item id and the part number cast to PartType. A (0, 0)
        // pair configures nothing.
        if (rewardItemId == -1 && rewardItemNumber == -1)
        {
            CraftItemParams craftItemParams = Utils.GetRandomItemInfo(false);
            tempItemInList.SetupCraftPart((int) craftItemParams.ItemId, 2, craftItemParams.ItemPartType, false);
        }
        else if (rewardItemId != 0 || rewardItemNumber != 0)
        {
            tempItemInList.SetupCraftPart(rewardItemId, 2, (PartType)rewardItemNumber, false);
        }

        decorPartPref.SetActive(false);

        // The part's rarity background is hidden when the prefab has one.
        Transform tr = decorPartPref.transform.FindChild("rarityBg");

        if (tr != null)
        {
            tr.gameObject.SetActive(false);
        }

        if (_questsItemDictionary.ContainsKey((int)_currentQuest.QuestId))
        {
            _questsItemDictionary[(int)_currentQuest.QuestId].Add(tempItemInList.gameObject);
        }
        else
        {
            _questsItemDictionary.Add((int)_currentQuest.QuestId, new List<GameObject>{ tempItemInList.gameObject });
        }
    }

    /// <summary>
    /// Shows OK once all jobs are complete but never hides it; ShowMenu does that. With two jobs
    /// and OK shown, the common background scale is 0.54 + 2 * 0.07 = 0.68, rewards sit at -175 and
    /// OK at -133.
    /// </summary>
    private void CheckView()
    {
        if (_currentQuestObserver.AllQuestJobsCompleted)
        {
            OkButton.SetActive(true);
        }

        CommonBackground.scale = new Vector3(CommonBackground.scale.x, (OkButton.activeInHierarchy ? 0.54f : 0.47f) + _currentQuestObserver.QuestJobObserversList.Count * 0.07f, CommonBackground.scale.z);
        // The rewards background and parent are reset to fixed values on each call before the
        // taller adjustment, so repeated calls from goal rows do not pile up the -20 shifts.
        RewardsBackground.scale = new Vector3(RewardsBackground.scale.x, 0.2f, RewardsBackground.scale.z);
        RewardsBackground.transform.localPosition = new Vector3(RewardsBackground.transform.localPosition.x, 115f, RewardsBackground.transform.localPosition.z);
        RewardsParent.transform.localPosition = new Vector3(RewardsParent.transform.localPosition.x, 15f, RewardsParent.transform.localPosition.z);
        GoalsBackground.scale = new Vector3(GoalsBackground.scale.x, 0.2f * _currentQuestObserver.QuestJobObserversList.Count, GoalsBackground.scale.z);
        Rewards.transform.localPosition = new Vector3(Rewards.transform.localPosition.x, -75 - 50 * _currentQuestObserver.QuestJobObserversList.Count, Rewards.transform.localPosition.z);
        OkButton.transform.localPosition = new Vector3(OkButton.transform.localPosition.x, -33 - 50 * _currentQuestObserver.QuestJobObserversList.Count, OkButton.transform.localPosition.z);

        // The taller layout applies when any cached part is more than one cell high or a card is
        // cached; in the example above the common background grows to 0.735 and OK moves to -173.
        if ((_questsItemDictionary.ContainsKey((int)_currentQuest.QuestId) && _questsItemDictionary[(int)_currentQuest.QuestId].Select(t => t.GetComponent<CraftDecorationPart>()).Any(t => t.gridObj.Size.y > 1)) ||
            (_questsCardDictionary.ContainsKey((int) _currentQuest.QuestId)))
        {
            CommonBackground.scale = new Vector3(CommonBackground.scale.x, CommonBackground.scale.y + 0.055f, CommonBackground.scale.z);
            RewardsBackground.scale = new Vector3(RewardsBackground.scale.x, 0.35f, RewardsBackground.scale.z);
            RewardsBackground.transform.localPosition = new Vector3(RewardsBackground.transform.localPosition.x, RewardsBackground.transform.localPosition.y - 20, RewardsBackground.transform.localPosition.z);
            RewardsParent.transform.localPosition = new Vector3(RewardsParent.transform.localPosition.x, RewardsParent.transform.localPosition.y - 20, RewardsParent.transform.localPosition.z);
            OkButton.transform.localPosition = new Vector3(OkButton.transform.localPosition.x, OkButton.transform.localPosition.y - 40, OkButton.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Clones a slot template under RewardsParent at x = -10 + 160 * index and y 100, so slots 0, 1
    /// and 2 land at -10, 150 and 310, then advances the index. A numericText of 0 shows no amount
    /// and a cardId of 0 shows no card; a card id also sets the tooltip to "menu_card_m_id" plus
    /// the id plus "_name".
    /// </summary>
    private GameObject CreateReward(GameObject rewardsMoneyPrefab, ref int currentRewardIndex, int numericText = 0, int cardId = 0, MarketingCardLevel cardLevel = MarketingCardLevel.Bronze, MarketingCardType cardType = MarketingCardType.Boost)
    {
        GameObject rewardMoney = Instantiate(rewardsMoneyPrefab);
        rewardMoney.gameObject.SetActive(true);
        rewardMoney.transform.parent = RewardsParent.transform;
        rewardMoney.layer = RewardsParent.layer;
        rewardMoney.transform.localScale = new Vector3(1f, 1f, 1f);
        rewardMoney.transform.localPosition = new Vector3(-10 + 160 * currentRewardIndex, 100f, 0f);

        if (numericText != 0)
        {
            rewardMoney.GetComponent<QuestRewardInfo>().Show(numericText);
        }

        if (cardId != 0)
        {
            rewardMoney.GetComponent<QuestRewardInfo>().Show(cardId, cardType);
            rewardMoney.transform.FindChild("tooltip").GetComponent<Tooltip>().Setup(Utils.FindTextInLocKit("menu_card_m_id" + cardId + "_name"));
        }

        currentRewardIndex++;

        return rewardMoney;
    }

    /// <summary>
    /// Maps a job to its row template. Film and RunFilm share the film templates and use the one
    /// with parameters when any of the four film stats is non-zero; Scenario does the same with
    /// Story. ActionWithTown and OpenOfficeInTown share the towns template, and any unlisted type
    /// throws, which aborts UpdateMenu.
    /// </summary>
    private GameObject GetCurrentGoalGameObject(QuestJobObserver questJobObserver)
    {
        SecuredQuestJob qJob = questJobObserver.QuestJob;

        if (qJob.JobType == QuestJobType.Film)
        {
            SecuredQuestJobDescriptionRequirementFilm req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementFilm;

            if (req.Acting != 0 || req.Direction != 0 || req.Script != 0 || req.Visuals != 0)
            {
                return GoalsFilmWithParamsPrefab;
            }

            return GoalsFilmPrefab;
        }
        
        if (qJob.JobType == QuestJobType.RunFilm)
        {
            SecuredQuestJobDescriptionRequirementRunFilm req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementRunFilm;

            if (req.Acting != 0 || req.Direction != 0 || req.Script != 0 || req.Visuals != 0)
            {
                return GoalsFilmWithParamsPrefab;
            }

            return GoalsFilmPrefab;
        }

        if (qJob.JobType == QuestJobType.Scenario)
        {
            SecuredQuestJobDescriptionRequirementScenario req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementScenario;

            if (req.Story != 0)
            {
                return GoalsScenarioWithParamsPrefab;
            }

            return GoalsScenarioPrefab;
        }

        if (qJob.JobType == QuestJobType.Vfx)
        {
            return GoalsVfxPrefab;
        }

        if (qJob.JobType == QuestJobType.Research)
        {
            return GoalsResearchPrefab;
        }

        if (qJob.JobType == QuestJobType.Building)
        {
            return GoalsBuildingPrefab;
        }

        if (qJob.JobType == QuestJobType.ActionWithCharacter)
        {
            return GoalsCharactersPrefab;
        }

        if (qJob.JobType == QuestJobType.ActionWithTown)
        {
            return GoalsTownsPrefab;
        }

        if (qJob.JobType == QuestJobType.Contract)
        {
            return GoalsContractPrefab;
        }

        if (qJob.JobType == QuestJobType.BuildingContract)
        {
            return GoalsBuildingContractPrefab;
        }

        if (qJob.JobType == QuestJobType.CreateDecoration)
        {
            return GoalsCreateDecorationsPrefab;
        }

        if (qJob.JobType == QuestJobType.OpenRegion)
        {
            return GoalsOpenRegionPrefab;
        }

        if (qJob.JobType == QuestJobType.JoinGuild)
        {
            return GoalsJoinGuildPrefab;
        }

        if (qJob.JobType == QuestJobType.BuyNewTerritory)
        {
            return GoalsBuyNewTerritoryPrefab;
        }

        if (qJob.JobType == QuestJobType.OrderDelivery)
        {
            return GoalsOrderDeliveryPrefab;
        }

        if (qJob.JobType == QuestJobType.OpenResumeSlot)
        {
            return GoalsOpenResumeSlotPrefab;
        }

        if (qJob.JobType == QuestJobType.GetAchievementReward)
        {
            return GoalsGetAchievementRewardPrefab;
        }

        if (qJob.JobType == QuestJobType.OpenOfficeInTown)
        {
            return GoalsTownsPrefab;
        }

        throw new Exception();
    }

    /// <summary>
    /// Fills a goal row's text by job type. Each matching branch reloads GoalText from a template
    /// code and then swaps its placeholders, so when several conditions hold, the last matching
    /// branch decides the final text; %count% is replaced for all types at the end.
    /// </summary>
    private void SetCurrentGoalTextCode(QuestJobObserver questJobObserver, QuestGoal questGoalComponent)
    {
        SecuredQuestJob qJob = questJobObserver.QuestJob;
        GetTextFromFile getTextFromFile = questGoalComponent.GoalText.GetComponent<GetTextFromFile>();

        if (qJob.JobType == QuestJobType.Film)
        {
            SecuredQuestJobDescriptionRequirementFilm req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementFilm;

            if (req.Genre != FilmGenres.None)
            {
                getTextFromFile.caption = "film_genre_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                string genreName = Utils.FindTextInLocKit("global_genres_" + req.Genre.ToString().ToLower());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", genreName);
            }

            if (req.DecorationsIds.Count() > 0)
            {
                getTextFromFile.caption = "film_decor_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                // Decoration ids index decorParams from 1, so id 5 reads decorParams[4]; only the
                // first id in the list is named.
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%decorationsIds%", GlobalVars.Instance.decorParams[(int)req.DecorationsIds[0] - 1].decorName);
            }

            // The stat label is the first non-zero one in the order acting, direction, script,
            // visuals, while UpdateParams gets their sum. Acting 10 with Script 20 shows the
            // acting label and the value 30.
            if (req.Acting != 0 || req.Direction != 0 || req.Script != 0 || req.Visuals != 0)
            {
                int paramValue = req.Acting + req.Direction + req.Script + req.Visuals;

                getTextFromFile.caption = "film_param_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%param%", Utils.FindTextInLocKit(req.Acting != 0 ? "global_movie_acting" : req.Direction != 0 ? "global_movie_direction" : req.Script != 0 ? "global_movie_story" : "global_movie_visuals"));

                questGoalComponent.UpdateParams(paramValue);
            }

            // When a genre and a stat are both set, the combo template replaces whatever the genre
            // and stat branches wrote.
            if (req.Genre != FilmGenres.None && (req.Acting != 0 || req.Direction != 0 || req.Script != 0 || req.Visuals != 0))
            {
                questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("film_combo_job_descr");
                string genreName = Utils.FindTextInLocKit("global_genres_" + req.Genre.ToString().ToLower());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", genreName);
                int paramValue = req.Acting + req.Direction + req.Script + req.Visuals;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%param%", Utils.FindTextInLocKit(req.Acting != 0 ? "global_movie_acting" : req.Direction != 0 ? "global_movie_direction" : req.Script != 0 ? "global_movie_story" : "global_movie_visuals"));
                questGoalComponent.UpdateParams(paramValue);
            }
        }

        if (qJob.JobType == QuestJobType.RunFilm)
        {
            SecuredQuestJobDescriptionRequirementRunFilm req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementRunFilm;

            if (req.Genre != FilmGenres.None)
            {
                getTextFromFile.caption = "release_genre_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                string genreName = Utils.FindTextInLocKit("global_genres_" + req.Genre.ToString().ToLower());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", genreName);
            }

            if (req.DecorationsIds.Count() > 0)
            {
                getTextFromFile.caption = "release_decor_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%decorationsIds%", GlobalVars.Instance.decorParams[(int) req.DecorationsIds[0] - 1].decorName);
            }

            if (req.Acting != 0 || req.Direction != 0 || req.Script != 0 || req.Visuals != 0)
            {
                int paramValue = req.Acting + req.Direction + req.Script + req.Visuals;

                getTextFromFile.caption = "release_param_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%param%", Utils.FindTextInLocKit(req.Acting != 0 ? "global_movie_acting" : req.Direction != 0 ? "global_movie_direction" : req.Script != 0 ? "global_movie_story" : "global_movie_visuals"));

                questGoalComponent.UpdateParams(paramValue);
            }

            // Revenue and marketing requirements each load their own template, so either one
            // overrides the genre, decoration or stat text for a release job.
            if (req.Revenue != 0)
            {
                getTextFromFile.caption = "release_revenue_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%revenue%", req.Revenue.ToString());
            }

            if (req.MarketingCardId != 0)
            {
                getTextFromFile.caption = "release_marketing_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%marketingId%", Utils.FindTextInLocKit("menu_card_m_id" + req.MarketingCardId + "_name"));
            }
        }

        if (qJob.JobType == QuestJobType.Scenario)
        {
            SecuredQuestJobDescriptionRequirementScenario req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementScenario;

            if (req.Genre != FilmGenres.None)
            {
                getTextFromFile.caption = "script_genre_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                string genreName = Utils.FindTextInLocKit("global_genres_" + req.Genre.ToString().ToLower());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", genreName);
            }

            if (req.Story != 0)
            {
                int paramValue = req.Story;

                getTextFromFile.caption = "script_param_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%param%", Utils.FindTextInLocKit("global_movie_story"));
                questGoalComponent.UpdateParams(paramValue);
            }

            // With both a genre and a story value the scenario combo template replaces the earlier
            // text.
            if (req.Genre != FilmGenres.None && req.Story != 0)
            {
                int paramValue = req.Story;

                getTextFromFile.caption = "script_combo_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                string genreName = Utils.FindTextInLocKit("global_genres_" + req.Genre.ToString().ToLower());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", genreName);
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%param%", "%param%");
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%param%", Utils.FindTextInLocKit("global_movie_story"));
                questGoalComponent.UpdateParams(paramValue);
            }
        }

        if (qJob.JobType == QuestJobType.Vfx)
        {

            SecuredQuestJobDescriptionRequirementVfx req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementVfx;

            if (req.Genre != FilmGenres.None)
            {
                getTextFromFile.caption = "vfx_genre_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                string genreName = Utils.FindTextInLocKit("global_genres_" + req.Genre.ToString().ToLower());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", genreName);
            }

            // A VFX id loads its own template, overriding the genre text when both are set.
            if (req.VfxId != 0)
            {
                getTextFromFile.caption = "vfx_id_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%VfxId%", Utils.FindTextInLocKit("menu_vfx_id" + req.VfxId));
            }
        }

        if (qJob.JobType == QuestJobType.Research)
        {
            SecuredQuestJobDescriptionRequirementResearch req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementResearch;

            if (req.ResearchId != 0)
            {
                getTextFromFile.caption = "lab_research_desc";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                // Research ids up to 8 are named from the VFX keys shifted by one, so id 3 reads
                // "menu_vfx_id4"; higher ids use "menu_research_id" plus the id.
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%ResearchId%",
                    (int) req.ResearchId <= 8 ? Utils.FindTextInLocKit("menu_vfx_id" + ((int) req.ResearchId + 1)) : Utils.FindTextInLocKit("menu_research_id" + req.ResearchId));
            }
        }

        if (qJob.JobType == QuestJobType.Building)
        {
            SecuredQuestJobDescriptionRequirementBuilding req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuilding;

            // Level 1 reads as build, above 1 as upgrade to that level; a level below 1 matches
            // neither branch and the template's own text remains.
            if (req.BuildingLevel == 1)
            {
                getTextFromFile.caption = "building_build_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%BuildingType%", Utils.FindTextInLocKit(GetBuildingTextCode(req.BuildingType)));
            }

            if (req.BuildingLevel > 1)
            {
                getTextFromFile.caption = "building_upgrade_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%BuildingType%", Utils.FindTextInLocKit(GetBuildingTextCode(req.BuildingType)));
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%BuildingLevel%", req.BuildingLevel.ToString());
            }
        }

        if (qJob.JobType == QuestJobType.ActionWithCharacter)
        {
            SecuredQuestJobDescriptionRequirementActionWithCharacter req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithCharacter;

            // Hiring uses the genre template only when a genre is set; TakeLevel names both the
            // level and the character type.
            if (req.ActionType == ActionWithCharacterType.Hire)
            {
                if (req.CharacterGenre == FilmGenres.None)
                {
                    getTextFromFile.caption = "char_hire_job_descr";
                    getTextFromFile.UpdateText();
                    getTextFromFile.caption = string.Empty;
                    questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%char%", Utils.FindTextInLocKit(GetCharacterTextCode(req.CharacterType)));
                }
                else
                {
                    getTextFromFile.caption = "char_hire_genre_job_descr";
                    getTextFromFile.UpdateText();
                    getTextFromFile.caption = string.Empty;
                    questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%char%", Utils.FindTextInLocKit(GetCharacterTextCode(req.CharacterType)));
                    questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%genre%", Utils.FindTextInLocKit("global_genres_" + req.CharacterGenre.ToString().ToLower()));
                }
            }

            if (req.ActionType == ActionWithCharacterType.TakeLevel)
            {
                getTextFromFile.caption = "char_lvl_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%lvl%", req.Level.ToString());
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%char%", Utils.FindTextInLocKit(GetCharacterTextCode(req.CharacterType)));
            }
        }

        if (qJob.JobType == QuestJobType.ActionWithTown)
        {
            SecuredQuestJobDescriptionRequirementActionWithTown req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithTown;

            if (req.ActionType == ActionWithTownType.Open)
            {
                getTextFromFile.caption = "map_city_job_descr";
                getTextFromFile.UpdateText();
                getTextFromFile.caption = string.Empty;
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%cityId%", Utils.FindTextInLocKit(req.TownId));
            }

            // Office actions at level 1 or below read as build, higher levels as upgrade; the
            // office name is picked from the action type, with workshop as the fallback.
            if (req.ActionType == ActionWithTownType.UpgradeFanClub || req.ActionType == ActionWithTownType.UpgradeStore || req.ActionType == ActionWithTownType.UpgradeWorkshop)
            {
                if (req.Level <= 1)
                {
                    getTextFromFile.caption = "map_build_job_descr";
                    getTextFromFile.UpdateText();
                    getTextFromFile.caption = string.Empty;
                    questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%buildId%", req.ActionType == ActionWithTownType.UpgradeFanClub ? Utils.FindTextInLocKit("menu_office_fanclub") : req.ActionType == ActionWithTownType.UpgradeStore ? Utils.FindTextInLocKit("menu_office_store") : Utils.FindTextInLocKit("menu_office_workshop"));
                }
            }

            if (req.ActionType == ActionWithTownType.UpgradeFanClub || req.ActionType == ActionWithTownType.UpgradeStore || req.ActionType == ActionWithTownType.UpgradeWorkshop)
            {
                if (req.Level > 1)
                {
                    getTextFromFile.caption = "map_upgrade_job_descr";
                    getTextFromFile.UpdateText();
                    getTextFromFile.caption = string.Empty;
                    questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%lvl%", req.Level.ToString());
                    questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%buildId%", req.ActionType == ActionWithTownType.UpgradeFanClub ? Utils.FindTextInLocKit("menu_office_fanclub") : req.ActionType == ActionWithTownType.UpgradeStore ? Utils.FindTextInLocKit("menu_office_store") : Utils.FindTextInLocKit("menu_office_workshop"));
                }
            }
        }

        // Contract rows use this fixed English text rather than a localization key.
        if (qJob.JobType == QuestJobType.Contract)
        {
            questGoalComponent.GoalText.text = "Finish 1 contract";
        }

        if (qJob.JobType == QuestJobType.BuildingContract)
        {
            SecuredQuestJobDescriptionRequirementBuildingContract req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuildingContract;

            getTextFromFile.caption = "contract_bld_job_descr";
            getTextFromFile.UpdateText();
            getTextFromFile.caption = string.Empty;
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%BuildingType%", Utils.FindTextInLocKit(GetBuildingTextCode(req.BuildingType)));
        }

        if (qJob.JobType == QuestJobType.CreateDecoration)
        {
            SecuredQuestJobDescriptionRequirementCreateDecoration req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementCreateDecoration;

            // When a decoration is both random and has an id, the id branch runs last and its text
            // wins.
            if (req.RandomDecoration)
            {
                questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("decor_craft_rnd_job_descr");
            }

            if (req.DecorationId != 0)
            {
                questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("decor_create_job_descr");
                questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%decorId%", Utils.FindDecorNameInLocKit("d" + req.DecorationId));
            }
        }

        if (qJob.JobType == QuestJobType.OpenRegion)
        {
            SecuredQuestJobDescriptionRequirementOpenRegion req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementOpenRegion;

            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("map_region_unlock");
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%regionname%", Utils.FindTextInLocKit("map_" + req.RegionId.ToLower()));
        }

        if (qJob.JobType == QuestJobType.JoinGuild)
        {
            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("guild_join_job_descr");
        }

        if (qJob.JobType == QuestJobType.BuyNewTerritory)
        {
            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("studio_expand_job_descr");
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%expandCount%", qJob.Count.ToString());
        }

        if (qJob.JobType == QuestJobType.OrderDelivery)
        {
            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("gacha_complete_job_descr");
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%gachaCount%", qJob.Count.ToString());
        }

        if (qJob.JobType == QuestJobType.OpenResumeSlot)
        {
            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("resume_slot_job_descr");
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%resumeSlotCount%", qJob.Count.ToString());
        }

        if (qJob.JobType == QuestJobType.GetAchievementReward)
        {
            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("achievement_collect_job_descr");
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%collectCount%", qJob.Count.ToString());
        }

        if (qJob.JobType == QuestJobType.OpenOfficeInTown)
        {
            questGoalComponent.GoalText.text = Utils.FindTextInQuestLocKit("map_city_number_job_descr");
            questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%cityCount%", qJob.Count.ToString());
        }

        // Runs for every job type, so any template may use %count%; the text size is adjusted
        // after the final text is set.
        questGoalComponent.GoalText.text = questGoalComponent.GoalText.text.Replace("%count%", qJob.Count.ToString());
        getTextFromFile.UpdateTextSize();
    }

    /// <summary>
    /// Maps a character type to its localization key; any type outside these five throws.
    /// </summary>
    private string GetCharacterTextCode(CharacterType characterType)
    {
        string codePrefix = "global_chartype_";

        switch (characterType)
        {
            case CharacterType.actor:
                return codePrefix + "actor";
            case CharacterType.cameraman:
                return codePrefix + "camera";
            case CharacterType.director:
                return codePrefix + "dir";
            case CharacterType.scripter:
                return codePrefix + "script";
            case CharacterType.postProdWorker:
                return codePrefix + "vfx";
            default:
                throw new Exception();
        }
    }

    /// <summary>
    /// Maps a building type to its shop localization key; any type outside these nine throws.
    /// </summary>
    private string GetBuildingTextCode(BuildingType buildingType)
    {
        string codePrefix = "menu_store_";

        switch (buildingType)
        {
            case BuildingType.researchLab:
                return codePrefix + "researchlab";
            case BuildingType.hangar:
                return codePrefix + "pavilion";
            case BuildingType.trailer:
                return codePrefix + "trailer";
            case BuildingType.scriptWrittersOffice:
                return codePrefix + "scenariooffice";
            case BuildingType.postproduction:
                return codePrefix + "fxoffice";
            case BuildingType.office:
                return codePrefix + "mainoffice";
            case BuildingType.academy:
                return codePrefix + "academy";
            case BuildingType.craftOffice:
                return codePrefix + "builder";
            case BuildingType.guildOffice:
                return codePrefix + "guild";
            default:
                throw new Exception();
        }
    }

    /// <summary>
    /// Closes the popup first, then leads the player toward the given job. Some branches reopen
    /// this popup through ShowMenu instead when no matching building exists.
    /// </summary>
    private void DoQuest(QuestJobObserver questJobObserver)
    {
        CloseMenu();

        SecuredQuestJob qJob = questJobObserver.QuestJob;

        // Below main office level 2, hangars decide the target: none opens the movie hub, all
        // under construction opens the speed-up target of the highest-level one, otherwise the
        // first free stage, or the first stage when all are busy, gets an arrow and the camera.
        // From level 2 the movie hub opens directly.
        if (qJob.JobType == QuestJobType.Film)
        {
            if (GlobalVars.Instance.MainOfficeLevel < 2)
            {
                BuildingType type = BuildingType.hangar;

                List<Construct> constructs = new List<Construct>();
                var allHangars = GlobalVars.Instance.allConstructs.Where(t => t.type == type);

                foreach (Construct c in allHangars)
                {
                    constructs.Add(c);
                }

                if (constructs.Count == 0)
                {
                    GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
                }
                else if (constructs.All(t => t.state == Construct.States.underConstruction))
                {
                    // Building levels are compared by their decrypted values, so the highest-level
                    // construct is the one picked.
                    var c = constructs.OrderByDescending(t => t.buildingLvl.GetDecryptedValue()).First();
                    Messenger<GameObject>.Broadcast("Tap on target", c.callSpeedUpMenu);
                    Utils.MoveCameraTo(c.transform);
                }
                else if (constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).Any(t => t.busy == false))
                {
                    List<FilmMaking> sList = constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).Where(t => !t.busy).ToList();
                    FilmMaking stage = sList.First();
                    stage.ShowBuildingArrow();
                    Utils.MoveCameraTo(stage.transform);
                }
                else
                {
                    List<FilmMaking> filmMakingstage = constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).ToList();
                    FilmMaking stage = filmMakingstage.First();
                    stage.ShowBuildingArrow();
                    Utils.MoveCameraTo(stage.transform);
                }
            }
            else
            {
                GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
            }
        }

        // Same choice as for film jobs, applied to script writers' offices and their stages.
        if (qJob.JobType == QuestJobType.Scenario)
        {
            if (GlobalVars.Instance.MainOfficeLevel < 2)
            {
                BuildingType type = BuildingType.scriptWrittersOffice;
                List<Construct> constructs = new List<Construct>();

                var allOffices = GlobalVars.Instance.allConstructs.Where(t => t.type == type);

                foreach (Construct c in allOffices)
                {
                    constructs.Add(c);
                }

                if (constructs.Count == 0)
                {
                    GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
                }
                else if (constructs.All(t => t.state == Construct.States.underConstruction))
                {
                    var c = constructs.OrderByDescending(t => t.buildingLvl.GetDecryptedValue()).First();
                    Messenger<GameObject>.Broadcast("Tap on target", c.callSpeedUpMenu);
                    Utils.MoveCameraTo(c.transform);
                }
                else if (constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).Any(t => t.isStageBusy == false))
                {
                    var sList = constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).Where(t => !t.isStageBusy).ToList();
                    var stage = sList.First();
                    stage.ShowBuildingArrow();
                    Utils.MoveCameraTo(stage.transform);
                }
                else
                {
                    var sList = constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).ToList();
                    var stage = sList.First();
                    stage.ShowBuildingArrow();
                    Utils.MoveCameraTo(stage.transform);
                }
            }
            else
            {
                GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
            }
        }

        if (qJob.JobType == QuestJobType.Vfx)
        {
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
        }

        // Only built labs count. With none, the popup reopens for the same quest and nothing else
        // happens.
        if (qJob.JobType == QuestJobType.Research)
        {
            SecuredQuestJobDescriptionRequirementResearch req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementResearch;

            var rLabs = new List<ResearchLabStage>();
            var allLab = GlobalVars.Instance.allConstructs.Where(t => t.type == BuildingType.researchLab && t.state == Construct.States.builded);

            foreach (Construct c in allLab)
            {
                ResearchLabStage lab = c.transform.GetComponentInChildren<ResearchLabStage>();
                rLabs.Add(lab);
            }

            if (rLabs.Count == 0)
            {
                ShowMenu((int)_currentQuest.QuestId);
                return;
            }

            if (rLabs.Any(t => !t.isBusy))
            {
                var sList = rLabs.Where(t => !t.isBusy).OrderByDescending(t => t.lvl).ToList();
                var stage = sList.First();
                // The highest-level free lab opens the research popup with three flags from the
                // research id: up to 8, from 35 to 41, and 42 or higher. When all labs are busy
                // the highest-level one is tapped instead.
                GlobalVars.Instance.popUpResearchLab.ShowMenu(stage, (int)req.ResearchId <= 8, (int)req.ResearchId >= 35 && (int)req.ResearchId <= 41, (int)req.ResearchId >= 42);
                Utils.MoveCameraTo(stage.transform);
            }
            else
            {
                var sList = rLabs.OrderByDescending(t => t.lvl).ToList();
                var stage = sList.First();
                Messenger<GameObject>.Broadcast("Tap on target", stage.gameObject);
                Utils.MoveCameraTo(stage.transform);
            }
        }

        if (qJob.JobType == QuestJobType.Building)
        {
            SecuredQuestJobDescriptionRequirementBuilding req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuilding;

            // For a level 1 requirement, when the number of buildings of that type equals the job
            // count, the camera goes to one still under construction if any; otherwise the shop
            // opens on the build submenu.
            if (req.BuildingLevel == 1)
            {
                int curCount = GlobalVars.Instance.allConstructs.Count(t => t.type == req.BuildingType);
                if (curCount == (int) qJob.Count)
                {
                    Construct c = GlobalVars.Instance.allConstructs.FirstOrDefault(t => t.type == req.BuildingType && t.state == Construct.States.underConstruction);
                    if (c != null)
                    {
                        Utils.MoveCameraTo(c.transform);
                    }
                    else
                    {
                        GlobalVars.Instance.popUpShop.ShowMenuWithArrowOnBuildSubmenu();
                    }
                }
                else
                {
                    GlobalVars.Instance.popUpShop.ShowMenuWithArrowOnBuildSubmenu();
                }
            }
            else
            {
                var constructs = new List<Construct>();
                var allConstructsByType = GlobalVars.Instance.allConstructs.Where(t => t.type == req.BuildingType);

                foreach (Construct c in allConstructsByType)
                {
                    constructs.Add(c);
                }

                // With no building of that type below the required level, the popup reopens for
                // the same quest with the no-building notice shown.
                if (constructs.Where(t => (int) t.buildingLvl < (int) req.BuildingLevel).Count() == 0)
                {
                    ShowMenu((int)_currentQuest.QuestId);
                    HolderNoBuilding.SetActive(true);
                    return;
                }

                // The target is the highest-level building still below the required level.
                Construct c1 = constructs.Where(t => (int) t.buildingLvl < (int) req.BuildingLevel).OrderByDescending(t => t.buildingLvl.GetDecryptedValue()).First();

                if (c1.state == Construct.States.underConstruction)
                {
                    Messenger<GameObject>.Broadcast("Tap on target", c1.callSpeedUpMenu);
                }
                else
                {
                    // The upgrade popup is skipped when the chosen script office, lab or
                    // post-production stage is busy; the camera still moves to the building.
                    bool showUpgradeBuildingPopUp = true;

                    if (c1.type == BuildingType.scriptWrittersOffice)
                    {
                        ScriptersOfficeStage officeStage = c1.GetComponentInChildren<ScriptersOfficeStage>();

                        if (officeStage.isStageBusy)
                        {
                            showUpgradeBuildingPopUp = false;
                        }
                    }
	                
                    if (c1.type == BuildingType.researchLab)
                    {
                        ResearchLabStage labStage = c1.GetComponentInChildren<ResearchLabStage>();

                        if (labStage.isBusy)
                        {
                            showUpgradeBuildingPopUp = false;
                        }
                    }

                    if (c1.type == BuildingType.postproduction)
                    {
                        PostProdOfficeStage postProdOfficeStage = c1.GetComponentInChildren<PostProdOfficeStage>();

                        if (postProdOfficeStage.busy)
                        {
                            showUpgradeBuildingPopUp = false;
                        }
                    }

                    if (showUpgradeBuildingPopUp)
                    {
                        GameUIManager.popUpUpgradeBuilding.SetParams(c1, c1.type);
                    }
                }

                Utils.MoveCameraTo(c1.transform);
            }
        }

        if (qJob.JobType == QuestJobType.RunFilm)
        {
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
        }

        if (qJob.JobType == QuestJobType.ActionWithCharacter)
        {
            SecuredQuestJobDescriptionRequirementActionWithCharacter req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementActionWithCharacter;

            // Hire jobs open the crew shop, other character actions the hire staff popup for that
            // character type.
            if (req.ActionType == ActionWithCharacterType.Hire)
            {
                GlobalVars.Instance.popUpShop.ShowMenuCrew();
            }
            else
            {
                GlobalVars.Instance.popUpHireStaff.ShowMenu(req.CharacterType, true);
            }
        }

        if (qJob.JobType == QuestJobType.ActionWithTown)
        {
            MapInfoController.Instance.ShowArrow();
        }

        if (qJob.JobType == QuestJobType.OpenRegion)
        {
            MapInfoController.Instance.ShowArrow();
        }

        if (qJob.JobType == QuestJobType.JoinGuild)
        {
            GlobalVars.Instance.popUpGuilds.ShowMenu(false);
        }

        if (qJob.JobType == QuestJobType.BuyNewTerritory)
        {
            // The camera goes to the side expanded less so far; when both sides are equal the
            // right side is picked.
            bool left = GlobalVars.Instance.leftSideExpanded < GlobalVars.Instance.rightSideExpanded;

            Utils.MoveCameraTo(left ? GlobalVars.Instance.streetGenerator.leftButton.transform : GlobalVars.Instance.streetGenerator.rightButton.transform);
            GlobalVars.Instance.streetGenerator.ShowArrow(left);
        }

        if (qJob.JobType == QuestJobType.OrderDelivery)
        {
            GlobalVars.Instance.popUpCraftDecorationsInfo.ShowMenu();
        }

        if (qJob.JobType == QuestJobType.OpenResumeSlot)
        {
            GlobalVars.Instance.popUpShop.ShowMenuCrew();
        }

        if (qJob.JobType == QuestJobType.GetAchievementReward)
        {
            AchievementButtonInfoController.Instance.ShowArrow();
        }

        if (qJob.JobType == QuestJobType.BuildingContract)
        {
            SecuredQuestJobDescriptionRequirementBuildingContract req = qJob.JobDescriptionRequirement as SecuredQuestJobDescriptionRequirementBuildingContract;

            List<Construct> constructs = new List<Construct>();
            var allConstructsByType = GlobalVars.Instance.allConstructs.Where(t => t.type == req.BuildingType);

            foreach (Construct c in allConstructsByType)
            {
                constructs.Add(c);
            }

            // With no building of the required type the popup reopens for the same quest.
            if (constructs.Count == 0)
            {
                ShowMenu((int)_currentQuest.QuestId);
            }
            else if (constructs.All(t => t.state == Construct.States.underConstruction))
            {
                var c = constructs.OrderByDescending(t => t.buildingLvl.GetDecryptedValue()).First();
                Messenger<GameObject>.Broadcast("Tap on target", c.callSpeedUpMenu);
                Utils.MoveCameraTo(c.transform);
            }
            else if (req.BuildingType == BuildingType.scriptWrittersOffice && constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).Any(t => t.isStageBusy == false) ||
                (req.BuildingType == BuildingType.hangar && constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).Any(t => t.busy == false)) ||
                (req.BuildingType == BuildingType.postproduction && constructs.Select(t => t.GetComponentInChildren<PostProdOfficeStage>()).Any(t => t.busy == false)))
            {
                // Script offices and post-production pick their highest-level free stage, while
                // hangars take the first free stage in list order.
                if (req.BuildingType == BuildingType.scriptWrittersOffice)
                {
                    var sList = constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).Where(t => t.isStageBusy == false).OrderByDescending(t => t.officeLvl).ToList();
                    var stage = sList.First();
                    stage.ShowArrow();
                    Utils.MoveCameraTo(stage.transform);
                }

				if (req.BuildingType == BuildingType.hangar)
				{
					var sList = constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).Where(t => t.busy == false).ToList();
					var stage = sList.First();
					stage.ShowArrow();
					Utils.MoveCameraTo(stage.transform);
				}

				if (req.BuildingType == BuildingType.postproduction)
				{
					var sList = constructs.Select(t => t.GetComponentInChildren<PostProdOfficeStage>()).Where(t => t.busy == false).OrderByDescending(t => t.lvl).ToList();
					var stage = sList.First();
					stage.ShowArrow();
					Utils.MoveCameraTo(stage.transform);
                }
            }
            else
            {
                // When no stage is free, the highest-level stage still gets the arrow, or the
                // first hangar stage.
                if (req.BuildingType == BuildingType.scriptWrittersOffice)
                {
                    var sList = constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).OrderByDescending(t => t.officeLvl).ToList();
                    var stage = sList.First();
                    stage.ShowArrow();
                    Utils.MoveCameraTo(stage.transform);
                }

                if (req.BuildingType == BuildingType.hangar)
                {
                    var sList = constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).ToList();
                    var stage = sList.First();
                    stage.ShowArrow();
                    Utils.MoveCameraTo(stage.transform);
                }

                if (req.BuildingType == BuildingType.postproduction)
                {
                    var sList = constructs.Select(t => t.GetComponentInChildren<PostProdOfficeStage>()).OrderByDescending(t => t.lvl).ToList();
                    var stage = sList.First();
                    stage.ShowArrow();
                    Utils.MoveCameraTo(stage.transform);
                }
            }
        }

        if (qJob.JobType == QuestJobType.CreateDecoration)
        {
            GlobalVars.Instance.popUpCraftDecorationsInfo.ShowMenu();
        }

        if (qJob.JobType == QuestJobType.OpenOfficeInTown)
        {
            MapInfoController.Instance.ShowArrow();
        }
    }
}
