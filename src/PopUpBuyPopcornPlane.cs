/*
 * A single popcorn pack tile. SetParams fills in the count, price and bonus from a balance entry
 * and shows the buy button for the current social network. Update watches for the popcorn sale to
 * start or end and swaps in the sale item and its markings. A tap on a buy button opens the
 * network's order box for the sale item if there is one, otherwise for the base item. Guests see
 * the login notice instead.
 */
using System;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class PopUpBuyPopcornPlane : MonoBehaviour
{
    bool _prevSaleActionState;
    /// <summary>
    /// Kept as a new instance copied field by field from the balance entry passed to SetParams.
    /// </summary>
    PremiumCost _baseItemInfo;
    /// <summary>
    /// Not null only while a sale is active. It then overrides the base item for purchases.
    /// </summary>
    PremiumCost _saleActionItemInfo;
    public tk2dTextMesh CountMesh;
    public tk2dTextMesh PriceMesh;
    public GameObject VkButtonBuy;
    public GameObject OkButtonBuy;
    public GameObject MailRuButtonBuy;
    public GameObject AndroidButtonBuy;
    public tk2dTextMesh BonusMesh;
    public GameObject Bonus;
    public GameObject SaleAction;
    public GameObject Crossing;
    public tk2dTextMesh SaleActionText;
    public void SetParams(PremiumCost baseItemInfo, float currencyRate)
    {
        _baseItemInfo = new PremiumCost
                            {
                                ItemId = baseItemInfo.ItemId,
                                Alias = baseItemInfo.Alias,
                                Cost = baseItemInfo.Cost,
                                Count = baseItemInfo.Count,
                                ItemName = baseItemInfo.ItemName,
                                CurrencyCode = baseItemInfo.CurrencyCode
                            };
        CountMesh.text = _baseItemInfo.Count.ToString();
        // USD prices get a leading "$". Any other currency gets its code appended in lower case.
        switch (_baseItemInfo.CurrencyCode.ToLower())  
        {
            case "usd":
                PriceMesh.text = "$" + Utils.GetPriceString((float)_baseItemInfo.Cost);
                break;
            default:
                PriceMesh.text = Utils.GetPriceString((float) _baseItemInfo.Cost)+ " " + _baseItemInfo.CurrencyCode.ToLower();
                break;
        }


        // Bonus is the count above what the base rate would give for this cost. For example, rate
        // 10, cost 5 and count 60 give 60 - 50 = 10, shown as "+" followed by GetCostView(10).
        // When the bonus is zero or less the text is not touched.
        var bonus = (int)_baseItemInfo.Count - (float)_baseItemInfo.Cost * currencyRate;
        if (bonus > 0 && BonusMesh != null)
        {
            BonusMesh.text = "+" + Helper.GetCostView((int)bonus);
        }

        // All buy buttons are hidden first, so exactly one ends up visible.
        VkButtonBuy.SetActive(false);
        OkButtonBuy.SetActive(false);
        MailRuButtonBuy.SetActive(false);
        AndroidButtonBuy.SetActive(false);

        switch (SettingsManager.Instance.SocialNetworkType)
        {
            case SocNetType.Vk:
                VkButtonBuy.SetActive(true);
                break;
            case SocNetType.Odnoklassniki:
                OkButtonBuy.SetActive(true);
                break;
            case SocNetType.MailRu:
                MailRuButtonBuy.SetActive(true);
                break;
            case SocNetType.Android:
                AndroidButtonBuy.SetActive(true);
                break;
            // Unknown network types fall back to the Android button.
            default:
                AndroidButtonBuy.SetActive(true);
                break;
        }
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener(EventNames.TapOnTarget, CheckTapOnGUI);
    }
    
    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener(EventNames.TapOnTarget, CheckTapOnGUI);
    }

    private void CheckTapOnGUI(GameObject go)
    {
        // All four buttons lead to the same purchase path. Only the one for the current network is
        // visible.
        if (go == VkButtonBuy || go == OkButtonBuy || go == MailRuButtonBuy || go == AndroidButtonBuy)
        {
            Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
            if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
            {
                // The guest notice is shown on the parent shop popup, and no order is placed.
                GlobalVars.Instance.popUpBuyPopcorn.HolderGuestLogin.SetActive(true);
                return;
            }
 
            var itemId = _saleActionItemInfo != null ? _saleActionItemInfo.ItemId : _baseItemInfo.ItemId;
            var itemName = _saleActionItemInfo != null ? _saleActionItemInfo.ItemName : _baseItemInfo.ItemName;
            ObscuredFloat itemCost = _saleActionItemInfo != null ? _saleActionItemInfo.Cost : _baseItemInfo.Cost;
            GlobalVars.Instance.SocialNetworkConnector.ShowOrderBox(itemId, itemName, (float)itemCost);
        }
    }

    void Update()
    {
        // Acts only when the sale state changes. Because _prevSaleActionState starts false, a sale
        // that is already running triggers the switch on the first Update.
        if (_prevSaleActionState != GlobalVars.Instance.popUpSaleActionsList.IsPopcornSaleActionActive())
        {
            //switch to active
            if (GlobalVars.Instance.popUpSaleActionsList.IsPopcornSaleActionActive())
            {
                // The sale item is matched to this tile by Alias.
                _saleActionItemInfo = GlobalVars.Instance.popUpSaleActionsList.GetPopcornSaleActionItems().Find(t => t.Alias == _baseItemInfo.Alias);
                if (Bonus != null)
                {
                    Bonus.SetActive(false);
                }
                SaleAction.SetActive(true);
                SaleActionText.text = _saleActionItemInfo.Count.ToString();
                Crossing.SetActive(true);
            }
            //stitch to not active
            else
            {
                _saleActionItemInfo = null;
                if (Bonus != null)
                {
                    Bonus.SetActive(true);
                }
                SaleAction.SetActive(false);
                Crossing.SetActive(false);
            }
        }
        // Saved every frame so the next frame can compare against it.
        _prevSaleActionState = GlobalVars.Instance.popUpSaleActionsList.IsPopcornSaleActionActive();
    }
}
