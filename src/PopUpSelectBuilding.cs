/*
 * A Unity popup that lets the player choose which free building of one type (hangar,
 * post-production or scriptwriters office) should start the next job. SetParams opens it and
 * collects the free buildings of that type. With none it shows a placeholder offering a paid
 * speed-up for the building that will finish soonest. With one it goes straight to that job's
 * menu, and with several it builds a horizontal carousel with page markers. While enabled, taps
 * arrive through the Messenger "Tap on target" event and CheckTap routes them; Update snaps the
 * carousel and refreshes the speed-up price. CloseMenu destroys what was spawned and clears the
 * lists that the next SetParams call fills again.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpSelectBuilding : MonoBehaviour
{
    /// <summary>
    /// Set by SetParams and used to choose the stage component to look up and the job menu
    /// StartAction opens.
    /// </summary>
    public BuildingType type = BuildingType.trailer;


    //Current Construct
    private ScriptersOfficeStage _currentScriptwritersOffice;
    /// <summary>
    /// Speed-up targets. SetParams resets all four, then UpdateCurrentConstruct sets at most one of
    /// them: a stage if a finished building exists, otherwise the construct with the least build
    /// time left.
    /// </summary>
    private FilmMaking _currentHangar;
    private PostProdOfficeStage _currentVfxOffice;
    private Construct _currentBuilding;
    /// <summary>
    /// Speed-up price in stars, recomputed by UpdateSpeedUp each frame while the placeholder is
    /// visible; ObscuredInt keeps the value encoded in memory.
    /// </summary>
    private ObscuredInt _premPrice;
    //Buttons
    public GameObject buttonStart;
    public GameObject buttonClose;
    public GameObject placeHolder;

    /// <summary>
    /// Parallel to pages: the marker at index i belongs to the element at index i, and CloseMenu
    /// destroys both by the same index.
    /// </summary>
    public List<SelectBuildingElement> elements;
    public List<GameObject> pages;
    public tk2dUIScrollableArea scrollArea;

    public GameObject elementPrefab;
    public GameObject pageMarkerPrefab;

    //Params
    public List<Construct> buildingsList = new List<Construct>();

    /// <summary>
    /// Job target chosen either by the single-building branch of SetParams or by AnimateScroll,
    /// then passed on by StartAction.
    /// </summary>
    private Scenario script;
    private FilmItem film;
    private ScriptersOfficeStage scriptOffice;
    private PostProdOfficeStage vfxOffice;
    private FilmMaking hangar;

    public GameObject SpeedUpButton;
    public tk2dTextMesh PriceText;

    private void Start() { }


    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so taps are handled only while the popup is
        // active.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// The checks are independent ifs rather than an else chain, so one tapped object is tested
    /// against every button in turn.
    /// </summary>
    private void CheckTap(GameObject go)
    {
        if (go == buttonStart)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            StartAction();
        }
        if (go == buttonClose || go == placeHolder)
        {
            CloseMenu();
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
        }
        if (pages.Contains(go))
        {
            SetPage(go);
        }

        if (go == SpeedUpButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Each speed-up branch pays the price, zeroes the remaining time so the job completes,
            // hides the other popups and moves the camera to the parent construct. Analytics are
            // recorded only when the price is above zero.
            if (type == BuildingType.scriptWrittersOffice && _currentScriptwritersOffice != null && Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int)_premPrice, SpeedUpButton))
            {
                Utils.ChangeStars(-(int)_premPrice);
                if ((int)_premPrice > 0)
                {
                    AnalyticsManager.Instance.HcSpentOnScreenwritingSpeedup((int)_premPrice);
                }
                _currentScriptwritersOffice.time = 0;
                CloseMenu();
                GlobalVars.Instance.cameraStates = CameraStates.normal;
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
                GlobalVars.Instance.popUpFinishScript.Finish();
                GlobalVars.Instance.popUpFinishFilm.Finish();

                Coroutiner.StartCoroutine(Utils.MoveCameraToAndWaitForCamera(_currentScriptwritersOffice.transform.parent.GetComponent<Construct>().transform));
            }
            if (type == BuildingType.hangar && _currentHangar != null && Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int)_premPrice, SpeedUpButton))
            {
                Utils.ChangeStars(-(int)_premPrice);
                if ((int)_premPrice > 0)
                {
                    AnalyticsManager.Instance.HcSpentOnShootingSpeedup((int)_premPrice);
                }
                _currentHangar.time = 0;
                CloseMenu();
                GlobalVars.Instance.cameraStates = CameraStates.normal;
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
                GlobalVars.Instance.popUpFinishScript.Finish();
                GlobalVars.Instance.popUpFinishFilm.Finish();

                Coroutiner.StartCoroutine(Utils.MoveCameraToAndWaitForCamera(_currentHangar.transform.parent.GetComponent<Construct>().transform));
            }
            if (type == BuildingType.postproduction && _currentVfxOffice != null && Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int)_premPrice, SpeedUpButton))
            {
                Utils.ChangeStars(-(int)_premPrice);
                if ((int)_premPrice > 0)
                {
                    AnalyticsManager.Instance.HcSpentOnVfxSpeedUp((int)_premPrice);
                }
                _currentVfxOffice.time = 0;
                CloseMenu();
                GlobalVars.Instance.cameraStates = CameraStates.normal;
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
                GlobalVars.Instance.popUpFinishScript.Finish();
                GlobalVars.Instance.popUpFinishFilm.Finish();

                Coroutiner.StartCoroutine(Utils.MoveCameraToAndWaitForCamera(_currentVfxOffice.transform.parent.GetComponent<Construct>().transform));
            }
            // Not tied to type: it covers a building still under construction.
            // UpdateCurrentConstruct returns right after setting _currentBuilding, so this branch
            // and the stage branches cannot both fire.
            if (_currentBuilding != null && Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int)_premPrice, SpeedUpButton))
            {
                Utils.ChangeStars(-(int)_premPrice);
                if ((int)_premPrice > 0)
                {
                    AnalyticsManager.Instance.HcSpentOnConstructionSpeedUp((int)_premPrice, _currentBuilding.type.ToString(), _currentBuilding.Id);
                }
                _currentBuilding.timeToBuild = 0;
                CloseMenu();
                GlobalVars.Instance.cameraStates = CameraStates.normal;
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
                GlobalVars.Instance.popUpFinishScript.Finish();
                GlobalVars.Instance.popUpFinishFilm.Finish();

                Coroutiner.StartCoroutine(Utils.MoveCameraToAndWaitForCamera(_currentBuilding.transform));
            }
            // Runs on every speed-up tap, whether or not stars were spent.
            NewSaveManager.SaveGameInfosByEvents(false);
        }

    }

    /// <summary>
    /// Closes this popup and the other hub popups before opening the job menu, using the target
    /// picked earlier. Types with no case do nothing after closing.
    /// </summary>
    private void StartAction()
    {
        GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
        GlobalVars.Instance.popUpFinishScript.Finish();
        GlobalVars.Instance.popUpFinishFilm.Finish();
        CloseMenu();
        switch (type)
        {
            case BuildingType.hangar:
                GlobalVars.Instance.popUpShootNewFilmMenu.ShowMenu(hangar, script);
                break;
            case BuildingType.postproduction:
                GlobalVars.Instance.popUpApplyVfx.ShowMenu(vfxOffice, film);
                break;
            case BuildingType.scriptWrittersOffice:
                GlobalVars.Instance.popUpWriteNewScript.ShowMenu(scriptOffice);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Entry point. It sets the camera state to menu, shows the popup and clears the previous
    /// speed-up targets. buildingsList is not cleared here; it relies on CloseMenu having emptied
    /// it.
    /// </summary>
    public void SetParams(BuildingType inType, Scenario inScript, FilmItem inFilm = null)
    {
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);
        _currentScriptwritersOffice = null;
        _currentHangar = null;
        _currentVfxOffice = null;
        _currentBuilding = null;
        SpeedUpButton.SetActive(true);
        type = inType;
        script = inScript;
        film = inFilm;
        // Keeps only constructs of the requested type whose stage component exists and is not
        // busy. The scriptwriters office checks isStageBusy instead of busy.
        for (int i = 0; i < GlobalVars.Instance.allConstructs.Count; i++)
        {
            if ((GlobalVars.Instance.allConstructs[i].type == type) && (type == BuildingType.hangar))
            {
                if (GlobalVars.Instance.allConstructs[i].GetComponentInChildren<FilmMaking>() != null && !GlobalVars.Instance.allConstructs[i].GetComponentInChildren<FilmMaking>().busy)
                {
                    buildingsList.Add(GlobalVars.Instance.allConstructs[i]);
                }
            }
            else if ((GlobalVars.Instance.allConstructs[i].type == type) && (type == BuildingType.postproduction))
            {
                if (GlobalVars.Instance.allConstructs[i].GetComponentInChildren<PostProdOfficeStage>() != null && !GlobalVars.Instance.allConstructs[i].GetComponentInChildren<PostProdOfficeStage>().busy)
                {
                    buildingsList.Add(GlobalVars.Instance.allConstructs[i]);
                }
            }
            else if ((GlobalVars.Instance.allConstructs[i].type == type) && (type == BuildingType.scriptWrittersOffice) && GlobalVars.Instance.allConstructs[i].GetComponentInChildren<ScriptersOfficeStage>() != null && !GlobalVars.Instance.allConstructs[i].GetComponentInChildren<ScriptersOfficeStage>().isStageBusy)
            {
                buildingsList.Add(GlobalVars.Instance.allConstructs[i]);
            }
        }
        // No free building: the placeholder is shown and the speed-up offer is prepared instead of
        // a picker.
        if (buildingsList.Count == 0)
        {
            placeHolder.SetActive(true);
            UpdateCurrentConstruct();
            UpdateSpeedUp();
            return;
        }
        // Exactly one free building: the picker is skipped and the job menu opens at once, which
        // also closes this popup.
        if (buildingsList.Count == 1)
        {
            switch (type)
            {
                case BuildingType.hangar:
                    hangar = buildingsList[0].GetComponentInChildren<FilmMaking>();
                    break;
                case BuildingType.postproduction:
                    vfxOffice = buildingsList[0].GetComponentInChildren<PostProdOfficeStage>();
                    break;
                case BuildingType.scriptWrittersOffice:
                    scriptOffice = buildingsList[0].GetComponentInChildren<ScriptersOfficeStage>();
                    break;
                default:
                    break;
            }
            StartAction();
        }
        else
        {
            placeHolder.SetActive(false);
            for (int i = 0; i < buildingsList.Count; i++)
            {
                switch (type)
                {
                    case BuildingType.hangar:
                        InstantiateElement(i).SetParams(buildingsList[i].GetComponentInChildren<FilmMaking>());
                        break;
                    case BuildingType.postproduction:
                        InstantiateElement(i).SetParams(buildingsList[i].GetComponentInChildren<PostProdOfficeStage>());
                        break;
                    case BuildingType.scriptWrittersOffice:
                        InstantiateElement(i).SetParams(buildingsList[i].GetComponentInChildren<ScriptersOfficeStage>());
                        break;
                    default:
                        break;
                }
            }
            InstantiatePageMarkers();

            // The width matches the 550 spacing in InstantiateElement plus a margin. For example,
            // 3 elements give (3-1)*550+150 = 1250.
            if (elements.Count == 1)
            {
                scrollArea.ContentLength = 151;
            }
            else
            {
                scrollArea.ContentLength = ((elements.Count - 1) * 550 + 150);
            }
            // Snapping once here selects the nearest element, so a job target is set before Start
            // can be tapped.
            AnimateScroll();
        }
    }

    /// <summary>
    /// Prefers finished buildings of the current type and picks the stage with the least remaining
    /// time. If none is finished, it falls back to the construct with the least build time. If
    /// neither exists, the speed-up button is hidden.
    /// </summary>
    private void UpdateCurrentConstruct()
    {
        var constructs = GlobalVars.Instance.allConstructs.Where(t => t.type == type && t.state == Construct.States.builded).ToList();
        if (constructs.Count == 0)
        {
            constructs = GlobalVars.Instance.allConstructs.Where(t => t.type == type && t.state == Construct.States.underConstruction).ToList();
            if (constructs.Count == 0)
            {
                SpeedUpButton.SetActive(false);
                return;
            }

            _currentBuilding = constructs.OrderBy(t => t.timeToBuild.GetDecryptedValue()).FirstOrDefault();
            return;
        }
        if (type == BuildingType.scriptWrittersOffice)
        {
            _currentScriptwritersOffice = constructs.Select(t => t.GetComponentInChildren<ScriptersOfficeStage>()).OrderBy(t => t.time.GetDecryptedValue()).FirstOrDefault();
        }
        if (type == BuildingType.hangar)
        {
            _currentHangar = constructs.Select(t => t.GetComponentInChildren<FilmMaking>()).OrderBy(t => t.time.GetDecryptedValue()).FirstOrDefault();
        }
        if (type == BuildingType.postproduction)
        {
            _currentVfxOffice = constructs.Select(t => t.GetComponentInChildren<PostProdOfficeStage>()).OrderBy(t => t.time.GetDecryptedValue()).FirstOrDefault();
        }
    }

    /// <summary>
    /// Places element index at x = index*550 inside the scroll content and records it in elements.
    /// </summary>
    private SelectBuildingElement InstantiateElement(int index)
    {
        GameObject go = Instantiate(elementPrefab) as GameObject;
        go.transform.parent = scrollArea.contentContainer.transform;
        go.transform.localPosition = new Vector3(index * 550, 0, 0);
        go.transform.localScale = Vector3.one;
        elements.Add(go.GetComponent<SelectBuildingElement>());
        return go.GetComponent<SelectBuildingElement>();
    }

    /// <summary>
    /// Centers the markers 25 units apart around zero. For 4 markers: (4-2)/2 = 1, so -25-12.5 =
    /// -37.5, giving -37.5, -12.5, 12.5, 37.5. For 3: (3-1)/2*-25 = -25, giving -25, 0, 25. The
    /// division is integer division, done before the multiply.
    /// </summary>
    private void InstantiatePageMarkers()
    {
        float _value = 0;
        if (elements.Count % 2 == 0)
            _value = ((elements.Count - 2) / 2) * -25f - 12.5f;
        else
            _value = ((elements.Count - 1) / 2) * -25f;

        for (int i = 0; i < elements.Count; i++)
        {
            GameObject go = Instantiate(pageMarkerPrefab) as GameObject;
            pages.Add(go);
            go.transform.parent = scrollArea.transform;

            go.transform.localPosition = new Vector3(_value, -200, 0);
            go.transform.localScale = Vector3.one;
            _value += 25;
        }
        // Child 1 of a marker acts as its highlight; the first marker starts highlighted.
        pages[0].transform.GetChild(1).gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys pages[i] in the same loop as elements[i], so the two lists are expected to have
    /// equal length. It also clears buildingsList so the next SetParams starts empty.
    /// </summary>
    private void CloseMenu()
    {
        for (int i = 0; i < elements.Count; i++)
        {
            Destroy(elements[i].gameObject);
            Destroy(pages[i].gameObject);
        }
        gameObject.SetActive(false);
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        elements.Clear();
        pages.Clear();
        buildingsList.Clear();
    }
    /// <summary>
    /// A left-button release anywhere except on a page marker snaps the carousel; marker taps are
    /// left to SetPage through CheckTap. Otherwise the mouse wheel scrolls, but only while the
    /// pointer ray from the GUI camera hits the scroll area on layer 14.
    /// </summary>
    private void Update()
    {
        if (Input.GetMouseButtonUp(0) && !pages.Contains(Utils.CheckTapOnLayers()))
        {
            AnimateScroll();
        }
        else
        {
            Ray ray = GlobalVars.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            int mask = 1 << 14;
            if (Physics.Raycast(ray, out hit, 1000, mask))
            {
                if ((hit.collider.gameObject == scrollArea.gameObject))
                    ScrollPagination(Input.GetAxis("Mouse ScrollWheel") * 1f);
            }
        }

        // Runs every frame so the displayed price follows the shrinking remaining time.
        UpdateSpeedUp();
    }

    /// <summary>
    /// Finds the highlighted marker and moves one page back for a negative direction or forward for
    /// a positive one; at either end, and for zero, nothing changes.
    /// </summary>
    private void ScrollPagination(float direction)
    {
        GameObject x = pages.Find(t => t.transform.GetChild(1).gameObject.activeSelf);
        for (int i = 0; i < pages.Count; i++)
        {
            if (pages[i] == x)
            {
                if (i > 0 && direction < 0)
                {
                    SetPage(pages[i - 1]);
                }
                else if ((direction > 0) && ((i + 1) < pages.Count))
                {
                    SetPage(pages[i + 1]);
                }
            }
        }
    }

    /// <summary>
    /// Highlights the tapped marker, clears the others and animates the scroll value over 0.5
    /// seconds to i/(n-1). For example, with 3 elements, index 1 gives 0.5 and index 2 gives 1.0.
    /// </summary>
    private void SetPage(GameObject g)
    {
        // With a single marker there is nothing to scroll, so it only makes sure the highlight is
        // on.
        if (pages.Count == 1)
        {
            pages[0].transform.GetChild(1).gameObject.SetActive(true);
            return;
        }
        float _value = 0;
        for (int i = 0; i < elements.Count; i++)
        {
            if (g == pages[i].gameObject)
            {
                if (pages.Count > 1)
                {
                    _value = 1 / (float)(elements.Count - 1) * i;
                }
                pages[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                pages[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        Coroutiner.StartCoroutine(Utils.MoveScrollArea(scrollArea, scrollArea.Value, _value, 0.5f));
    }

    /// <summary>
    /// Picks the element whose world position is closest to the scroll area's position. It then
    /// highlights the matching marker, scrolls to that element's value as in SetPage, and takes the
    /// element's stage as the job target. It does nothing when there are no elements.
    /// </summary>
    private void AnimateScroll()
    {
        GameObject g = null;
        for (int i = 0; i < elements.Count; i++)
        {
            if (g == null)
            {
                g = elements[i].gameObject;
            }
            if (Vector3.Distance(elements[i].transform.position, scrollArea.transform.position) < Vector3.Distance(g.transform.position, scrollArea.transform.position))
            {
                g = elements[i].gameObject;
            }
        }
        if (g == null)
            return;

        float _value = 0;

        for (int i = 0; i < elements.Count; i++)
        {
            if (g == elements[i].gameObject)
            {
                if (elements.Count > 1)
                {
                    _value = 1 / (float)(elements.Count - 1) * i;
                }
                pages[i].transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                pages[i].transform.GetChild(1).gameObject.SetActive(false);
            }
        }
        switch (type)
        {
            case BuildingType.hangar:
                hangar = g.GetComponent<SelectBuildingElement>().hangar;
                break;
            case BuildingType.postproduction:
                vfxOffice = g.GetComponent<SelectBuildingElement>().vfxOffice;
                break;
            case BuildingType.scriptWrittersOffice:
                scriptOffice = g.GetComponent<SelectBuildingElement>().scriptOffice;
                break;
            default:
                break;
        }
        Coroutiner.StartCoroutine(Utils.MoveScrollArea(scrollArea, scrollArea.Value, _value, 0.5f));
    }

    /// <summary>
    /// Skipped unless the placeholder is shown, which is the only time a speed-up target is set.
    /// The remaining time is cast to float and then to int, so fractions are truncated before
    /// pricing.
    /// </summary>
    private void UpdateSpeedUp()
    {
        if (!placeHolder.activeInHierarchy)
            return;

        if (type == BuildingType.scriptWrittersOffice && _currentScriptwritersOffice != null)
        {
            _premPrice = Utils.CalculateSpeedUpPrice((int)(float)_currentScriptwritersOffice.time);
            PriceText.text = Helper.GetCostView(_premPrice);
        }
        if (type == BuildingType.hangar && _currentHangar != null)
        {
            _premPrice = Utils.CalculateSpeedUpPrice((int)(float)_currentHangar.time);
            PriceText.text = Helper.GetCostView(_premPrice);
        }
        if (type == BuildingType.postproduction && _currentVfxOffice != null)
        {
            _premPrice = Utils.CalculateSpeedUpPrice((int)(float)_currentVfxOffice.time);
            PriceText.text = Helper.GetCostView(_premPrice);
        }
        // Covers the construction case, used only when no stage target was picked.
        if (_currentScriptwritersOffice == null && _currentHangar == null && _currentVfxOffice == null && _currentBuilding != null)
        {
            _premPrice = Utils.CalculateSpeedUpPrice((int)(float)_currentBuilding.timeToBuild);
            PriceText.text = Helper.GetCostView(_premPrice);
        }
    }
}
