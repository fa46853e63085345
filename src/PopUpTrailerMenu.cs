/*
 * Popup for a trailer building that lists the actor slots, shows the building level and the
 * upgrade button, and handles taps on exit, the busy-actor notice and upgrade. ShowMenu stores the
 * trailer before UpdatePlanes and UpdateBuildingInfo read it. Each slot plane gets UpdatePlanes
 * back as a callback, so a change in one slot redraws the whole list. The first time it opens
 * while any actor exists, it starts the trailer tutorial quest and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpTrailerMenu : PopUpBase
{
    public GameObject ExitButton;
    public GameObject HolderActorIsBusy;
    public List<SettleTrailerPlane> TrailerPlanesList;
    public GameObject UpgradeBuildingButton;
    public tk2dTextMesh UpgradeBuildingButtonText;
    public tk2dTextMesh BuildingLevelText;

    private TrailerController _trailer;
    private TapOnElement _upgradeBuildingButton;

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            // Each handled tap plays the accept sound first.
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == HolderActorIsBusy)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            HolderActorIsBusy.SetActive(false);
        }
        else if (go == UpgradeBuildingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // This popup closes before the upgrade popup opens for the trailer's parent construct.
            CloseMenu();
            var construct = _trailer.transform.parent.GetComponent<Construct>();
            GameUIManager.popUpUpgradeBuilding.SetParams(construct, construct.type);
        }
    }

    public void ShowMenu(TrailerController trailer)
    {
        ShowMenu();
        _trailer = trailer;
        UpdatePlanes();
        UpdateBuildingInfo();

        // The flag is set and saved so the quest fires once; with no actors yet the check repeats
        // on the next opening.
        if (!GameUIManager.tutorialController.TrailerTriggerShowed)
        {
            if (GlobalVars.Instance.allStaff.Any(t => t.type == CharacterType.actor))
            {
                GameUIManager.tutorialController.StartNextQuest("Trigger Trailer");
                GameUIManager.tutorialController.TrailerTriggerShowed = true;
                NewSaveManager.SaveGameInfosByEvents(false);
            }
        }
    }

    private void UpdateBuildingInfo()
    {
        BuildingLevelText.text = _trailer.lvl.ToString();
        _upgradeBuildingButton = UpgradeBuildingButton.GetComponent<TapOnElement>();
        // The next level is checked; if it cannot be built, a row for that level means a main
        // office requirement, e.g. level 2 with a level 3 row needing MainOfficeLevel 4 shows 4,
        // and no row means max level.
        if (CheckAvailability.ToBuild(BuildingType.trailer, _trailer.lvl + 1))
        {
            _upgradeBuildingButton.SetActiveTo(true);
            UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_btn_bldings");
        }
        else
        {
            _upgradeBuildingButton.SetActiveTo(false);
            var buildingBalance = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(
                t => t.Type == BuildingType.trailer && (int) t.Level == _trailer.lvl + 1);
            if (buildingBalance != null)
            {
                UpgradeBuildingButtonText.text =
                    Utils.FindTextInLocKit("menu_upgrade_unavailable_btn");
                UpgradeBuildingButtonText.text =
                    UpgradeBuildingButtonText.text.Replace("%mainOfficeLvlUpgrade%", buildingBalance.MainOfficeLevel.ToString());
            }
            else
            {
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn");
            }           
        }
    }

    private void UpdatePlanes()
    {
        List<FilmStaff> settledActors = new List<FilmStaff>();
        // Actors belong to this trailer when their trailer equals the trailer's parent Construct.
        IEnumerable<FilmStaff> actors = GlobalVars.Instance.allStaff.Where(t => t.type == CharacterType.actor).Select(t => t.GetComponent<FilmStaff>());
        foreach (FilmStaff actor in actors.Where(t => t.trailer != null))
        {
            if (actor.trailer == _trailer.transform.parent.GetComponent<Construct>())
            {
                settledActors.Add(actor);
            }
        }

        // Plane i gets the i-th settled actor or null, e.g. two settled actors and four planes
        // fill planes 0 and 1 and pass null to 2 and 3.
        for (int i = 0; i < TrailerPlanesList.Count; i++)
        {
            TrailerPlanesList[i].SetParams(_trailer, settledActors.Count >= i + 1
                ? settledActors[i]: null, i,
                UpdatePlanes, ShowActorBusyHolder);
        }
    }

    private void ShowActorBusyHolder()
    {
        HolderActorIsBusy.SetActive(true);
    }
}
