/*
 * Loads bonus rewards from the server, keeps them keyed by id, hides those the player has already
 * accepted, and shows one prefab instance per remaining bonus in a scrollable list. LoadContent
 * starts the request coroutine. That coroutine fills _loadedBonusItems and passes the unaccepted
 * bonuses to SetInboxItems. ShowMenu then rebuilds the item objects from whatever list is held at
 * that moment and stacks them 400 units apart. RemoveRewardItem drops one item and records its id
 * as accepted so later loads skip it. It also refreshes the red badge and the mailbox button's
 * reward flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using SimpleJSON;
using UnityEngine;

public class InboxPanel : PopUpBase
{
	private readonly List<InboxItem> _inboxObjectItems = new List<InboxItem>();
	private const float Offset = 400f;
	public InboxItem InboxItemPrefub;
	public tk2dUIScrollableArea ScrollableArea;
	public tk2dTextMesh EmptyText;
	public GameObject RedCircleIcon;
	private List<BonusItem> _bonusItems;
	/// <summary>
	/// Holds bonuses from every load, keyed by id; a bonus already present keeps its first parsed
	/// version, so later loads never replace it.
	/// </summary>
	private Dictionary<int, BonusItem> _loadedBonusItems = new Dictionary<int, BonusItem>();
	/// <summary>
	/// Accepted ids are never cleared here, so an accepted bonus stays filtered out of every later
	/// load for the life of this panel.
	/// </summary>
	private List<int> _acceptedBonuses = new List<int>();

	public override void ShowMenu()
	{
		base.ShowMenu();
		UpdateContent();
		ReorderItems();
	}

	private void SetInboxItems(List<BonusItem> bonusItems)
	{
		_bonusItems = bonusItems;
		RedCircleIcon.SetActive(_bonusItems.Any());
	}

	private void UpdateContent()
	{
		// Old item objects are destroyed first so that opening the panel again does not stack
		// duplicate entries.
		_inboxObjectItems.ForEach(item => { Destroy(item.gameObject); });
		_inboxObjectItems.Clear();

		// The list is null until the first load finishes, so opening the inbox before then shows
		// the empty text.
		if (_bonusItems == null || !_bonusItems.Any())
		{
			EmptyText.gameObject.SetActive(true);
			return;
		}

		EmptyText.gameObject.SetActive(false);
		foreach (var bonusItem in _bonusItems)
		{
			// New instances are parented and positioned only in ReorderItems, so every call to
			// UpdateContent must be followed by one.
			var inboxItem = Instantiate(InboxItemPrefub);
			inboxItem.SetBonusInfo(bonusItem);
			inboxItem.gameObject.SetActive(true);
			_inboxObjectItems.Add(inboxItem);
		}
	}

	public void RemoveRewardItem(InboxItem inboxItem)
	{
		_inboxObjectItems.Remove(inboxItem);
		_bonusItems.Remove(inboxItem.BonusItem);
		_acceptedBonuses.Add(inboxItem.BonusItem.Id);
		MailBoxButtonInfoController.Instance.IsHaveRewards = _bonusItems.Any();
		Destroy(inboxItem.gameObject);
		EmptyText.gameObject.SetActive(!_bonusItems.Any());

		// Passing false keeps the current scroll value, so removing an entry does not jump the
		// list back to the top.
		ReorderItems(false);

		RedCircleIcon.SetActive(_bonusItems.Any());
	}

	private void ReorderItems(bool isResetPositon = true)
	{
		if (_inboxObjectItems.Count == 0)
		{
			ScrollableArea.Value = 0;
			ScrollableArea.ContentLength = 0;
			return;
		}

		for (int i = 0; i < _inboxObjectItems.Count; i++)
		{
			_inboxObjectItems[i].transform.SetParent(ScrollableArea.contentContainer.transform);
			// Item i sits at y = -i * 400; for example, the third item (i = 2) is at -800, with z
			// at -1.
			_inboxObjectItems[i].transform.localPosition = new Vector3(0, (-i)*Offset, -1f);
			_inboxObjectItems[i].transform.localScale = Vector3.one;
		}

		// The length spans from the first item to the last: three items give 400 * 2 = 800, and a
		// single item gives 0.
		ScrollableArea.ContentLength = Offset*(_inboxObjectItems.Count - 1);
		ScrollableArea.Value = isResetPositon ? 0f : ScrollableArea.Value;
	}

	public void LoadContent()
	{
		Coroutiner.StartCoroutine(LoadContentAsync());
	}

	private IEnumerator LoadContentAsync()
	{
		var result = string.Empty;
		yield return
			Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.GetBonusesRequest, true,
				answer =>
				{
					result = answer;
				}));

		JSONNode node = JSON.Parse(result);

		if (node != null && node["result"] != null)
		{
			foreach (JSONNode bonusItem in node["result"].AsArray)
			{
				var bonus = new BonusItem
				{
					Id = bonusItem["id"].AsInt,
					Title = (string)bonusItem["title"],
					Body = (string)bonusItem["body"],
					InnerItems = new List<BunusInnerItem>()
				};
				foreach (JSONNode inner in bonusItem["inner"].AsArray)
				{
					bonus.InnerItems.Add(new BunusInnerItem()
					{
						Type = (string) inner["type"],
						Value = inner["value"].AsInt,
						Count = inner["count"].AsInt
					});
				}

				// Skipping ids already present avoids a duplicate-key exception from Add and
				// leaves the first copy in place.
				if (!_loadedBonusItems.ContainsKey(bonus.Id))
				{
					_loadedBonusItems.Add(bonus.Id, bonus);
				}
			}
		}



		// Only bonuses whose id is not in the accepted list reach the panel and the button flag.
		var bonusItems =
			_loadedBonusItems.Where(loadedBonusItem => !_acceptedBonuses.Contains(loadedBonusItem.Key))
				.Select(loadedBonusItem => loadedBonusItem.Value)
				.ToList();

		MailBoxButtonInfoController.Instance.IsHaveRewards = bonusItems.Any();
		SetInboxItems(bonusItems);
	}
}
