/*
 * Drives the crate popup, where crowbars are bought and spent to open a crate for a crafting item,
 * in a normal mode priced by PriceDollar and a premium mode priced by PricePopcorn. ShowMenu picks
 * the mode, grants a crowbar when opened for a workshop order, builds the decoration list and
 * hands the crate controller callbacks for the count, the reward roll and the reward result. Each
 * reward spends one crowbar of the mode and switches the title and buttons between the opened,
 * bought and broken states. A coroutine rotates a hint text and setting image every thirty
 * seconds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts.GameInitialization;
using CodeStage.AntiCheat.ObscuredTypes;
using static Constants;
using UnityEngine;

public class PopUpGacha : PopUpBase
{
	/// <summary>
	/// Picks the balance row for the current main office level and mode: GachaType value 0 for
	/// normal, Premium for premium. First throws if no row matches.
	/// </summary>
	private GachaParams CurrentBalanceParams
	{
		get
		{
			return GlobalVars.Instance.gachaBalanceParams.First(
				t => (int)t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel
				     &&
				     ((int)t.GachaType == 0 && !_isPremium || t.GachaType == GachaType.Premium && _isPremium));
		}
	}

	private int Price
	{
		get
		{
			return _isPremium ? (int)CurrentBalanceParams.PricePopcorn : (int)CurrentBalanceParams.PriceDollar;
		}
	}

	public GachaCrateController Box;
	public tk2dTextMesh TitleText;
	public GameObject ExitButton;
	public GameObject BuyCrowbarButton;

	public GameObject SwitchToPremiumWindowButton;
	public GameObject SwitchToPremiumWindow;
	public tk2dTextMesh PriceText;
	public tk2dTextMesh SecondStateText;
	public GetTextFromFile ChanceOfItemFromDecorationListText;

	public GameObject DecorationInfoPrefab;
	public tk2dUIScrollableArea DecorationsScrollArea;
	public Transform DecorationsScrollParent;

	public GameObject LeftDecorImage;
	public GameObject RightDecorImage;
	public GameObject CrowbarImage;
	public GameObject DollarImage;

	public GameObject LeftPremiumDecorImage;
	public GameObject RightPremiumDecorImage;

	public GameObject LeftPremiumPopcornImage;
	public GameObject RightPremiumPopcornImage;
	public GameObject PremiumCrowbarImage;
	public GameObject PopcornImage;

	public tk2dTextMesh HelperWindowTitleText;

	public GameObject ScriptwritersOffice;
	public GameObject Hangar;
	public GameObject VfxOffice;

	public List<GameObject> SettingsList;
	public GameObject DarkBackground;

	private List<int> _decorationsIdsList = new List<int>();

	private int _crowbarsCount;
	private int _crowbarsPremiumCount;
	private bool _isPremium;
	private int _decorationId;
	private BuildingWorkshop _town;
	private CameraStates _prevCameraStates;

	/// <summary>
	/// Excludes the crowbar that ShowMenu added for a workshop order while that order is still
	/// pending in the mode shown. For example, 2 stored with an open order reports 1.
	/// </summary>
	public int CrowbarsCount
	{
		get
		{
			int count = _crowbarsCount;
			if (_town != null && !_isPremium)
			{
				count--;
			}
			return count;
		}
	}

	public int CrowbarsPremiumCount
	{
		get
		{
			int count = _crowbarsPremiumCount;
			if (_town != null && _isPremium)
			{
				count--;
			}
			return count;
		}
	}

	protected override void CheckTap(GameObject go)
	{
		if (go == ExitButton || go == gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			CloseMenu();
		}
		else if (go == BuyCrowbarButton)
		{
			// A purchase spends the price, calls GetReward on the crate and adds one crowbar to
			// the mode's counter. It then switches to the bought state and saves.
			if (_isPremium)
			{
				if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(Price, BuyCrowbarButton))
				{
					Messenger<string>.Broadcast("Make a noise", "acceptButton");
					Utils.ChangeStars(-Price);
					AnalyticsManager.Instance.GachaPremiumCrowbarBuy(Price);
					Box.GetReward();
					_crowbarsPremiumCount++;
					SetSecondState();
					NewSaveManager.SaveGameInfosByEvents();
				}
			}
			else if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(Price, BuyCrowbarButton))
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				Utils.ChangeMoney(-Price);
				AnalyticsManager.Instance.GachaNormalCrowbarBuy(Price);
				Box.GetReward();
				_crowbarsCount++;
				SetSecondState();
				NewSaveManager.SaveGameInfosByEvents();
			}
		}
		else if (go == SwitchToPremiumWindowButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			CloseMenu();
			ShowMenu(null, true);
		}
	}

	/// <summary>
	/// Undoes the state that ShowMenu set: restores the camera state and takes back the order
	/// crowbar if it was never used.
	/// </summary>
	public override void CloseMenu()
	{
		// A saved learning state is replaced on close: by menu when other menus remain open, by
		// normal when this is the only one.
		if (GlobalVars.Instance.CurrentMenusList.Count > 1 &&
		    _prevCameraStates == CameraStates.learning)
		{
			_prevCameraStates = CameraStates.menu;
		}
		if (GlobalVars.Instance.CurrentMenusList.Count == 1 &&
		    _prevCameraStates == CameraStates.learning)
		{
			_prevCameraStates = CameraStates.normal;
		}

		gameObject.SetActive(false);
		GlobalVars.Instance.cameraStates = _prevCameraStates;
		Box.GetReward();
		_decorationsIdsList.Clear();
		// OnGetReward clears _town after finishing the order, so this only removes a crowbar that
		// was granted but not spent.
		if (_town != null)
		{
			if (_isPremium)
			{
				_crowbarsPremiumCount--;
			}
			else
			{
				_crowbarsCount--;
			}
		}
		// Refreshes the craft popups beneath so they reflect any item gained here.
		if (GlobalVars.Instance.CurrentMenusList.Contains(GlobalVars.Instance.popUpCraftDecorationsInfo.gameObject))
		{
			GlobalVars.Instance.popUpCraftDecorationsInfo.RecreateDecorations();
		}
		if (GlobalVars.Instance.CurrentMenusList.Contains(GlobalVars.Instance.popUpCraftDecorations.gameObject))
		{
			GlobalVars.Instance.popUpCraftDecorations.ShowMenu();	
		}

		// Reset so the next plain ShowMenu no longer steers rewards and lists toward this
		// decoration.
		_decorationId = 0;
	}

	/// <summary>
	/// With a town, one crowbar is granted for that order and the given ids replace the shown list.
	/// With isPremium null, the mode is taken from the counters.
	/// </summary>
	public void ShowMenu(BuildingWorkshop town = null, bool? isPremium = null, List<int> decorationsIdsList = null)
	{
		if (!GameUIManager.tutorialController.GachaTriggerShowed)
		{
			GameUIManager.tutorialController.StartNextQuest("Trigger Gacha");
			GameUIManager.tutorialController.GachaTriggerShowed = true;
			NewSaveManager.SaveGameInfosByEvents();
		}
		_town = town;
		if (isPremium != null)
		{
			_isPremium = (bool)isPremium;
		}
		if (_town != null)
		{
			if (_isPremium)
			{
				_crowbarsPremiumCount++;
			}
			else
			{
				_crowbarsCount++;
			}
			_decorationsIdsList.Clear();
			if (decorationsIdsList != null)
			{
				_decorationsIdsList.AddRange(decorationsIdsList);
			}
		}
		if (isPremium == null)
		{
			// With no crowbars at all the mode is a coin flip; otherwise normal crowbars take
			// precedence over premium ones.
			if (_crowbarsCount == 0 && _crowbarsPremiumCount == 0)
			{
				_isPremium = Helper.Random.Next(0, 2) == 1;
			}
			else if (_crowbarsCount != 0)
			{
				_isPremium = false;
			}
			else if (_crowbarsPremiumCount != 0)
			{
				_isPremium = true;
			}
		}
		SwitchToPremiumWindow.SetActive(!_isPremium);
		ChangeViewDependsOnPremiumState();
		// Captured before base.ShowMenu so that CloseMenu can restore the camera state from before
		// this popup.
		_prevCameraStates = GlobalVars.Instance.cameraStates;
		base.ShowMenu();
		// With crowbars on hand the crate opens in the bought state; otherwise only the buy button
		// shows.
		if ((_crowbarsCount > 0 && !_isPremium) ||
		    (_crowbarsPremiumCount > 0 && _isPremium))
		{
			SetFirstState();
			SetSecondState();
		}
		else
		{
			SetFirstState();
		}

		UpdateDecorations();
		CreateDecorationsPlanes();

		// Reset so that the hint coroutine's first pick only has to differ from none.
		_prevSetting = Setting.none;
		StartCoroutine(ShowHelpInfo());
	}

	/// <summary>
	/// Opens for one target decoration: unique rarity selects premium mode and any other rarity
	/// selects normal. The id also steers GetRewardItemInfo and the decoration list.
	/// </summary>
	public void ShowMenu(int decorationId)
	{
	    _decorationId = decorationId;
		DecorationParams decor =
			GlobalVars.Instance.decorParams.First(t => (int) t.decorId == _decorationId);
		if (decor.rarity == RarityLevel.unique)
		{
			_isPremium = true;
		}
		else
		{
			_isPremium = false;
		}
		ShowMenu(isPremium: _isPremium);
	}

	private void ChangeViewDependsOnPremiumState()
	{
		LeftDecorImage.SetActive(false);
		RightDecorImage.SetActive(false);
		CrowbarImage.SetActive(false);
		DollarImage.SetActive(false);
		LeftPremiumDecorImage.SetActive(false);
		RightPremiumDecorImage.SetActive(false);

		LeftPremiumPopcornImage.SetActive(false);
		RightPremiumPopcornImage.SetActive(false);
		PremiumCrowbarImage.SetActive(false);
		PopcornImage.SetActive(false);

		if (_isPremium)
		{
			LeftPremiumDecorImage.SetActive(true);
			RightPremiumDecorImage.SetActive(true);
			LeftPremiumPopcornImage.SetActive(true);
			RightPremiumPopcornImage.SetActive(true);
			PremiumCrowbarImage.SetActive(true);
			PopcornImage.SetActive(true);
		}
		else
		{
			LeftDecorImage.SetActive(true);
			RightDecorImage.SetActive(true);
			CrowbarImage.SetActive(true);
			DollarImage.SetActive(true);
		}
	}

	/// <summary>
	/// Passed to the crate as a delegate, so it reads the counter of whichever mode is current at
	/// call time.
	/// </summary>
	private int GetCrowbarsCount()
	{
		return _isPremium ? _crowbarsPremiumCount : _crowbarsCount;
	}

	/// <summary>
	/// Called by the crate when a reward is taken. It spends one crowbar of the current mode, then
	/// shows the bought state if any remain or the broken state if none remain. A pending workshop
	/// order is finished and dropped.
	/// </summary>
	private void OnGetReward()
	{
		Messenger.Broadcast("usingOrderDelivery");
		if (_isPremium)
		{
			_crowbarsPremiumCount--;
		}
		else
		{
			_crowbarsCount--;
		}

		if ((_crowbarsCount > 0 && !_isPremium) ||
		    (_crowbarsPremiumCount > 0 && _isPremium))
		{
			SetFirstState();
			SetSecondState();
		}
		else
		{
			SetThirdState();
		}
		if (_town != null)
		{
			_town.FinishOrder();
			_town = null;
		}
		NewSaveManager.SaveGameInfosByEvents();
	}

	private void SetFirstState()
	{
		TitleText.text = Utils.FindTextInLocKit("gacha_header_open");
		PriceText.text = Helper.GetCostView(Price);
		BuyCrowbarButton.SetActive(true);
		SecondStateText.gameObject.SetActive(false);
		// Hands the crate the count, roll and reward callbacks together with the current mode.
		Box.SetParams(GetCrowbarsCount, OnGetReward, GetRewardItemInfo, _isPremium);
	}

	private void SetSecondState()
	{
		BuyCrowbarButton.SetActive(false);
		SecondStateText.gameObject.SetActive(true);
		TitleText.text = Utils.FindTextInLocKit("gacha_header_bought");
		Box.RefreshBox();
	}

	private void SetThirdState()
	{
		TitleText.text = Utils.FindTextInLocKit("gacha_header_broken");
		BuyCrowbarButton.SetActive(true);
		SecondStateText.gameObject.SetActive(false);
	}

	/// <summary>
	/// Keeps an existing list only while crowbars of the current mode remain, so a list passed in
	/// for a workshop order survives. Otherwise a fresh list is drawn.
	/// </summary>
	private void UpdateDecorations()
	{
		if ((_crowbarsCount > 0 && !_isPremium) ||
		    (_crowbarsPremiumCount > 0 && _isPremium))
		{
			if (_decorationsIdsList.Count != 0)
			{
				return;
			}
		}
		_decorationsIdsList.Clear();
		_decorationsIdsList.AddRange(GetDecorationsList(_isPremium));
	}

	private void CreateDecorationsPlanes()
	{
		// Old planes are cleared so that repeated ShowMenu calls do not stack them.
		var children = new List<Transform>();
	    for (int i = 0; i < DecorationsScrollParent.transform.childCount; ++i)
	    {
	        Transform child = DecorationsScrollParent.transform.GetChild( i );
	        children.Add( child );
	    }
		children.ForEach(t => Destroy(t.gameObject));

		const int distance = 265;
	    int iter = 0;
	    foreach (int decorId in _decorationsIdsList)
		{
			DecorationParams decor =
				GlobalVars.Instance.decorParams.First(t => (int) t.decorId == decorId);
			var objPlane = Instantiate(DecorationInfoPrefab);
			objPlane.SetActive(true);
			objPlane.transform.parent = DecorationsScrollParent;
			const int startPosX = -83;
			// Planes are laid out left to right, 265 apart, starting at -83; the third lands at
			// -83 + 2*265 = 447.
			objPlane.transform.localPosition = new Vector3(startPosX + distance*iter, 0, -1);
			objPlane.transform.localScale = Vector3.one;
			var decorationInfo = objPlane.GetComponent<GachaDecorationInfo>();
			decorationInfo.SetParams(decor);
			iter++;
		}
		const int defaultScrollLength = 365;
		// Length grows by one spacing for each plane past three, so 4 planes give 365 + 265 = 630.
		// One or zero planes use 1.
		DecorationsScrollArea.ContentLength = iter > 1 ? defaultScrollLength + (iter - 3)*distance : 1;
	}

	/// <summary>
	/// Rolls 1 to 100 in up to three steps. First it tries a part still needed for the target
	/// decoration, then a part of one of the shown decorations, and otherwise a random item of a
	/// rolled rarity.
	/// </summary>
	private CraftItemParams GetRewardItemInfo()
	{
		CraftItemParams item;

		int rGenWin = Helper.Random.Next(1, 101);

		// This branch needs a target decoration with fewer than 4 items crafted. For example,
		// ChanceRightItem 30 with a roll of 25 qualifies.
		if (rGenWin <= CurrentBalanceParams.ChanceRightItem &&
		    _decorationId != 0 && Utils.GetItemsCountForDecorationCraft(_decorationId) < 4)
		{
			Debug.Log("ITEM FROM DECORATION");
			ObscuredInt rDecorId = _decorationId;
			List<PartType> neededPartTypeList = Utils.GetNeededItemsPartTypesForDecorationCraft(_decorationId);
			PartType rPartType =
				neededPartTypeList[Helper.Random.Next(0, neededPartTypeList.Count)];
			item = new CraftItemParams {ItemId = rDecorId, ItemPartType = rPartType};
		}
		else
		{
			int rGenDecor = Helper.Random.Next(1, 101);

			if (rGenDecor <= CurrentBalanceParams.ChanceDecor)
			{
				Debug.Log("ITEM FROM DECORATIONS");
				RarityLevel rNeededRarity;
				int rGenRarity = Helper.Random.Next(1, 101);
				// Premium rolls rare or unique and normal rolls common or rare. For example,
				// CommonItemsChance 70 with a roll of 71 gives rare.
				if (_isPremium)
				{
					if (rGenRarity <= CurrentBalanceParams.RareItemsChance)
					{
						rNeededRarity = RarityLevel.rare;
					}
					else
					{
						rNeededRarity = RarityLevel.unique;
					}
				}
				else
				{
					if (rGenRarity <= CurrentBalanceParams.CommonItemsChance)
					{
						rNeededRarity = RarityLevel.common;
					}
					else
					{
						rNeededRarity = RarityLevel.rare;
					}
				}

				//вывод из рандомной декорации
				List<DecorationParams> setParams =
					GlobalVars.Instance.decorParams.Where(t => _decorationsIdsList.Contains((int)t.decorId) && t.rarity == rNeededRarity).ToList();
				
				// Picks uniformly among the shown decorations of the rolled rarity, then a part
				// type from the balance table for that rarity.
				DecorationParams decor = setParams[Helper.Random.Next(0, setParams.Count)];

				//вывод случайной детали декорации из полученого параметра

				ObscuredInt rDeckorId = decor.decorId;
				PartType rPartType = Utils.GetRandomPartTypeFromBalanceTable(decor.rarity);
				item = new CraftItemParams { ItemId = rDeckorId, ItemPartType = rPartType };
			}
			else
			{
                Debug.Log("RANDOM ITEM");
                RarityLevel rNeededRarity;
                int rGenRarity = Helper.Random.Next(1, 101);
                if (_isPremium)
                {
                    if (rGenRarity <= CurrentBalanceParams.RareItemsChance)
                    {
                        rNeededRarity = RarityLevel.rare;
                    }
                    else
                    {
                        rNeededRarity = RarityLevel.unique;
                    }
                }
                else
                {
                    if (rGenRarity <= CurrentBalanceParams.CommonItemsChance)
                    {
                        rNeededRarity = RarityLevel.common;
                    }
                    else
                    {
                        rNeededRarity = RarityLevel.rare;
                    }
                }
				item = Utils.GetRandomItemInfo(rNeededRarity, Setting.none);
			}
		}

		return item;
	}

	/// <summary>
	/// Sets both counters directly, replacing whatever they held.
	/// </summary>
	public void LoadInfo(int crowbarsCount, int crowbarsPremiumCount)
	{
		_crowbarsCount = crowbarsCount;
		_crowbarsPremiumCount = crowbarsPremiumCount;
	}

	/// <summary>
	/// The higher rarity comes first: unique then rare for premium, rare then common for normal.
	/// </summary>
	public List<int> GetDecorationsList(bool isPremium)
	{
		var result = new List<int>();

		if (isPremium)
		{
			result.AddRange(GetDecorationsListByRarity(RarityLevel.unique));
			result.AddRange(GetDecorationsListByRarity(RarityLevel.rare));
		}
		else
		{
			result.AddRange(GetDecorationsListByRarity(RarityLevel.rare));
			result.AddRange(GetDecorationsListByRarity(RarityLevel.common));
		}

		return result;
	}

	/// <summary>
	/// Picks two decorations of one rarity. The target decoration comes first if it has that
	/// rarity, then others ordered by how many of their items are already crafted, 3 down to 0,
	/// shuffled within each count.
	/// </summary>
	private List<int> GetDecorationsListByRarity(RarityLevel rarity)
	{
		var result = new List<int>();
		var setParams = new List<DecorationParams>();

		if (_decorationId != 0)
		{
			var decor = GlobalVars.Instance.decorParams.First(t =>(int)t.decorId == _decorationId);
			if (decor.rarity == rarity)
			{
				setParams.Add(decor);
			}
		}

		// For example, if the target matches and two others have 3 items, the target plus one of
		// those two are taken.
		for (int needDetailsCount = 3; needDetailsCount >= 0; needDetailsCount--)
		{
			if (setParams.Count == 2)
			{
				break;
			}

			var temp = GlobalVars.Instance.decorParams
					.Where(t => t.rarity == rarity && (int)t.decorId != _decorationId)
					.Where(t => Utils.GetItemsCountForDecorationCraft(t.decorId) == needDetailsCount).ToList();
			Utils.Shuffle(temp);			

			for (int i = 0; i < 2; i++)
			{
				if (setParams.Count == 2)
				{
					break;
				}

				if (temp.Count > 0)
				{
					setParams.Add(temp[0]);
					temp.RemoveAt(0);
				}
			}
		}

		// Moves the picks into the result in order, with the target first when it was added.
		for (int i = 0; i < 2; i++)
		{
			var appropriateDecoration = setParams[0];
			result.Add(appropriateDecoration.decorId);
			setParams.Remove(appropriateDecoration);
		}
		return result;
	}

    /// <summary>
    /// Each frame recolours the price by affordability, checking the second resource argument in
    /// premium mode and the first in normal mode. It also dims the background when more than one
    /// menu is open.
    /// </summary>
    protected override void Update()
    {
        base.Update();
	    if (_isPremium)
	    {
		    int price = Price;

		    if (Utils.CheckResources(0, price, 0))
		    {
				PriceText.color = ColorConstants.ButtonEnoughValueColor;
		    }
			else
			{
			    PriceText.color = ColorConstants.ButtonNotEnoughValueColor;
		    }
	    }
		else if (Utils.CheckResources(Price, 0, 0))
	    {
		    PriceText.color = ColorConstants.ButtonEnoughValueColor;
	    }
	    else
			{
		    PriceText.color = ColorConstants.ButtonNotEnoughValueColor;
	    }
	    DarkBackground.SetActive(GlobalVars.Instance.CurrentMenusList.Count > 1);
    }

	private Setting _prevSetting = Setting.none;
	/// <summary>
	/// Loops until the popup's coroutines stop. Every 30 seconds of frame time it draws a setting
	/// different from the one shown last and fills the hint text and images for it.
	/// </summary>
	private IEnumerator ShowHelpInfo()
	{
		float timeToChangeRarity = 30f;
		float currentTime = 0;
		var setting = Setting.none;
		while (true)
		{
			if (currentTime <= 0)
			{
				currentTime = timeToChangeRarity;

				while (_prevSetting == setting)
				{
					setting = (Setting)Helper.Random.Next(0, 6);
				}
				_prevSetting = setting;

				HelperWindowTitleText.text = Utils.FindTextInLocKit("gacha_tooltip");
				HelperWindowTitleText.text = HelperWindowTitleText.text.Replace(
					"%setting", Utils.FindTextInLocKit(Utils.GetLockitSettingTextCode(setting)));
				HelperWindowTitleText.text = HelperWindowTitleText.text.Replace(
					"%contractBuidling", Utils.FindTextInLocKit(Utils.GetLockitBuildingTextCodeForSetting(setting)));

				ShowBuildingImage(setting);

				foreach (var settingImage in SettingsList)
				{
					// SettingsList is matched to settings by index, so its order must follow the
					// Setting values.
					settingImage.SetActive((int)setting == SettingsList.IndexOf(settingImage));
				}
			}
			
			currentTime -= Time.deltaTime;
			yield return 0;
		}
	}

	/// <summary>
	/// Hides all three building images, then shows the one paired with the setting; any other value
	/// leaves all of them hidden.
	/// </summary>
	public void ShowBuildingImage(Setting setting)
	{
		ScriptwritersOffice.SetActive(false);
		Hangar.SetActive(false);
		VfxOffice.SetActive(false);
		switch (setting)
		{
			case Setting.Adventure:
			case Setting.War:
				Hangar.SetActive(true);
				break;
			case Setting.Space:
			case Setting.Fantasy:
				VfxOffice.SetActive(true);
				break;
			case Setting.Historical:
			case Setting.Modern:
				ScriptwritersOffice.SetActive(true);
				break;
		}
	}

	/// <summary>
	/// Stops the hint loop, which otherwise never ends on its own.
	/// </summary>
	void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
