/*
 * Runs one town of the USA map through its stages. Once its region is open, a tap on the town
 * offers to buy an office, then to buy a building, then opens the gacha when a workshop order is
 * ready, and otherwise opens the building's own menu. Each purchase has two steps: a CanBuy check
 * that also shows the buy menu when money is short, and then the matching Buy method, which spends
 * the money without checking again. A building is added as a component on this GameObject and
 * receives the town's icons and text meshes; its destroy event resets the town to having no
 * building and saves.
 */
using System.Linq;
using UnityEngine;

/// <summary>
/// A town of the USA map. The player first opens an office there (each further office costs more),
/// then may run one map building in it: a store, a workshop or a fan club. The building is a
/// component added to the town; destroying it frees the town for another.
/// </summary>
public class MapTown : MonoBehaviour
{
    public string Name;
    public bool IsBigTown;
    public MapRegion Region;

    public GameObject TownWithOffice;
    public GameObject TownWithoutOffice;

    // Handed to the map buildings, which show their state with them.
    public tk2dAnimatedSprite IconGetMoney;
    public MeshRenderer IconCoinsBubble;
    public MeshRenderer IconTruckBubble;
    public tk2dTextMesh MoneyMesh;
    public tk2dAnimatedSprite IconGetMovieMagic;
    public MeshRenderer IconMovieMagicBubble;
    public tk2dTextMesh TimeLeftPartMesh;
    public tk2dTextMesh TimeRightPartMesh;
    public GameObject TimeParent;

    /// <summary>
    /// Changed here only by BuyOffice; until it is true, a tap offers the office purchase and no
    /// buildings can be bought.
    /// </summary>
    public bool WasOfficeOpened;

    /// <summary>
    /// Only AddBuilding and OnBuildingDestroyed change this; the switches below read the building
    /// field that matches it, so the two must stay in step.
    /// </summary>
    private MapBuildingType _currentBuildingType = MapBuildingType.None;
    private BuildingStore _store;
    private BuildingWorkshop _workshop;
    private BuildingFanClub _fanClub;

    public MapBuildingType CurrentBuildingType
    {
        get { return _currentBuildingType; }
    }

    public BuildingStore BuildingStore
    {
        get { return _store; }
    }

    public BuildingWorkshop BuildingWorkshop
    {
        get { return _workshop; }
    }

    public BuildingFanClub BuildingFanClub
    {
        get { return _fanClub; }
    }

    public string TownName
    {
        // Example: a town named "Denver" looks up the key "map_denver".
        get { return Utils.FindTextInLocKit("map_" + Name.ToLower()); }
    }

    /// <summary>
    /// The base price times the coefficient once per office already opened: with base 1000 and
    /// coefficient 2 the third office costs 4000.
    /// </summary>
    public int OfficeCost
    {
        get
        {
            var balance = GlobalVars.Instance.globalVarsBalanceParams;
            int cost = balance.MapBuyBaseOfficePrice;
            int opened = GlobalVars.Instance.MapMenu.GetTownsWithOfficeCount();
            // With no offices opened the loop does not run and the base price is returned.
            for (int i = 0; i < opened; i++)
            {
                cost *= balance.MapBuyAnotherOfficeCoefficient;
            }
            return cost;
        }
    }

    public int StoreBuildingCost
    {
        // The store and the fan club always cost the price from the upgrade row with UpgradeLevel
        // 1; First throws if the table has no such row.
        get { return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == 1).StorePrice; }
    }

    public int FanClubBuildingCost
    {
        get { return GlobalVars.Instance.mapUpgradesBalanceParams.First(t => t.UpgradeLevel == 1).FanClubPrice; }
    }

    /// <summary>
    /// The price of the n-th workshop; past the last row the last row's price holds.
    /// </summary>
    public int WorkshopBuildingCost
    {
        get
        {
            // Example: with two workshops already built, the row with WorkshopsCount 3 is used;
            // Last throws if the workshop table is empty.
            int next = GlobalVars.Instance.MapMenu.GetTownsWithWorkshop().Count + 1;
            var rows = GlobalVars.Instance.mapWorkshopsBalanceParams;
            MapWorkshopsParams row = rows.FirstOrDefault(t => t.WorkshopsCount == next) ?? rows.Last();
            return row.BuildPriceInDollars;
        }
    }

    public int CurrentBuildingLevel
    {
        get
        {
            // A workshop always reports level 1, and a town with no building reports level 0.
            switch (_currentBuildingType)
            {
                case MapBuildingType.Store:
                    return _store.StoreLevel;
                case MapBuildingType.FanClub:
                    return _fanClub.FanClubLevel;
                case MapBuildingType.Workshop:
                    return 1;
                default:
                    return 0;
            }
        }
    }

    void OnEnable()
    {
        // Because the handler is added in OnEnable and removed in OnDisable, a disabled town
        // ignores taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void Start()
    {
        // Only Start and BuyOffice call RefreshView, so any other change to WasOfficeOpened does
        // not swap the sprites.
        RefreshView();
    }

    private void RefreshView()
    {
        TownWithOffice.SetActive(WasOfficeOpened);
        TownWithoutOffice.SetActive(!WasOfficeOpened);
    }

    private void CheckTap(GameObject go)
    {
        // Taps on other objects are ignored, and so are taps while the town's region is still
        // locked; a town with no Region set can always be tapped.
        if (go != gameObject || (Region != null && !Region.IsOpen))
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        Map map = GlobalVars.Instance.MapMenu;
        if (!WasOfficeOpened)
        {
            if (map.CanOpenTownsAndRegions())
            {
                map.OpenNewOffice.ShowMenu(Name, TownName, IsBigTown, OfficeCost, this);
            }
            else
            {
                map.ShowHolderCantOpenTownsAndRegions();
            }
        }
        else if (_currentBuildingType == MapBuildingType.None)
        {
            map.BuyBuilding.ShowMenu(Name, TownName, IsBigTown, this);
        }
        else if (_currentBuildingType == MapBuildingType.Workshop && _workshop.IsOrderReady)
        {
            // A workshop with a ready order goes straight to the gacha instead of to its menu.
            GlobalVars.Instance.popUpGacha.ShowMenu(_workshop, _workshop.IsGachaPremium, _workshop.DecorationsIdsList);
        }
        else
        {
            ShowBuildingMenu(true);
        }
    }

    public void ShowBuildingMenu(bool toTheRight)
    {
        Map map = GlobalVars.Instance.MapMenu;
        // When the town has no building none of the cases match, so nothing opens; toTheRight is
        // passed to the menu unchanged.
        switch (_currentBuildingType)
        {
            case MapBuildingType.Store:
                map.StoreMenu.ShowMenu(Name, TownName, IsBigTown, _store, toTheRight);
                break;
            case MapBuildingType.Workshop:
                map.WorkshopMenu.ShowMenu(Name, TownName, IsBigTown, _workshop, toTheRight);
                break;
            case MapBuildingType.FanClub:
                map.FanClubMenu.ShowMenu(Name, TownName, IsBigTown, _fanClub, toTheRight);
                break;
        }
    }

    public bool CanBuyOffice(GameObject buyButton)
    {
        // The free checks come first, so the money check, which can open the buy menu, runs only
        // when the office could really be bought.
        return !WasOfficeOpened && GlobalVars.Instance.MapMenu.CanOpenTownsAndRegions() &&
               Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(OfficeCost, buyButton);
    }

    public void BuyOffice(GameObject buyButton)
    {
        // The cost is read once so that the same amount is spent and reported; the openingOffice
        // broadcast comes after the sprites have been swapped.
        int cost = OfficeCost;
        Utils.ChangeMoney(-cost);
        WasOfficeOpened = true;
        RefreshView();
        AnalyticsManager.Instance.UsaMapUnlockCities(Name, cost);
        Messenger.Broadcast("openingOffice");
    }

    public bool CanBuyStore(GameObject buyButton)
    {
        // Each building type also needs its own unlock value, here MapStoreLvl, to be at least 1,
        // besides an open office and no current building.
        return CanBuyBuilding() && GlobalVars.Instance.MapStoreLvl >= 1 &&
               Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(StoreBuildingCost, buyButton);
    }

    public void BuyStore(GameObject buyButton)
    {
        // No check is made here; CanBuyStore has to pass first, and the same holds for the other
        // Buy methods.
        Utils.ChangeMoney(-StoreBuildingCost);
        AddBuilding(MapBuildingType.Store);
    }

    public bool CanBuyWorkshop(GameObject buyButton)
    {
        return CanBuyBuilding() && GlobalVars.Instance.MapWorkshop >= 1 &&
               Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(WorkshopBuildingCost, buyButton);
    }

    public void BuyWorkshop(GameObject buyButton)
    {
        // The price is read while this town has no workshop yet, and StartDelivery runs on the
        // component that AddBuilding has just added, so these lines must stay in this order.
        Utils.ChangeMoney(-WorkshopBuildingCost);
        AddBuilding(MapBuildingType.Workshop);
        _workshop.StartDelivery();
    }

    public bool CanBuyFanClub(GameObject buyButton)
    {
        return CanBuyBuilding() && GlobalVars.Instance.MapFanLvl >= 1 &&
               Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(FanClubBuildingCost, buyButton);
    }

    public void BuyFanClub(GameObject buyButton)
    {
        Utils.ChangeMoney(-FanClubBuildingCost);
        AddBuilding(MapBuildingType.FanClub);
    }

    /// <summary>
    /// Puts back the building a save holds; its level and orders are restored on it afterwards.
    /// </summary>
    public void SetBuildingAfterLoad(MapBuildingType type)
    {
        // No money is spent and, unlike BuyWorkshop, no delivery is started.
        AddBuilding(type);
    }

    /// <summary>
    /// Several buildings share the same town objects, for example IconTruckBubble goes to both the
    /// store and the workshop. A type with no case adds nothing but still becomes the current type.
    /// </summary>
    private void AddBuilding(MapBuildingType type)
    {
        switch (type)
        {
            case MapBuildingType.Store:
                _store = gameObject.AddComponent<BuildingStore>();
                _store.SetParams(IconGetMoney, IconCoinsBubble, IconTruckBubble, MoneyMesh);
                _store.OnDestroyEvent += OnBuildingDestroyed;
                break;
            case MapBuildingType.Workshop:
                _workshop = gameObject.AddComponent<BuildingWorkshop>();
                _workshop.SetParams(TimeLeftPartMesh, TimeRightPartMesh, TimeParent, IconTruckBubble);
                _workshop.OnDestroyEvent += OnBuildingDestroyed;
                break;
            case MapBuildingType.FanClub:
                _fanClub = gameObject.AddComponent<BuildingFanClub>();
                _fanClub.SetParams(IconGetMovieMagic, IconMovieMagicBubble, MoneyMesh);
                _fanClub.OnDestroyEvent += OnBuildingDestroyed;
                break;
        }
        _currentBuildingType = type;
    }

    private bool CanBuyBuilding()
    {
        return WasOfficeOpened && _currentBuildingType == MapBuildingType.None;
    }

    private void OnBuildingDestroyed()
    {
        // This runs from the building's OnDestroyEvent and clears all three references, not just
        // the destroyed one, so the town can take any building type again; the change is then
        // saved.
        _currentBuildingType = MapBuildingType.None;
        _store = null;
        _workshop = null;
        _fanClub = null;
        NewSaveManager.SaveGameInfosByEvents();
    }
}
