/*
 * Builds up money credited by repeated SetMoney calls and shows the total in a popup. When the
 * player taps collect, the total is added to the player's money, reset and saved. NeedToShowMenu
 * lets callers skip the popup when nothing was credited.
 */
using UnityEngine;

public class PopUpSplitRevenueAfterLogin : PopUpBase
{
    private int _moneyToAdd = 0;
    public int MoneyToAdd
    {
        get
        {
            return _moneyToAdd;
        }
    }
    public tk2dTextMesh MoneyText;
    public GameObject CollectButton;

    protected override void CheckTap(GameObject go)
    {
        if (go == CollectButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }

    /// <summary>
    /// Adds rather than replaces: SetMoney(100) then SetMoney(50) leaves 150 to collect.
    /// </summary>
    public void SetMoney(int money)
    {
        _moneyToAdd += money;
    }

    public bool NeedToShowMenu()
    {
        return _moneyToAdd > 0;
    }

    public override void ShowMenu()
    {
        base.ShowMenu();
        MoneyText.text = Helper.GetCostView(_moneyToAdd);
    }

    public override void CloseMenu()
    {
        base.CloseMenu();
        Utils.ChangeMoney(_moneyToAdd);
        _moneyToAdd = 0;
        NewSaveManager.SaveGameInfosByEvents();
    }
}
