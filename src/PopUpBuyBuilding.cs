/*
 * Runs the pop-up for buying a building in a map town, showing three offers side by side: Store,
 * Workshop and FanClub. ShowMenu fills in the town and the prices, then puts all three offers in
 * their info view. Taps arrive through the "Tap on target" message while the object is enabled.
 * CheckTap either closes the pop-up, switches one offer between its info and buy views, or asks
 * _mapTown to complete a purchase. Update re-colours the three prices every frame, so they track
 * the player's current resources.
 */
using static Constants;
using UnityEngine;

public class PopUpBuyBuilding : MonoBehaviour
{
	/// <summary>
	/// Set only by ShowMenu and read by Update and the buy branches of CheckTap, so ShowMenu must
	/// run before the first frame in which this object is active.
	/// </summary>
	private MapTown _mapTown;
	public GameObject ExitButton;
	public GameObject SmallTownTextGameObject;
	public GameObject BigTownTextGameObject;

	/// <summary>
	/// Each offer has an info panel and a buy panel. The Enable* methods keep at most one of the
	/// pair active at a time.
	/// </summary>
	public GameObject StoreInfoState;
	public GameObject WorkshopInfoState;
	public GameObject FanClubInfoState;

	public GameObject StoreBuyState;
	public GameObject WorkshopBuyState;
	public GameObject FanClubBuyState;

	/// <summary>
	/// Tapping one of these shows that offer's buy panel. The Back* buttons return it to its info
	/// panel.
	/// </summary>
	public GameObject OpenBuyStoreButton;
	public GameObject OpenBuyWorkshopButton;
	public GameObject OpenBuyFanClubButton;

	public GameObject BackStoreButton;
	public GameObject BackWorkshopButton;
	public GameObject BackFanClubButton;

	public GameObject BuyStoreButton;
	public GameObject BuyWorkshopButton;
	public GameObject BuyFanClubButton;

	/// <summary>
	/// Text and button pairs that slide across each other when an offer switches view. The
	/// *BuyWorkshopButton fields belong to all three offers, not only to the Workshop.
	/// </summary>
	public GameObject StoreInfoText;
	public GameObject StoreBuyWorkshopButton;
	public GameObject WorkshopInfoText;
	public GameObject WorkshopBuyWorkshopButton;
	public GameObject FanClubInfoText;
	public GameObject FanClubBuyWorkshopButton;

	public tk2dTextMesh NameText;
	public tk2dSprite ImageSprite;

	public tk2dTextMesh StoreCostText;
	public tk2dTextMesh WorkshopCostText;
	public tk2dTextMesh FanClubCostText;

	/// <summary>
	/// Lock overlays, shown by the EnableInfo* methods when the matching GlobalVars level is below
	/// 1.
	/// </summary>
	public GameObject StoreBlockedUpgrade;
	public GameObject WorkshopBlockedUpgrade;
	public GameObject FanClubBlockedUpgrade;

	public GameObject ColliderLeft;
	public GameObject ColliderRight;

	/// <summary>
	/// The listener is added on enable and removed on disable, so taps are handled only while the
	/// pop-up is visible and a listener is never registered twice.
	/// </summary>
	public void OnEnable()
	{
		Messenger<GameObject>.AddListener ("Tap on target", CheckTap);
	}
	public void OnDisable()
	{
		Messenger<GameObject>.RemoveListener ("Tap on target", CheckTap);
	}

	/// <summary>
	/// Activates the root before anything else, so the activeInHierarchy checks in the Enable*
	/// methods then depend only on each panel's own state.
	/// </summary>
	public void ShowMenu(string townId, string townName, bool isBigTown, MapTown mapTown)
	{
		gameObject.SetActive(true);
		// Passes a start of (600, -22.5) and an end of (0, 0), keeping the current z.
		Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(600, -22.5f, transform.localPosition.z), new Vector3(0, 0, transform.localPosition.z), true));
		ImageSprite.SetSprite(ResourceInfoDefiner.GetResourceName(townId + "_town"));
		NameText.text = townName;

		// Both boost labels are filled in, but only the one that matches isBigTown is shown. For
		// example, with MapSmallCityBoost at 10, "%revenue%" becomes "+10".
		SmallTownTextGameObject.SetActive(!isBigTown);
		SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
		SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapSmallCityBoost);
		BigTownTextGameObject.SetActive(isBigTown);
		BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
		BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = BigTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapBigCityBoost);

		_mapTown = mapTown;

		// The price texts are set once per opening. Update changes only their colour.
		StoreCostText.text = Helper.GetCostView(_mapTown.StoreBuildingCost);
		WorkshopCostText.text = Helper.GetCostView(_mapTown.WorkshopBuildingCost);
		FanClubCostText.text = Helper.GetCostView(_mapTown.FanClubBuildingCost);

		// All three offers return to the info view and their lock overlays are refreshed, whatever
		// view they were left in.
		EnableInfoStoreMenu();
		EnableInfoWorkshopMenu();
		EnableInfoFanClubMenu();
	}

	/// <summary>
	/// Checks each cost on every frame. A price turns to the "enough" colour as soon as the
	/// resources cover it, and back again when they no longer do.
	/// </summary>
	private void Update()
	{
		if (Utils.CheckResources(_mapTown.StoreBuildingCost))
		{
			StoreCostText.color = ColorConstants.ButtonEnoughValueColor;
		}
		else
		{
			StoreCostText.color = ColorConstants.ButtonNotEnoughValueColor;
		}

		if (Utils.CheckResources(_mapTown.WorkshopBuildingCost))
		{
			WorkshopCostText.color = ColorConstants.ButtonEnoughValueColor;
		}
		else
		{
			WorkshopCostText.color = ColorConstants.ButtonNotEnoughValueColor;
		}

		if (Utils.CheckResources(_mapTown.FanClubBuildingCost))
		{
			FanClubCostText.color = ColorConstants.ButtonEnoughValueColor;
		}
		else
		{
			FanClubCostText.color = ColorConstants.ButtonNotEnoughValueColor;
		}
	}

	/// <summary>
	/// Closes the pop-up on the exit button, on the pop-up itself, on either side collider, or on
	/// any object whose name contains "Blocked Card". Every other tap is matched against the offer
	/// buttons.
	/// </summary>
	private void CheckTap(GameObject go)
	{
		if (go == ExitButton || go == gameObject || go == ColliderLeft || go == ColliderRight || go.name.Contains("Blocked Card"))
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			gameObject.SetActive(false);
		}
		else if (go == OpenBuyStoreButton)
		{
			// Opening one offer's buy view sends the other two back to info, so only one offer is
			// in its buy view at a time.
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableBuyStoreMenu();
			EnableInfoWorkshopMenu();
			EnableInfoFanClubMenu();
		}
		else if (go == OpenBuyWorkshopButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableBuyWorkshopMenu();
			EnableInfoStoreMenu();
			EnableInfoFanClubMenu();
		}
		else if (go == OpenBuyFanClubButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableBuyFanClubMenu();
			EnableInfoStoreMenu();
			EnableInfoWorkshopMenu();
		}
		else if (go == BackStoreButton)
		{
			// Back affects only its own offer. The other offers are already in their info views.
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableInfoStoreMenu();
		}
		else if (go == BackWorkshopButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableInfoWorkshopMenu();
		}
		else if (go == BackFanClubButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableInfoFanClubMenu();
		}
		else if (go == BuyStoreButton)
		{
			// If CanBuyStore fails, nothing happens: no sound plays and the pop-up stays open. The
			// button is passed to both the check and the purchase.
			if (_mapTown.CanBuyStore(BuyStoreButton))
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				_mapTown.BuyStore(BuyStoreButton);
				// Announces the new building at level 1, then closes the pop-up. The game is saved
				// last, after the purchase.
				Messenger<string, int>.Broadcast("upgradeTown", "Store", 1);
				gameObject.SetActive(false);
				NewSaveManager.SaveGameInfosByEvents();
			}
		}
		else if (go == BuyWorkshopButton)
		{
			if (_mapTown.CanBuyWorkshop(BuyWorkshopButton))
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				_mapTown.BuyWorkshop(BuyWorkshopButton);
				Messenger<string, int>.Broadcast("upgradeTown", "Workshop", 1);
				gameObject.SetActive(false);
				NewSaveManager.SaveGameInfosByEvents();
			}
		}
		else if (go == BuyFanClubButton)
		{
			if (_mapTown.CanBuyFanClub(BuyFanClubButton))
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				_mapTown.BuyFanClub(BuyFanClubButton);
				Messenger<string, int>.Broadcast("upgradeTown", "FanClub", 1);
				gameObject.SetActive(false);
				NewSaveManager.SaveGameInfosByEvents();
			}
		}
	}

	/// <summary>
	/// The guard stops repeated taps from restarting the slides while the buy view is already
	/// showing.
	/// </summary>
	private void EnableBuyStoreMenu()
	{
		if (!StoreBuyState.activeInHierarchy)
		{
			StoreInfoState.SetActive(false);
			StoreBuyState.SetActive(true);
			// The buy button is activated before its slide starts, so it is visible while it moves
			// in. The info text slides out at the same time.
			StoreBuyWorkshopButton.SetActive(true);

			Coroutiner.StartCoroutine(Utils.SlideX(StoreInfoText.transform, new Vector3(434, StoreInfoText.transform.localPosition.y, -40), 0, -350, -350, .2f, .1f, null));
			Coroutiner.StartCoroutine(Utils.SlideX(StoreBuyWorkshopButton.transform, new Vector3(-434, StoreBuyWorkshopButton.transform.localPosition.y, -40), 350, 0, 0, .2f, .1f, null));
		}
	}
	/// <summary>
	/// The lock overlay is refreshed on every call, even when the info view is already showing and
	/// the slide block below is skipped.
	/// </summary>
	private void EnableInfoStoreMenu()
	{
		if ((int)GlobalVars.Instance.MapStoreLvl < 1)
		{
			StoreBlockedUpgrade.SetActive(true);
		}
		else
		{
			StoreBlockedUpgrade.SetActive(false);
		}

		if (!StoreInfoState.activeInHierarchy)
		{
			StoreInfoState.SetActive(true);
			StoreBuyState.SetActive(false);

			// Only the slide of the buy button carries a completion callback. The button stays
			// visible while it slides out and is deactivated by OnStoreAnimationEnd.
			Coroutiner.StartCoroutine(Utils.SlideX(StoreBuyWorkshopButton.transform, new Vector3(-434, StoreBuyWorkshopButton.transform.localPosition.y, -40), 0, 350, 350, .2f, .1f, null, OnStoreAnimationEnd));
			Coroutiner.StartCoroutine(Utils.SlideX(StoreInfoText.transform, new Vector3(434, StoreInfoText.transform.localPosition.y, -40), -350, 0, 0, .2f, .1f, null));
		}
	}
	/// <summary>
	/// Runs when the slide-out started by EnableInfoStoreMenu finishes.
	/// </summary>
	private void OnStoreAnimationEnd()
	{
		StoreBuyWorkshopButton.SetActive(false);
	}

	/// <summary>
	/// Same steps as EnableBuyStoreMenu, applied to the Workshop panels.
	/// </summary>
	private void EnableBuyWorkshopMenu()
	{
		if (!WorkshopBuyState.activeInHierarchy)
		{
			WorkshopInfoState.SetActive(false);
			WorkshopBuyState.SetActive(true);
			WorkshopBuyWorkshopButton.SetActive(true);
			
			Coroutiner.StartCoroutine(Utils.SlideX(WorkshopInfoText.transform, new Vector3(434, WorkshopInfoText.transform.localPosition.y, -40), 0, -350, -350, .2f, .1f, null));
			Coroutiner.StartCoroutine(Utils.SlideX(WorkshopBuyWorkshopButton.transform, new Vector3(-434, WorkshopBuyWorkshopButton.transform.localPosition.y, -40), 350, 0, 0, .2f, .1f, null));
		}
	}
	/// <summary>
	/// The Workshop lock depends on GlobalVars.MapWorkshop, while the other two offers check their
	/// own *Lvl fields.
	/// </summary>
	private void EnableInfoWorkshopMenu()
	{
		if ((int)GlobalVars.Instance.MapWorkshop < 1)
		{
			WorkshopBlockedUpgrade.SetActive(true);
		}
		else
		{
			WorkshopBlockedUpgrade.SetActive(false);
		}

		if (!WorkshopInfoState.activeInHierarchy)
		{
			WorkshopInfoState.SetActive(true);
			WorkshopBuyState.SetActive(false);
			
			Coroutiner.StartCoroutine(Utils.SlideX(WorkshopBuyWorkshopButton.transform, new Vector3(-434, WorkshopBuyWorkshopButton.transform.localPosition.y, -40), 0, 350, 350, .2f, .1f, null, OnWorkshopAnimationEnd));
			Coroutiner.StartCoroutine(Utils.SlideX(WorkshopInfoText.transform, new Vector3(434, WorkshopInfoText.transform.localPosition.y, -40), -350, 0, 0, .2f, .1f, null));
		}
	}
	private void OnWorkshopAnimationEnd()
	{
		WorkshopBuyWorkshopButton.SetActive(false);
	}

	/// <summary>
	/// Same steps as EnableBuyStoreMenu, applied to the FanClub panels.
	/// </summary>
	private void EnableBuyFanClubMenu()
	{
		if (!FanClubBuyState.activeInHierarchy)
		{
			FanClubInfoState.SetActive(false);
			FanClubBuyState.SetActive(true);
			FanClubBuyWorkshopButton.SetActive(true);

			Coroutiner.StartCoroutine(Utils.SlideX(FanClubInfoText.transform, new Vector3(434, FanClubInfoText.transform.localPosition.y, -40), 0, -350, -350, .2f, .1f, null));
			Coroutiner.StartCoroutine(Utils.SlideX(FanClubBuyWorkshopButton.transform, new Vector3(-434, FanClubBuyWorkshopButton.transform.localPosition.y, -40), 350, 0, 0, .2f, .1f, null));
		}
	}
	/// <summary>
	/// Same steps as EnableInfoStoreMenu, gated by GlobalVars.MapFanLvl and finishing in
	/// OnFanClubAnimationEnd.
	/// </summary>
	private void EnableInfoFanClubMenu()
	{
		if ((int)GlobalVars.Instance.MapFanLvl < 1)
		{
			FanClubBlockedUpgrade.SetActive(true);
		}
		else
		{
			FanClubBlockedUpgrade.SetActive(false);
		}

		if (!FanClubInfoState.activeInHierarchy)
		{
			FanClubInfoState.SetActive(true);
			FanClubBuyState.SetActive(false);
			
			Coroutiner.StartCoroutine(Utils.SlideX(FanClubBuyWorkshopButton.transform, new Vector3(-434, FanClubBuyWorkshopButton.transform.localPosition.y, -40), 0, 350, 350, .2f, .1f, null, OnFanClubAnimationEnd));
			Coroutiner.StartCoroutine(Utils.SlideX(FanClubInfoText.transform, new Vector3(434, FanClubInfoText.transform.localPosition.y, -40), -350, 0, 0, .2f, .1f, null));
		}
	}
	private void OnFanClubAnimationEnd()
	{
		FanClubBuyWorkshopButton.SetActive(false);
	}
}
