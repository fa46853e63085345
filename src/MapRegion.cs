/*
 * Handles a map region that is bought to unlock its towns. A tap on the region or on its lock
 * overlay, while the region is locked and the map allows opening, passes the name and price to the
 * purchase popup that ShowMenu stored. The popup is then expected to call CanUnlockRegion and, if
 * that passes, UnlockRegion, which spends the dollars, hides the lock and saves.
 */
using UnityEngine;

/// <summary>
/// A region of the USA map. The first region is open from the start; the others are bought with
/// dollars (their prices are in the global balance), after which their towns can be tapped.
/// </summary>
public class MapRegion : MonoBehaviour
{
    public string Name;
    public GameObject LockedState;
    public bool IsOpen;

    private PopUpOpenNewRegion _openNewRegion;

    public int Cost
    {
        get
        {
            // Example: a region named "South" returns MapRegionSouthPrice, while the first region,
            // whatever its name, returns 0 unless it is one of these three.
            switch (Name)
            {
                case "Midwest":
                    return GlobalVars.Instance.globalVarsBalanceParams.MapRegionMidwestPrice;
                case "South":
                    return GlobalVars.Instance.globalVarsBalanceParams.MapRegionSouthPrice;
                case "East":
                    return GlobalVars.Instance.globalVarsBalanceParams.MapRegionEastPrice;
                default:
                    return 0;
            }
        }
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void ShowMenu(GameObject firstOpenedRegion, PopUpOpenNewRegion openNewRegion)
    {
        _openNewRegion = openNewRegion;
        // Only the first region is forced open here; any other keeps the IsOpen it already has,
        // and the lock overlay is then synced to it.
        if (gameObject == firstOpenedRegion)
        {
            IsOpen = true;
        }
        LockedState.SetActive(!IsOpen);
    }

    private void CheckTap(GameObject go)
    {
        // Taps reach the purchase flow only for a locked region, and only when the tap hit the
        // region itself or its lock overlay.
        if (IsOpen || (go != gameObject && go != LockedState))
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        if (!GlobalVars.Instance.MapMenu.CanOpenTownsAndRegions())
        {
            GlobalVars.Instance.MapMenu.ShowHolderCantOpenTownsAndRegions();
        }
        else
        {
            _openNewRegion.ShowMenu(Name, Cost, this);
        }
    }

    public bool CanUnlockRegion(GameObject buyButton)
    {
        // For an open region the && stops early, so the money check, which can open the buy menu,
        // never runs.
        return !IsOpen && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(Cost, buyButton);
    }

    public void UnlockRegion(GameObject buyButton)
    {
        // No check is made here, so CanUnlockRegion has to pass first; the cost is read once so
        // that the same amount is spent and reported.
        int cost = Cost;
        Utils.ChangeMoney(-cost);
        IsOpen = true;
        LockedState.SetActive(false);
        AnalyticsManager.Instance.UsaMapUnlockRegions(Name, cost);
        NewSaveManager.SaveGameInfosByEvents();
    }
}
