/*
 * Fills the popcorn and resource shop from GlobalVars balance lists each time it is enabled. It
 * routes taps to close the shop, switch between the popcorn and resource panels, or dismiss the
 * guest login notice. Each frame it shows or hides the sale banner and its countdown. The planes
 * it fills handle their own purchase taps.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpBuyPopcorn : MonoBehaviour
{
    public List<PopUpBuyPopcornPlane> PlanesList;
    public List<PopUpBuyResourcesPlane> ResourcesPlanesList;
    public GameObject ExitButton;
    public tk2dTextMesh TimerText;
    public GameObject SaleActionInfo;

    public GameObject SwitchToResourcesMenu;
    public GameObject SwitchToPopcornMenu;
    public GameObject ResourcesMenu;
    public GameObject PopcornMenu;
    public GameObject HolderGuestLogin;
    public void ShowPopcornMenu()
    {
        ResourcesMenu.SetActive(false);
        PopcornMenu.SetActive(true);
    }

    void OnEnable()
    {
        Messenger<GameObject>.AddListener(EventNames.TapOnTarget, CheckTapOnGUI);
        // The tap listener is added before this check, so an empty balance still leaves the
        // buttons working but skips filling the planes.
        if (!GlobalVars.Instance.popcornCostBalance.Any())
        {
            return;   
        }
        Debug.Log(string.Format("popcorn cost balance count {0}", GlobalVars.Instance.popcornCostBalance.Count));
        // The first balance entry sets the base rate of popcorn per unit of cost. For example,
        // count 100 at cost 10 gives 10, which the planes use to work out their bonus.
        var currencyRate = 1f * (int)GlobalVars.Instance.popcornCostBalance[0].Count / (float)GlobalVars.Instance.popcornCostBalance[0].Cost;
        // Starts at 1, so PlanesList[index] gets balance entry index-1 and PlanesList[0] is not
        // filled here.
        for (var index = 1; index < PlanesList.Count; index++)
        {
            var planesList = GlobalVars.Instance.popcornCostBalance[index - 1];
            Debug.Log(string.Format("For element {0} cost {1}", index, planesList.Cost));
            PlanesList[index].SetParams(planesList, currencyRate);
        }

        // Each buyResourcesParams entry feeds three planes in a row: planes 0–2 use entry 0 and
        // planes 3–5 use entry 1. Each plane then picks its tier from its own Index.
        var printedMoviesItemsCount = 0;
        for (var index = 0; index < ResourcesPlanesList.Count; index++)
        {
            var item = GlobalVars.Instance.buyResourcesParams[printedMoviesItemsCount];
            ResourcesPlanesList[index].SetParams(item, currencyRate);
            if ((index + 1) % 3 == 0)
            {
                printedMoviesItemsCount++;
            }
        }
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener(EventNames.TapOnTarget, CheckTapOnGUI);
    }
    private void CheckTapOnGUI(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
            gameObject.SetActive(false);
            // Closing resets the camera state, just as showing the shop set it to menu.
            GlobalVars.Instance.cameraStates = CameraStates.normal;
        }

        if (go == SwitchToResourcesMenu)
        {
            Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
            ResourcesMenu.SetActive(true);
            PopcornMenu.SetActive(false);
        }

        if (go == SwitchToPopcornMenu)
        {
            Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
            ResourcesMenu.SetActive(false);
            PopcornMenu.SetActive(true);
        }
        if (go == HolderGuestLogin)
        {
            Messenger<string>.Broadcast(EventNames.MakeNoise, Constants.SoundNames.AcceptButton);
            HolderGuestLogin.SetActive(false);
        }
    }

    void Update()
    {
        // Polled every frame, so the banner appears or hides as soon as the sale starts or ends.
        if (GlobalVars.Instance.popUpSaleActionsList.IsPopcornSaleActionActive())
        {
            SaleActionInfo.SetActive(true);
            TimerText.text = Utils.FormatIntToUsualTimeString((int)GlobalVars.Instance.popUpSaleActionsList.GetPopcornSaleActionTime());
        }
        else
        {
            SaleActionInfo.SetActive(false);
        }
    }
}
