/*
 * Fills and shows the items-pack purchase popup for one sale. Localized texts come from keys built
 * from PromoId, the price is formatted by currency, and only the buy button for the current
 * network type is shown. Each pack entry is drawn into the SalePackItem slot at the same index,
 * with popcorn and movie magic merged into one slot. Any buy button opens the connector's order
 * box and closes the popup. Update keeps the timer running and closes the popup when time runs
 * out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpItemsPack : PopUpBase {

    private SaleActionParams _saleAction;

    public tk2dTextMesh TimerText;
    public tk2dTextMesh TitleText;
    public tk2dTextMesh DescriptionText;
    public GameObject ExitButton;
    public GameObject VkBuyButton;
    public GameObject OkBuyButton;
    public GameObject MailRuBuyButton;
    public GameObject AndroidButtonBuy;
    public tk2dTextMesh PriceText;
    public tk2dTextMesh BonusText;

    public List<SalePackItem> ItemsInfo;

    public void ShowMenu(SaleActionParams saleAction) {
        _saleAction = saleAction;

        // Keys follow action_id<PromoId>_header, _body and _overlay; for PromoId 7 the title key
        // is action_id7_header.
        TitleText.text = Utils.FindTextInLocKit("action_id" + saleAction.PromoId + "_header");
        DescriptionText.text = Utils.FindTextInLocKit("action_id" + saleAction.PromoId + "_body");
        // usd gets a leading dollar sign; any other code is appended after the amount in lower
        // case, so RUB shows as "<amount> rub".
        switch (_saleAction.CurrencyCode.ToLower()) {
            case "usd":
                PriceText.text = "$" + Utils.GetPriceString(_saleAction.Price);
                break;
            default:
                PriceText.text = Utils.GetPriceString(_saleAction.Price) + " " + _saleAction.CurrencyCode.ToLower();
                break;
        }
        BonusText.text = Utils.FindTextInLocKit("action_id" + saleAction.PromoId + "_overlay");

        // All buy buttons are hidden first, so exactly one is visible after the switch whatever an
        // earlier call left on. Unknown types fall back to the Android button.
        VkBuyButton.SetActive(false);
        OkBuyButton.SetActive(false);
        MailRuBuyButton.SetActive(false);
        AndroidButtonBuy.SetActive(false);

        switch(SettingsManager.Instance.SocialNetworkType) {
            case SocNetType.Vk:
                VkBuyButton.SetActive(true);
                break;
            case SocNetType.Odnoklassniki:
                OkBuyButton.SetActive(true);
                break;
            case SocNetType.MailRu:
                MailRuBuyButton.SetActive(true);
                break;
            case SocNetType.Android:
                AndroidButtonBuy.SetActive(true);
                break;
            default:
                AndroidButtonBuy.SetActive(true);
                break;
        }

        bool isResSet = false;
        // ItemsInfo needs at least as many slots as the pack has entries, since slot i is indexed
        // directly. Entries of any other type leave their slot untouched.
        for (int i = 0; i < saleAction.SaleItemsPackList.Count; i++) {
            ItemPackInfo t = saleAction.SaleItemsPackList[i];
            if (t.ItemType == "decoration") {
                ItemsInfo[i].SetDecorationParams(t);
            }
            if (t.ItemType == "characterPremium") {
                ItemsInfo[i].SetCharacterParams(t);
            }

            // Popcorn and movieMagic share one slot, filled by whichever comes first; a pack without
            // the other one shows none of it. The later resource's slot gets nothing.
            if ((t.ItemType == "popcorn" || t.ItemType == "movieMagic") && !isResSet) {
                // The partner resource is looked up anywhere in the list. If it is absent, a new
                // ItemPackInfo is passed, so SetResourcesParams always gets two non-null
                // arguments.
                ItemPackInfo res2;
                if (t.ItemType == "popcorn") {
                    res2 = saleAction.SaleItemsPackList.FirstOrDefault(t1 => t1.ItemType == "movieMagic") ?? new ItemPackInfo();
                    ItemsInfo[i].SetResourcesParams(t, res2);
                }
                else {
                    res2 = saleAction.SaleItemsPackList.FirstOrDefault(t1 => t1.ItemType == "popcorn") ?? new ItemPackInfo();
                    ItemsInfo[i].SetResourcesParams(res2, t);
                }
                isResSet = true;
            }
        }

        // base.ShowMenu runs last, after every text and button has been set.
        base.ShowMenu();
    }

    protected override void CheckTap(GameObject go) {
        if (go == ExitButton || go == gameObject) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        } else if (go == VkBuyButton || go == OkBuyButton || go == MailRuBuyButton || go == AndroidButtonBuy) {
            // Android orders by the sale Name, other types by ItemId as text. The popup closes
            // right after the order box is requested, without waiting for its result.
            GlobalVars.Instance.SocialNetworkConnector.ShowOrderBox(SettingsManager.Instance.SocialNetworkType == SocNetType.Android ? _saleAction.Name : _saleAction.ItemId.ToString(), _saleAction.ItemName, _saleAction.Price);
            CloseMenu();
        }
	}

    protected override void Update() {
        base.Update();
        
        // The remaining time is read from the sale each frame, so an open popup closes itself when
        // the sale expires.
        if (_saleAction.TimeToEnd > 0) {
            TimerText.text = Utils.FormatIntToUsualTimeString((int) _saleAction.TimeToEnd);
        } else {
            CloseMenu();
        }
    }

}
