/*
 * Polls the server for news about once a minute after game data has loaded, and keeps the mailbox
 * button's red dot in step with two flags: unread news and pending rewards. Each poll passes the
 * parsed news to the news panel, then starts the inbox panel's own reward load, which sets
 * IsHaveRewards.
 */
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;
using System.Collections;

internal class MailBoxButtonInfoController : MonoBehaviour
{
	public static MailBoxButtonInfoController Instance { get; private set; }
	private bool _needUpdate;
	public GameObject RedCircleInformer;
	public ArrowJumping Arrow;
	public bool IsHaveUnreadedNews;
	public bool IsHaveRewards;

	/// <summary>
	/// Starting at 60 means the first frame after game data loads pushes the timer past 60, so the
	/// first poll happens at once.
	/// </summary>
	private float _timeFromLastUpdate = 60f;

	private void Start()
	{
		Instance = this;
		IsHaveUnreadedNews = false;
		IsHaveRewards = false;
		RedCircleInformer.SetActive(false);
	}

	public void Update()
	{
		// The dot is refreshed every frame, even before game data has loaded.
		RedCircleInformer.SetActive(IsHaveUnreadedNews || IsHaveRewards);
		if (!NewSaveManager.GameDataWasLoaded)
		{
			return;
		}
		_timeFromLastUpdate += Time.deltaTime;

		if (_timeFromLastUpdate > 60f)
		{
			ForceUpdate();
		}
	}

	public void ForceUpdate()
	{
		Coroutiner.StartCoroutine(GetNewsAndRwards());
		// The timer resets when the request starts, not when it finishes.
		_timeFromLastUpdate = 0f;
	}

	public void ShowArrow()
	{
		GlobalVars.Instance.popUpButton.ShowButtons();
		Utils.ShowHelpArrow(Arrow);
	}

	private IEnumerator GetNewsAndRwards()
	{
		var result = string.Empty;
		yield return
			Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.GetNewsRequest, true, answer =>
			{
				result = answer;
			}));

		JSONNode node = JSON.Parse(result);

		var newsList = new List<NewsInfo>();
		var newsIdList = GlobalVars.Instance.ReadedNews;

		if (node != null && node["result"] != null)
		{
			foreach (JSONNode news in node["result"].AsArray)
			{
				var newsInfo = new NewsInfo
				{
					Id = news["id"].AsInt,
					Title = (string)news["title"],
					Body = (string)news["body"],
					ActionType = (string)news["actionType"],
					ActionValue = (string)news["actionValue"]
				};

				newsList.Add(newsInfo);

				// This only ever sets the flag; NewsPanel.ShowMenu clears it.
				if (!newsIdList.Contains(newsInfo.Id))
				{
					IsHaveUnreadedNews = true;
				}
			}
		}

		GlobalVars.Instance.popUpMailBox.NewsPanel.SetNewsItems(newsList);
		GlobalVars.Instance.popUpMailBox.InboxPanel.LoadContent();
	}
}
