/*
 * Runs a popup for one town's workshop. It shows the town's image, name and localized boost text,
 * plus a live countdown and speed-up price, and lets the player hop to neighbouring towns with
 * workshops, pay stars to finish early, or tear the workshop down. ShowMenu stores the town id and
 * workshop that every later handler uses, so it must run before the first active frame, because
 * Update reads the workshop with no null check. Taps arrive through the "Tap on target" message
 * while the object is enabled, and A/D or the arrow keys also cycle towns.
 */
using static Constants;
using UnityEngine;
using System;


public class PopUpWorkshopMenu: MonoBehaviour
{
    /// <summary>
    /// Set by ShowMenu and used by Update, the speed-up branch and Destroy.
    /// </summary>
    MapTown _mapTown;
    BuildingWorkshop _workshop;
    /// <summary>
    /// Recomputed every frame in Update from the remaining time, so a tap charges the price shown
    /// on that frame.
    /// </summary>
    int _speedUpPrice;
    /// <summary>
    /// Key passed to the map menu to find the neighbouring towns with workshops.
    /// </summary>
    string _currentTownId;

    public GameObject ExitButton;
    public GameObject SmallTownTextGameObject;
    public GameObject BigTownTextGameObject;
    public tk2dTextMesh NameText;
    public tk2dSprite ImageSprite;
    
    public GameObject DestroyWorkshopButton;
    
    public GameObject RightButton;
    public GameObject LeftButton;
    
    public GameObject SpeedUpButton;
    public tk2dTextMesh SpeedUpPriceText;
    public tk2dTextMesh SpeedUpTimeText;
    
    public void OnEnable ()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable means taps are handled only while
        // the popup is visible.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable ()
    {
         Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }
    
    void CheckTap(GameObject go)
    {
         // Tapping the popup's own root object closes it, just like the exit button.
         if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
        }
        else if (go == DestroyWorkshopButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Removal needs a confirmation first, and OnDestroyMenuResult gets the player's
            // answer.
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
        else if (go == SpeedUpButton){
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Stars are deducted only when this check passes; otherwise nothing is spent and the
            // popup stays open.
            if(Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot(_speedUpPrice, SpeedUpButton)){
                Utils.ChangeStars(-_speedUpPrice);
                AnalyticsManager.Instance.SpendPopcorn(_speedUpPrice, AnalyticsManager.PopcornSpendType.SpeedUpEvent, RarityLevel.none);

                _workshop.SetSpeededUp();
                
                Messenger.Broadcast("speedUpAction");
                NewSaveManager.SaveGameInfosByEvents(false);
                
                gameObject.SetActive(false);
            }
        }
    }
    
    public void ShowMenu(string townId, string townName, bool isBigTown, BuildingWorkshop buildingWorkshop, bool toTheRight = true)
    {
        _currentTownId = townId;

        // If the popup is already open, the hide animation runs first and its callback starts the
        // matching show animation. If it is closed, the show animation runs directly.
        if (toTheRight) {
            if (gameObject.activeSelf) {
                PlayHideMenuAnimationRight();
            } else {
                PlayShowMenuAnimationRight();
            }
        } else {
            if (gameObject.activeSelf) {
                PlayHideMenuAnimationLeft();
            } else {
                PlayShowMenuAnimationLeft();
            }
        }
        
        gameObject.SetActive(true);
        ImageSprite.SetSprite(ResourceInfoDefiner.GetResourceName(townId + "_town"));
        NameText.text = townName;

        SmallTownTextGameObject.SetActive(!isBigTown);
        SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue", 0);
        // The localized text is read, then its %revenue% placeholder is replaced, so a boost of 10
        // shows as "+10".
        SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text = SmallTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapSmallCityBoost);
        
        BigTownTextGameObject.SetActive(isBigTown);
        BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = Utils.FindTextInLocKit("map_boost_revenue", 0);
        BigTownTextGameObject.GetComponent<tk2dTextMesh>().text = BigTownTextGameObject.GetComponent<tk2dTextMesh>().text.Replace("%revenue%", "+" + GlobalVars.Instance.globalVarsBalanceParams.MapBigCityBoost);
        
       _workshop = buildingWorkshop;
        // Removing the handler before adding it keeps repeated ShowMenu calls on the same workshop
        // from stacking duplicate handlers.
        _workshop.OnChangeStandartOrderState -= OnChangeStandartOrderState;
        _workshop.OnChangeStandartOrderState += OnChangeStandartOrderState;
        
        CheckSwitchButtonsState();
    }
    
    void OnChangeStandartOrderState()
    {
        // The popup closes once the workshop's standard order reports it is ready.
        if (_workshop.IsOrderReady) {
            gameObject.SetActive(false);
        }
    }
    
    void Update ()
    {
        CheckButtonClick();
        
        var time = _workshop.Time;
        // Hiding does not return early, so the text and price below are still updated on this
        // frame.
        if (time <= 0f) {
            gameObject.SetActive(false);
        }

        SpeedUpTimeText.text = Utils.FormatIntToUsualTimeString((int)time, -1);
        // Fractional time is truncated before pricing, so 12.7 seconds is priced as 12.
        _speedUpPrice = Utils.CalculateSpeedUpPrice((int)time);
        SpeedUpPriceText.text = Utils.ToNumberWithSpaces(_speedUpPrice.ToString());
        
        
        int outgo = _speedUpPrice;
        // The price goes in the middle slot of the check, and the result only sets the text
        // colour; it does not block the tap.
        if (Utils.CheckResources(0, outgo, 0)) {
            SpeedUpPriceText.color = ColorConstants.ButtonEnoughValueColor;
        } else {
            SpeedUpPriceText.color = ColorConstants.ButtonNotEnoughValueColor;
        }
    }
    
    void CheckButtonClick ()
    {
        if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow)) {
            // Keyboard cycling follows the same rule as the on-screen buttons: it works only while
            // that button is shown.
            if (LeftButton.activeInHierarchy) {
                ChooseLeftBuilding();
            }
        }

        if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow)) {
            if (RightButton.activeInHierarchy) {
                ChooseRightBuilding();
            }
        }
    }

    void ChooseLeftBuilding()
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        GlobalVars.Instance.MapMenu.SelectTownWithWorkshopOnLeft(_currentTownId);
    }
    
    void ChooseRightBuilding()
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        GlobalVars.Instance.MapMenu.SelectTownWithWorkshopOnRight(_currentTownId);
    }

    void OnDestroyMenuResult(bool needDestroy)
    {
        // Only a true answer from the confirmation removes the workshop; otherwise the popup stays
        // as it is.
        if (needDestroy) {
            Destroy();
        }
    }

    void Destroy()
    {
        _workshop.DestroyWorkshop();

        gameObject.SetActive(false);
    }
    
    void CheckSwitchButtonsState()
    {
        // Each arrow button is shown only when the map menu reports a workshop town on that side
        // of the current one.
        LeftButton.SetActive(GlobalVars.Instance.MapMenu.CanSelectTownWithWorkshopOnLeft(_currentTownId));
        RightButton.SetActive(GlobalVars.Instance.MapMenu.CanSelectTownWithWorkshopOnRight(_currentTownId));
    }

    void PlayHideMenuAnimationLeft()
    {
        Action action = PlayShowMenuAnimationLeft;
        // Moves from the centre towards x = 600, then the callback brings the panel back in from x
        // = -600.
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(0f, -20f, transform.localPosition.z), new Vector3(600f, -22.5f, transform.localPosition.z), false, 0f, action));
    }

    void PlayShowMenuAnimationLeft()
    {
        gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(-600f, -22.5f, transform.localPosition.z), new Vector3(0f, -20f, transform.localPosition.z), true, 0f, null));
    }

    void PlayHideMenuAnimationRight()
    {
        Action action = PlayShowMenuAnimationRight;
        // This mirrors the left version: it exits towards x = -600 and re-enters from x = 600.
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(0f, -20f, transform.localPosition.z), new Vector3(-600f, -22.5f, transform.localPosition.z), false, 0f, action));
    }

    void PlayShowMenuAnimationRight()
    {
        gameObject.SetActive(true);
        Coroutiner.StartCoroutine(Utils.ShowWindow(transform, new Vector3(600f, -22.5f, transform.localPosition.z), new Vector3(0f, -20f, transform.localPosition.z), true, 0f, null));
    }
}
