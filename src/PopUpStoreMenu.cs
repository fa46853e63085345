/*
 * Manages the popup for one town's store. It shows the town, the store's current and next-level
 * boost, and lets the player buy an upgrade, destroy the store or step to the neighbouring town
 * that has a store. ShowMenu records the town id and the BuildingStore, picks a slide direction,
 * fills the texts and resets the sub-panels and arrow buttons. The panel has two states, info and
 * buy, which EnableInfoUpgradeMenu and EnableBuyUpgradeMenu switch between with mirrored slide
 * animations. Taps arrive through "Tap on target" while the popup is active. Update colours the
 * cost text and lets the A/D and arrow keys act like the left and right buttons.
 */
using UnityEngine;

public class PopUpStoreMenu : MonoBehaviour
{
    /// <summary>
    /// Set in ShowMenu. Update, CheckTap and both panel methods use it.
    /// </summary>
    private BuildingStore _store;
    /// <summary>
    /// Passed to MapMenu so it can find the neighbouring towns with a store.
    /// </summary>
    private string _currentTownId;

    public GameObject ExitButton;

    public GameObject SmallTownTextGameObject;
    public GameObject BigTownTextGameObject;
    public tk2dTextMesh NameText;
    public tk2dSprite ImageSprite;

    public GameObject StoreLevel1TopImageSprite;
    public GameObject StoreLevel2TopImageSprite;
    public GameObject StoreLevel3TopImageSprite;

    public GameObject StoreLevel1ImageSprite;
    public GameObject StoreLevel2ImageSprite;
    public GameObject StoreLevel3ImageSprite;

    public GameObject StoreUpgradeInfoState;
    public GameObject StoreUpgradeBuyState;

    public GameObject OpenBuyStoreUpgradeButton;
    public GameObject BackStoreUpgradeButton;
    public GameObject BuyStoreUpgradeButton;

    public GameObject DestroyStoreButton;

    public GameObject ClickBackground;
    public GameObject TappedClickBackground;
    public GameObject NoClickBackground;
    public GameObject PlusImage;

    public GameObject UpgradeText;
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
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void ShowMenu(string townId, string townName, bool isBigTown, BuildingStore buildingStore, bool toTheRight = true)
    {
        _currentTownId = townId;
        _store = buildingStore;

        // If the popup is already visible, as when stepping between towns, it slides out and a
        // callback slides it back in. Going right, it leaves toward x=-600 and re-enters from
        // x=600. Going left, the sides are swapped. If the popup is hidden, it only slides in.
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

        // This comes after the branch above, because the branch tests activeSelf and must see the
        // state from before this call.
        gameObject.SetActive(true);

        // Level 1 uses one localized heading, and every other level uses the other.
        UpgradeInfoTextMesh.text = (_store.StoreLevel == 1 ? Utils.FindTextInLocKit("menu_research_id38") : Utils.FindTextInLocKit("menu_research_id40"));
        UpgradeDescriptionInfoTextMesh.text = Utils.FindTextInLocKit("map_store_perminute");
        // The next-level boost is cut to an int, so 12.7 shows as "+12".
        UpgradeDescriptionInfoTextMesh.text = UpgradeDescriptionInfoTextMesh.text.Replace("%revstore%", "+" + ((int)_store.NextLevelProfitBoostInPercents));

        ImageSprite.SetSprite(ResourceInfoDefiner.GetResourceName(townId + "_town"));

        NameText.text = townName;
        SmallTownTextGameObject.SetActive(!isBigTown);
        SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
        SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapSmallCityBoost);

        BigTownTextGameObject.SetActive(isBigTown);
        BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue");
        BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = BigTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapBigCityBoost);

        // Forcing the info state off lets the guard in EnableInfoUpgradeMenu pass, so the info
        // panel is always rebuilt. OnInfoAnimationEnd then hides the buy button at once instead of
        // waiting for the slide callback.
        StoreUpgradeInfoState.SetActive(false);
        EnableInfoUpgradeMenu();
        OnInfoAnimationEnd();
        CheckSwitchButtonsState();
        UpdateTopBuildingImage();
    }

    void Update()
    {
        // This only colours the cost. Buying is gated by CanUpgradeStore.
        if (Utils.CheckResources(_store.UpgradeCost, 0, 0))
        {
            CostText.color = Constants.ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            CostText.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
        }

        CheckButtonClick();
    }

    void CheckButtonClick()
    {
        // GetKeyUp fires once on release. The key acts only while its arrow button is active, so
        // the keyboard follows what CheckSwitchButtonsState allowed.
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow))
        {
            if (LeftButton.activeInHierarchy)
                ChooseLeftBuilding();
        }

        if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow))
        {
            if (RightButton.activeInHierarchy)
                ChooseRightBuilding();
        }
    }

    private void ChooseLeftBuilding()
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        // MapMenu picks the neighbour, using the current town id.
        GlobalVars.Instance.MapMenu.SelectTownWithStoreOnLeft(_currentTownId);
    }

    private void ChooseRightBuilding()
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        GlobalVars.Instance.MapMenu.SelectTownWithStoreOnRight(_currentTownId);
    }

    private void CheckTap(GameObject go)
    {
        // Taps on either side collider also close the popup.
        if (go == ExitButton || go == gameObject || go == ColliderLeft || go == ColliderRight)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
        }
        else if (go == OpenBuyStoreUpgradeButton)
        {
            // The buy panel opens only while the store can still be upgraded.
            if (!_store.IsMaxUpgradeStore())
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                EnableBuyUpgradeMenu();
            }
        }
        else if (go == BackStoreUpgradeButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            EnableInfoUpgradeMenu();
        }
        else if (go == BuyStoreUpgradeButton)
        {
            // If the check fails, the popup stays in the buy state.
            if (_store.CanUpgradeStore(BuyStoreUpgradeButton))
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _store.UpgradeStore(BuyStoreUpgradeButton);

                // The texts are refreshed after UpgradeStore so they show the new level's values.
                UpgradeInfoTextMesh.text = (_store.StoreLevel == 1 ? Utils.FindTextInLocKit("menu_research_id38") : Utils.FindTextInLocKit("menu_research_id40"));
                UpgradeDescriptionInfoTextMesh.text = Utils.FindTextInLocKit("map_store_perminute");
                UpgradeDescriptionInfoTextMesh.text = UpgradeDescriptionInfoTextMesh.text.Replace("%revstore%", "+" + ((int)_store.NextLevelProfitBoostInPercents));

                // Broadcasts "upgradeTown" with the building kind and the store's level after the
                // upgrade.
                Messenger<string, int>.Broadcast("upgradeTown", "Store", _store.StoreLevel);
                // The buy state is active here, so the info state is not, and the guard lets the
                // info panel rebuild.
                EnableInfoUpgradeMenu();
                UpdateTopBuildingImage();

                NewSaveManager.SaveGameInfosByEvents();
            }
        }
        else if (go == DestroyStoreButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Destroying waits for the confirmation popup, which reports its choice through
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

    void OnDestroyMenuResult(bool needDestroy)
    {
        if (needDestroy)
        {
            Destroy();
        }
    }

    private void Destroy()
    {
        _store.DestroyStore();
        gameObject.SetActive(false);
        // The panel is reset after the store is destroyed, so the next ShowMenu starts from the
        // info state.
        EnableInfoUpgradeMenu();
    }

    private void CheckSwitchButtonsState()
    {
        // Each arrow is shown only when MapMenu reports a town with a store on that side.
        LeftButton.SetActive(GlobalVars.Instance.MapMenu.CanSelectTownWithStoreOnLeft(_currentTownId));
        RightButton.SetActive(GlobalVars.Instance.MapMenu.CanSelectTownWithStoreOnRight(_currentTownId));
    }

    private void EnableBuyUpgradeMenu()
    {
        // The guard stops a second tap from restarting the slide while the buy state is already
        // showing.
        if (!StoreUpgradeBuyState.activeInHierarchy)
        {
            StoreUpgradeInfoState.SetActive(false);
            StoreUpgradeBuyState.SetActive(true);
            CostText.text = Helper.GetCostView(_store.UpgradeCost);
            UpgradeBuyButton.SetActive(true);
            Coroutiner.StartCoroutine(Utils.SlideX(UpgradeInfoText.transform, new Vector3(434f, UpgradeInfoText.transform.localPosition.y, -40f), 0f, -350f, -350f, 0.2f, 0.1f));
            // This slide mirrors the info-text slide above. EnableInfoUpgradeMenu swaps the values
            // 0/-350 and 350/0 to reverse both moves.
            Coroutiner.StartCoroutine(Utils.SlideX(UpgradeBuyButton.transform, new Vector3(-434f, UpgradeBuyButton.transform.localPosition.y, -40f), 350f, 0f, 0f, 0.2f, 0.1f));
        }
    }

    private void EnableInfoUpgradeMenu()
    {
        // The lock shows when the level has reached the global MapStoreLvl cap but
        // IsMaxUpgradeStore is false. With a cap of 2, a level-2 store shows the lock. A store at
        // its maximum shows none.
        if (_store.StoreLevel >= (int)GlobalVars.Instance.MapStoreLvl && !_store.IsMaxUpgradeStore())
        {
            BlockedUpgrade.SetActive(true);
        }
        else
        {
            BlockedUpgrade.SetActive(false);
        }
        if (!StoreUpgradeInfoState.activeInHierarchy)
        {
            StoreUpgradeInfoState.SetActive(true);
            StoreUpgradeBuyState.SetActive(false);

            // The image shows the next level: level 1 shows the level-2 image, level 2 shows level
            // 3, and level 3 keeps the level-3 image.
            StoreLevel1ImageSprite.SetActive(false);
            StoreLevel2ImageSprite.SetActive(false);
            StoreLevel3ImageSprite.SetActive(false);

            MoneyText.text = Utils.FindTextInLocKit("map_store_perminute");
            // This uses the current ProfitBoostInPercents, while UpgradeDescriptionInfoTextMesh
            // shows the next level's value.
            MoneyText.text = MoneyText.text.Replace("%revstore%", "+" + ((int)_store.ProfitBoostInPercents));

            if (_store.StoreLevel == 1)
            {
                StoreLevel2ImageSprite.SetActive(true);
            }

            if (_store.StoreLevel == 2)
            {
                StoreLevel3ImageSprite.SetActive(true);
            }

            if (_store.StoreLevel == 3)
            {
                StoreLevel3ImageSprite.SetActive(true);
            }

            // At level 3 the tappable backgrounds and the plus icon give way to NoClickBackground.
            if (_store.StoreLevel == 3)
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

            // The buy button is deactivated only when its slide-out finishes, through this
            // callback.
            System.Action callback = OnInfoAnimationEnd;
            Coroutiner.StartCoroutine(Utils.SlideX(UpgradeBuyButton.transform, new Vector3(-434f, UpgradeBuyButton.transform.localPosition.y, -40f), 0f, 350f, 350f, 0.2f, 0.1f, null, callback));
            Coroutiner.StartCoroutine(Utils.SlideX(UpgradeInfoText.transform, new Vector3(434f, UpgradeInfoText.transform.localPosition.y, -40f), -350f, 0f, 0f, 0.2f, 0.1f));
        }
    }

    private void OnInfoAnimationEnd()
    {
        UpgradeBuyButton.SetActive(false);
    }

    private void PlayHideMenuAnimationLeft()
    {
        System.Action callback = PlayShowMenuAnimationLeft;
        // Slides out toward x=600, and the callback slides back in from x=-600. The buy button is
        // hidden at once.
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(0f, 0f, transform.localPosition.z), new Vector3(600f, -22.5f, transform.localPosition.z), false, 0f, callback));
        OnInfoAnimationEnd();
    }

    private void PlayShowMenuAnimationLeft()
    {
        gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(-600f, -22.5f, transform.localPosition.z), new Vector3(0f, 0f, transform.localPosition.z), true, 0f));
    }

    private void PlayHideMenuAnimationRight()
    {
        System.Action callback = PlayShowMenuAnimationRight;
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(0f, 0f, transform.localPosition.z), new Vector3(-600f, -22.5f, transform.localPosition.z), false, 0f, callback));
        OnInfoAnimationEnd();
    }

    private void PlayShowMenuAnimationRight()
    {
        gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(600f, -22.5f, transform.localPosition.z), new Vector3(0f, 0f, transform.localPosition.z), true, 0f));
    }

    void UpdateTopBuildingImage()
    {
        // Exactly one top image is active for levels 1 to 3, and any other level hides all three.
        StoreLevel1TopImageSprite.SetActive(_store.StoreLevel == 1);
        StoreLevel2TopImageSprite.SetActive(_store.StoreLevel == 2);
        StoreLevel3TopImageSprite.SetActive(_store.StoreLevel == 3);
    }
}
