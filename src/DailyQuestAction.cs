/*
 * Shows the daily quest entry button. It counts down the time left in the day and hides itself
 * when that reaches zero. A tap opens the daily quest popup, and a red marker lights while any
 * crate's reward is ready. Each frame it also rebuilds the popup's job observers when the global
 * refresh flag is set.
 */
using System.Linq;
using UnityEngine;

public class DailyQuestAction : MonoBehaviour
{
	public tk2dTextMesh TimerText;
	public GameObject RedCircleInformer;

	public void Show()
	{
		gameObject.SetActive(true);
		GlobalVars.Instance.popUpDailyQuest.CreateQuestJobObservers();
	}

	public void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}

	public void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

	void CheckTap(GameObject go)
	{
		if (go == gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");

			GlobalVars.Instance.popUpDailyQuest.ShowMenu();
		}
	}

	public void Update()
	{
		if (GlobalVars.Instance.TimeToEndOfDay > 0)
		{
			TimerText.text = Utils.FormatIntToUsualTimeString(GlobalVars.Instance.TimeToEndOfDay, 2);
		}
		else
		{
			gameObject.SetActive(false);
		}
		// The flag is cleared only after the rebuild, so one request causes one ClearAdd and
		// CreateQuestJobObservers pair.
		if (GlobalVars.Instance.NeedRefreshQuestJobs)
		{
			GlobalVars.Instance.popUpDailyQuest.ClearAdd();
			GlobalVars.Instance.popUpDailyQuest.CreateQuestJobObservers();
			GlobalVars.Instance.NeedRefreshQuestJobs = false;
		}
		if (NewSaveManager.GameDataWasLoaded)
			RedCircleInformer.SetActive(GlobalVars.Instance.popUpDailyQuest.DailyQuestCrateList.Any(t => t.CanTakeReward));
	}
}
