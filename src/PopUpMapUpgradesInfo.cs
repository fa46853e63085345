/*
 * Shows a read-only summary of the buildings placed on the map. ShowMenu activates the window and
 * fills the texts from GlobalVars.Instance.MapMenu: how many towns have an office, and how many
 * towns hold a store or fan club at each of levels 1 to 3, or a workshop at level 1. While the
 * object is active it listens for "Tap on target" and closes when the exit button or its own
 * object is tapped, after asking for the accept sound. The counts set in ShowMenu stay as they are
 * until the next call, but Update rewrites the two total boost percentages every frame while the
 * window is open.
 */
using System.Linq;
using UnityEngine;

public class PopUpMapUpgradesInfo : MonoBehaviour
{
    public GameObject ExitButton;
    public tk2dTextMesh OpenOfficesCountText;
    public tk2dTextMesh OpenOfficesRevenueText;
    public tk2dTextMesh StoreLevel1CountText;
    public tk2dTextMesh StoreLevel2CountText;
    public tk2dTextMesh StoreLevel3CountText;
    public tk2dTextMesh FanClubLevel1CountText;
    public tk2dTextMesh FanClubLevel2CountText;
    public tk2dTextMesh FanClubLevel3CountText;
    public tk2dTextMesh WorkshopLevel1CountText;
    public tk2dTextMesh TotalStoreRevenueText;
    public tk2dTextMesh TotalFanClubRevenueText;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable ties the tap handler to the active state, so
    /// a hidden popup does not react to taps.
    /// </summary>
    public void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject go)
    {
        // Tapping the popup's own root object closes it as well as the exit button.
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
        }
    }

    public void ShowMenu()
    {
        // Activating first runs OnEnable, so the tap listener is registered before the texts are
        // filled.
        gameObject.SetActive(true);
        OpenOfficesCountText.text = "x" + GlobalVars.Instance.MapMenu.GetTownsWithOfficeCount();
        OpenOfficesRevenueText.text = "+" + GlobalVars.Instance.MapMenu.FilmRevenueBoost + "% " + Utils.FindTextInLocKit("menu_office_revboost");

        // Each count scans every town, and a town counts only when both type and level match. A
        // level-2 store adds to the level-2 text alone, and a level with no towns shows "x0".
        StoreLevel1CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.Store && t.CurrentBuildingLevel == 1);
        StoreLevel2CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.Store && t.CurrentBuildingLevel == 2);
        StoreLevel3CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.Store && t.CurrentBuildingLevel == 3);

        FanClubLevel1CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.FanClub && t.CurrentBuildingLevel == 1);
        FanClubLevel2CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.FanClub && t.CurrentBuildingLevel == 2);
        FanClubLevel3CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.FanClub && t.CurrentBuildingLevel == 3);

        // Workshops are counted at level 1 only.
        WorkshopLevel1CountText.text = "x" + GlobalVars.Instance.MapMenu.Towns.Count(t => t.CurrentBuildingType == MapBuildingType.Workshop && t.CurrentBuildingLevel == 1);
    }

    public void Update()
    {
        // Update runs only while the object is active, so these two values are recomputed each
        // frame only while the popup is visible.
        TotalStoreRevenueText.text = "+" + GlobalVars.Instance.MapMenu.FilmMoneyProfitBoost + "%";
        TotalFanClubRevenueText.text = "+" + GlobalVars.Instance.MapMenu.FilmMovieMagicBoost + "%";
    }
}
