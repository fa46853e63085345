/*
 * Runs the pop-up for managing a town's fan club that is already built. It shows the club's level
 * and movie magic boost, offers the next upgrade, and allows demolition after a confirmation.
 * ShowMenu binds a BuildingFanClub and a town id. If the pop-up is already open, for example while
 * stepping between towns with arrow keys or buttons, it slides out and back in from the opposite
 * side. Taps arrive through the "Tap on target" message, and Update polls the keyboard and
 * re-colours the upgrade cost every frame. Switching towns goes through GlobalVars.MapMenu using
 * _currentTownId.
 */
using static Constants;
using UnityEngine;

public class PopUpFanClubMenu : MonoBehaviour
{
	/// <summary>
	/// Both fields are set by ShowMenu. Update, CheckTap and the menu helpers read _fanClub, so
	/// ShowMenu must run before the pop-up is active.
	/// </summary>
	private BuildingFanClub _fanClub;
	private string _currentTownId;

	public GameObject ExitButton;
	public GameObject SmallTownTextGameObject;
	public GameObject BigTownTextGameObject;
	public tk2dTextMesh NameText;
	public tk2dSprite ImageSprite;

	/// <summary>
	/// The Top sprites show the current level. The other three show the level the upgrade leads to.
	/// </summary>
	public GameObject FanClubLevel1TopImageSprite;
	public GameObject FanClubLevel2TopImageSprite;
	public GameObject FanClubLevel3TopImageSprite;
	public GameObject FanClubLevel1ImageSprite;
	public GameObject FanClubLevel2ImageSprite;
	public GameObject FanClubLevel3ImageSprite;

	public GameObject FanClubUpgradeInfoState;
	public GameObject FanClubUpgradeBuyState;

	public GameObject OpenBuyFanClubUpgradeButton;
	public GameObject BackFanClubUpgradeButton;
	public GameObject BuyFanClubUpgradeButton;
	public GameObject DestroyFanClubButton;

	public GameObject ClickBackground;
	public GameObject TappedClickBackground;
	public GameObject NoClickBackground;
	public GameObject PlusImage;
	public tk2dTextMesh MoneyText;

	public tk2dTextMesh CostText;
	public GameObject UpgradeInfoText;
	public GameObject UpgradeBuyButton;
	public tk2dTextMesh UpgradeInfoTextMesh;
	public tk2dTextMesh UpgradeDescriptionInfoTextMesh;

	public GameObject BlockedUpgrade;

	public GameObject ColliderLeft;
	public GameObject ColliderRight;

	public GameObject RightButton;
	public GameObject LeftButton;

	public void OnEnable()
	{
		Messenger<GameObject>.AddListener ("Tap on target", CheckTap);
	}
	public void OnDisable()
	{
		Messenger<GameObject>.RemoveListener ("Tap on target", CheckTap);
	}

	/// <summary>
	/// toTheRight chooses the slide direction. If the pop-up is already open, the hide animation
	/// runs and its callback starts the matching show animation. Otherwise the pop-up only slides
	/// in. All content below is replaced in the same call, so the outgoing slide already shows the
	/// new town.
	/// </summary>
	public void ShowMenu(string townId, string townName, bool isBigTown, BuildingFanClub fanClub, bool toTheRight = true)
	{
		_currentTownId = townId;
		if (toTheRight)
		{
			if (gameObject.activeSelf)
			{
				PlayHideMenuAnimationRight();
			}
			else
			{
				PlayShowMenuAnimationRight();
			}
		}
		else
		{
			if (gameObject.activeSelf)
			{
				PlayHideMenuAnimationLeft();
			}
			else
			{
				PlayShowMenuAnimationLeft();
			}
		}
		gameObject.SetActive(true);
		_fanClub = fanClub;

		// At level 1 the upgrade title uses key id39, and at any other level id41. The (int) cast
		// drops any fractional part of the next-level boost.
		UpgradeInfoTextMesh.text = (_fanClub.FanClubLevel == 1) ? Utils.FindTextInLocKit("menu_research_id39") : Utils.FindTextInLocKit("menu_research_id41");
		UpgradeDescriptionInfoTextMesh.text = Utils.FindTextInLocKit("map_boost_fanclub");
		UpgradeDescriptionInfoTextMesh.text = UpgradeDescriptionInfoTextMesh.text.Replace("%moviemagicboost%", "+" + (int)_fanClub.NextLevelMovieMagicBoost);

		ImageSprite.SetSprite(ResourceInfoDefiner.GetResourceName(townId + "_town"));
		NameText.text = townName;

		SmallTownTextGameObject.SetActive(!isBigTown);
		SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
		SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapSmallCityBoost);
		BigTownTextGameObject.SetActive(isBigTown);
		BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
		BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = BigTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapBigCityBoost);

		// The info panel is deactivated first so that EnableInfoUpgradeMenu's guarded block always
		// runs. OnInfoAnimationEnd then hides the buy button at once rather than waiting for a
		// slide.
		FanClubUpgradeInfoState.SetActive(false);
		EnableInfoUpgradeMenu();
		OnInfoAnimationEnd();
		CheckSwitchButtonsState();
		UpdateTopBuildingImage();
	}

	/// <summary>
	/// Sets the cost colour from the current resources on every frame, then polls the keyboard.
	/// </summary>
	private void Update()
	{
		if (Utils.CheckResources(_fanClub.UpgradeCost))
		{
			CostText.color = ColorConstants.ButtonEnoughValueColor;
		}
		else
		{
			CostText.color = ColorConstants.ButtonNotEnoughValueColor;
		}

		CheckButtonClick();
	}

	/// <summary>
	/// A or Left Arrow moves left, and D or Right Arrow moves right, each on key release. A key
	/// works only while its on-screen button is active, so keys and buttons follow the same rules.
	/// </summary>
	private void CheckButtonClick()
	{
		if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
		{
			if (LeftButton.activeInHierarchy)
			{
				ChooseLeftBuilding();
			}
		}
		if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
		{
			if (RightButton.activeInHierarchy)
			{
				ChooseRightBuilding();
			}
		}
	}
	
	/// <summary>
	/// Passes the current town id to MapMenu, which picks the neighbouring town with a fan club.
	/// </summary>
	private void ChooseLeftBuilding()
	{
		Messenger<string>.Broadcast("Make a noise", "acceptButton");
		GlobalVars.Instance.MapMenu.SelectTownWithFanClubOnLeft(_currentTownId);
	}

	private void ChooseRightBuilding()
	{
		Messenger<string>.Broadcast("Make a noise", "acceptButton");
		GlobalVars.Instance.MapMenu.SelectTownWithFanClubOnRight(_currentTownId);
	}

	/// <summary>
	/// Unlike the buy pop-up, tapping an object named "Blocked Card" does not close this one.
	/// </summary>
	private void CheckTap (GameObject go)
	{
		if (go == ExitButton || go == gameObject || go == ColliderLeft || go == ColliderRight)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			gameObject.SetActive(false);
		}
		else if (go == OpenBuyFanClubUpgradeButton)
		{
			// At the maximum upgrade the buy view does not open and no sound plays.
			if (!_fanClub.IsMaxUpgradeFanClub())
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				EnableBuyUpgradeMenu();
			}
		}
		else if (go == BackFanClubUpgradeButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			EnableInfoUpgradeMenu();
		}
		else if (go == BuyFanClubUpgradeButton)
		{
			if (_fanClub.CanUpgradeFanClub(BuyFanClubUpgradeButton))
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				// After the upgrade, the texts are rebuilt for the new level and the new level is
				// broadcast. EnableInfoUpgradeMenu then slides back to the info view, which is
				// inactive at this point, and the game is saved last.
				_fanClub.UpgradeFanClub(BuyFanClubUpgradeButton);
				UpgradeInfoTextMesh.text = (_fanClub.FanClubLevel == 1) ? Utils.FindTextInLocKit("menu_research_id39") : Utils.FindTextInLocKit("menu_research_id41");
				UpgradeDescriptionInfoTextMesh.text = Utils.FindTextInLocKit("map_boost_fanclub");
				UpgradeDescriptionInfoTextMesh.text = UpgradeDescriptionInfoTextMesh.text.Replace("%moviemagicboost%", "+" + (int)_fanClub.NextLevelMovieMagicBoost);
				Messenger<string, int>.Broadcast("upgradeTown", "FanClub", _fanClub.FanClubLevel);
				EnableInfoUpgradeMenu();
				UpdateTopBuildingImage();
				NewSaveManager.SaveGameInfosByEvents();
			}
		}
		else if (go == DestroyFanClubButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			// Demolition waits for the confirmation pop-up, which reports its answer to
			// OnDestroyMenuResult.
			GlobalVars.Instance.popUpDeleteMapUpgrade.ShowMenu(OnDestroyMenuResult);
		}
		else if (go == RightButton)
		{
			ChooseRightBuilding();
		}
		else if (go == LeftButton)
		{
			ChooseLeftBuilding();
		}
	}

	private void OnDestroyMenuResult(bool needDestroy)
	{
		if (needDestroy)
		{
			Destroy();
		}
	}
	
	/// <summary>
	/// The root is deactivated before EnableInfoUpgradeMenu runs, so activeInHierarchy is false and
	/// the info and buy panels are reset while the pop-up is hidden.
	/// </summary>
	private void Destroy()
	{
		_fanClub.DestroyFanClub();
		gameObject.SetActive(false);
		EnableInfoUpgradeMenu();
	}

	/// <summary>
	/// Each arrow button is shown only if MapMenu reports a town with a fan club in that direction.
	/// </summary>
	private void CheckSwitchButtonsState()
	{
		LeftButton.SetActive(GlobalVars.Instance.MapMenu.CanSelectTownWithFanClubOnLeft(_currentTownId));
		RightButton.SetActive(GlobalVars.Instance.MapMenu.CanSelectTownWithFanClubOnRight(_currentTownId));
	}

	private void EnableBuyUpgradeMenu()
	{
		if (!FanClubUpgradeBuyState.activeInHierarchy)
		{
			FanClubUpgradeInfoState.SetActive(false);
			FanClubUpgradeBuyState.SetActive(true);
			// The cost text is filled only when the buy view opens, while its colour is updated
			// every frame.
			CostText.text = Helper.GetCostView(_fanClub.UpgradeCost);
			UpgradeBuyButton.SetActive(true);
			
			Coroutiner.StartCoroutine(Utils.SlideX(UpgradeInfoText.transform, new Vector3(434, UpgradeInfoText.transform.localPosition.y, -40), 0, -350, -350, .2f, .1f, null));
			Coroutiner.StartCoroutine(Utils.SlideX(UpgradeBuyButton.transform, new Vector3(-434, UpgradeBuyButton.transform.localPosition.y, -40), 350, 0, 0, .2f, .1f, null));
		}
	}
	private void EnableInfoUpgradeMenu()
	{
		// The lock shows when the club has reached the level that GlobalVars.MapFanLvl allows and
		// can still be upgraded. For example, with level 2 and MapFanLvl 2 it is locked. At the
		// maximum upgrade it is never locked.
		if (_fanClub.FanClubLevel >= (int)GlobalVars.Instance.MapFanLvl && !_fanClub.IsMaxUpgradeFanClub())
		{
			BlockedUpgrade.SetActive(true);
		}
		else
		{
			BlockedUpgrade.SetActive(false);
		}

		if (!FanClubUpgradeInfoState.activeInHierarchy)
		{
			FanClubUpgradeInfoState.SetActive(true);
			FanClubUpgradeBuyState.SetActive(false);
			FanClubLevel1ImageSprite.SetActive(false);
			FanClubLevel2ImageSprite.SetActive(false);
			FanClubLevel3ImageSprite.SetActive(false);
			
			MoneyText.text = Utils.FindTextInLocKit("map_boost_fanclub");
			MoneyText.text = MoneyText.text.Replace("%moviemagicboost%", "+" + _fanClub.MovieMagicBoost);
			
			// Each level shows the image of the level above it: 1 shows the level 2 image, and 2
			// shows the level 3 image. Level 3 also shows the level 3 image, because there is
			// nothing above it.
			if (_fanClub.FanClubLevel == 1)
			{
				FanClubLevel2ImageSprite.SetActive(true);
			}
			if (_fanClub.FanClubLevel == 2)
			{
				FanClubLevel3ImageSprite.SetActive(true);
			}
			if (_fanClub.FanClubLevel == 3)
			{
				FanClubLevel3ImageSprite.SetActive(true);
			}

			// At level 3 the backgrounds that can be clicked and the plus sign are swapped for the
			// background that cannot be clicked.
			if (_fanClub.FanClubLevel == 3)
			{
				ClickBackground.SetActive(false);
				TappedClickBackground.SetActive(false);
				NoClickBackground.SetActive(true);
				PlusImage.SetActive(false);
			}
			else
			{
				ClickBackground.SetActive(true);
				TappedClickBackground.SetActive(true);
				NoClickBackground.SetActive(false);
				PlusImage.SetActive(true);
			}
			
			Coroutiner.StartCoroutine(Utils.SlideX(UpgradeBuyButton.transform, new Vector3(-434, UpgradeBuyButton.transform.localPosition.y, -40), 0, 350, 350, .2f, .1f, null, OnInfoAnimationEnd));
			Coroutiner.StartCoroutine(Utils.SlideX(UpgradeInfoText.transform, new Vector3(434, UpgradeInfoText.transform.localPosition.y, -40), -350, 0, 0, .2f, .1f, null));
		}
	}
	private void OnInfoAnimationEnd()
	{
		UpgradeBuyButton.SetActive(false);
	}

	/// <summary>
	/// The pop-up slides from the centre to x 600, and the callback brings it back in from -600.
	/// The buy button is hidden straight away.
	/// </summary>
	private void PlayHideMenuAnimationLeft()
	{
		Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(0, 0, transform.localPosition.z),
						new Vector3(600, -22.5f, transform.localPosition.z), false, 0, PlayShowMenuAnimationLeft));
		OnInfoAnimationEnd();
	}

	private void PlayShowMenuAnimationLeft()
	{
		gameObject.SetActive(true);
		Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(-600, -22.5f, transform.localPosition.z),
		                                new Vector3(0, 0, transform.localPosition.z), true));
	}

	/// <summary>
	/// The mirror of PlayHideMenuAnimationLeft: the pop-up leaves towards -600 and re-enters from
	/// 600.
	/// </summary>
	private void PlayHideMenuAnimationRight()
	{
		Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(0, 0, transform.localPosition.z),
												   new Vector3(-600, -22.5f, transform.localPosition.z), false, 0, PlayShowMenuAnimationRight));
		OnInfoAnimationEnd();
	}
	
	private void PlayShowMenuAnimationRight()
	{
		gameObject.SetActive(true);
		Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(600, -22.5f, transform.localPosition.z),
		                                new Vector3(0, 0, transform.localPosition.z), true));
	}

	/// <summary>
	/// Exactly one top image is shown for levels 1 to 3. For any other level none is shown.
	/// </summary>
	private void UpdateTopBuildingImage()
	{
		FanClubLevel1TopImageSprite.SetActive(_fanClub.FanClubLevel == 1);
		FanClubLevel2TopImageSprite.SetActive(_fanClub.FanClubLevel == 2);
		FanClubLevel3TopImageSprite.SetActive(_fanClub.FanClubLevel == 3);
	}
}
