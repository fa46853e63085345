/*
 * Popup for a percentage sale. ShowMenu writes the discount into the badge and the localized body,
 * activates the object and puts the camera into menu state. The open-shop button closes it and
 * opens the shop's money view. Update shows the timer and, on expiry, hides the popup and returns
 * the camera to normal.
 */
using UnityEngine;

public class PopUpSaleAction : PopUpBase {

    private SaleActionParams _saleAction;

    public tk2dTextMesh TimerText;
    public tk2dTextMesh PercentsInfoText;
    public tk2dTextMesh DescriptionText;
    public GameObject ExitButton;
    public GameObject OpenShopButton;

    public void ShowMenu(SaleActionParams saleAction) {
        _saleAction = saleAction;

        PercentsInfoText.text = "+" + saleAction.DiscountInPercents + "%";

        // For DiscountInPercents 30, the placeholder %bonusPercent% becomes 30%.
        DescriptionText.text = Utils.FindTextInLocKit("action_sale_body").Replace("%bonusPercent%", saleAction.DiscountInPercents + "%");

        gameObject.SetActive(true);
        GlobalVars.Instance.cameraStates = CameraStates.menu;
    }

    protected override void CheckTap(GameObject go) {
        if (go == ExitButton || go == gameObject) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        } else if (go == OpenShopButton) {
            CloseMenu();
            GlobalVars.Instance.popUpShop.ShowMenuMoney(false);
        }
    }

    protected override void Update() {
        base.Update();

        if (_saleAction.TimeToEnd > 0) {
            TimerText.text = Utils.FormatIntToUsualTimeString((int) _saleAction.TimeToEnd);
        } else {
            gameObject.SetActive(false);
            GlobalVars.Instance.cameraStates = CameraStates.normal;
        }
    }

}
