/*
 * Map popup over the list of towns and the building each holds. It sums per-town boosts from
 * opened offices, recounted on every read rather than cached. It opens and closes the map with its
 * music, tutorial trigger and per-region setup. It handles the map's buttons and lets building
 * menus step left or right among towns with the same building type. The Get... filters keep Towns'
 * order, and navigation relies on that order.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class Map : PopUpBase
{
    public List<MapRegion> MapRegions;

    public GameObject MapMenu;

    public GameObject CloseMenuButton;
    public GameObject OpenInfoMenuButton;
    public GameObject ChartButton;

    public MapFilmsChart Chart;

    public GameObject FirstOpenedRegion;

    public PopUpOpenNewRegion OpenNewRegion;
    public PopUpOpenNewOffice OpenNewOffice;

    public PopUpBuyBuilding BuyBuilding;
    public PopUpStoreMenu StoreMenu;
    public PopUpWorkshopMenu WorkshopMenu;
    public PopUpFanClubMenu FanClubMenu;

    public GameObject HolderCantOpenTownsAndRegions;

    public List<MapTown> Towns;

    private readonly List<FilmItem> _films = new List<FilmItem>();

    /// <summary>
    /// Each town with an opened office adds the big or small city boost; two big towns at 0.1 and
    /// one small at 0.05 would give 0.25.
    /// </summary>
    public float FilmRevenueBoost
    {
        get
        {
            float boost = 0;
            foreach (var town in Towns)
            {
                if (town.WasOfficeOpened)
                {
                    boost += town.IsBigTown ? GlobalVars.Instance.globalVarsBalanceParams.MapBigCityBoost : GlobalVars.Instance.globalVarsBalanceParams.MapSmallCityBoost;
                }
            }
            return boost;
        }
    }

	public float FilmMovieMagicBoost
	{
		get
		{
			float boost = 0;
			foreach (var town in Towns)
			{
				// Only fan club towns with an opened office add their MovieMagicBoost.
				if (town.WasOfficeOpened && town.CurrentBuildingType == MapBuildingType.FanClub)
				{
					boost += town.BuildingFanClub.MovieMagicBoost;
				}
			}
			return boost;
		}
	}

	public float FilmMoneyProfitBoost
	{
		get
		{
			float boost = 0;
			foreach (var town in Towns)
			{
				if (town.WasOfficeOpened && town.CurrentBuildingType == MapBuildingType.Store)
				{
					boost += town.BuildingStore.ProfitBoostInPercents;
				}
			}
			return boost;
		}
	}

    public int ReadyOrdersCount
    {
        get
        {
            int count = 0;
            foreach (var town in Towns)
            {
                // Counts workshops holding a finished order that is waiting to be collected.
                if (town.WasOfficeOpened && town.CurrentBuildingType == MapBuildingType.Workshop && town.BuildingWorkshop.IsOrderReady)
                {
                    count++;
                }
            }
            return count;
        }
    }

	public List<FilmItem> Films
	{
		get { return _films; }
	}

    protected override void OnDisable()
    {
        base.OnDisable();
        // Hiding the chart on disable keeps it from reappearing when the map opens again.
        Chart.gameObject.SetActive(false);
    }

    protected override void Update() 
    {
        base.Update();
    }

    public override void ShowMenu() 
    {
        // The map tutorial trigger fires once, and the flag is saved right away so it does not
        // fire again after a reload.
        if (GameUIManager.tutorialController.MapTriggerShowed == false)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Map");
            GameUIManager.tutorialController.MapTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents();
        }

        base.ShowMenu();

        GlobalVars.Instance.soundController.PlayMapTheme();

        MapMenu.SetActive(true);
        Utils.ChangeObjectStateWhenMapOpened(true);

        foreach (var region in MapRegions)
        {
            // Each region gets the first opened region and the open-region popup to set itself up.
            region.ShowMenu(FirstOpenedRegion, OpenNewRegion);
        }
    }

    public int GetTownsWithOfficeCount()
    {
        int count = 0;
        foreach (var town in Towns)
        {
            if (town.WasOfficeOpened)
            {
                count++;
            }
        }
        return count;
    }
    
    public int GetTownsWithoutOfficeCount()
    {
        int count = 0;
        foreach (var town in Towns)
        {
            if (!town.WasOfficeOpened)
            {
                count++;
            }
        }
        return count;
    }

	public List<MapTown> GetTownsWithStore()
	{
		return Towns.Where(t => t.WasOfficeOpened && t.CurrentBuildingType == MapBuildingType.Store).ToList();
	}

	public List<MapTown> GetTownsWithFanClub()
	{
		return Towns.Where(t => t.WasOfficeOpened && t.CurrentBuildingType == MapBuildingType.FanClub).ToList();
	}

	public List<MapTown> GetTownsWithWorkshop()
	{
		return Towns.Where(t => t.WasOfficeOpened && t.CurrentBuildingType == MapBuildingType.Workshop).ToList();
	}

	public List<MapTown> GetTownsWithBusyWorkshop()
	{
		return Towns.Where(t => t.WasOfficeOpened && t.CurrentBuildingType == MapBuildingType.Workshop && t.BuildingWorkshop.IsOrderInProcess()).ToList();
	}

	public void AddFilmToChart(FilmItem film, float money, bool closeMovieHubAfterReleasingFilm = false)
    {
		// The film goes into the chart list before its result popup is shown.
		_films.Add(film);

		GlobalVars.Instance.popUpFilmResult.ShowMenu(film, closeMovieHubAfterReleasingFilm);
    }

    public void ShowHolderCantOpenTownsAndRegions()
    {
        HolderCantOpenTownsAndRegions.SetActive(true);
    }

    public bool CanOpenTownsAndRegions()
    {
        // Only a completed tutorial with the main office below level 1 blocks opening; during the
        // tutorial this always returns true.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted && GlobalVars.Instance.MainOfficeLevel < 1)
        {
            return false;
        }

        return true;
    }

    protected override void CheckTap(GameObject go) 
    {
        // Each button check is independent, so every match in the tapped object's list is handled.
        if (go == CloseMenuButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.soundController.PlayMainTheme();
			MapMenu.SetActive(false);
            Chart.gameObject.SetActive(false);
            Utils.ChangeObjectStateWhenMapOpened(false);

            CloseMenu();
        }
        
        if (go == OpenInfoMenuButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpMapUpgradesInfo.ShowMenu();
        }

        if (go == ChartButton)
        {
            Chart.ShowMenu();
        }

        if (go == HolderCantOpenTownsAndRegions)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            HolderCantOpenTownsAndRegions.SetActive(false);
        }
    }

    #region BuildingsList
    
    /// <summary>
    /// townId must be in the store list, or First throws; call CanSelectTownWithStoreOnRight first
    /// to avoid going out of range. With stores [A, B, C] and townId B, index is 1, right gives C
    /// and left gives A.
    /// </summary>
    public void SelectTownWithStoreOnRight(string townId)
    {
        var townsWithStore = GetTownsWithStore();
        int index = townsWithStore.IndexOf(townsWithStore.First(t => t.Name == townId));
        MapTown town = townsWithStore[index + 1];
        town.ShowBuildingMenu(true);
    }

	public void SelectTownWithStoreOnLeft(string townId)
	{
		var townsWithStore = GetTownsWithStore();
		int index = townsWithStore.IndexOf(townsWithStore.First(t => t.Name == townId));
		MapTown town = townsWithStore[index - 1];
		town.ShowBuildingMenu(false);
	}

    /// <summary>
    /// True when a later store town exists: for C, index 2 and Count 3, so 3 &gt; 3 is false.
    /// </summary>
    public bool CanSelectTownWithStoreOnRight(string townId)
    {
        var townsWithStore = GetTownsWithStore();
        int index = townsWithStore.IndexOf(townsWithStore.First(t => t.Name == townId));
        return townsWithStore.Count > index + 1;
    }

    /// <summary>
    /// True when an earlier town exists; the first town, at index 0, gives false.
    /// </summary>
    public bool CanSelectTownWithStoreOnLeft(string townId)
    {
        var townsWithStore = GetTownsWithStore();
        int index = townsWithStore.IndexOf(townsWithStore.First(t => t.Name == townId));
        return index - 1 >= 0;
    }
    
    /// <summary>
    /// Same stepping as the store methods, over towns with an opened fan club.
    /// </summary>
    public void SelectTownWithFanClubOnRight(string townId)
    {
        var townsWithFanClub = GetTownsWithFanClub();
        int index = townsWithFanClub.IndexOf(townsWithFanClub.First(t => t.Name == townId));
        MapTown town = townsWithFanClub[index + 1];
        town.ShowBuildingMenu(true);
    }

    public void SelectTownWithFanClubOnLeft(string townId)
    {
        var townsWithFanClub = GetTownsWithFanClub();
        int index = townsWithFanClub.IndexOf(townsWithFanClub.First(t => t.Name == townId));
        MapTown town = townsWithFanClub[index - 1];
        town.ShowBuildingMenu(false);
    }

    public bool CanSelectTownWithFanClubOnRight(string townId)
    {
        var townsWithFanClub = GetTownsWithFanClub();
        int index = townsWithFanClub.IndexOf(townsWithFanClub.First(t => t.Name == townId));
        return townsWithFanClub.Count > index + 1;
    }

    public bool CanSelectTownWithFanClubOnLeft(string townId)
    {
        var townsWithFanClub = GetTownsWithFanClub();
        int index = townsWithFanClub.IndexOf(townsWithFanClub.First(t => t.Name == townId));
        return index - 1 >= 0;
    }
    
    /// <summary>
    /// Workshop stepping uses only workshops whose order is counting down, so idle or ready ones
    /// are skipped and townId itself must be busy.
    /// </summary>
    public void SelectTownWithWorkshopOnRight(string townId)
    {
        var townsWithWorkshop = GetTownsWithBusyWorkshop();
        int index = townsWithWorkshop.IndexOf(townsWithWorkshop.First(t => t.Name == townId));
        MapTown town = townsWithWorkshop[index + 1];
        town.ShowBuildingMenu(true);
    }

    public void SelectTownWithWorkshopOnLeft(string townId)
    {
        var townsWithWorkshop = GetTownsWithBusyWorkshop();
        int index = townsWithWorkshop.IndexOf(townsWithWorkshop.First(t => t.Name == townId));
        MapTown town = townsWithWorkshop[index - 1];
        town.ShowBuildingMenu(false);
    }

    public bool CanSelectTownWithWorkshopOnRight(string townId)
    {
        var townsWithWorkshop = GetTownsWithBusyWorkshop();
        int index = townsWithWorkshop.IndexOf(townsWithWorkshop.First(t => t.Name == townId));
        return townsWithWorkshop.Count > index + 1;
    }

    public bool CanSelectTownWithWorkshopOnLeft(string townId)
    {
        var townsWithWorkshop = GetTownsWithBusyWorkshop();
        int index = townsWithWorkshop.IndexOf(townsWithWorkshop.First(t => t.Name == townId));
        return index - 1 >= 0;
    }
    #endregion BuildingsList
}
