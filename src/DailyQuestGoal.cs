/*
 * Displays one daily quest goal bound to a DailyQuestJobObserver: the goal text, a current/max
 * counter and a completed marker. SetParams subscribes to the observer's change and completion
 * events, and FreeObserver removes those handlers. OnDestroy calls FreeObserver so a destroyed
 * goal stops receiving events. Completion turns the texts green and calls the onChange callback
 * supplied by the owner.
 */
using System;
using UnityEngine;

public class DailyQuestGoal : MonoBehaviour
{
	private DailyQuestJobObserver _questJobObserver;
	public GameObject CompletedGoal;
	public tk2dTextMesh GoalText;
	public tk2dTextMesh CountText;
	public tk2dTextMesh PointsText;
	private Action _onChange;
	private Action<QuestJobObserver> _onDoQuest;

	public bool Completed
	{
		get { return _questJobObserver.QuestJobCompleted; }
	}

	public int MaxCount
	{
		get { return (int)_questJobObserver.QuestJob.Count; }
	}

	public int CurrentCount
	{
		get { return _questJobObserver.Count; }
	}
	public DailyQuestJobType DailyQuestJobType { get { return _questJobObserver.QuestJob.JobType; } }

	/// <summary>
	/// The catch only logs, so a NullReferenceException during unsubscription does not propagate
	/// out of OnDestroy.
	/// </summary>
	public void OnDestroy()
	{
		try
		{
			FreeObserver();
		}
		catch (NullReferenceException e)
		{
			Debug.Log("null daily quest job observer, error: " + e);
		}
	}

	private void OnEnable()
	{
		if (_questJobObserver != null)
		{
			// The key is daily_quest_ followed by the job type name passed through
			// Helper.FirstCharToLower. Any %count% in the found text is replaced by the job's
			// target count.
			GoalText.text = Utils.FindTextInLocKit("daily_quest_" + Helper.FirstCharToLower(_questJobObserver.QuestJob.JobType.ToString()));
			GoalText.text = GoalText.text.Replace("%count%", _questJobObserver.QuestJob.Count.ToString());
		}
	}

	public void SetParams(DailyQuestJobObserver questJobObserver, Action onChange)
	{
		GoalText.color = Constants.ColorConstants.WhiteColor;
		CountText.color = Constants.ColorConstants.WhiteColor;
		PointsText.color = Constants.ColorConstants.WhiteColor;

		_onChange = onChange;
		_questJobObserver = questJobObserver;
		GoalText.text = Utils.FindTextInLocKit("daily_quest_" + Helper.FirstCharToLower(_questJobObserver.QuestJob.JobType.ToString()));
		GoalText.text = GoalText.text.Replace("%count%", _questJobObserver.QuestJob.Count.ToString());
		// For example, 3 of 5 done shows 3/5.
		CountText.text = _questJobObserver.Count + "/" + _questJobObserver.QuestJob.Count;

		CompletedGoal.SetActive(false);

		// A job that is already complete is shown as complete at once, which also calls onChange,
		// so onChange must not be null here.
		if (_questJobObserver.QuestJobCompleted)
		{
			OnCompleteJob();
		}
		_questJobObserver.OnCompleteJob += OnCompleteJob;
		_questJobObserver.OnJobChanged += OnJobChanged;
	}

	public void FreeObserver()
	{
		if (_questJobObserver != null)
		{
			_questJobObserver.OnCompleteJob -= OnCompleteJob;
			_questJobObserver.OnJobChanged -= OnJobChanged;
		}
	}

	void OnCompleteJob()
	{
		CompletedGoal.SetActive(true);
		_onChange();
		GoalText.color = Constants.ColorConstants.GreenColor;
		CountText.color = Constants.ColorConstants.GreenColor;
		PointsText.color = Constants.ColorConstants.GreenColor;
	}

	private void OnJobChanged(int count)
	{
		CountText.text = _questJobObserver.Count + "/" + _questJobObserver.QuestJob.Count;
	}
}
