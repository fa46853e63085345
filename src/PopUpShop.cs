/*
 * Runs the shop pop-up, whose tabs for buildings, crew resumes, money and a cheats money panel
 * slide in and out through Utils.SlideX coroutines. Taps arrive in CheckTap, which either calls
 * SwitchState to change the visible submenu or acts directly: it buys a building, refreshes the
 * resumes for popcorn, or opens the crew pop-ups. The ShowMenu* entry points hide whatever menus
 * are in GlobalVars.Instance.CurrentMenusList and remember the camera state, and CloseMenu
 * restores both. Update ticks the daily-deal countdown, which rerolls every deal card when it
 * reaches zero, and redraws the deal timer, the resume timer and the price labels every frame.
 * LoadInfoAboutDailyDeals restores saved deals onto the cards by index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PopUps.Shop;
using UnityEngine;

public class PopUpShop : PopUpBase
{
	/// <summary>
	/// Camera state put back by CloseMenu; the ShowMenu* methods capture the current state when
	/// they hide other open menus, and use normal otherwise.
	/// </summary>
	private CameraStates _prevCameraState;
	public GameObject menu;
	public GameObject buttonClose;
	public GameObject buttonBack;
	public GameObject buttonResetResumes;
	public GameObject HeadHunterButton;
	public GameObject CrewRefreshButton;
	public CrewTabWindow crewTabWindow;
	public GameObject parentTabs;
	public GameObject buyMarketingCards;
	public GameObject subMenuBuild;
	public GameObject tabBuild;
	public GameObject tabCrewButton;
	public GameObject subMenuMoney;
	public GameObject tabMoney;
	public GameObject subMenuCheatsMoney;
	public GameObject tabCheatsMoney;
	public List<HireCrewCard> staffCards;
	public List<HireCrewCard> commonStaffCards;
	public HireCrewCard specialStaffCard;
	public GameObject placeBuilding;
	public tk2dTextMesh headerMesh;
	public tk2dTextMesh staffTimer;
	public tk2dTextMesh resetPriceMesh;
	public tk2dTextMesh resetResumesPriceText;
	public GameObject helperTrigger;
	/// <summary>
	/// Submenu that is currently slid in; the back button slides this one out, so every path that
	/// shows a submenu must set it.
	/// </summary>
	private GameObject tempIcon;
	private GameObject tempSubMenu;
	/// <summary>
	/// Absolute Time.time at which the resume refresh timer ends; GetResumeTime turns it into the
	/// remaining seconds, never below zero.
	/// </summary>
	public float time;
	public GameObject buyMarketingCardParent;
	public List<PopUpShopElement> BuildingsShopElementsList;
	public GetTextFromFile HeaderTimerText;
	public List<PopUpShopDealsElement> DailyDealCards;
	public GetTextFromFile ResumesTimerText;
	public GameObject BuildMenuArrow;

	/// <summary>
	/// Genre of the last resume refresh; None means the VFX filter was used, and UpdateResumes
	/// reapplies it when the player pays for new resumes.
	/// </summary>
	public FilmGenres LastFilter;

	/// <summary>
	/// Picks the marketing-card price row whose MainOfficeLevel equals the current main office
	/// level; List.Find returns null when no row matches.
	/// </summary>
	public BuyMarketingCardParams CurrentMarketingCardParams
	{
		get
		{
			return GlobalVars.Instance.buyMarketingCardParams.Find((BuyMarketingCardParams t) => t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
		}
	}

	/// <summary>
	/// Countdown in seconds to the next reroll of the daily deals, lowered by Update and reset by
	/// UpdateDailyDeals or a loaded save.
	/// </summary>
	public float SecondsUntillNewDeal { get; private set; }

	private void Start()
	{
		GlobalVars.Instance.cameraStates = CameraStates.menu;
		tabCheatsMoney.SetActive(SettingsManager.Instance.ShowMoneyWindow);
	}

	protected override void OnDisable()
	{
		base.OnDisable();
		BuildMenuArrow.SetActive(false);
	}

	/// <summary>
	/// Paid resume refresh: the UpdateResumesPriceInPopcorn stars are deducted only after the check
	/// passes, and the check may open the buy menu instead.
	/// </summary>
	public void UpdateResumes()
	{
		float num = time - Time.time;
		if (num < 0f)
		{
			num = 0f;
		}
		int num2 = GlobalVars.Instance.globalVarsBalanceParams.UpdateResumesPriceInPopcorn;
		if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(num2, buttonResetResumes))
		{
			Utils.ChangeStars(-num2);
			// Reuses the last filter, so a paid refresh keeps the genre the player chose before; a
			// None filter is turned into the VFX filter.
			CrewFilterPopUp.filter = LastFilter;

			if (LastFilter == FilmGenres.None)
			{
				CrewFilterPopUp.isVFXfilter = true;
			}

			RefreshStaffCards(true, true);
			SendAnalyticsForResumeUpdate(num2);
			// Restarts the timer with the value for the current main office level, e.g. level 3
			// with a value of 600 ends the timer 600 seconds from now.
			time = Time.time + (float)GlobalVars.Instance.resumeRefreshTimers.Find((LvlValueRelation t) => t.Lvl == GlobalVars.Instance.MainOfficeLevel).Value;
			NewSaveManager.SaveGameInfosByEvents(false);
		}
	}

	/// <summary>
	/// Rerolls the resumes with the filter picked in CrewFilterPopUp and restarts the resume timer,
	/// without charging stars.
	/// </summary>
	public void ApplyFilter()
	{
		float num = time - Time.time;
		if (num < 0f)
		{
			num = 0f;
		}

		RefreshStaffCards(false, true);
		time = Time.time + (float)GlobalVars.Instance.resumeRefreshTimers.Find((LvlValueRelation t) => t.Lvl == GlobalVars.Instance.MainOfficeLevel).Value;
	}

	/// <summary>
	/// Handles one tapped object. The if/else chain covers the tabs and buttons; the building-price
	/// and helper checks below run for every tap, whatever that chain matched.
	/// </summary>
	protected override void CheckTap(GameObject go)
	{
		if (go == tabBuild)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			SwitchState(PopUpShopStates.build);
		}
		else if (go == tabCrewButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			// The filter pop-up opens instead of the crew tab when the timer has run out, or when
			// every unlocked card has its bottom text part active; with no unlocked cards, only
			// the timer decides.
			bool flag = false;
			if (staffCards.Any((HireCrewCard t) => t.IsCardUnlocked()))
			{
				flag = staffCards.Where((HireCrewCard t) => t.IsCardUnlocked()).All((HireCrewCard t) => t.textPartBottom.activeSelf);
			}
			if (GetResumeTime() <= 0f || flag)
			{
				crewTabWindow.ShowCrewFilterPopUp();
			}
			else
			{
				SwitchState(PopUpShopStates.crew);
			}
		}
		else if (go == tabMoney)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			SwitchState(PopUpShopStates.money);
		}
		else if (go == tabCheatsMoney)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			SwitchState(PopUpShopStates.cheatsMoney);
		}
		else if (go == buttonClose)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			SwitchState(PopUpShopStates.notActive);
		}
		else if (go == buttonResetResumes)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			crewTabWindow.ShowCrewRefreshMessagePopUp();
		}
		else if (go == HeadHunterButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			UpdateResumes();
		}
		else if (go == CrewRefreshButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			crewTabWindow.ShowCrewRefreshMessagePopUp();
		}
		else if (go == buttonBack)
		{
			buttonBack.SetActive(false);
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			// Slides the current submenu back out to the right and the tab strip back in, undoing
			// what SwitchState did, then restores the main store header.
			Coroutiner.StartCoroutine(Utils.SlideX(tempSubMenu.transform, new Vector3(-434f, 0f, 0f), -434f, -434f, 250f, 0.1f, 0.2f, buyMarketingCards.transform, null));
			Coroutiner.StartCoroutine(Utils.SlideX(parentTabs.transform, new Vector3(-338f, 0f, 0f), -850f, -332.7f, -332.7f, 0.2f, 0.1f, null, null));
			headerMesh.text = Utils.FindTextInLocKit("main_store", 0);
		}
		// Building purchases are recognised by name: the tapped object must be called "3.
		// ButtonPrice" and its parent must carry a PopUpShopElement holding the building's level
		// parameters.
		PopUpShopElement component = go.transform.parent.GetComponent<PopUpShopElement>();
		if (component != null && go.name == "3. ButtonPrice")
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			BuildLvlParams shopParams = component.shopParams;
			if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot((int)shopParams.cost, go))
			{
				// Money is checked before builders, so a player short of money sees the buy menu,
				// not the builders-busy pop-up.
				if (CanBuild(shopParams.buildersCount))
				{
					GlobalVars.Instance.cameraStates = CameraStates.normal;
					StartNewConstruct(component.buildingType, shopParams.time, shopParams.buildersCount, shopParams.cost, shopParams.lvl);
				}
				else
				{
					GlobalVars.Instance.popUpBuildersBusy.ShowMenu();
				}
			}
		}
		if (go == helperTrigger)
		{
			helperTrigger.SetActive(false);
		}
	}

	/// <summary>
	/// Reports each active card that holds a person. postProdWorker staff send visuals as the first
	/// skill, with 0 and "none" for the second; all other staff send their first two main skills
	/// and genres.
	/// </summary>
	private void SendAnalyticsForResumeUpdate(int price)
	{
		List<AnalyticsManager.StaffInfo> list = new List<AnalyticsManager.StaffInfo>();
		for (int i = 0; i < staffCards.Count; i++)
		{
			if (!(staffCards[i].currPerson == null) && staffCards[i].gameObject.activeSelf)
			{
				FilmStaff component = staffCards[i].currPerson.GetComponent<FilmStaff>();
				string text = component.Type.ToString();
				int value;
				int value2;
				string value3;
				string value4;
				if (!(text == "postProdWorker"))
				{
					value = (int)component.mainSkill[0].skill;
					value2 = (int)component.mainSkill[1].skill;
					value3 = component.mainSkill[0].genre.ToString();
					value4 = component.mainSkill[1].genre.ToString();
				}
				else
				{
					value = (int)component.visuals;
					value2 = 0;
					value3 = "visuals";
					value4 = "none";
				}
				list.Add(new AnalyticsManager.StaffInfo
				{
					profession = text,
					skillLvl1 = value,
					skillLvl2 = value2,
					skillType1 = value3,
					skillType2 = value4
				});
			}
		}
		AnalyticsManager.Instance.ResumeScreenUpdate(price, list);
	}

	/// <summary>
	/// True when Utils.GetFreeBuilder finds any free builder; the workers count passed in is not
	/// used for the decision.
	/// </summary>
	private bool CanBuild(int workersCount)
	{
		return Utils.GetFreeBuilder() != null;
	}

	/// <summary>
	/// Opens the shop on its tab list: the tabs slide in from the left while the marketing cards
	/// slide in from the right. The previous camera state is set to normal here, before
	/// base.ShowMenu runs.
	/// </summary>
	public override void ShowMenu()
	{
		_prevCameraState = CameraStates.normal;
		base.ShowMenu();

		helperTrigger.SetActive(false);
		buttonBack.SetActive(false);
		headerMesh.text = Utils.FindTextInLocKit("main_store", 0);
		HideAllMenus();
		Coroutiner.StartCoroutine(Utils.SlideX(parentTabs.transform, new Vector3(-338f, 0f, 0f), -850f, -332.7f, -332.7f, 0.2f, 0.1f, null, null));
		Coroutiner.StartCoroutine(Utils.SlideX(buyMarketingCards.transform, new Vector3(-434f, 0f, 0f), 250f, -434f, -434f, 0.2f, 0.1f, null, null));
	}

	/// <summary>
	/// Restores the camera state and reactivates every menu in CurrentMenusList, including those
	/// the ShowMenu* methods deactivated, then hides the shop.
	/// </summary>
	public override void CloseMenu()
	{
		GlobalVars.Instance.cameraStates = _prevCameraState;
		if (GlobalVars.Instance.CurrentMenusList.Count > 0)
		{
			foreach (GameObject current in GlobalVars.Instance.CurrentMenusList)
			{
				current.SetActive(true);
			}
		}
		gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the shop and shows BuildMenuArrow for four seconds; OnDisable also hides the arrow in
	/// case the shop closes before the coroutine ends.
	/// </summary>
	public void ShowMenuWithArrowOnBuildSubmenu()
	{
		ShowMenu();
		StartCoroutine(ShowBuildMenuArrow());
	}

	private System.Collections.IEnumerator ShowBuildMenuArrow()
	{
		BuildMenuArrow.SetActive(true);
		yield return new WaitForSeconds(4.0f);
		BuildMenuArrow.SetActive(false);
	}

	/// <summary>
	/// Opens the crew tab directly, skipping the tab list. Other open menus are hidden with
	/// OnDisableOn cleared on their CurrentMenuSetterComponent, and CloseMenu reactivates them
	/// later.
	/// </summary>
	public void ShowMenuCrew()
	{
		if (GlobalVars.Instance.CurrentMenusList.Count > 0)
		{
			foreach (GameObject current in GlobalVars.Instance.CurrentMenusList)
			{
				CurrentMenuSetterComponent component = current.GetComponent<CurrentMenuSetterComponent>();
				component.OnDisableOn = false;
				current.SetActive(false);
			}
			_prevCameraState = GlobalVars.Instance.cameraStates;
		}
		else
		{
			_prevCameraState = CameraStates.normal;
		}
		helperTrigger.SetActive(false);
		buttonBack.SetActive(true);
		RefreshStaffCards(false, false);
		gameObject.SetActive(true);
		GlobalVars.Instance.cameraStates = CameraStates.menu;
		HideAllMenus();
		Coroutiner.StartCoroutine(Utils.SlideX(crewTabWindow.gameObject.transform, new Vector3(-434f, 0f, 0f), 250f, -434f, -434f, 0.2f, 0.1f, null, null));
		// Parks the marketing cards and the tab strip off-screen at once rather than animating
		// them, so only the crew window slides in.
		buyMarketingCards.transform.localPosition = new Vector3(300f, 0f, 0f);
		parentTabs.transform.localPosition = new Vector3(-880f, 0f, 0f);
		headerMesh.text = Utils.FindTextInLocKit("menu_store_resumes", 0);
		tempSubMenu = crewTabWindow.gameObject;
	}

	/// <summary>
	/// Turns off every submenu before one is shown. The crew window is hidden through its own
	/// active flag, not SetActive.
	/// </summary>
	private void HideAllMenus()
	{
		subMenuMoney.SetActive(false);
		subMenuBuild.SetActive(false);
		crewTabWindow.active = false;
		buyMarketingCards.SetActive(false);
	}

	/// <summary>
	/// Same flow as ShowMenuCrew, but for the building list, which is re-sorted by SortBuildCards
	/// each time it opens.
	/// </summary>
	public void ShowMenuBuild()
	{
		if (GlobalVars.Instance.CurrentMenusList.Count > 0)
		{
			foreach (GameObject current in GlobalVars.Instance.CurrentMenusList)
			{
				CurrentMenuSetterComponent component = current.GetComponent<CurrentMenuSetterComponent>();
				component.OnDisableOn = false;
				current.SetActive(false);
			}
			_prevCameraState = GlobalVars.Instance.cameraStates;
		}
		else
		{
			_prevCameraState = CameraStates.normal;
		}
		helperTrigger.SetActive(false);
		buttonBack.SetActive(true);
		RefreshStaffCards(false, false);
		gameObject.SetActive(true);
		GlobalVars.Instance.cameraStates = CameraStates.menu;
		HideAllMenus();
		Coroutiner.StartCoroutine(Utils.SlideX(subMenuBuild.transform, new Vector3(-434f, 0f, 0f), 250f, -434f, -434f, 0.2f, 0.1f, null, null));
		buyMarketingCards.transform.localPosition = new Vector3(300f, 0f, 0f);
		parentTabs.transform.localPosition = new Vector3(-880f, 0f, 0f);
		headerMesh.text = Utils.FindTextInLocKit("menu_store_buildings", 0);
		tempSubMenu = subMenuBuild;
		SortBuildCards();
	}

	/// <summary>
	/// Lays out and fills the resume cards, then optionally rerolls them: with filterApplied, by
	/// the popup's filter; with only timeToChangeStaff, by plain ResetStaff. Both false only
	/// redraws.
	/// </summary>
	public void RefreshStaffCards(bool timeToChangeStaff = false, bool filterApplied = false)
	{
		for (int i = 0; i < staffCards.Count; i++)
		{
			HireCrewCard card = staffCards[i];
			// Cards are spaced 360 apart, starting at x = -305: card 0 sits at -305, card 1 at 55
			// and card 2 at 415.
			card.transform.localPosition = new Vector3((float)(i * 360 - 305), -15f, -5f);

			// Cards below shopStaffSlotsCount are usable, the card at exactly that index is shown
			// locked as the next slot, and later cards are hidden. With 2 slots and 4 cards, cards
			// 0 and 1 are open, card 2 is locked and card 3 is hidden.
			if (i < GlobalVars.Instance.shopStaffSlotsCount)
			{
				if (card.currPerson == null)
				{
					card.UnlockThisSlot();
				}
				else
				{
					card.FillCard(card.currPerson.GetComponent<FilmStaff>());
				}
			}
			else if (i == GlobalVars.Instance.shopStaffSlotsCount)
			{
				card.LockThisSlot();
			}
			else
			{
				card.gameObject.SetActive(false);
			}
		}

		if (filterApplied)
		{
			// The VFX filter resets every card with FilmGenres.None and the VFX flag, and records
			// None as LastFilter so UpdateResumes can choose the VFX filter again.
			if (CrewFilterPopUp.isVFXfilter)
			{
				staffCards.ForEach(delegate(HireCrewCard t)
					{
						t.ResetStaff(FilmGenres.None, true);
					}
				);

				LastFilter = FilmGenres.None;
			}
			else
			{
				staffCards.ForEach(delegate(HireCrewCard t)
					{
						t.ResetStaff(CrewFilterPopUp.filter, false);
					}
				);

				LastFilter = CrewFilterPopUp.filter;
			}

			Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_store_resume", 0));
		}
		else
		{
			if (timeToChangeStaff)
			{
				staffCards.ForEach(delegate(HireCrewCard t)
					{
						t.ResetStaff();
					}
				);

				Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_store_resume", 0));
			}
		}
	}

	/// <summary>
	/// Opens the popcorn purchase tab. When isForgotPrevWindow is true, the other open menus are
	/// left as they are and closing the shop returns the camera to normal.
	/// </summary>
	public void ShowMenuMoney(bool isForgotPrevWindow = false)
	{
		if (GlobalVars.Instance.CurrentMenusList.Count > 0 && !isForgotPrevWindow)
		{
			foreach (GameObject current in GlobalVars.Instance.CurrentMenusList)
			{
				CurrentMenuSetterComponent component = current.GetComponent<CurrentMenuSetterComponent>();
				component.OnDisableOn = false;
				current.SetActive(false);
			}
			_prevCameraState = GlobalVars.Instance.cameraStates;
		}
		else
		{
			_prevCameraState = CameraStates.normal;
		}
		// The staff level-up pop-up is hidden so it cannot stay over the purchase screen.
		GlobalVars.Instance.popUpStaffLevelUp.gameObject.SetActive(false);
		buttonBack.SetActive(true);
		gameObject.SetActive(true);
		GlobalVars.Instance.cameraStates = CameraStates.menu;
		headerMesh.text = Utils.FindTextInLocKit("main_store", 0);
		HideAllMenus();
		subMenuMoney.GetComponent<PopUpBuyPopcorn>().ShowPopcornMenu();
		Coroutiner.StartCoroutine(Utils.SlideX(subMenuMoney.transform, new Vector3(-434f, 0f, 0f), 250f, -434f, -434f, 0.2f, 0.1f, null, null));
		buyMarketingCards.transform.localPosition = new Vector3(300f, 0f, 0f);
		parentTabs.transform.localPosition = new Vector3(-880f, 0f, 0f);
		headerMesh.text = Utils.FindTextInLocKit("menu_store_money", 0);
		tempSubMenu = subMenuMoney;
	}

	/// <summary>
	/// Hands the chosen building's parameters to the PlaceBuilding object and closes the shop. The
	/// craft office type also plays the replace-building mouse animation.
	/// </summary>
	private void StartNewConstruct(BuildingType type, int time, int workers, int price, int level)
	{
		placeBuilding.SetActive(true);
		PlaceBuilding component = placeBuilding.GetComponent<PlaceBuilding>();
		int num = level;
		component.SetParams(type, time, workers, price, false, num);
		if (type == BuildingType.craftOffice)
		{
			GlobalVars.Instance.replaceBuildingMouseAnimation.ShowAnimation();
		}
		SwitchState(PopUpShopStates.notActive);
	}

	/// <summary>
	/// Every state first hides all submenus and the arrow. The non-closing states slide the tab
	/// strip and the marketing cards out, pass the target submenu to SlideX, and set the header and
	/// tempSubMenu.
	/// </summary>
	public void SwitchState(PopUpShopStates state)
	{
		HideAllMenus();
		BuildMenuArrow.SetActive(false);
		switch (state)
		{
			case PopUpShopStates.build:
				{
					Coroutiner.StartCoroutine(Utils.SlideX(parentTabs.transform, new Vector3(-338f, 0f, 0f), -332.7f, -332.7f, -850f, 0.1f, 0.2f, null, null));
					Coroutiner.StartCoroutine(Utils.SlideX(buyMarketingCards.transform, new Vector3(-434f, 0f, 1f), -434f, -434f, 250f, 0.1f, 0.2f, subMenuBuild.transform, null));
					headerMesh.text = Utils.FindTextInLocKit("menu_store_buildings", 0);
					tempSubMenu = subMenuBuild;
					SortBuildCards();
					break;
				}
			case PopUpShopStates.crew:
				{
					helperTrigger.SetActive(false);
					RefreshStaffCards();
					Coroutiner.StartCoroutine(Utils.SlideX(parentTabs.transform, new Vector3(-338f, 0f, 0f), -332.7f, -332.7f, -850f, 0.1f, 0.2f, null, null));
					Coroutiner.StartCoroutine(Utils.SlideX(buyMarketingCards.transform, new Vector3(-434f, 0f, 0f), -434f, -434f, 250f, 0.1f, 0.2f, crewTabWindow.gameObject.transform, null));
					headerMesh.text = Utils.FindTextInLocKit("menu_store_resumes", 0);
					tempSubMenu = crewTabWindow.gameObject;
					break;
				}
			case PopUpShopStates.money:
				{
					Coroutiner.StartCoroutine(Utils.SlideX(parentTabs.transform, new Vector3(-338f, 0f, 0f), -332.7f, -332.7f, -850f, 0.1f, 0.2f, null, null));
					Coroutiner.StartCoroutine(Utils.SlideX(buyMarketingCards.transform, new Vector3(-434f, 0f, 1f), -434f, -434f, 250f, 0.1f, 0.2f, subMenuMoney.transform, null));
					headerMesh.text = Utils.FindTextInLocKit("menu_store_money", 0);
					tempSubMenu = subMenuMoney;
					break;
				}
			case PopUpShopStates.cheatsMoney:
				{
					Coroutiner.StartCoroutine(Utils.SlideX(parentTabs.transform, new Vector3(-338f, 0f, 0f), -332.7f, -332.7f, -850f, 0.1f, 0.2f, null, null));
					Coroutiner.StartCoroutine(Utils.SlideX(buyMarketingCards.transform, new Vector3(-434f, 0f, 1f), -434f, -434f, 250f, 0.1f, 0.2f, subMenuCheatsMoney.transform, null));
					headerMesh.text = "CHEATS";
					tempSubMenu = subMenuCheatsMoney;
					break;
				}
			case PopUpShopStates.notActive:
				{
					CloseMenu();
					break;
				}
		}
		// Runs for every state, including notActive, after CloseMenu has already deactivated the
		// shop.
		buttonBack.SetActive(true);
	}

	/// <summary>
	/// Rerolls every deal card and restarts the countdown from ShopDailyDealRefreshSec. All cards
	/// are cleared first, so earlier deals do not limit the new picks.
	/// </summary>
	private void UpdateDailyDeals()
	{
		foreach (PopUpShopDealsElement popUpShopDealsElement in DailyDealCards)
		{
			popUpShopDealsElement.ClearDailyDealType();
		}

		foreach (PopUpShopDealsElement dailyDealCard in DailyDealCards)
		{
			do
			{
				// Clears this card before counting, so that its old deal does not count against
				// the new roll.
				dailyDealCard.ClearDailyDealType();

				DailyDealType result;
				do
				{
					do
					{
						// Unity's integer Random.Range excludes its maximum, so this draws an
						// underlying value from 1 to the number of names minus one; value 0 is
						// never picked.
						int count = Enum.GetNames(typeof(DailyDealType)).Length;
						int random = UnityEngine.Random.Range(1, count);
						result = (DailyDealType) random;

					} while (DailyDealCards.Count(card => card.CurrentDailyDealInfo.DealType == result) >= 2);
				} while (result == DailyDealType.PrCardForDollars &&
				         DailyDealCards.Count(card => card.CurrentDailyDealInfo.DealType == result) >= 1);

				// Fills the card for the chosen type. Each Set* helper does its own random tier or
				// decoration pick.
				switch (result)
				{
					case DailyDealType.DollarsForPopcorn:
						SetPopcorn(dailyDealCard);
						break;
					case DailyDealType.MovieMagicForPopcorn:
						SetMovieMagic(dailyDealCard);
						break;
					case DailyDealType.UniqueDecorationForPopcorn:
						SetUniqueDecoration(dailyDealCard);
						break;
					case DailyDealType.RareDecorationForPopcorn:
						SetRareDecoration(dailyDealCard);
						break;
					case DailyDealType.PrCardForDollars:
						dailyDealCard.SetPrCardForDollars(CurrentMarketingCardParams.PriceInDollars, false);
						break;
					default:
						Debug.LogError("Trying to set Daily Deal of unknown type: " + result);
						break;
				}

			} while ( DailyDealCards.Count( card => card.CurrentDailyDealInfo.DealType == DailyDealType.DollarsForPopcorn &&
			                                        dailyDealCard.CurrentDailyDealInfo.DealType == DailyDealType.DollarsForPopcorn &&
			                                        card.CurrentDailyDealInfo.Amount == dailyDealCard.CurrentDailyDealInfo.Amount ) >= 2 ||
				 DailyDealCards.Count( card => card.CurrentDailyDealInfo.DealType == DailyDealType.MovieMagicForPopcorn &&
				                               dailyDealCard.CurrentDailyDealInfo.DealType == DailyDealType.MovieMagicForPopcorn &&
				                               card.CurrentDailyDealInfo.Amount == dailyDealCard.CurrentDailyDealInfo.Amount ) >= 2 ||
				 DailyDealCards.Count( card => card.CurrentDailyDealInfo.DealType == DailyDealType.UniqueDecorationForPopcorn &&
				                               dailyDealCard.CurrentDailyDealInfo.DealType == DailyDealType.UniqueDecorationForPopcorn &&
				                               card.CurrentDailyDealInfo.DecorId == dailyDealCard.CurrentDailyDealInfo.DecorId ) >= 2 ||
				 DailyDealCards.Count( card => card.CurrentDailyDealInfo.DealType == DailyDealType.RareDecorationForPopcorn &&
				                               dailyDealCard.CurrentDailyDealInfo.DealType == DailyDealType.RareDecorationForPopcorn &&
				                               card.CurrentDailyDealInfo.DecorId == dailyDealCard.CurrentDailyDealInfo.DecorId ) >= 2 );

		}

		SecondsUntillNewDeal = GlobalVars.Instance.globalVarsBalanceParams.ShopDailyDealRefreshSec;
	}

	/// <summary>
	/// Picks tier 1, 2 or 3 from the Money buy-resources row and sets that tier's cost and
	/// daily-deal amount. If the row is missing, it logs and leaves the card as cleared.
	/// </summary>
	private static void SetPopcorn(PopUpShopDealsElement dailyDealCard)
	{
		BuyResourcesParams balanceParam = GlobalVars.Instance.buyResourcesParams.FirstOrDefault(i => i.BuyResourcesType == BuyResourcesType.Money);

		if (balanceParam == null)
		{
			Debug.LogError("balanceParam == null for GlobalVars.Instance.buyResourcesParams.FirstOrDefault( i => i.BuyResourcesType == BuyResourcesType.Money )");
			return;
		}

		// Range(1, 4) yields 1, 2 or 3, matching the three tier cases.
		int random = UnityEngine.Random.Range(1, 4);
		int cost;
		int amount;
		switch (random)
		{
			case 1:
				cost = balanceParam.CostTier1;
				amount = balanceParam.AmountTier1DailyDeal;
				break;
			case 2:
				cost = balanceParam.CostTier2;
				amount = balanceParam.AmountTier2DailyDeal;
				break;
			case 3:
				cost = balanceParam.CostTier3;
				amount = balanceParam.AmountTier3DailyDeal;
				break;
			default:
				Debug.LogError("Wrong Random number while generating daily deal for DollarsForPopcorn: " + random);
				return;
		}

		dailyDealCard.SetDollarsForPopcorn(cost, amount, false);
	}

	/// <summary>
	/// Same tier pick as SetPopcorn, taken from the MovieMagic buy-resources row.
	/// </summary>
	private static void SetMovieMagic(PopUpShopDealsElement dailyDealCard)
	{
		BuyResourcesParams balanceParam = GlobalVars.Instance.buyResourcesParams.FirstOrDefault(i => i.BuyResourcesType == BuyResourcesType.MovieMagic);

		if (balanceParam == null)
		{
			Debug.LogError("balanceParam == null for GlobalVars.Instance.buyResourcesParams.FirstOrDefault( i => i.BuyResourcesType == BuyResourcesType.MovieMagic )");
			return;
		}

		int random = UnityEngine.Random.Range(1, 4);
		int cost;
		int amount;
		switch (random)
		{
			case 1:
				cost = balanceParam.CostTier1;
				amount = balanceParam.AmountTier1DailyDeal;
				break;
			case 2:
				cost = balanceParam.CostTier2;
				amount = balanceParam.AmountTier2DailyDeal;
				break;
			case 3:
				cost = balanceParam.CostTier3;
				amount = balanceParam.AmountTier3DailyDeal;
				break;
			default:
				Debug.LogError("Wrong Random number while generating daily deal for MovieMagicForPopcorn: " + random);
				return;
		}

		dailyDealCard.SetMovieMagicForPopcorn(cost, amount, false);
	}

	/// <summary>
	/// Chooses a random unique decoration and a random amount within the unique cost row, and
	/// prices the deal per item.
	/// </summary>
	private static void SetUniqueDecoration(PopUpShopDealsElement dailyDealCard)
	{
		DecorationInfoParams balanceParam = Utils.GetRandomDecorationInfo(RarityLevel.unique);

		DecorCostDailyDealBalanceParams costBalanceParam = GlobalVars.Instance.decorCostDailyDealBalanceParams.FirstOrDefault(i => i.Rarity == "unique");

		if (costBalanceParam == null)
		{
			Debug.LogError("balanceParam == null for GlobalVars.Instance.decorCostDailyDealBalanceParamsBalanceParams.FirstOrDefault( i => i.Rarity == 'unique' )");
			return;
		}

		// AmountMax + 1 makes the maximum reachable. With min 1, max 3 and PopcornCost 5, an
		// amount of 3 costs 15.
		int amount = UnityEngine.Random.Range(costBalanceParam.AmountMin, costBalanceParam.AmountMax + 1);

		dailyDealCard.SetDecorationForPopcorn(costBalanceParam.PopcornCost * amount, amount, balanceParam.DecorationId, false);
	}

	/// <summary>
	/// Same as SetUniqueDecoration, but uses rare decorations and the "rare" cost row.
	/// </summary>
	private static void SetRareDecoration(PopUpShopDealsElement dailyDealCard)
	{
		DecorationInfoParams balanceParam = Utils.GetRandomDecorationInfo(RarityLevel.rare);

		DecorCostDailyDealBalanceParams costBalanceParam = GlobalVars.Instance.decorCostDailyDealBalanceParams.FirstOrDefault(i => i.Rarity == "rare");

		if (costBalanceParam == null)
		{
			Debug.LogError("balanceParam == null for GlobalVars.Instance.decorCostDailyDealBalanceParamsBalanceParams.FirstOrDefault( i => i.Rarity == 'rare' )");
			return;
		}

		int amount = UnityEngine.Random.Range(costBalanceParam.AmountMin, costBalanceParam.AmountMax + 1);

		dailyDealCard.SetDecorationForPopcorn(costBalanceParam.PopcornCost * amount, amount, balanceParam.DecorationId, false);
	}

	/// <summary>
	/// Runs every frame. The deal countdown can reach zero and reroll the deals here, and all timer
	/// and price labels are redrawn.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		SecondsUntillNewDeal -= Time.deltaTime;

		if (SecondsUntillNewDeal <= 0f)
		{
			UpdateDailyDeals();
		}

		float resumeTime = GetResumeTime();

		// Casting to int truncates, so 59.9 seconds shows as 59.
		HeaderTimerText.addedAfterText = Utils.FormatIntToUsualTimeString((int)SecondsUntillNewDeal, -1);
		HeaderTimerText.UpdateText();

		ResumesTimerText.addedAfterText = Utils.FormatIntToUsualTimeString((int) resumeTime, -1);
		ResumesTimerText.UpdateText();

		// The speed-up price is worked out from the whole seconds left on the resume timer.
		resetPriceMesh.text = Utils.CalculateSpeedUpPrice((int)resumeTime).ToString();
		resetResumesPriceText.text = Helper.GetCostView(GlobalVars.Instance.globalVarsBalanceParams.UpdateResumesPriceInPopcorn);
		int updateResumesPrice = GlobalVars.Instance.globalVarsBalanceParams.UpdateResumesPriceInPopcorn;

		// Colours the resume price by whether CheckResources reports enough for the popcorn price,
		// the second argument.
		if (Utils.CheckResources(0, updateResumesPrice, 0))
		{
			resetResumesPriceText.color = Constants.ColorConstants.ButtonEnoughValueColor;
		}
		else
		{
			resetResumesPriceText.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
		}

		// The marketing card purchase is shown only once the tutorial is completed.
		bool buyPrActive = GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted;
		buyMarketingCardParent.SetActive(buyPrActive);

		bool flag = false;
		if (staffCards.Any(t => t.IsCardUnlocked()))
		{
			flag = staffCards.Where(t => t.IsCardUnlocked()).All(t => t.textPartBottom.activeSelf);
		}

		// While the crew window is visible, the same test as the crew tab tap sends the player
		// back to the tab list with the filter pop-up open as soon as the timer expires or every
		// unlocked card shows its bottom text.
		if (crewTabWindow.gameObject.activeInHierarchy == true)
		{
			if (GetResumeTime() <= 0f || flag)
			{
				ShowMenu();
				crewTabWindow.ShowCrewFilterPopUp();
			}
		}
	}

	/// <summary>
	/// Seconds left on the resume timer, clamped to zero once `time` has passed.
	/// </summary>
	private float GetResumeTime()
	{
		float num = time - Time.time;
		if (num < 0f)
		{
			num = 0f;
		}
		return num;
	}

	/// <summary>
	/// Refreshes each element's state, then orders buildable elements first and by name within each
	/// group. The elements are laid out 340 apart: x = 0, 340, 680 and so on.
	/// </summary>
	private void SortBuildCards()
	{
		foreach (PopUpShopElement current in BuildingsShopElementsList)
		{
			current.CheckParams();
		}
		BuildingsShopElementsList = (from t in BuildingsShopElementsList
			orderby t.CanBuild() descending, t.name
			select t).ToList<PopUpShopElement>();
		foreach (PopUpShopElement current2 in BuildingsShopElementsList)
		{
			int num = BuildingsShopElementsList.IndexOf(current2);
			current2.transform.localPosition = new Vector3((float)(340 * num), 0f, 0f);
		}
	}

	/// <summary>
	/// Restores saved deals by index. A count mismatch or an expired countdown rerolls them instead
	/// of loading. Saved price, amount and Used flag are applied as stored, with no new random
	/// draw.
	/// </summary>
	public void LoadInfoAboutDailyDeals(int secondsUntillNewDeal, List<DailyDealInfo> currentDailyDeals)
	{
		if (DailyDealCards.Count != currentDailyDeals.Count)
		{
			Debug.LogWarningFormat("DailyDealCards.Count({0}) != currentDailyDeals.Count({1}) while loading save file. Ignoring saved info", DailyDealCards.Count, currentDailyDeals.Count);
			UpdateDailyDeals();
			return;
		}

		SecondsUntillNewDeal = secondsUntillNewDeal;

		if (SecondsUntillNewDeal <= 0f)
		{
			UpdateDailyDeals();
			return;
		}

		for (int i = 0; i < DailyDealCards.Count; i++)
		{
			PopUpShopDealsElement card = DailyDealCards[i];

			card.ClearDailyDealType();

			DailyDealInfo currentDailyDeal = currentDailyDeals[i];

			switch (currentDailyDeal.DealType)
			{
				case DailyDealType.DollarsForPopcorn:
					card.SetDollarsForPopcorn(currentDailyDeal.Price, currentDailyDeal.Amount, currentDailyDeal.Used);
					break;
				case DailyDealType.MovieMagicForPopcorn:
					card.SetMovieMagicForPopcorn(currentDailyDeal.Price, currentDailyDeal.Amount, currentDailyDeal.Used);
					break;
				case DailyDealType.UniqueDecorationForPopcorn:
				// Unique and rare decoration deals restore through the same setter, since the
				// saved DecorId already identifies the decoration.
				case DailyDealType.RareDecorationForPopcorn:
					card.SetDecorationForPopcorn(currentDailyDeal.Price, currentDailyDeal.Amount, currentDailyDeal.DecorId, currentDailyDeal.Used);
					break;
				case DailyDealType.PrCardForDollars:
					card.SetPrCardForDollars(currentDailyDeal.Price, currentDailyDeal.Used);
					break;
				default:
					Debug.LogError("Trying to set Daily Deal of unknown type while loading save: " + currentDailyDeal.DealType);
					break;
			}
		}
	}

}
