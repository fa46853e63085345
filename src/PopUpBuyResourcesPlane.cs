/*
 * Resource pack tile that sells money or movie magic for stars. SetParams copies a balance entry
 * and uses the tile's Index to pick one of three tiers for the amount and cost. A buy tap checks
 * the star balance and then spends stars, adds the resource, reports the exchange and saves.
 */
using System;
using UnityEngine;

public class PopUpBuyResourcesPlane : MonoBehaviour
{
    private string _name;
    private int _amount;
    private int _cost;
    private bool _prevSaleActionState;
    private BuyResourcesParams _baseItemInfo;
    public tk2dTextMesh CountMesh;
    public tk2dTextMesh PriceMesh;
    public GameObject ButtonBuy;
    /// <summary>
    /// Set in the editor to choose the tier: 1 picks tier 1, 2 picks tier 2, and any other value
    /// picks tier 3.
    /// </summary>
    public int Index;

    public void SetParams(BuyResourcesParams baseItemInfo, float currencyRate)
    {
        _baseItemInfo = new BuyResourcesParams
        {
            BuyResourcesType = baseItemInfo.BuyResourcesType,
            AmountTier1 = baseItemInfo.AmountTier1,
            AmountTier2 = baseItemInfo.AmountTier2,
            AmountTier3 = baseItemInfo.AmountTier3,
            CostTier1 = baseItemInfo.CostTier1,
            CostTier2 = baseItemInfo.CostTier2,
            CostTier3 = baseItemInfo.CostTier3
        };
        _amount = Index == 1 ? _baseItemInfo.AmountTier1 : Index == 2 ? _baseItemInfo.AmountTier2 : _baseItemInfo.AmountTier3;
        _cost = Index == 1 ? _baseItemInfo.CostTier1 : Index == 2 ? _baseItemInfo.CostTier2 : _baseItemInfo.CostTier3;
        CountMesh.text = Helper.GetCostView(_amount);
        PriceMesh.text = _cost.ToString();
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener(EventNames.TapOnTarget, CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener(EventNames.TapOnTarget, CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        if (go == ButtonBuy)
        {
            Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
            // Guards against taps that arrive before SetParams has run.
            if (_baseItemInfo == null)
            {
                Debug.LogError("Trying to buy empty resource.");
                return;
            }
            switch (_baseItemInfo.BuyResourcesType)
            {
                case BuyResourcesType.Money:
                    // The exchange goes ahead only when this check returns true. Stars are taken
                    // before the resource is added, and the save comes last.
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(_cost, go))
                    {
                        Utils.ChangeStars(-_cost);
                        Utils.ChangeMoney(_amount);
                        AnalyticsManager.Instance.StoreCurrencyExchange(_cost, _baseItemInfo.BuyResourcesType.ToString(), _amount);
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
                case BuyResourcesType.MovieMagic:
                    if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(_cost, go))
                    {
                        Utils.ChangeStars(-_cost);
                        Utils.ChangeMovieMagic(_amount);
                        AnalyticsManager.Instance.StoreCurrencyExchange(_cost, _baseItemInfo.BuyResourcesType.ToString(), _amount);
                        NewSaveManager.SaveGameInfosByEvents(false);
                    }
                    break;
                default:
                    Debug.LogError("Trying to buy Unknown BuyResourcesType: " + _baseItemInfo.BuyResourcesType);
                    break;
            }
        }
    }

    void Update () {
	
	}
}
