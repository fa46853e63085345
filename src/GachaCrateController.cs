using System;
using UnityEngine;

/// <summary>
/// The crate of the crate window. A tap opens it when a crowbar is left: the reward part is rolled
/// and shown. The part is granted by the next tap or by GetReward, which then reports the used
/// crowbar to the window.
/// </summary>
public class GachaCrateController : MonoBehaviour
{
    public GameObject ClosedBox;
    public GameObject OpenedBox;
    public tk2dTextMesh CrowbarsCountText;

    private Func<int> _getCrowbarsCount;
    private Action _onGetReward;
    private Func<CraftItemParams> _getRewardItemInfo;
    private bool _isPremium;
    private CraftItemParams _reward;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void SetParams(Func<int> getCrowbarsCount, Action onGetReward, Func<CraftItemParams> getRewardItemInfo, bool isPremium)
    {
        _getCrowbarsCount = getCrowbarsCount;
        _onGetReward = onGetReward;
        _getRewardItemInfo = getRewardItemInfo;
        _isPremium = isPremium;
        RefreshBox();
    }

    public void RefreshBox()
    {
        // An opened crate keeps showing its reward until it is taken.
        ClosedBox.SetActive(_reward == null);
        OpenedBox.SetActive(_reward != null);
        CrowbarsCountText.text = _getCrowbarsCount != null ? _getCrowbarsCount().ToString() : "0";
    }

    private void CheckTap(GameObject go)
    {
        if (go != gameObject && go != ClosedBox && go != OpenedBox)
        {
            return;
        }

        if (_reward != null)
        {
            GetReward();
        }
        else if (_getCrowbarsCount != null && _getCrowbarsCount() > 0)
        {
            Messenger<string>.Broadcast("Make a noise", "Collect reward");
            _reward = _getRewardItemInfo();
            GlobalVars.Instance.popUpRewardItem.SetItem(_reward.ItemId, _reward.ItemPartType);
            RefreshBox();
        }
    }

    /// <summary>
    /// Grants the part of an opened crate; does nothing while the crate is closed.
    /// </summary>
    public void GetReward()
    {
        if (_reward == null)
        {
            return;
        }

        GameObject go = Instantiate(GlobalVars.Instance.decorCraftPartPrefab);
        CraftDecorationPart part = go.GetComponent<CraftDecorationPart>();
        part.SetupCraftPart(_reward.ItemId, NewSaveManager.GetId(), _reward.ItemPartType, false);
        if (!GlobalVars.Instance.popUpCraftDecorations.AddItemToInventory(part))
        {
            GlobalVars.Instance.popUpRearrange.ShowMenu(part);
        }
        if (_isPremium)
        {
            AnalyticsManager.Instance.GachaPremiumItemGet(_reward.ItemId);
        }
        else
        {
            AnalyticsManager.Instance.GachaNormalItemGet(_reward.ItemId);
        }

        _reward = null;
        RefreshBox();
        _onGetReward();
    }
}
