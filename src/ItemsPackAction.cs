/*
 * Shows a tappable countdown badge for an items-pack sale. Show stores the sale and activates the
 * object, and enabling it subscribes it to "Tap on target". A tap on the badge plays a sound and
 * opens the items-pack popup with the same sale. Each frame, Update shows the remaining time until
 * the sale runs out.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class ItemsPackAction : MonoBehaviour {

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
            GlobalVars.Instance.popUpItemsPack.ShowMenu(_saleAction);
		}
	}
	
	public void Update () {
        if (_saleAction.TimeToEnd > 0) {
            // The name is lowercased before matching either newbie name. While a newbie sale runs,
            // its remaining time is copied into the global every frame, with the fraction dropped
            // by the int cast.
            if (_saleAction.Name.ToLower().Contains(Constants.SaleActions.NewbieSaleActionName) || _saleAction.Name.ToLower().Contains(Constants.SaleActions.AndroidNewbieSaleActionName)) 
                GlobalVars.Instance.NewbieSaleActionTime = (int) _saleAction.TimeToEnd;
	        TimerText.text = Utils.FormatIntToUsualTimeString((int) _saleAction.TimeToEnd, 2);
	    }
		else {
            // An expired newbie sale sets the taken flag before the badge hides. Hiding also
            // removes the tap listener through OnDisable.
            if (_saleAction.Name.ToLower().Contains(Constants.SaleActions.NewbieSaleActionName) || _saleAction.Name.ToLower().Contains(Constants.SaleActions.AndroidNewbieSaleActionName)) 
                GlobalVars.Instance.NewbieSaleActionTaken = true;
            gameObject.SetActive(false);			
		}
	}
    
}
