/*
 * Shows a subscription offer built from a sale and its SubscriptionItem, and sends a subscribe tap
 * to the connector's order box. ShowMenu must run before a subscribe tap, since the tap reads the
 * sale it stored.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class PopUpSubscriptionPopcorn : PopUpBase {

    public GameObject ExitButton;
    public GameObject SubscibeButton;

    public tk2dTextMesh StikerText;
    public tk2dTextMesh DescritpionText;
    public tk2dTextMesh PriceText;

    private SaleActionParams _saleAction;

    protected override void CheckTap(GameObject go) {
        if (go == ExitButton || go == gameObject) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        } else if (go == SubscibeButton) {
            GlobalVars.Instance.SocialNetworkConnector.ShowOrderBox(SettingsManager.Instance.SocialNetworkType == SocNetType.Android ? _saleAction.Name : _saleAction.ItemId.ToString(), _saleAction.ItemName, _saleAction.Price);
            CloseMenu();
        }
	}

    public void ShowMenu(SaleActionParams saleAction, SubscriptionItem subscriptionItem) {
        _saleAction = saleAction;
        // The sticker shows the total over the whole subscription: the first pack entry's daily
        // count times Days, so 100 a day for 30 days shows 3000. The pack list must have at least
        // one entry.
        StikerText.text = string.Format("{0}", saleAction.SaleItemsPackList[0].Count*subscriptionItem.Days);
        string descriptionText = Utils.FindTextInLocKit("menu_subscription_body");
        // The body template takes the daily amount and the length separately, while the sticker
        // shows their product.
        descriptionText = descriptionText.Replace("%dailyAmount%", saleAction.SaleItemsPackList[0].Count.ToString());
        descriptionText = descriptionText.Replace("%subscriptionLength%", subscriptionItem.Days.ToString());

        DescritpionText.text = descriptionText;
        // Uses the same price format as the items-pack popup: a leading $ for usd, otherwise the
        // lowercased currency code after the amount.
        switch (_saleAction.CurrencyCode.ToLower()) {
            case "usd":
                PriceText.text = "$" + Utils.GetPriceString(_saleAction.Price);
                break;
            default:
                PriceText.text = Utils.GetPriceString(_saleAction.Price) + " " + _saleAction.CurrencyCode.ToLower();
                break;
        }
        base.ShowMenu();
    }

}
