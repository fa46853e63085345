/*
 * Keeps a scrollable column of quest mini-panels in step with the quest manager's opened quests,
 * and shows a character dialog for a newly opened quest before that quest gets a panel. Start
 * subscribes to the manager's list-change event and builds the list once. Each rebuild destroys
 * panels of completed quests, creates panels for opened quests that are not yet listed, sorts
 * them, lays them out 92 units apart and sizes the scroll content. Three panels fit without
 * scrolling, so the arrows and scroll colliders only work above three. The arrow taps move the
 * scroll by one panel step, and the dialog's OK tap opens the quest info menu for that quest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpQuestList : MonoBehaviour
{
    /// <summary>
    /// Screen-space position of this object through the GUI camera. It is computed once in Start
    /// and not updated afterwards; MouseOverQuestMenu measures the scroll collider's box around it.
    /// </summary>
    private Vector3 _screenPosition;
    private bool _mouseOverQuestMenu;

    private List<QuestMini> _questsMiniList = new List<QuestMini>();

    /// <summary>
    /// Id of the quest whose dialog is on screen. Zero means no dialog is pending: CheckDialog only
    /// looks for a new one then, and the OK tap sets it back to zero.
    /// </summary>
    private int _dialogQuestId;
    /// <summary>
    /// Number of random phrase variants per character; ShowDialog passes this plus one as the upper
    /// bound to Helper.Random.Next.
    /// </summary>
    private int _dialogPhrasesCount = 3;

    public GameObject QuestPrefab;

    public tk2dUIScrollableArea QuestsScroll;
    public BoxCollider QuestsScrollCollider;
    public GameObject QuestsParent;

    public GameObject ArrowBot;
    public GameObject ArrowTop;
    public BoxCollider QuestsCollider;
    public BoxCollider QuestsBottomCollider;
    public BoxCollider QuestsTopCollider;

    public GameObject DialogParent;
    public List<GameObject> Characters;
    public tk2dTextMesh CharacterText;
    public GameObject OkDialogButton;

    public bool MouseOverQuestMenu
    {
        get
        {
            Vector3 mousePos = Input.mousePosition;
            // Treats the collider size as screen pixels centered on _screenPosition. For example,
            // with size.x 200 and x 500, the test is inside for 400 < x < 600. It is always false
            // while the scroll collider is disabled, which is the case with three or fewer quests.
            _mouseOverQuestMenu = QuestsScrollCollider.enabled &&
                               (mousePos.x < _screenPosition.x + (QuestsScrollCollider.size.x/2) &&
                                mousePos.x > _screenPosition.x - (QuestsScrollCollider.size.x/2) &&
                                mousePos.y < _screenPosition.y + (QuestsScrollCollider.size.y/2) &&
                                mousePos.y > _screenPosition.y - (QuestsScrollCollider.size.y/2));
            return _mouseOverQuestMenu;
        }
    }

    public List<QuestMini> QuestsMiniList
    {
        get { return _questsMiniList; }
    }

    public bool DialogIsShowing
    {
        get { return DialogParent.activeSelf; }
    }

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }


    /// <summary>
    /// Handles the global tap message. The two arrows scroll one step up or down, and the OK button
    /// closes out the pending dialog.
    /// </summary>
    private void CheckTap(GameObject g)
    {
        if (g == ArrowTop)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SetScrollToPos(true);
        }
        if (g == ArrowBot)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SetScrollToPos(false);
        }
        if (g == OkDialogButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpQuestInfo.ShowMenu(_dialogQuestId);
            // Relies on the dialog quest still being in the opened list, because First has no
            // fallback.
            QuestManager.Instance.OpenedQuestsList.First(t => (int) t.QuestId == _dialogQuestId).HasNewStatus = false;
            // Clearing the id lets the next CheckDialog pick another quest.
            _dialogQuestId = 0;
        }
    }


    /// <summary>
    /// Scroll values run from 0 to 1 in Count - 3 equal steps, one step per panel beyond the three
    /// visible. Going up lands on the largest step strictly below the current value, and going down
    /// lands on the first step strictly above it. With 6 quests the step is 1/3, so from 0.5 up
    /// lands on 0.333 and down on 0.667. From 0, up stays at 0.
    /// </summary>
    private void SetScrollToPos(bool up)
    {
        // Tap targets are switched off so a second tap cannot start another move mid-animation;
        // OnAnimationEnd turns them back on.
        ArrowTop.GetComponent<BoxCollider>().enabled = false;
        ArrowBot.GetComponent<BoxCollider>().enabled = false;
        QuestsCollider.enabled = false;

        float endScrollPos = 0f;

        if (up)
        {
            for (int i = 0; i < _questsMiniList.Count - 3; i++)
            {
                float newPoint = endScrollPos + (1f/(_questsMiniList.Count - 3));
                if (newPoint < QuestsScroll.Value)
                {
                    endScrollPos = newPoint;
                }
                else
                {
                    break;
                }
            }
        }
        else
        {
            for (int i = 0; i < _questsMiniList.Count - 3; i++)
            {
                float newPoint = endScrollPos + (1f/(_questsMiniList.Count - 3));
                if (newPoint > QuestsScroll.Value)
                {
                    endScrollPos = newPoint;
                    break;
                }
                else
                {
                    endScrollPos = newPoint;
                }
            }
        }

        System.Action onEnd = OnAnimationEnd;
        // Hands OnAnimationEnd to Utils.MoveScrollArea together with the start and end values, so
        // the colliders come back after the move.
        Coroutiner.StartCoroutine(Utils.MoveScrollArea(QuestsScroll, QuestsScroll.Value,
            endScrollPos, 0.3f, 0f, onEnd, false));
    }


    private void OnAnimationEnd()
    {
        ArrowTop.GetComponent<BoxCollider>().enabled = true;
        ArrowBot.GetComponent<BoxCollider>().enabled = true;
        QuestsCollider.enabled = true;
    }


    /// <summary>
    /// Subscribes before the first build so later list changes are not missed. The screen position
    /// is taken after the build.
    /// </summary>
    public void Start()
    {
        QuestManager.Instance.OnQuestsListChange += OnQuestsListChange;

        OnQuestsListChange(true);

        _screenPosition = GlobalVars.Instance.GUICamera.WorldToScreenPoint(gameObject.transform.position);

        CheckCollidersState();
    }

    /// <summary>
    /// With more than three panels, each arrow hides only at its exact end of the scroll: top at 0,
    /// bottom at 1. Otherwise both arrows are hidden.
    /// </summary>
    public void Update()
    {
        if (_questsMiniList.Count > 3)
        {
            if (QuestsScroll.Value == 0f)
            {
                ArrowTop.SetActive(false);
            }
            else
            {
                ArrowTop.SetActive(true);
            }

            if (QuestsScroll.Value == 1f)
            {
                ArrowBot.SetActive(false);
            }
            else
            {
                ArrowBot.SetActive(true);
            }
        }
        else
        {
            if (ArrowBot.activeInHierarchy)
            {
                ArrowBot.SetActive(false);
            }
            if (ArrowTop.activeInHierarchy)
            {
                ArrowTop.SetActive(false);
            }
        }
    }

    /// <summary>
    /// Does nothing while a dialog is pending. Otherwise it hides the dialog, then shows it for the
    /// first opened quest, in list order, that has dialog text and whose dialog was not yet shown.
    /// </summary>
    public void CheckDialog()
    {
        if (_dialogQuestId == 0)
        {
            DialogParent.SetActive(false);
            foreach (SecuredQuest openedQuest in QuestManager.Instance.OpenedQuestsList)
            {
                if (openedQuest.DialogWasShown == false && IsThereAnyDialogForQuest((int) openedQuest.QuestId))
                {
                    _dialogQuestId = (int) openedQuest.QuestId;
                    ShowDialog(_dialogQuestId);
                    return;
                }
            }
        }
    }

    /// <summary>
    /// A dialog exists when the quest loc kit yields non-empty text for the key prefix, for example
    /// "qdialog_qid12_" for quest 12.
    /// </summary>
    private bool IsThereAnyDialogForQuest(int questId)
    {
        bool result = false;
        string keyString = "qdialog_qid" + questId + "_";
        string phrase = Utils.FindCodeInQuestLocKit(keyString);
        if (string.IsNullOrEmpty(phrase) == false)
        {
            result = true;
        }
        return result;
    }

    private void ShowDialog(int questId)
    {
        DialogParent.SetActive(true);
        string keyString = "qdialog_qid" + questId;
        string phrase = Utils.FindCodeInQuestLocKit(keyString + "_pnumber1");
        // Reads the one character right after "charid" in the first phrase as the character
        // number, so only single-digit ids are read. For example, "...charid3..." gives 3.
        int characterId = Convert.ToInt32(phrase[phrase.IndexOf("charid", StringComparison.OrdinalIgnoreCase) + 6].ToString());
        // Exactly the character at index characterId - 1 is shown; all the others are hidden.
        foreach (GameObject character in Characters)
        {
            if (Characters.IndexOf(character) == (characterId - 1))
            {
                character.SetActive(true);
            }
            else
            {
                character.SetActive(false);
            }
        }

        // Ids 1 to 5 each pick a random line under their own key prefix. Any other id leaves
        // CharacterText as it was.
        if (characterId == 1)
        {
            CharacterText.text = Utils.FindTextInLocKit("quest_main_aaron_" + Helper.Random.Next(1, _dialogPhrasesCount + 1));
        }
        if (characterId == 2)
        {
            CharacterText.text = Utils.FindTextInLocKit("quest_main_doc_" + Helper.Random.Next(1, _dialogPhrasesCount + 1));
        }
        if (characterId == 3)
        {
            CharacterText.text = Utils.FindTextInLocKit("quest_main_olivia_" + Helper.Random.Next(1, _dialogPhrasesCount + 1));
        }
        if (characterId == 4)
        {
            CharacterText.text = Utils.FindTextInLocKit("quest_main_charlie_" + Helper.Random.Next(1, _dialogPhrasesCount + 1));
        }
        if (characterId == 5)
        {
            CharacterText.text = Utils.FindTextInLocKit("quest_main_tristan_" + Helper.Random.Next(1, _dialogPhrasesCount + 1));
        }
    }

    /// <summary>
    /// Rebuild in four steps: drop completed quests, create missing panels, sort, then lay out and
    /// size the scroll. It also runs from Start and UpdateQuests.
    /// </summary>
    private void OnQuestsListChange(bool withAnimation = true)
    {
        List<GameObject> deleteList = new List<GameObject>();
        // Completed panels are collected first and destroyed after the loop, so the child indices
        // stay valid while iterating.
        for (int i = 0; i < QuestsParent.transform.childCount; i++)
        {
            Transform child = QuestsParent.transform.GetChild(i);
            QuestMini qMini = child.GetComponent<QuestMini>();
            if (GlobalVars.Instance.completedQuestsIdsList.Contains(qMini.QuestId))
            {
                deleteList.Add(child.gameObject);
                _questsMiniList.Remove(qMini);
            }
        }

        deleteList.ForEach(GameObject.Destroy);

        if (_questsMiniList.Count < QuestManager.Instance.OpenedQuestsList.Count)
        {
            // Candidates are opened quests with no panel yet, ordered by decrypted id. The loop
            // runs for the count difference.
            int questsToCreate = QuestManager.Instance.OpenedQuestsList.Count - _questsMiniList.Count;
            List<SecuredQuest> questsToCreateList = new List<SecuredQuest>();
            questsToCreateList = QuestManager.Instance.OpenedQuestsList
                .Where(t => _questsMiniList.Select(q => q.QuestId).Contains((int) t.QuestId) == false)
                .OrderBy(t=>t.QuestId.GetDecryptedValue())
                .ToList();
            
            for (int i = 0; i < questsToCreate; i++)
            {
                // A quest with an unseen dialog gets no panel yet, so its dialog comes first. It
                // is picked up by a later rebuild once DialogWasShown is true.
                if (IsThereAnyDialogForQuest((int) questsToCreateList[i].QuestId) && questsToCreateList[i].DialogWasShown == false)
                {
                    continue;
                }

                SecuredQuest quest = questsToCreateList[i];

                GameObject questObj = (GameObject) Instantiate(QuestPrefab);
                // Kept inactive while it is parented, named after the quest id and rescaled;
                // HelperManager is then given the object.
                questObj.gameObject.SetActive(false);
                questObj.transform.parent = QuestsParent.transform;
                questObj.name = quest.QuestId.ToString();
                questObj.transform.localScale = new Vector3(1f, 1f, 1f);
                QuestMini qm = questObj.GetComponent<QuestMini>();
                // SortQuestsAfterQuestJobsDone is the panel's callback.
                qm.Show((int) quest.QuestId, (int) quest.CharacterId, SortQuestsAfterQuestJobsDone);
                _questsMiniList.Add(questObj.GetComponent<QuestMini>());
                    
                HelperManager.ShowNewQuestAnimationInOrder((int) quest.QuestId, questObj, quest.HasNewStatus, withAnimation);

                // A new panel becomes the tap target while the matching tutorial runs.
                if (GameUIManager.tutorialController.currentTutorial == Tutorials.QuestAndHiring)
                {
                    GameUIManager.tutorialController.SetQuestObjectToTapForThirdTutorial(questObj);
                }
                if (GameUIManager.tutorialController.currentTutorial == Tutorials.ScriptingScenario)
                {
                    GameUIManager.tutorialController.SetQuestObjectToTapForFourthTutorial(questObj);
                }
            }
        }

        // Sorting happens before layout so that positions follow the sorted order.
        SortQuests();

        for (int i = 0; i < _questsMiniList.Count; i++)
        {
            GameObject questMini = _questsMiniList[i].gameObject;
            // Panel i sits at y = 62 - 92i, so the first three are at 62, -30 and -122.
            questMini.transform.localPosition = new Vector3(0f, 62 - (92f*i), -16f);
        }

        if (_questsMiniList.Count > 3)
        {
            // Adds 92 per panel beyond three. For example, 5 quests give 80 + 2*92 = 264.
            QuestsScroll.ContentLength = 80 + ((_questsMiniList.Count - 3)*92);
        }
        else
        {
            QuestsScroll.ContentLength = 80f;
        }
        CheckCollidersState();
    }

    /// <summary>
    /// Registers every existing panel as the tap target for the running tutorial, not just newly
    /// created ones.
    /// </summary>
    public void CheckForTutorial()
    {
        foreach (QuestMini questMini in _questsMiniList)
        {
            if (GameUIManager.tutorialController.currentTutorial == Tutorials.QuestAndHiring)
            {
                GameUIManager.tutorialController.SetQuestObjectToTapForThirdTutorial(questMini.gameObject);
            }
            if (GameUIManager.tutorialController.currentTutorial == Tutorials.ScriptingScenario)
            {
                GameUIManager.tutorialController.SetQuestObjectToTapForFourthTutorial(questMini.gameObject);
            }
        }
    }

    /// <summary>
    /// All four colliders are switched together: off for three or fewer panels, on above that.
    /// </summary>
    private void CheckCollidersState()
    {
        if (_questsMiniList.Count <= 3)
        {
            QuestsCollider.enabled = false;
            QuestsBottomCollider.enabled = false;
            QuestsTopCollider.enabled = false;
            QuestsScrollCollider.enabled = false;
        }
        else
        {
            QuestsCollider.enabled = true;
            QuestsBottomCollider.enabled = true;
            QuestsTopCollider.enabled = true;
            QuestsScrollCollider.enabled = true;
        }
    }

    /// <summary>
    /// Ignores questId and only forwards to QuestManager.OnBuildingFinished.
    /// </summary>
    private void SortQuestsAfterQuestJobsDone(int questId)
    {
        QuestManager.Instance.OnBuildingFinished();
    }

    public void UpdateQuests()
    {
        OnQuestsListChange();
    }

    public void SortQuests()
    {
        // OrderBy puts false before true, so panels whose jobs are all done come first, then those
        // whose dialog was shown. Ties keep their previous order because LINQ ordering is stable.
        // Only the list order changes; OnQuestsListChange repositions the panels afterwards.
        _questsMiniList = _questsMiniList.OrderBy(t => !t.QuestObserver.AllQuestJobsCompleted).ThenBy(t => !t.QuestObserver.Quest.DialogWasShown).ToList();
    } 

}
