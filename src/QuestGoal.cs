/*
 * Shows one quest job as a goal row with its progress count, completed state and a Do button. Show
 * stores the job observer and two callbacks, marks the row completed at once if the job is already
 * done, then subscribes to the observer's completion and change events; OnDestroy unsubscribes
 * them. The tutorial state decides whether the Do button shows and where it is registered as a tap
 * target. Tapping Do passes the observer to the onDoQuest callback.
 */
using UnityEngine;
using System;

class QuestGoal : MonoBehaviour
{
    private QuestJobObserver _questJobObserver;
    private Action _onChange;
    private Action<QuestJobObserver> _onDoQuest;

    public GameObject CompletedGoal;
    public GameObject GoalInProcess;

    public tk2dTextMesh GoalText;
    public tk2dTextMesh CountText;

    public GameObject DoButton;
    public ProgressBarStars Params;

    public void OnDestroy()
    {
        // If Show never ran, the observer is null; the exception is caught and logged so teardown
        // goes on.
        try
        {
            _questJobObserver.OnCompleteJob -= OnCompleteJob;
            _questJobObserver.OnJobChanged -= OnJobChanged;
        }
        catch (NullReferenceException exception)
        {
            Debug.Log("null quest job observer, error: " + exception);
        }

        
    }

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }


    private void CheckTap(GameObject go)
    {
        if (go == DoButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _onDoQuest(_questJobObserver);
        }
    }

    public void Show(QuestJobObserver questJobObserver, Action onChange, Action<QuestJobObserver> onDoQuest)
    {
        _onChange = onChange;
        _questJobObserver = questJobObserver;
        _onDoQuest = onDoQuest;
        CompletedGoal.SetActive(false);
        GoalInProcess.SetActive(false);

        // Runs before subscribing, so an already-finished job still calls _onChange and hides the
        // Do button here.
        if (_questJobObserver.QuestJobCompleted)
        {
            OnCompleteJob();
        }

        _questJobObserver.OnCompleteJob += OnCompleteJob;
        _questJobObserver.OnJobChanged += OnJobChanged;

        // Outside a completed tutorial, Do is hidden first; the two tutorial branches below show
        // it again for unfinished jobs.
        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            DoButton.SetActive(false);
            GoalInProcess.SetActive(true);
        }

        if (GameUIManager.tutorialController.currentTutorial == Tutorials.QuestAndHiring)
        {
            if (_questJobObserver.QuestJobCompleted == false)
            {
                DoButton.SetActive(true);
            }
            GameUIManager.tutorialController.SetDoButtonObjectToTapForThirdTutorial(DoButton);
        }
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.ScriptingScenario)
        {
            if (_questJobObserver.QuestJobCompleted == false)
            {
                DoButton.SetActive(true);
            }
            GameUIManager.tutorialController.SetDoButtonObjectToTapForFourthTutorial(DoButton);
        }
    }

    public void SetButtonsToTapForHireVfxTutorial()
    {
        if (_questJobObserver.QuestJobCompleted == false)
        {
            DoButton.SetActive(true);
        }
        GameUIManager.tutorialController.SetDoButtonObjectToTapForHireVfxTutorial(DoButton);
    }

    public void UpdateParams(int paramsValue = 0)
    {
        Params.SetStars(paramsValue);
    }

    public void UpdateText()
    {
        // Progress reads done/required, for example 2/5.
        CountText.text = _questJobObserver.Count + "/" + _questJobObserver.QuestJob.Count;
    }


    /// <summary>
    /// Shows both state objects, notifies the owner through _onChange, then hides Do so a finished
    /// job cannot be started again.
    /// </summary>
    private void OnCompleteJob()
    {
        CompletedGoal.SetActive(true);
        GoalInProcess.SetActive(true);
        _onChange();
        DoButton.SetActive(false);
    }

    private void OnJobChanged(int count)
    {
        CountText.text = _questJobObserver.Count + "/" + _questJobObserver.QuestJob.Count;
    }

}
