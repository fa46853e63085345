/*
 * Badge for a popcorn subscription offer. Show stores the sale, starts a coroutine that fetches
 * the subscription length for its PromoId, and activates the badge. A tap opens the subscription
 * popup with the sale and the fetched SubscriptionItem. IsActionActive is true only once that
 * fetch has produced an item.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class SubscriptionPopcornAction : MonoBehaviour {
    
    private SaleActionParams _saleAction;
    private SubscriptionItem _subscriptionItem;
	
	private void Update () {
	    // Zero means no running subscription, so the offer stays. Any other value withdraws the
	    // offer by PromoId and hides the badge.
	    if (GlobalVars.Instance.TimeToEndOfSubscription == 0) return;

	    GlobalVars.Instance.popUpSaleActionsList.RemoveSaleActionById((int) _saleAction.PromoId);
        gameObject.SetActive(false);
	}

    public void Show(SaleActionParams saleAction) {
        _saleAction = saleAction;
        Coroutiner.StartCoroutine(LoadSubscriptionData());
        gameObject.SetActive(true);
    }

    IEnumerator LoadSubscriptionData() {
        string result = null;
        // Waits for the GET request; the callback stores the raw answer in result before parsing
        // continues.
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.SubscriptionInfoRequest, true, answer => result = answer, "&promoId=" + _saleAction.PromoId));
        JSONNode node = JSON.Parse(result);
        JSONClass resultObjet = node["result"].AsObject;
        // When the reply has no result object, _subscriptionItem keeps its earlier value. promoId
        // and days come from result, while description is read from the top level of the reply.
        if (resultObjet != null) {
            _subscriptionItem = new SubscriptionItem() {
                PromoId = resultObjet["promoId"],
                Days = resultObjet["days"].AsInt,
                Description = node["description"]
            };
            gameObject.SetActive(true);
        }

    }

	
	public void OnEnable() {
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	
	public void OnDisable() {
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}
	
	void CheckTap(GameObject go){
		if (go == gameObject){
			Messenger<string>.Broadcast("Make a noise","acceptButton");
            ShowPopUpSubscriptionPopcorn();
		}
	}

    /// <summary>
    /// Passes _subscriptionItem as stored; it is set only after the fetch has finished.
    /// </summary>
    public void ShowPopUpSubscriptionPopcorn() {
        GlobalVars.Instance.popUpSubscriptionPopcorn.ShowMenu(_saleAction, _subscriptionItem);
    }

    public bool IsActionActive() {
        return _saleAction != null && _subscriptionItem != null;
    }

    public List<PremiumCost> GetActionItems() {
        return _saleAction.ItemsList;
    }
}
