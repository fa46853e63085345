/*
 * Runs a three-stage wizard that starts a film shoot in a FilmMaking building: pick the crew, pick
 * one decoration set per scene, then review cost and time and start. ShowMenu(hangar, scenario)
 * must run first, because it resets every pick and stores the scenario that all later steps read.
 * Taps reach CheckTap, which calls AddNewStaff and AddScene to move forward and OnCharacterCancel
 * and OnDecorationCancel to roll back from a chosen slot. The picks live in _director, _cameraman,
 * _actors and _scenesList, and _progressBar's value, split into thirds, tells
 * UpadateProgressBarText which stage to highlight. StartShooting charges the price, hands the
 * picks to the hangar, records genre and set pairs, saves and closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using static Constants;
using UnityEngine;

/// <summary>
/// Popup whose child step parents (crew, sets, final) are switched on one at a time; which one is
/// active decides what the Back button does.
/// </summary>
public class PopUpShootNewFilmMenu : PopUpBase
{

    #region  POPUP STAGES

    #region STEP 1
    /// <summary>
    /// Its value runs from 0 to 1: below 1/3 is the crew stage, from 1/3 up to 2/3 is sets, and 2/3
    /// or more is the final stage.
    /// </summary>
    [SerializeField] private tk2dUIProgressBar _progressBar;
    [SerializeField] private tk2dTextMesh _castAndCrewText;
    [SerializeField] private tk2dTextMesh _setText;
    [SerializeField] private tk2dTextMesh _shootingText;
    public GameObject ExitButton;
    public GameObject BackButton;
    public GameObject FirstGenresParent;
    public GameObject SecondGenresParent;
    public List<GameObject> FirstGenresList;
    public List<GameObject> SecondGenresList;
    public tk2dTextMesh FilmNameText;
    public GameObject LeftBackground;

    public GameObject CharactersStepLeftParent;
    public GameObject CharactersStepRightParent;
    public GameObject CharactersStepParent;
    public GameObject PickDirectorParent;
    public GameObject PickCameramanParent;
    public GameObject PickActorParent;
    public tk2dUIScrollableArea StaffScroll;
    public GameObject NoStaffsInfo;
    public CharacterPlaneForFilmShooting DirectorPlane;
    public CharacterPlaneForFilmShooting CameramanPlane;
    public CharacterPlaneForFilmShooting Actor1Plane;
    public CharacterPlaneForFilmShooting Actor2Plane;
    public CharacterPlaneForFilmShooting Actor3Plane;
    public tk2dUIScrollableArea CharacterPlanesScroll;
    public GameObject UniversalPlanePrefab;

    public GameObject DecorationsStepLeftParent;
    public GameObject DecorationsStepRightParent;
    public GameObject DecorationsStepParent;
    public GameObject NoDecorsInfo;
    public tk2dTextMesh NoDecorsInfoText;
    public tk2dUIScrollableArea DecorationsScroll;
    public GameObject DecorationPrefab;
    public List<DecorationPlaneForFilmShooting> DecorationPlanes;
    public tk2dUIScrollableArea DecorationPlanesScroll;
    #endregion

    /// <summary>
    /// ShowMenu rebuilds this in a fixed order (director, cameraman, Actor1, Actor2, Actor3).
    /// OnCharacterCancel depends on that order: index 0 is the director, 1 is the cameraman and 2
    /// or more are actors.
    /// </summary>
    public List<CharacterPlaneForFilmShooting> CharacterPlanes = new List<CharacterPlaneForFilmShooting>();

    /// <summary>
    /// The role whose cards are on show. AddNewStaff reads it to decide which slot a tapped hire
    /// button fills.
    /// </summary>
    private CharacterType _currentCharacterType;
    /// <summary>
    /// Staff cards currently moved into StaffScroll. They are handed back with
    /// StaffManagment.CharInfoToParent before the list is cleared or rebuilt.
    /// </summary>
    private List<FilmStaff> _currentCharacters = new List<FilmStaff>();
    /// <summary>
    /// Actors in the order they were picked. The count picks the next plane: 0 means Actor1, 1
    /// means Actor2, 2 means Actor3.
    /// </summary>
    private readonly List<FilmStaff> _actors = new List<FilmStaff>();
    private FilmStaff _director;
    private FilmStaff _cameraman;
    /// <summary>
    /// SettingButton objects made by RefreshDecorationsList. They are destroyed and made again on
    /// every refresh.
    /// </summary>
    private List<SettingButton> _decorationsList = new List<SettingButton>();
    /// <summary>
    /// One entry per filled decoration plane, in plane order, so its Count is the index of the next
    /// plane to fill.
    /// </summary>
    private List<Scene> _scenesList = new List<Scene>();
    /// <summary>
    /// Filter for the set list, changed through the "Set new setting" message. Setting.none shows
    /// every setting.
    /// </summary>
    private Setting _currentSceneSetting = Setting.none;

    #region FINAL PART

    public FinishScriptGenreSwitcherComponent Switcher;
    public List<GameObject> TiersList;
    public List<GameObject> GenresList;
    public GameObject FinalStepParent;
    public tk2dUIScrollableArea DecorationsScrollArea;
    public Transform DecorationsScrollParent;
    public tk2dUIScrollableArea CrewScrollArea;
    public Transform CrewScrollParent;
    public GameObject StartButton;
    public tk2dTextMesh ShootPriceText;
    public tk2dTextMesh ShootTimeText;
    public GameObject GoToCrewMenuButton;
    public GameObject GoToCraftButton;
    /// <summary>
    /// Sum of the crew's prices, filled in by SetPrice. StartShooting deducts it and Update colours
    /// the price text from it.
    /// </summary>
    private ObscuredInt _shootPrice;
    private ObscuredInt _shootTime;
    #endregion
    #endregion

    /// <summary>
    /// Set by ShowMenu. Most steps read actorsCount, numberOfScenes, genre or multigenres from it.
    /// </summary>
    private Scenario _pickedScript;

    public Scenario PickedScript
    {
        get { return _pickedScript; }
    }

    private FilmMaking _hangar;

    #region Unity lifecycle
    
    /// <summary>
    /// Subscribes to setting-filter changes while the popup is shown. The craft button is checked
    /// again on each enable, because a craft office may have been built since the last time.
    /// </summary>
    protected override void OnEnable()
    {
        base.OnEnable();
        Messenger<Setting>.AddListener("Set new setting", SetSetting);
        CheckCraftButton();
    }

    /// <summary>
    /// Removes the listener that OnEnable added, so SetSetting is not called while the popup is
    /// hidden.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        Messenger<Setting>.RemoveListener("Set new setting", SetSetting);
    }

    /// <summary>
    /// Tests the tapped object against each kind of control in turn. Only the hire-button branch
    /// returns early.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }

        // A hire button is recognised by its name together with its parent being one of the listed
        // staff icons. The return stops further checks, because AddNewStaff rebuilds the card
        // list.
        foreach (var staff in _currentCharacters)
        {
            if (staff.icon == go.transform.parent.gameObject &&
                go.name == "14. Button hire")
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                AddNewStaff(staff);
                return;
            }
        }
        
        // The add button sits under a SettingButton, and that component's decor is the inventory
        // item that gets placed.
        if (go.name == "addDecoration")
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            AddScene(go.transform.parent.GetComponent<SettingButton>().decor);
        }

        // StartShooting runs only when the money check against _shootPrice passes.
        if (go == StartButton && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_shootPrice, StartButton))
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            StartShooting();
        }

        if (go == GoToCrewMenuButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            GlobalVars.Instance.popUpShop.ShowMenuCrew();
        }

        if (go == GoToCraftButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            GlobalVars.Instance.popUpCraftDecorationsInfo.ShowMenu();
        }

        // Back goes one stage back. From final it goes to sets and clears every scene, from sets
        // it goes to crew and clears every hire, and from crew it closes and reopens the casting
        // menu for the same hangar.
        if (go == BackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (FinalStepParent.activeInHierarchy)
            {
                FinalStepParent.SetActive(false);
                DecorationsStepParent.SetActive(true);
                // This cancel also takes one scene step off the bar, so the value is set outright
                // afterwards to land exactly on the start of the sets stage.
                OnDecorationCancel(null, true);
                _progressBar.Value = 0.33333333f;
                UpadateProgressBarText();

            }
            else if (DecorationsStepParent.activeInHierarchy)
            {
                DecorationsStepParent.SetActive(false);
                CharactersStepParent.SetActive(true);
                // OnCharacterCancel(null) subtracts a step as well, so the bar is reset to 0
                // directly.
                OnCharacterCancel(null);
                _progressBar.Value = 0f;
                UpadateProgressBarText();
            }
            else if (CharactersStepParent.activeInHierarchy)
            {
                OnCharacterCancel(null);
                CloseMenu();
                GlobalVars.Instance.popUpCastingMenu.SetParams(_hangar, null, true);
            }
        }
    }

    /// <summary>
    /// Rebuilds the set list only when the filter really changes.
    /// </summary>
    private void SetSetting(Setting s)
    {
        if (s != _currentSceneSetting)
        {
            _currentSceneSetting = s;
            RefreshDecorationsList();
        }
    }

    /// <summary>
    /// The craft shortcut is enabled only when some entry in allConstructs is a craftOffice
    /// building.
    /// </summary>
    private void CheckCraftButton()
    {
        if (GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.craftOffice))
        {
            GoToCraftButton.GetComponent<TapOnElement>().SetActiveTo(true);
        }
        else
        {
            GoToCraftButton.GetComponent<TapOnElement>().SetActiveTo(false);
        }
    }

    /// <summary>
    /// Staff cards go back to their own parents before the list is emptied. Then every decoration
    /// plane is cleared with its item's HP handed back.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();
        StaffManagment.CharInfoToParent(_currentCharacters);
        _currentCharacters.Clear();
        OnDecorationCancel(null, true);
    }

    /// <summary>
    /// With true, the cameraStates value from before the close is put back afterwards, so the close
    /// does not change the camera state. StartShooting uses this before opening the director
    /// mini-game.
    /// </summary>
    private void CloseMenu(bool neadToChangeCameraState)
    {
        if (neadToChangeCameraState)
        {
            var savedCameraState = GlobalVars.Instance.cameraStates;
            CloseMenu();
            GlobalVars.Instance.cameraStates = savedCameraState;
        }
        else
        {
            CloseMenu();
        }
    }

    /// <summary>
    /// Sets the bar to 0 and clears every plane and pick before the new scenario is shown, so
    /// nothing from an earlier run remains.
    /// </summary>
    public void ShowMenu(FilmMaking hangar, Scenario scenario)
    {
        ShowMenu();
        _progressBar.Value = 0f;
        UpadateProgressBarText();

        _hangar = hangar;
        CharacterPlanes.Clear();
        CharacterPlanes.Add(DirectorPlane);
        CharacterPlanes.Add(CameramanPlane);
        CharacterPlanes.Add(Actor1Plane);
        CharacterPlanes.Add(Actor2Plane);
        CharacterPlanes.Add(Actor3Plane);

        foreach (var t in CharacterPlanes)
        {
            t.RemoveStaff();
        }

        foreach (var plane in DecorationPlanes)
        {
            plane.RemoveDecoration();
        }

        _scenesList.Clear();
        _actors.Clear();
        _director = null;
        _cameraman = null;

        FinalStepParent.SetActive(false);

        _pickedScript = scenario;

        // A genre icon is shown when its list index matches the genre's position in
        // Utils.GetAllGenres(). For example, a genre at position 3 shows only FirstGenresList[3].
        // Multi-genre scripts read the first two entries of multigenres.
        if (scenario.multigenres.Count == 0)
        {
            FirstGenresParent.SetActive(true);
            SecondGenresParent.SetActive(false);

            foreach (var genreIcon in FirstGenresList)
            {
                genreIcon.SetActive(Utils.GetAllGenres().IndexOf(scenario.genre) == FirstGenresList.IndexOf(genreIcon));
            }

        }
        else
        {
            FirstGenresParent.SetActive(true);
            SecondGenresParent.SetActive(true);

            foreach (var genreIcon in FirstGenresList)
            {
                genreIcon.SetActive(Utils.GetAllGenres().IndexOf(scenario.multigenres[0]) == FirstGenresList.IndexOf(genreIcon));
            }

            foreach (var genreIcon in SecondGenresList)
            {
                genreIcon.SetActive(Utils.GetAllGenres().IndexOf(scenario.multigenres[1]) == SecondGenresList.IndexOf(genreIcon));
            }
        }
        
        FilmNameText.text = scenario.name;

        DeactivateCharacterPlanes();
        DeactivateCharacterTitlePlanes();
        DeactivateCharactersParents();
        DeactivateDecorationsParents();

        SetCharactersStep();

        // Each plane gets the callback it calls when its pick is cancelled.
        foreach (var plane in CharacterPlanes)
        {
            plane.SetParams(OnCharacterCancel);
        }

        foreach (var plane in DecorationPlanes)
        {
            plane.SetParams(OnDecorCancel);
        }
        // In the film-shooting tutorial the first director and first cameraman in allStaff are
        // hired automatically. This works because the director list is already showing, and the
        // first AddNewStaff switches to the cameraman list. First throws if either role has
        // nobody.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.ShootFilm)
        {
            var director = GlobalVars.Instance.allStaff.First(t => t.type == CharacterType.director).GetComponent<FilmStaff>();
            AddNewStaff(director);
            var cameramen = GlobalVars.Instance.allStaff.First(t => t.type == CharacterType.cameraman).GetComponent<FilmStaff>();
            AddNewStaff(cameramen);
        }

        // Two planes are for the director and cameraman and the rest for actors. For example,
        // actorsCount 2 shows four planes and hides Actor3Plane.
        var neededCharacters = _pickedScript.actorsCount + 2;

        for (int i = 0; i < CharacterPlanes.Count; i++)
        {
            CharacterPlanes[i].gameObject.SetActive(i < neededCharacters);
        }

        var neededDecorations = _pickedScript.numberOfScenes;

        for (int i = 0; i < DecorationPlanes.Count; i++)
        {
            DecorationPlanes[i].gameObject.SetActive(i < neededDecorations);
        }

        // Content length is 30 plus 110 for each plane past the second. Five active planes give 30
        // + 3*110 = 360. For characters it is only set when more than two planes are shown.
        _activeCharacterPlanesCount = CharacterPlanes.Count(t => t.gameObject.activeSelf);
        if (_activeCharacterPlanesCount > 2)
        {
            CharacterPlanesScroll.ContentLength = 30 + (_activeCharacterPlanesCount - 2)*110;
        }

        _activeDecorationPlanesCount = DecorationPlanes.Count(t => t.gameObject.activeSelf);
        if (_activeDecorationPlanesCount > 2)
        {
            // Same formula for set planes; four active planes give 250. Two or fewer use 81.
            DecorationPlanesScroll.ContentLength = 30 + ((_activeDecorationPlanesCount - 2) * 110);
        }
        else
        {
            DecorationPlanesScroll.ContentLength = 81;
        }
    }

    /// <summary>
    /// Active plane counts, cached at the end of ShowMenu.
    /// </summary>
    private int _activeCharacterPlanesCount;
    private int _activeDecorationPlanesCount;

    /// <summary>
    /// A null argument restarts from the director. Otherwise the plane holding filmStaff is found
    /// (First throws if none does), and that plane and every later one are cleared. The branch for
    /// that index then resets the matching picks and reopens that role's list.
    /// </summary>
    private void OnCharacterCancel(FilmStaff filmStaff)
    {
        var index = 0;

        if (filmStaff != null)
        {
            index = CharacterPlanes.IndexOf(CharacterPlanes.First(t => t.FilmStaff == filmStaff));
        }

        for (int i = index; i < CharacterPlanes.Count; i++)
        {
            CharacterPlanes[i].RemoveStaff();
        }

        if (index == 0)
        {
            _director = null;
            _cameraman = null;
            _actors.Clear();
            RefreshCharactersList(CharacterType.director);
            ShowPickDirectorMenu();
            // One step is 1/(3*(actorsCount+2)), so crew picks share the first third of the bar.
            // With 3 actors a step is 1/15.
            _progressBar.Value -= 1f/(3*(_pickedScript.actorsCount + 2));
        }

        if (index == 1)
        {
            _cameraman = null;
            _actors.Clear();
            RefreshCharactersList(CharacterType.cameraman);
            ShowPickCameramanMenu();
            _progressBar.Value -= 1f/(3*(_pickedScript.actorsCount + 2));
        }

        if (index >= 2)
        {
            // Keeps only the actors before the cancelled plane. With three actors, cancelling
            // Actor2Plane (index 3) removes 3 - 1 = 2 and leaves one actor.
            var removeCount = _actors.Count - (index - 2);

            for (int i = 0; i < removeCount; i++)
            {
                _actors.RemoveAt(_actors.Count - 1);
            }
            
            RefreshCharactersList(CharacterType.actor);
            ShowPickActorMenu();
            _progressBar.Value -= 1f/(3*(_pickedScript.actorsCount + 2));
        }

        UpdateCharacterPlanesPositionIfNeed();
    }

    #region STAFF PICKING STAGE

   
   
    private void DeactivateCharactersParents()
    {
        CharactersStepParent.SetActive(false);
    }

    private void SetCharactersStep()
    {
        CharactersStepParent.SetActive(true);
        LeftBackground.SetActive(true);
        
        ShowPickDirectorMenu();
    }

    /// <summary>
    /// The three ShowPick methods each hide every plane and heading, then show their own heading,
    /// list and highlighted plane.
    /// </summary>
    private void ShowPickDirectorMenu()
    {
        DeactivateCharacterPlanes();
        DeactivateCharacterTitlePlanes();
        PickDirectorParent.SetActive(true);
        RefreshCharactersList(CharacterType.director);
        DirectorPlane.Activate();
    }

    private void ShowPickCameramanMenu()
    {
        DeactivateCharacterPlanes();
        DeactivateCharacterTitlePlanes();
        PickCameramanParent.SetActive(true);
        RefreshCharactersList(CharacterType.cameraman);
        CameramanPlane.Activate();
    }

    /// <summary>
    /// The highlighted plane is the next empty actor slot, chosen by how many actors are already
    /// picked.
    /// </summary>
    private void ShowPickActorMenu()
    {
        DeactivateCharacterPlanes();
        DeactivateCharacterTitlePlanes();
        PickActorParent.SetActive(true);
        RefreshCharactersList(CharacterType.actor);

        if (_actors.Count == 0)
        {
            Actor1Plane.Activate();
        }
        if (_actors.Count == 1)
        {
            Actor2Plane.Activate();
        }
        if (_actors.Count == 2)
        {
            Actor3Plane.Activate();
        }
    }

    private void DeactivateCharacterPlanes()
    {
        DirectorPlane.Deactivate();
        CameramanPlane.Deactivate();
        Actor1Plane.Deactivate();
        Actor2Plane.Deactivate();
        Actor3Plane.Deactivate();
    }

    private void DeactivateCharacterTitlePlanes()
    {
        PickDirectorParent.SetActive(false);
        PickCameramanParent.SetActive(false);
        PickActorParent.SetActive(false);
    }

    /// <summary>
    /// Hands back the previous cards, then gathers every staff member of the role. For actors it
    /// leaves out anyone already picked, so the same actor cannot fill two slots. Directors and
    /// cameramen are not filtered.
    /// </summary>
    private void RefreshCharactersList(CharacterType type)
    {
        _currentCharacterType = type;
        StaffManagment.CharInfoToParent(_currentCharacters);
        _currentCharacters.Clear();
        
        foreach (var father in GlobalVars.Instance.allStaff.Where(t =>t.type == type))
        {
            var fs = father.GetComponent<FilmStaff>();
            fs.icon.GetComponent<CharInfo>().CheckIfNeedToFinishEducation(false);
            fs.icon.GetComponent<CharInfo>().Refresh(false, true);
            
            if (_currentCharacterType != CharacterType.actor)
            {
                _currentCharacters.Add(fs);
            }
            else if(!_actors.Exists(sc => sc == fs))
            {
                _currentCharacters.Add(fs);
            }           
        }

        if (_currentCharacters.Count == 0)
        {
            NoStaffsInfo.SetActive(true);
        }
        else
        {
            NoStaffsInfo.SetActive(false);
        }
        
        // Sorted by the single genre or the genre list, whichever the script uses.
        if (_pickedScript.multigenres.Count == 0)
           _currentCharacters = StaffManagment.SortStaffCards(_currentCharacters, _pickedScript.genre);
        else
            _currentCharacters = StaffManagment.SortStaffCards(_currentCharacters, _pickedScript.multigenres);

        // Each card has its education widgets switched off, is moved into StaffScroll at x = 70 +
        // 300*i (the third card sits at 670), and is refreshed for the script's genres. A price
        // button is set only for staff who are not busy.
        for (int i = 0; i < _currentCharacters.Count; i++)
        {
            _currentCharacters[i].icon.GetComponent<EducationCard>().enabled = false;
            _currentCharacters[i].icon.GetComponent<EducationCard>().transform.FindChild("21. Education busy Info").gameObject.SetActive(false);
            _currentCharacters[i].icon.GetComponent<EducationCard>().transform.FindChild("19. Educate").gameObject.SetActive(false);
            _currentCharacters[i].icon.GetComponent<EducationCard>().transform.FindChild("22. Educate error").gameObject.SetActive(false);

            _currentCharacters[i].icon.GetComponent<CharInfo>().SkipEducationCardCheck();
            
            _currentCharacters[i].icon.GetComponent<CharInfo>().CheckTrailerSmile();

            _currentCharacters[i].icon.transform.parent = StaffScroll.contentContainer.transform;
            _currentCharacters[i].icon.transform.localPosition = new Vector3(70 + 300 * i,-96,-5);
            _currentCharacters[i].icon.transform.localScale = new Vector3(0.86f,0.86f,1f);
            _currentCharacters[i].icon.SetActive(true);
            _currentCharacters[i].icon.GetComponent<CharInfo>().Refresh(false, true);
            _currentCharacters[i].icon.GetComponent<CharInfo>().CheckGoodGenre(_pickedScript.genre, _pickedScript.multigenres);
            if (!_currentCharacters[i].IsCharacterBusy)
            {
                _currentCharacters[i].icon.GetComponent<CharInfo>().SetPricePerUseWithButton(_pickedScript.multigenres, 0);
            }
        }
        // 150 plus 300 for each card past the second, so four cards give 750. A single card or
        // none sets 2.
        if (_currentCharacters.Count > 1)
        {
            StaffScroll.ContentLength = 150 + (_currentCharacters.Count - 2)*300;
        }
        else
        {
            StaffScroll.ContentLength = 2;
        }

        StaffScroll.GetComponent<ResetScrollOnShow>().Reset();

        UpdateCharacterPlanesPositionIfNeed();
    }

    /// <summary>
    /// Fills the slot for the role on show and advances the list to the next role. Every call adds
    /// one progress step.
    /// </summary>
    private void AddNewStaff(FilmStaff staff)
    {
        if (_currentCharacterType == CharacterType.director)
        {
            DirectorPlane.SetCharacterInfo(staff);
            ShowPickCameramanMenu();
            // A null director is set. Picking the one already set clears it, and picking a
            // different one replaces it. The cameraman branch follows the same rule.
            if (_director == null)
            {
                _director = staff;
            }
            else if (_director == staff)
            {
                _director = null;
            }
            else if (_director != staff)
            {
                _director = staff;
            }
            _progressBar.Value += 1f/(3*(_pickedScript.actorsCount + 2));
        }

        else if (_currentCharacterType == CharacterType.cameraman)
        {
            CameramanPlane.SetCharacterInfo(staff);
            ShowPickActorMenu();
            if (_cameraman == null)
            {
                _cameraman = staff;
            }
            else if (_cameraman == staff)
            {
                _cameraman = null;
            }
            else if (_cameraman != staff)
            {
                _cameraman = staff;
            }
            _progressBar.Value += 1f/(3*(_pickedScript.actorsCount + 2));
        }

        else if (_currentCharacterType == CharacterType.actor)
        {
            // The actor is appended first, so the new count picks the plane. When the count
            // reaches actorsCount the sets stage opens.
            _actors.Add(staff);
            ShowPickActorMenu();
            if (_actors.Count == 1)
            {
                Actor1Plane.SetCharacterInfo(staff);
            }
            if (_actors.Count == 2)
            {
                Actor2Plane.SetCharacterInfo(staff);
            }
            if (_actors.Count == 3)
            {
                Actor3Plane.SetCharacterInfo(staff);
            }
            _progressBar.Value += 1f/(3*(_pickedScript.actorsCount + 2));
            if (_actors.Count == _pickedScript.actorsCount)
            {
                SetDecorationsStep();
            }
        }

        // Cards go back to their parents, then the list for the next missing role is rebuilt: the
        // cameraman if only the director is set, otherwise actors until enough are picked.
        StaffManagment.CharInfoToParent(_currentCharacters);

        if (_director != null && _cameraman == null)
        {
            RefreshCharactersList(CharacterType.cameraman);
        }
        else if (_director != null && _cameraman != null && _actors.Count != _pickedScript.actorsCount)
        {
            RefreshCharactersList(CharacterType.actor);
        }
        
        UpdateCharacterPlanesPositionIfNeed();
    }

    /// <summary>
    /// Counts filled slots and scrolls the plane column to (filled - 1)/actorsCount. With 3 actors
    /// and 3 slots filled this is 2/3. The scroll only ever moves forward here, and the tutorial
    /// pins it at the end.
    /// </summary>
    private void UpdateCharacterPlanesPositionIfNeed()
    {
        int totalCount = 0;

        if (_director != null)
        {
            totalCount++;
        }
        if (_cameraman != null)
        {
            totalCount++;
        }
        totalCount += _actors.Count;

        if (totalCount == 0 || totalCount == 1)
        {
            CharacterPlanesScroll.Value = 0;
        }
        else
        {
            var newValue = (1 / (float)(_pickedScript.actorsCount) * (totalCount - 1));
            if (CharacterPlanesScroll.Value < newValue)
            {
                CharacterPlanesScroll.Value = newValue;
            }
        }
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.ShootFilm)
        {
            CharacterPlanesScroll.Value = 1f;
        }
    }

    #endregion

    #region DECORATION PICKING STAGE

    /// <summary>
    /// The bar is set to exactly 1/3 whatever the crew steps added up to.
    /// </summary>
    private void SetDecorationsStep()
    {
        _progressBar.Value = 1f/3f;
        UpadateProgressBarText();
        // For a Drama script, the first time only, a fixed decoration item is added to the
        // inventory and registered in usedDecorations if its id is not already there. Then the
        // tutorial quest fires, the flag is set and the game saves.
        if (!GameUIManager.tutorialController.DramaSetTriggerShowed && _pickedScript.genre == FilmGenres.Drama)
        {
            var decorationInfo = new DecorationsInfo()
            {
                Id = NewSaveManager.GetId(),
                DecorationId = 9,
                Maintenance = 20
            };
            var decorationObject = (GameObject)MonoBehaviour.Instantiate(GlobalVars.Instance.decorationPrefab);
            decorationObject.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
            GlobalVars.Instance.inventory.AddItem(decorationObject.GetComponent<DecorationItem>(), false);
            if (GlobalVars.Instance.usedDecorations.Find(t=>t.decorId == decorationInfo.DecorationId) == null)
            {
                GlobalVars.Instance.usedDecorations.Add(new UsedDecoration()
                {
                    decorId = (ObscuredInt)decorationInfo.DecorationId
                });
            }
            GameUIManager.tutorialController.StartNextQuest("Trigger Drama Set");
            GameUIManager.tutorialController.DramaSetTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        DeactivateCharactersParents();
        DeactivateDecorationPlanes();
        DecorationsStepParent.SetActive(true);
        LeftBackground.SetActive(true);
        ShowSelectDecorationsTypeMenu();
        RefreshDecorationsList();
    }

    private void ShowSelectDecorationsTypeMenu()
    {
    }

    private void DeactivateDecorationsParents()
    {
        DecorationsStepParent.SetActive(false);
    }

    /// <summary>
    /// Destroys the old buttons and rebuilds the list from inventory items with maintenance above
    /// zero, filtered by the current setting unless it is none.
    /// </summary>
    private void RefreshDecorationsList()
    {
        var i = 0;
        for (; i < _scenesList.Count; i++)
        {
            if (_scenesList[i].plane == null)
            {
                break;
            }
        }

        foreach (var settingButton in _decorationsList)
        {
            Destroy(settingButton.gameObject);
        }
        i = 0;
        _decorationsList.Clear();
        var sourceItems = GlobalVars.Instance.inventory.GetDecorationItems().ToList();
        var filteredByMaintenance = new List<DecorationItem>();

        if (_currentSceneSetting != Setting.none)
        {
            filteredByMaintenance.AddRange(sourceItems.Where(t => t.setting == _currentSceneSetting && t.maintenance > 0));
        }
        else
        {
            filteredByMaintenance.AddRange(sourceItems.Where(t => t.maintenance > 0));
        }

        sourceItems = new List<DecorationItem>();

        // Keeps only the first item of each decor_id, so duplicate copies appear as one button.
        foreach (var item in filteredByMaintenance)
        {
            if (!sourceItems.Exists(t => t.decor_id == item.decor_id))
            {
                sourceItems.Add(item);
            }
        }

        // Once the tutorial is completed and its controller is active, sorting is by decor_id
        // only; otherwise by rarity first, then decor_id.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted && GameUIManager.tutorialController.gameObject.activeInHierarchy)
        {
            sourceItems = sourceItems.OrderBy(t => t.decor_id.GetDecryptedValue()).ToList();
        }
        else
        {
            sourceItems = sourceItems.OrderBy(t => t.rarity).ThenBy(t => t.decor_id.GetDecryptedValue()).ToList();
        }


        // Buttons are laid out 300 apart starting at x = 70, like the staff cards.
        for (int c = 0; c < sourceItems.Count; c++)
        {
            var prefab = Instantiate(DecorationPrefab);
            prefab.transform.parent = DecorationsScroll.contentContainer.transform;
            prefab.transform.localPosition = new Vector3(70 + c * 300, -80, 0);
            prefab.transform.localScale = new Vector3(0.86f,0.86f,1f);
            if (GameUIManager.tutorialController.NeedToShowFilmShootingTutorial())
            {
                GameUIManager.tutorialController.SetDecorationPlanesForFirstTutorial(prefab);
            }
            prefab.SetActive(true);
            prefab.GetComponent<SettingButton>().SetDecoration(sourceItems[c],10,1);
            _decorationsList.Add(prefab.GetComponent<SettingButton>());
        }

        // The empty-list message has %setting% replaced by the localised setting name. The caption
        // is cleared after UpdateText so the text with the replacement is what stays shown.
        if (sourceItems.Count == 0)
        {
            NoDecorsInfo.SetActive(true);
            var locKit = NoDecorsInfoText.GetComponent<GetTextFromFile>();
            locKit.caption = "menu_casting_set_error";
            locKit.UpdateText();
            locKit.caption = string.Empty;
            NoDecorsInfoText.text = NoDecorsInfoText.text.Replace("%setting%", Utils.FindTextInLocKit(GetSettingTextCode(_currentSceneSetting), 0)); ;
            DecorationsScroll.ContentLength = 350;
        }
        else
        {
            NoDecorsInfo.SetActive(false);
        }

        // Same length formula as the staff scroll: 150 plus 300 for each button past the second,
        // or 2 for one button or none.
        if (_decorationsList.Count > 1)
        {
            DecorationsScroll.ContentLength = 150 + (_decorationsList.Count - 2)*300;
        }
        else
        {
            DecorationsScroll.ContentLength = 2;
        }

        // Highlights the next empty plane after each rebuild.
        ActivateDecorationPlane();
    }

    /// <summary>
    /// Maps a setting to its localisation key; Setting.none uses the catalogue "all" key. Any other
    /// value throws.
    /// </summary>
    private string GetSettingTextCode(Setting setting)
    {
        var prefix = "global_settings_";

        switch (setting)
        {
                case Setting.Adventure:
                return prefix + "adv";
                case Setting.Historical:
                return prefix + "hist";
                case Setting.Space:
                return prefix + "spc";
                case Setting.War:
                return prefix + "war";
                case Setting.Fantasy:
                return prefix + "fntsy";
                case Setting.Modern:
                return prefix + "modern";
                case Setting.none:
                return "menu_catalogue_all";
                default:
                throw new Exception();
        }
    }

    private void DeactivateDecorationPlanes()
    {
        foreach (var plane in DecorationPlanes)
        {
            plane.Deactivate();
        }
    }

    /// <summary>
    /// The next empty plane has index _scenesList.Count. When every plane is filled, nothing is
    /// activated.
    /// </summary>
    private void ActivateDecorationPlane()
    {
        if (_scenesList.Count < DecorationPlanes.Count)
            DecorationPlanes[_scenesList.Count].Activate();
    }

    /// <summary>
    /// Fills the next empty plane. The item's HP is decreased before the list is rebuilt, so the
    /// rebuild sees the item's updated maintenance.
    /// </summary>
    private void AddScene(DecorationItem item)
    {
        var plane = DecorationPlanes[_scenesList.Count];
        var scene = new Scene
        {
            rarity = item.rarity,
            setting = item.setting,
            decor = item,
        };
        item.DecreaseHpForCasting();
        _scenesList.Add(scene);
        RefreshDecorationsList();
        plane.SetDecorationInfo(item, _pickedScript);
        // A scene step is 1/(3*numberOfScenes); with 4 scenes it is 1/12. Filling the last plane
        // moves to the final screen, which sets 2/3.
        _progressBar.Value += 1f/(3*_pickedScript.numberOfScenes);

        if (_scenesList.Count == _pickedScript.numberOfScenes)
        {
            ShowFinalScreenMenu();
        }
        UpdateDecorationPlanesPositionIfNeed();
    }

    /// <summary>
    /// Matches the one-argument callback the planes take, and returns HP by default.
    /// </summary>
    private void OnDecorCancel(DecorationPlaneForFilmShooting decoration)
    {
        OnDecorationCancel(decoration);
    }

    /// <summary>
    /// Clears the given plane and every later one, giving HP back unless returnHp is false, then
    /// trims _scenesList to the same length. For example, cancelling plane 2 when four are filled
    /// leaves two scenes. Only the freed plane is then highlighted.
    /// </summary>
    private void OnDecorationCancel(DecorationPlaneForFilmShooting decoration, bool returnHp = true)
    {
        var index = 0;

        if (decoration != null)
        {
            index = DecorationPlanes.IndexOf(DecorationPlanes.First(t => t == decoration));
        }


        for (int i = index; i < DecorationPlanes.Count; i++)
        {
            if (DecorationPlanes[i].DecorationItem != null && returnHp)
            {
                DecorationPlanes[i].DecorationItem.IncreaseHpForCasting();
            }

            DecorationPlanes[i].RemoveDecoration();
        }

        while (_scenesList.Count > index)
        {
            _scenesList.RemoveAt(_scenesList.Count - 1);
        }
        RefreshDecorationsList();

        DeactivateDecorationPlanes();
        DecorationPlanes[index].Activate();

        UpdateDecorationPlanesPositionIfNeed();
        // Takes off one scene step, whether or not several planes were cleared.
        _progressBar.Value -= 1f/(3*_pickedScript.numberOfScenes);
    }

    /// <summary>
    /// Scrolls to (placed - 1)/(numberOfScenes - 2). With 4 scenes and 3 placed this is 1, which is
    /// the end. The scroll only moves forward.
    /// </summary>
    private void UpdateDecorationPlanesPositionIfNeed()
    {
        var decorCount = _scenesList.Count;

        if (decorCount == 0 || decorCount == 1)
        {
            DecorationPlanesScroll.Value = 0;
        }
        else
        {
            var newValue = (1 / (float)(_pickedScript.numberOfScenes - 2) * (decorCount - 1));
            if (DecorationPlanesScroll.Value < newValue)
            {
                DecorationPlanesScroll.Value = newValue;
            }
        }
    }

    #endregion
    #region FINAL PART

    /// <summary>
    /// Sets the bar to 2/3. It shows the tier icon whose index equals FilmTier and the genre icon
    /// whose index equals the genre's enum value. A multi-genre script alternates its two genres
    /// instead. Then it builds the summaries, price and time.
    /// </summary>
    private void ShowFinalScreenMenu()
    {
        _progressBar.Value = 2f/3f;
        UpadateProgressBarText();
        DeactivateCharactersParents();
        DeactivateDecorationsParents();
        LeftBackground.SetActive(false);
        FinalStepParent.SetActive(true);

        foreach (var tier in TiersList)
        {
            tier.gameObject.SetActive(TiersList.IndexOf(tier) == (int)_pickedScript.FilmTier);
        }

        if (_pickedScript.multigenres.Count == 0)
        {
            Switcher.HideSwitcher();

            foreach (var genre in GenresList)
            {
                genre.gameObject.SetActive(GenresList.IndexOf(genre) == (int) _pickedScript.genre);
            }
        }
        else
        {
            StartCoroutine(SwitchGenres(_pickedScript));
        }

        CreateDecorationsPlanes(_pickedScript);

        CreateCrewPlanes();

        SetPrice();

        SetTime();

    }

    /// <summary>
    /// Runs endlessly, switching genres each time more than 3 seconds of frame time have built up.
    /// Unity stops it when the popup's GameObject is deactivated.
    /// </summary>
    private IEnumerator SwitchGenres(Scenario scenario)
    {
        var timeToSwitch = 0f;
        var firstGenre = true;
        SwitchGenre(scenario, true);

        while (true)
        {
            if (timeToSwitch > 3f)
            {
                timeToSwitch = 0f;
                firstGenre = !firstGenre;
                SwitchGenre(scenario, firstGenre);
            }

            timeToSwitch += Time.deltaTime;
            yield return 0;
        }
    }

    private void SwitchGenre(Scenario scenario, bool firstGenre)
    {
        // Reads the first two entries of multigenres, so a multi-genre script needs at least two.
        var genre = firstGenre ? scenario.multigenres[0] : scenario.multigenres[1];

        foreach (var genrePlane in GenresList)
        {
            genrePlane.gameObject.SetActive(GenresList.IndexOf(genrePlane) == (int)genre);
        }

        Switcher.ShowSwitcher(firstGenre);
    }

    /// <summary>
    /// Old summary planes are gathered first and then destroyed. Each distinct decor_id then gets
    /// one plane.
    /// </summary>
    private void CreateDecorationsPlanes(Scenario scenario)
    {
        List<Transform> childs = new List<Transform>();
        for (int i = 0; i < DecorationsScrollParent.transform.childCount; i++)
        {
            var child = DecorationsScrollParent.transform.GetChild(i);
            childs.Add(child);
        }
        childs.ForEach(t => Destroy(t.gameObject));

        int added = 0;

        foreach (var sceneSetting in _scenesList.GroupBy(t => t.decor.decor_id))
        {
            var info = GlobalVars.Instance.decorParams.First(t => t.decorId == sceneSetting.Key);
            var newPlane = Instantiate(UniversalPlanePrefab);
            newPlane.transform.parent = DecorationsScrollParent;
            newPlane.transform.localPosition = new Vector3(-23 + (226*added), 0, -1);
            newPlane.transform.localScale = new Vector3(0.8f,0.8f,1f);
            var plane = newPlane.GetComponent<UniversalMiniPlane>();
            // A set is shown as broken when no inventory item with that decor_id has maintenance
            // above zero.
            bool isBroken =
                !GlobalVars.Instance.inventory.GetDecorationItems()
                    .Any(t => t.decor_id == sceneSetting.Key && t.maintenance > 0);

            // Wear is 20 for each scene using the set; a set used in 3 scenes shows 60.
            plane.SetParamsForCasting(info, scenario.genre,scenario.multigenres, sceneSetting.Count() * 20, isBroken);
            added++;
        }

        // 165 plus 226 for each plane past the third, so four planes give 391. Two or fewer set 1.
        if (added > 2)
        {
            DecorationsScrollArea.ContentLength = 165 + (added - 3)*226;
        }
        else
        {
            DecorationsScrollArea.ContentLength = 1;
        }
    }

    /// <summary>
    /// Builds one summary plane per crew member in order: director, cameraman, then actors. The
    /// width uses the same rules as the set summary.
    /// </summary>
    private void CreateCrewPlanes()
    {
        List<Transform> childs = new List<Transform>();
        for (int i = 0; i < CrewScrollParent.transform.childCount; i++)
        {
            var child = CrewScrollParent.transform.GetChild(i);
            childs.Add(child);
        }
        childs.ForEach(t => Destroy(t.gameObject));

        int added = 0;
        var crew = new List<FilmStaff>();
        crew.Add(_director);
        crew.Add(_cameraman);
        crew.AddRange(_actors);
        foreach (var staff in crew)
        {
            var newPlane = Instantiate(UniversalPlanePrefab);
            newPlane.transform.parent = CrewScrollParent;
            newPlane.transform.localPosition = new Vector3(-23 + (226 * added), 0, -1);
            newPlane.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            var plane = newPlane.GetComponent<UniversalMiniPlane>();
            plane.SetParamsForStartStartCasting(staff);
            added++;
        }

        if (added > 2)
        {
            CrewScrollArea.ContentLength = 165 + (added - 3) * 226;
        }
        else
        {
            CrewScrollArea.ContentLength = 1;
        }
    }

    /// <summary>
    /// Adds up each hired member's price for the script's genres, then shows the total formatted by
    /// Helper.GetCostView.
    /// </summary>
    private void SetPrice()
    {
        _shootPrice = 0;

        if (_director != null)
        {
            _shootPrice += _director.icon.GetComponent<CharInfo>().GetPrice(_pickedScript.multigenres);
        }

        if (_cameraman != null)
        {
            _shootPrice += _cameraman.icon.GetComponent<CharInfo>().GetPrice(_pickedScript.multigenres);
        }

        foreach (var actor in _actors)
        {
            _shootPrice += actor.icon.GetComponent<CharInfo>().GetPrice(_pickedScript.multigenres);
        }

        ShootPriceText.text = Helper.GetCostView(_shootPrice);
    }

    /// <summary>
    /// The script's base shoot time is passed through GetScriptingOrFilmingTime before it is shown.
    /// StartShooting applies the same adjustment to the time it sends.
    /// </summary>
    private void SetTime()
    {
        _shootTime = _pickedScript.shootTimeInSeconds;
        _shootTime = Utils.GetScriptingOrFilmingTime(_shootTime);
        ShootTimeText.text = Utils.FormatIntToUsualTimeString(_shootTime, 2);
    }

    /// <summary>
    /// Deducts the price, then builds the data the hangar needs: the decor id of each scene in
    /// order, with repeats kept, and a wear line per placed item.
    /// </summary>
    private void StartShooting()
    {
        Utils.ChangeMoney(-_shootPrice);
        List<int> sets = new List<int>();
        var decoratinIdToSetPercentage = new List<DecorationInfoHelper>();
        for (int i = 0; i < _scenesList.Count; i++)
        {
            sets.Add(_scenesList[i].decor.decor_id);
        }
        // Scenes are merged by item Id when an existing record's maintenance is at most this
        // scene's. For example, one item used in two scenes becomes a single record with UsedCount
        // 2, shown as -40%. A record with maintenance 0 shows the broken text instead.
        for (int sc = 0; sc < _scenesList.Count; sc++)
        {
            var currentScene = _scenesList[sc];
            if (decoratinIdToSetPercentage.Any(t => t.Id == currentScene.decor.Id && t.LastMaintance <= currentScene.decor.maintenance))
            {
                var record = decoratinIdToSetPercentage.First(t => t.Id == currentScene.decor.Id && t.LastMaintance <= currentScene.decor.maintenance);
                record.UsedCount++;
            }
            else
            {
                decoratinIdToSetPercentage.Add(new DecorationInfoHelper()
                {
                    Id = currentScene.decor.Id,
                    UsedCount = 1,
                    LastMaintance = currentScene.decor.maintenance
                });
                
            }
        }
        var allDecorations = new List<DecorationsInfoAfterFilmMaking>();
        foreach (var decorationsInfo in decoratinIdToSetPercentage)
        {
            var decorItem = _scenesList.First(t => t.decor.Id == decorationsInfo.Id);
            allDecorations.Add(new DecorationsInfoAfterFilmMaking()
            {
                DecorationName = decorItem.decor.name,
                Text = decorationsInfo.LastMaintance == 0 ? Utils.FindTextInLocKit("menu_casting_set_isbroken", 0) : "-" + (decorationsInfo.UsedCount*20) + "%"
            });
        }
        // The hangar gets the full cost (script price plus crew price) and the adjusted shoot time
        // for two of its time arguments.
        _hangar.SetParamsForStartCast(_director, _cameraman, _actors, sets, _pickedScript, allDecorations, _pickedScript.price + _shootPrice, Utils.GetScriptingOrFilmingTime(_pickedScript.shootTimeInSeconds), Utils.GetScriptingOrFilmingTime(_pickedScript.shootTimeInSeconds), 0, false, 0);

        gameObject.SetActive(false);

        // Records each set with the script's genre, or with both genres for a multi-genre script.
        // Pairs already in completedFits are skipped, so duplicate scenes add nothing more.
        for (int i = 0; i < sets.Count; i++)
        {
            CompletedFit completedFit = new CompletedFit();
            if (_pickedScript.multigenres.Count > 0)
            {
                completedFit.decorId = sets[i];
                completedFit.genre = _pickedScript.multigenres[0];
                if (GlobalVars.Instance.completedFits.Find(t=> t.genre == completedFit.genre && t.decorId.GetDecryptedValue() == completedFit.decorId.GetDecryptedValue()) == null)
                {
                    GlobalVars.Instance.completedFits.Add(completedFit);
                }
                completedFit = new CompletedFit();
                completedFit.decorId = sets[i];
                completedFit.genre = _pickedScript.multigenres[1];
                if (GlobalVars.Instance.completedFits.Find(t => t.genre == completedFit.genre && t.decorId.GetDecryptedValue() == completedFit.decorId.GetDecryptedValue()) == null)
                {
                    GlobalVars.Instance.completedFits.Add(completedFit);
                }
            }
            else
            {
                completedFit.decorId = (ObscuredInt)sets[i];
                completedFit.genre = _pickedScript.genre;
                if (GlobalVars.Instance.completedFits.Find(t => t.genre == completedFit.genre && t.decorId.GetDecryptedValue() == completedFit.decorId.GetDecryptedValue()) == null)
                {
                    GlobalVars.Instance.completedFits.Add(completedFit);
                }
            }
        }
        // Planes are cleared without giving HP back, so the spent maintenance stays.
        OnDecorationCancel(null, false);
        NewSaveManager.SaveGameInfosByEvents(false);
        // After the tutorial, with the main office at Level_3 or higher, the camera state is kept
        // and the director mini-game opens for this hangar. Otherwise the camera moves to the
        // hangar.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted && GlobalVars.Instance.MainOfficeLevel >= BuildingOfficeLevel.Level_3)
        {
            CloseMenu(false);
            GlobalVars.Instance.popUpMiniGameDirectorTest.ShowMenu(_hangar);
        }
        else
        {
            Utils.MoveCameraTo(_hangar.transform, null);
            CloseMenu();
        }

    }

    /// <summary>
    /// Every frame, colours the price by whether the player can afford _shootPrice.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        if (Utils.CheckResources(_shootPrice,0,0))
        {
            ShootPriceText.color = ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            ShootPriceText.color = ColorConstants.ButtonNotEnoughValueColor;
        }
    }

    /// <summary>
    /// Working record used by StartShooting: an item Id, how many scenes used it, and its
    /// maintenance.
    /// </summary>
    private class DecorationInfoHelper
    {
        public int Id;
        public int UsedCount;
        public int LastMaintance;
    }

    /// <summary>
    /// Reloads the three stage labels, then wraps the label for the current third in ^4…^0. For
    /// example, a value of 0.5 marks the sets label.
    /// </summary>
    private void UpadateProgressBarText()
    {
        _castAndCrewText.text = Utils.FindTextInLocKit("menu_casting_header_crew", 0);
        _setText.text = Utils.FindTextInLocKit("menu_casting_header_sets", 0);
        _shootingText.text = Utils.FindTextInLocKit("menu_casting_header_shoot", 0);
        if (_progressBar.Value < 1f / 3f)
        {
            _castAndCrewText.text = string.Format("^4{0}^0", _castAndCrewText.text);
        }
        else if (_progressBar.Value >= 1f / 3f && _progressBar.Value < 2f / 3f)
        {
            _setText.text = string.Format("^4{0}^0", _setText.text);
        }
        else
        {
            _shootingText.text = string.Format("^4{0}^0", _shootingText.text);
        }
    }

    #endregion
    #endregion
}
