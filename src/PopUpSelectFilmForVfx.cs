/*
 * Drives a popup tied to one post-production office. It opens on a first screen with an action
 * button, a contracts button and an upgrade button. The action button switches to a scrollable
 * list of eligible films, or to a holder shown when there are none. Tapping a film closes this
 * popup and hands the office and the film to popUpApplyVfx. ShowMenu must run before any tap,
 * because it stores the office that the tap handlers and the upgrade labels read. Film icons are
 * moved into the scroll container and given back through TakeCharInfoBack when the menu closes.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PopUpSelectFilmForVfx : PopUpBase {

    /// <summary>
    /// The films currently laid out in the scroll. RefreshFilmList rebuilds it, and CloseMenu walks
    /// it to return each icon.
    /// </summary>
    List<FilmItem> _films = new List<FilmItem>();
    PostProdOfficeStage _vfxOffice;
    TapOnElement _upgradeBuildingButtonFirstScreen;
    TapOnElement _upgradeBuildingButton;

    public tk2dUIScrollableArea Scroll;
    public GameObject SelectAction;
    public GameObject SelectFilm;
    public GameObject ExitButton;
    public GameObject UpgradeBuildingButton;
    public tk2dTextMesh UpgradeBuildingButtonText;
    public tk2dTextMesh BuildingLevelText;
    public GameObject UpgradeBuildingButtonFirstScreen;
    public tk2dTextMesh UpgradeBuildingButtonTextFirstScreen;
    public tk2dTextMesh BuildingLevelTextFirstScreen;
    public GameObject NoScriptsInfoHolder;
    public GameObject NoScriptsButton;
    public GameObject ContractsButton;

    public GameObject VfxActionButton;

    /// <summary>
    /// The first if/else chain is exclusive, but the action, contracts and background checks below
    /// it run independently on the same tap.
    /// </summary>
    protected override void CheckTap(GameObject go) {
        if (go.name == "filmInfo") {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            // The tapped object is a child of a film icon. Its ParentInfo.parent leads back to the
            // FilmItem that is passed on.
            GlobalVars.Instance.popUpApplyVfx.ShowMenu(_vfxOffice, go.GetComponent<ParentInfo>().parent.GetComponent<FilmItem>());
            foreach (var film in _films) {
                film.TakeCharInfoBack();
            }
        } else if (go.name == ExitButton.name) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();


        } else if (go == NoScriptsButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);

        } else if (go == UpgradeBuildingButton || go == UpgradeBuildingButtonFirstScreen) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            // The building to upgrade is the Construct on the office's parent transform.
            var building = _vfxOffice.transform.parent.GetComponent<Construct>();
            GameUIManager.popUpUpgradeBuilding.SetParams(building, building.type);
        }

        if (go == VfxActionButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SelectAction.SetActive(false);
            // Whether the film list or the no-films holder appears depends on HasFilm at the
            // moment of the tap.
            if (HasFilm()) {
                SelectFilm.SetActive(true);
            } else {
                NoScriptsInfoHolder.SetActive(true);
            }
        }

        if (go == ContractsButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // The same free-and-active test runs again below with First, so First only runs after
            // Any has found a match. When no contractor matches, the error popup appears and this
            // popup stays open.
            if (_vfxOffice.ContractersList.Select(t => t.GetComponent<VfxContract>()).Any(t => t.IsContracterFree() && t.IsContracterActive())) {
                CloseMenu();
                GlobalVars.Instance.popUpScenarioContracts.ShowMenu(_vfxOffice.ContractersList.Select(t => t.GetComponent<VfxContract>()).First(t => t.IsContracterFree() && t.IsContracterActive()), false, false);
            } else {
                GlobalVars.Instance.popUpError.ShowMenu(Utils.FindTextInLocKit("menu_building_nocontract_error", 0), false);
            }
        }

        // A tap on the popup's own object closes it only while the first screen is visible. On the
        // film list or the holder it does nothing.
        if (go == gameObject && SelectAction.activeSelf) {
            CloseMenu();
        }
    }

    public override void CloseMenu() {
        base.CloseMenu();
        foreach (var film in _films) {
            film.TakeCharInfoBack();
        }
    }

    /// <summary>
    /// When backFromVfxMenu is true, the menu reopens directly on the film list. Otherwise it opens
    /// on the first screen.
    /// </summary>
    public void ShowMenu(PostProdOfficeStage vfxOffice, bool backFromVfxMenu = false) {
        base.ShowMenu();
        _vfxOffice = vfxOffice;
        if (!backFromVfxMenu) {
            SelectFilm.SetActive(false);
            SelectAction.SetActive(true);
            NoScriptsInfoHolder.SetActive(false);
        } else {
            SelectFilm.SetActive(true);
            SelectAction.SetActive(false);
            NoScriptsInfoHolder.SetActive(false);
        }

        if (HasFilm()) {
            RefreshFilmList();
        } else {
            // With no eligible films, the list is not rebuilt and only SelectFilm's x position is
            // reset to 0.
            SelectFilm.transform.localPosition = new Vector3(0,
                SelectFilm.transform.localPosition.y,
                SelectFilm.transform.localPosition.z);
        }

        UpdateBuildingInfo();
    }

    void UpdateBuildingInfo() {
        BuildingLevelTextFirstScreen.text = _vfxOffice.lvl.ToString();
        BuildingLevelText.text = _vfxOffice.lvl.ToString();

        _upgradeBuildingButton = UpgradeBuildingButton.GetComponent<TapOnElement>();
        _upgradeBuildingButtonFirstScreen = UpgradeBuildingButtonFirstScreen.GetComponent<TapOnElement>();

        // Checks the next level. For example, at lvl 2 it asks about level 3. If that level can't
        // be built, it looks up the balance entry for postproduction level 3. If the entry exists,
        // the label shows the required main office level. If there is none, the label reports max
        // level.
        if (CheckAvailability.ToBuild(BuildingType.postproduction, _vfxOffice.lvl + 1)) {
            _upgradeBuildingButton.SetActiveTo(true);
            UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_btn_bldings", 0);
        } else {
            _upgradeBuildingButton.SetActiveTo(false);
            var p = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == BuildingType.postproduction && (int)t.Level == _vfxOffice.lvl + 1);
            if (p != null) {
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_unavailable_btn", 0);
                UpgradeBuildingButtonText.text = UpgradeBuildingButtonText.text.Replace("%mainOfficeLvlUpgrade%", p.MainOfficeLevel.ToString());
            } else {
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn", 0);
            }
        }

        // Applies the same rules to the first-screen button.
        if (CheckAvailability.ToBuild(BuildingType.postproduction, _vfxOffice.lvl + 1)) {
            _upgradeBuildingButtonFirstScreen.SetActiveTo(true);
            UpgradeBuildingButtonTextFirstScreen.text = Utils.FindTextInLocKit("menu_upgrade_btn_bldings", 0);
        } else {
            _upgradeBuildingButtonFirstScreen.SetActiveTo(false);
            var p2 = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == BuildingType.postproduction && (int)t.Level == _vfxOffice.lvl + 1);
            if (p2 != null) {
                UpgradeBuildingButtonTextFirstScreen.text = Utils.FindTextInLocKit("menu_upgrade_unavailable_btn", 0);
                UpgradeBuildingButtonTextFirstScreen.text = UpgradeBuildingButtonTextFirstScreen.text.Replace("%mainOfficeLvlUpgrade%", p2.MainOfficeLevel.ToString());
            } else {
                UpgradeBuildingButtonTextFirstScreen.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn", 0);
            }
        }
    }

    /// <summary>
    /// Opens straight on the no-films holder. It neither sets _vfxOffice nor hides SelectAction.
    /// </summary>
    public void ShowHolder() {
        base.ShowMenu();
        SelectFilm.SetActive(false);
        NoScriptsInfoHolder.SetActive(true);
    }

    public bool HasFilm() {
        // A film is eligible when it is not busy, not released, has no VFX done and has no office
        // assigned. RefreshFilmList uses the same filter.
        var filmCount = GlobalVars.Instance.inventory.GetFilms().Count(filmItem => !filmItem.busy && !filmItem.released && !filmItem.doneVFX && filmItem.vfxOffice == null);
        return filmCount > 0;
    }

    void RefreshFilmList() {
        _films.Clear();
        var filmsWithoutDonePostProd = GlobalVars.Instance.inventory.GetFilms().Where(filmItem => !filmItem.busy && !filmItem.released && !filmItem.doneVFX && filmItem.vfxOffice == null);

        _films.AddRange(filmsWithoutDonePostProd);

        if (_films.Count > 0) {
            for (var i = 0; i < _films.Count; i++) {
                _films[i].icon.transform.parent = Scroll.contentContainer.transform;
                // Rows are 150 apart, starting at y=75: i=0 sits at 75, i=1 at -75 and i=2 at
                // -225.
                _films[i].icon.transform.localPosition = new Vector3(-273, i * (-150) + 75, -2);
                _films[i].icon.transform.localScale = Vector3.one;
                _films[i].icon.SetActive(true);
                _films[i].RefreshInfo();
            }

            // Two or fewer films give 151. Five films give (5-2)*150+75 = 525.
            Scroll.ContentLength = _films.Count > 2 ? (_films.Count - 2) * 150 + 75 : 151;
        }
    }

}
