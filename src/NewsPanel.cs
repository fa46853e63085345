/*
 * Shows the news list handed over by the mailbox controller. Opening the panel marks every listed
 * id as read, saves, and clears the unread flag. It then rebuilds one item per news entry,
 * skipping promo entries whose sale offer is not found, and stacks the items 400 units apart.
 */
using System.Collections.Generic;
using System.Linq;

public class NewsPanel : PopUpBase
{
	private readonly List<NewsItem> _newsObjectItems = new List<NewsItem>();
	private const float Offset = 400f;
	public NewsItem NewsItemPrefub;
	public tk2dUIScrollableArea ScrollableArea;
	public tk2dTextMesh EmptyText;

	private List<NewsInfo> _newsList;

	public void SetNewsItems(List<NewsInfo> newsList) {
		_newsList = newsList;
	}

	public override void ShowMenu()
	{
		base.ShowMenu();

		if (_newsList != null)
		{
			// The read list is replaced rather than merged, so ids no longer sent by the server
			// drop out of it.
			GlobalVars.Instance.ReadedNews = _newsList.Select(n => n.Id).ToList();
		}

		NewSaveManager.SaveGameInfos();

		MailBoxButtonInfoController.Instance.IsHaveUnreadedNews = false;
		_newsObjectItems.ForEach(item => { Destroy(item.gameObject); });
		_newsObjectItems.Clear();

		if (_newsList == null || !_newsList.Any())
		{
			EmptyText.gameObject.SetActive(true);
			return;
		}

		EmptyText.gameObject.SetActive(false);
		foreach (var news in _newsList)
		{
			// A promo entry with no matching offer gets no item, yet its id was still marked read
			// above.
			if (news.ActionType == "open_promo")
			{
				var saleAction = GlobalVars.Instance.popUpSaleActionsList.GetSaleActionById(int.Parse(news.ActionValue));
				if (saleAction == null)
				{
					continue;
				}
			}

			var newsItem = Instantiate(NewsItemPrefub);
			newsItem.SetNewsInfo(news);
			newsItem.gameObject.SetActive(true);
			_newsObjectItems.Add(newsItem);
		}

		ReorderItems();
	}

	private void ReorderItems(bool isResetPositon = true)
	{
		if (_newsObjectItems.Count == 0)
		{
			ScrollableArea.Value = 0;
			ScrollableArea.ContentLength = 0;
			return;
		}

		for (int i = 0; i < _newsObjectItems.Count; i++)
		{
			_newsObjectItems[i].transform.SetParent(ScrollableArea.contentContainer.transform);
			_newsObjectItems[i].transform.localPosition = new UnityEngine.Vector3(0, (-i) * Offset, -1f);
			_newsObjectItems[i].transform.localScale = UnityEngine.Vector3.one;
		}

		// For example, four items give a content length of 400 * 3 = 1200.
		ScrollableArea.ContentLength = Offset * (_newsObjectItems.Count - 1);
		ScrollableArea.Value = isResetPositon ? 0f : ScrollableArea.Value;
	}
}
