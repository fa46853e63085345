/*
 * Renders one news entry and carries out its action button. SetNewsInfo fills the title and body
 * and chooses a localized button caption by action type. While enabled, the object listens for the
 * global "Tap on target" message. When the tapped object is its own button, it opens a link, the
 * shop, the currency shop, or a sale offer.
 */
using UnityEngine;

public class NewsItem : MonoBehaviour
{
	public tk2dTextMesh TitleText;
	public tk2dTextMesh ContentText;
	public tk2dTextMesh ButtonText;
	public GameObject ActionButton;

	private NewsInfo _newsInfo;

	public void SetNewsInfo(NewsInfo newsInfo)
	{
		TitleText.text = newsInfo.Title;
		ContentText.text = newsInfo.Body;

		_newsInfo = newsInfo;

		// An action type not listed here leaves the button caption as set in the prefab.
		switch (_newsInfo.ActionType)
		{
			case "open_link":
				ButtonText.text = Utils.FindTextInLocKit("menu_mailbox_news_open_link_btn");
				break;

			case "open_shop":
				ButtonText.text = Utils.FindTextInLocKit("menu_mailbox_news_open_shop_btn");
				break;

			case "buy_currency":
				ButtonText.text = Utils.FindTextInLocKit("menu_mailbox_news_buy_currency_btn");
				break;

			case "open_promo":
				ButtonText.text = Utils.FindTextInLocKit("menu_mailbox_news_open_promo_btn");
				break;
		}
	}

	private void OnEnable()
	{
		// Subscribing on enable and unsubscribing on disable ensures that hidden or destroyed
		// items stop receiving taps.
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}

	private void OnDisable()
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

	private void CheckTap(GameObject go)
	{
		// Every item receives every tap; comparing with its own button picks the one that acts,
		// and the null check covers items that were never given news.
		if (go == ActionButton && _newsInfo != null)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");

			switch (_newsInfo.ActionType)
			{
				case "open_link":
					Application.OpenURL(_newsInfo.ActionValue);
					break;

				case "open_shop":
					GlobalVars.Instance.popUpMailBox.CloseMenu();
					GlobalVars.Instance.popUpShop.ShowMenu();
					break;

				case "buy_currency":
					GlobalVars.Instance.popUpMailBox.CloseMenu();
					GlobalVars.Instance.popUpShop.ShowMenuMoney(false);
					break;

				case "open_promo":
					// ActionValue must be an integer sale id here; int.Parse throws on anything
					// else.
					var saleActionId = int.Parse(_newsInfo.ActionValue);
					var saleAction = GlobalVars.Instance.popUpSaleActionsList.GetSaleActionById(saleActionId);
					// The mailbox closes only if the offer exists; otherwise the tap only plays
					// the sound.
					if (saleAction != null)
					{
						GlobalVars.Instance.popUpMailBox.CloseMenu();
						if (saleAction.SaleActionType == SaleActionType.Popcorn)
						{
							GlobalVars.Instance.popUpSaleAction.ShowMenu(saleAction);
						}
						else if (saleAction.SaleActionType == SaleActionType.Bundle)
						{
							GlobalVars.Instance.popUpItemsPack.ShowMenu(saleAction);
						}
						else if (saleAction.SaleActionType == SaleActionType.Subscription)
						{
							GlobalVars.Instance.popUpSaleActionsList.SubscriptionPopcornAction.ShowPopUpSubscriptionPopcorn();
						}
					}
					break;
			}
		}
	}
}
