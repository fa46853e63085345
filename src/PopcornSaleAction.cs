/*
 * Badge for a discount sale. Show stores the sale and activates the badge, and a tap opens the
 * sale popup. Update shows the countdown and hides the badge at expiry. The getters expose the
 * stored sale's time, discount and items; of them, only IsActionActive checks for a missing sale.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PopcornSaleAction : MonoBehaviour {

    private SaleActionParams _saleAction;

    public tk2dTextMesh TimerText;
	
	public void Show(SaleActionParams saleAction) {
		_saleAction = saleAction;
        gameObject.SetActive(true);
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
            GlobalVars.Instance.popUpSaleAction.ShowMenu(_saleAction);
		}
	}
	
	public void Update () {
        if (_saleAction.TimeToEnd > 0) {
	        TimerText.text = Utils.FormatIntToUsualTimeString((int) _saleAction.TimeToEnd, 2);
	    }
		else {
            gameObject.SetActive(false);
		}
	}

    /// <summary>
    /// True only after Show has stored a sale that still has time left.
    /// </summary>
    public bool IsActionActive() {
        return _saleAction != null && _saleAction.TimeToEnd > 0;
    }

    public float GetActionTime() {
        return _saleAction.TimeToEnd;
    }

    public int GetActionDiscountPercents() {
        return _saleAction.DiscountInPercents;
    }

    public List<PremiumCost> GetActionItems() {
        return _saleAction.ItemsList;
    }

}
