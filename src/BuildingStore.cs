/*
 * Keeps a store building's upgrade level, from 1 to 3, and reads its profit boost and upgrade
 * price from the global balance table row for that level. Upgrading checks the cap and the
 * player's money, charges the next level's price and raises the level. Each frame, an up-arrow
 * child is shown while the global map store level is above the store's own level. Of their
 * arguments, SetParams keeps only the truck bubble and SetParamsAfterLoad keeps only the level.
 */
using System;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class BuildingStore : MonoBehaviour
{
    public event Action OnDestroyEvent = () => { };
    private MeshRenderer _iconTruckBubble;
    private ObscuredInt _storeLevel = 1;

    public tk2dSprite ArrowSprite;

    public float ProfitBoostInPercents
    {
        get
        {
            return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == _storeLevel).StoreProfitBoostPercent;
        }
    }

    public float NextLevelProfitBoostInPercents
    {
        get
        {
            if (_storeLevel < 3)
            {
                return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == (_storeLevel + 1)).StoreProfitBoostPercent;
            }
            return ProfitBoostInPercents;
        }
    }

    /// <summary>
    /// Returns 0 at level 3, so no row for level 4 is sought. Otherwise, for example at level 2, it
    /// reads the StorePrice of the level 3 row.
    /// </summary>
    private int CurrentUpgradeCost
    {
        get
        {
            if (_storeLevel == 3)
                return 0;

            return
                GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == (_storeLevel + 1)).StorePrice;
        }
    }

    public int StoreLevel
    {
        get { return _storeLevel; }
    }

    public int UpgradeCost
    {
        get { return CurrentUpgradeCost; }
    }
    
    /// <summary>
    /// The truck bubble is assigned only in SetParams, so that call must come before this component
    /// is destroyed or the last line reads a null field.
    /// </summary>
    public void OnDestroy()
    {
        OnDestroyEvent();
		ArrowSprite.gameObject.SetActive(false);
		_iconTruckBubble.gameObject.SetActive(false);
    }

	public void Awake()
	{
		
	}

	public void Start()
    {
        FindArrow();
    }

    private void FindArrow()
    {
        ArrowSprite = transform.FindChild("Town With Office").FindChild("upArrow").GetComponent<tk2dSprite>();
        ArrowSprite.gameObject.SetActive(false);
    }

    public void Update()
    {
        CheckArrowState();
    }
    
    private void CheckArrowState()
    {
        ArrowSprite.gameObject.SetActive(GlobalVars.Instance.MapStoreLvl > StoreLevel);
    }

    public void SetParams(tk2dAnimatedSprite iconGetMoney, MeshRenderer iconCoinsBubble, MeshRenderer iconTruckBubble, tk2dTextMesh moneyMesh)
    {
        _iconTruckBubble = iconTruckBubble;
    }

    public bool IsMaxUpgradeStore()
    {
        return _storeLevel == 3;
    }

    public bool CanUpgradeStore(GameObject targetToTap)
    {
        return !IsMaxUpgradeStore() && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(CurrentUpgradeCost, targetToTap);
    }

    /// <summary>
    /// The cost is charged before the increment, so it is always the price of the level being
    /// reached.
    /// </summary>
    public void UpgradeStore(GameObject targetToTap)
    {
        if (CanUpgradeStore(targetToTap))
        {
            Utils.ChangeMoney(-CurrentUpgradeCost);
            _storeLevel += 1;
        }
    }

    public void DestroyStore()
    {
        Destroy(this);
    }

    public void SetParamsAfterLoad(int specialBuildingLevel, int money, int secondsFromLastSupply, int secondsFromLastSupplyWithOfflineTime)
    {
		_storeLevel = specialBuildingLevel;
    }

    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
