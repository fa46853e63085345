/*
 * Drives a three-step popup for starting a screenplay at a scripters office: pick one genre or a
 * pair, then a title, then one screenwriter, with a left-menu summary that lets the player step
 * back. CheckTap routes every tap and changes shared state: the selected genres, the two pair
 * slots, the added scripters and the running price and time. ShowMenu starts the common flow at
 * step one, while ShowMenuFromContracts fixes the genre from a contract and jumps straight to the
 * scripter list. StartScripting hands the collected state to the office and charges money only in
 * common mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using static Constants;
using UnityEngine;

public class PopUpWriteNewScript : PopUpBase
{
    public GameObject ExitButton;
    public List<WriteNewScriptGenresInfo> GenresButtonsList;
    public GameObject NeedToResearchMultigenre;

    public GameObject OneGenreMode;
    public GameObject MultigenreMode;

    public GameObject SwitchMultigenreButton;
    public GameObject SwitchOneGenreButton;
    public GameObject ConfirmMultigenreButton;
    public GameObject PickAGenrePart;

    public GameObject PickATitlePart;

    public GameObject PickAScreenwriterPart;

    public GameObject PickAGenreInfoInLeftMenu;
    public GameObject PickATitleInfoInLeftMenu;
    public GameObject PickAScreenwriterInfoInLeftMenu;
    public GameObject PickedGenreInfoInLeftMenu;
    public GameObject PickedTitleInfoInLeftMenu;
    public GameObject PickedScreenwriterInfoInLeftMenu;
    public PickedGenresInfo PickedGenresInfo;

    public GameObject RenameScriptButton;
    public tk2dTextMesh ScriptNameText;
    public tk2dUITextInput ScriptNameTextInput;
    public GameObject ConfirmNameScriptButton;
    public PickedTitleInfo PickedTitleInfo;
    public tk2dUIScrollableArea StaffScrollArea;
    public PickedCharacterInfo PickedCharacterInfo;
    public GameObject AcceptButton;
    public ArrowJumping AcceptButtonHelpArrow;
    public tk2dTextMesh ScriptPriceText;
    public tk2dTextMesh ScriptTimeText;
    public PopUpBase ScriptingMenu;
    public PopUpBase ContractsMenu;
    public ScriptingContractInfo ScriptingContractInfo;
    public tk2dTextMesh ContractTimeText;
    public GameObject AcceptContractButton;
    public tk2dUIScrollableArea ContractsStaffScrollArea;

    /// <summary>
    /// Chosen genres in pick order. Index 0 is the main genre, and a count of two means a genre
    /// pair, which later steps turn into the secondary-genre list.
    /// </summary>
    List<FilmGenres> _selectedGenresList = new List<FilmGenres>();

    /// <summary>
    /// The two slots used while building a genre pair; None marks an empty slot.
    /// </summary>
    FilmGenres _multigenreFirstGenre = FilmGenres.None;
    FilmGenres _multigenreSecondGenre = FilmGenres.None;

    /// <summary>
    /// Cards gathered and laid out by RefreshAvailableScripters. _addedScripters holds the ones the
    /// player picked and is capped by _scriptersMax.
    /// </summary>
    List<FilmStaff> _availableScripters = new List<FilmStaff>();
    List<FilmStaff> _addedScripters = new List<FilmStaff>();

    /// <summary>
    /// Common mode charges money and computes time from scripter levels. Contract mode takes its
    /// time from the contract and charges nothing.
    /// </summary>
    private enum Mode
    {
        common,
        contract
    }

    Mode _mode;
    ScriptersOfficeStage _office;
    string _scenarioName;
    ObscuredInt _scriptPrice;
    ObscuredInt _scriptTime;
    /// <summary>
    /// Caps how many scripters can be picked. At 1, a new pick swaps out the current one in
    /// AddNewScripter.
    /// </summary>
    ObscuredInt _scriptersMax = 1;
    ScenarioContract _scenarioContract;

    /// <summary>
    /// Each block checks the tapped object against one control or card and runs that control's
    /// action.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }

        if (go == SwitchMultigenreButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            MultigenreMode.SetActive(true);
            OneGenreMode.SetActive(false);
        }
        if (go == SwitchOneGenreButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            MultigenreMode.SetActive(false);
            OneGenreMode.SetActive(true);
            // Leaving pair mode empties both slots. It also resets each genre button to its
            // single-pick look with fresh demand and lock info.
            ClearAllMultigenreGenres();
            foreach (WriteNewScriptGenresInfo nsgInfo in GenresButtonsList)
            {
                nsgInfo.SwitchToOneGenreMode();
                nsgInfo.UpdateInfo(_office);
            }
        }

        foreach (WriteNewScriptGenresInfo nsgInfo in GenresButtonsList)
        {
            if (go == nsgInfo.GenreButton)
            {
                // A tap picks the genre directly when single-genre mode is shown or pairs are
                // still locked behind research; otherwise it builds a pair. Example with pair mode
                // open: tapping A fills the first slot and B fills the second. Tapping C then
                // frees B's slot and button and puts C in the second slot, so the first pick is
                // kept.
                if (OneGenreMode.activeSelf || NeedToResearchMultigenre.activeSelf)
                {
                    _selectedGenresList.Add(nsgInfo.Genre);
                    PickedGenresInfo.SetParams(_selectedGenresList);
                    SwitchStepTo(2);
                    ShowScenarioName();
                }
                else if (CanSetMultigenre())
                {
                    SetMultigenre(nsgInfo.Genre);
                    nsgInfo.SwitchToMultigenreMode();
                }
                else
                {
                    FilmGenres genre = _multigenreSecondGenre;
                    GenresButtonsList.First(t => t.Genre == genre).SwitchToOneGenreMode();
                    ClearGenreInMultigenres(genre);
                    nsgInfo.SwitchToMultigenreMode();
                    SetMultigenre(nsgInfo.Genre);
                }
            }

            // Tapping an already selected genre button frees its slot and disables confirm again.
            if (go == nsgInfo.GenreSelectedButton)
            {
                nsgInfo.SwitchToOneGenreMode();
                ClearGenreInMultigenres(nsgInfo.Genre);
            }
        }

        if (go == ConfirmMultigenreButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The first slot goes in at index 0 and so becomes the main genre.
            _selectedGenresList.Add(_multigenreFirstGenre);
            _selectedGenresList.Add(_multigenreSecondGenre);
            PickedGenresInfo.SetParams(_selectedGenresList);
            SwitchStepTo(2);
            ShowScenarioName();
        }

        if (go == RenameScriptButton || go == ScriptNameText.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Toggles between the label and the editable field. Leaving edit mode applies the
            // typed name through SetScenarioName.
            if (ScriptNameText.gameObject.activeInHierarchy)
            {
                ScriptNameText.gameObject.SetActive(false);
                ScriptNameTextInput.gameObject.SetActive(true);
                ScriptNameTextInput.Text = string.Empty;
                ScriptNameTextInput.Text = _scenarioName;
                ScriptNameTextInput.SetFocus();
            }
            else
            {
                ScriptNameText.gameObject.SetActive(true);
                ScriptNameTextInput.gameObject.SetActive(false);
                SetScenarioName();
            }
        }
        if (go == ConfirmNameScriptButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // RefreshAvailableScripters clears the added scripters, so any earlier pick is dropped
            // whenever the title step is confirmed again.
            SwitchStepTo(3);
            RefreshAvailableScripters();
            // A name that was typed but not applied with the rename toggle is applied here, before
            // the title is shown in the left menu.
            if (ScriptNameTextInput.Text != _scenarioName)
            {
                SetScenarioName();
            }
            CheckAcceptButton();
            PickedTitleInfo.SetParams(_scenarioName);
        }

        // Going back to the genre step discards the selected genres and pair slots. It restores
        // whichever panel matches whether pairs are researched.
        if (go == PickedGenreInfoInLeftMenu)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _selectedGenresList.Clear();
            ClearAllMultigenreGenres();
            SwitchStepTo(1);
            MultigenreMode.SetActive(false);
            OneGenreMode.SetActive(false);
            NeedToResearchMultigenre.SetActive(false);
            if (!(bool) GlobalVars.Instance.IsMultiGenreAvailable)
            {
                NeedToResearchMultigenre.SetActive(true);
            }
            else
            {
                OneGenreMode.SetActive(true);
            }
            foreach (WriteNewScriptGenresInfo nsgInfo in GenresButtonsList)
            {
                nsgInfo.SwitchToOneGenreMode();
                nsgInfo.UpdateInfo(_office);
            }
        }
        if (go == PickedTitleInfoInLeftMenu)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SwitchStepTo(2);
            ShowScenarioName();
        }

        // This is the hire button on a card in common mode; busy characters are ignored. Adding
        // goes through AddNewScripter, which also handles deselecting and swapping.
        if (_mode == Mode.common && go.transform.parent.GetComponent<CharInfo>() != null && go.name == "14. Button hire")
        {
            if (!go.transform.parent.GetComponent<CharInfo>().staff.IsCharacterBusy)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                FilmStaff staff = go.transform.parent.GetComponent<CharInfo>().staff;
                AddNewScripter(staff);
                PickedCharacterInfo.SetParams(staff, go.transform.parent.GetComponent<CharInfo>().avatar.gameObject);
                PickAScreenwriterInfoInLeftMenu.SetActive(false);
                PickedScreenwriterInfoInLeftMenu.SetActive(true);
            }
        }
        else if (go.transform.GetComponent<CharInfo>() != null)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_addedScripters.Exists(t => t == go.transform.GetComponent<CharInfo>().staff))
            {
                AddNewScripter(go.transform.GetComponent<CharInfo>().staff);
                PickAScreenwriterInfoInLeftMenu.SetActive(true);
                PickedScreenwriterInfoInLeftMenu.SetActive(false);
            }
        }

		else if (_mode == Mode.contract && go.transform.parent.GetComponent<CharInfo>() != null && go.name == "15. AssignButton" && go.transform.parent.GetComponent<CharInfo>().CanAssignForContract)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			AddNewScripter(go.transform.parent.GetComponent<CharInfo>().staff);
		}

        if (go == PickedScreenwriterInfoInLeftMenu)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Tapping the picked screenwriter in the left menu passes the current pick back to
            // AddNewScripter, which removes it.
            AddNewScripter(_addedScripters[0]);
            PickAScreenwriterInfoInLeftMenu.SetActive(true);
            PickedScreenwriterInfoInLeftMenu.SetActive(false);
        }

        // When funds fall short, the money helper shows the buy menu and blocks the start.
        if (go == AcceptButton && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_scriptPrice, AcceptButton))
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The first picked scripter's mark is turned off before scripting starts.
            _addedScripters [0].mark.enabled = false;

            if (_mode == Mode.common)
            {
                if (!Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_scriptPrice, AcceptButton))
                {
                    return;
                }
            }
            StartScripting();
            CloseMenu();
            // After starting, the camera moves to the office that runs the script.
            Utils.MoveCameraTo(_office.transform, null);
        }

        if (go == AcceptContractButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            StartScripting();
            CloseMenu();
            // Marks the contract as in progress once the popup has been closed.
            _scenarioContract.ContractInProcess();
        }
    }

    /// <summary>
    /// Hides the base CloseMenu for calls made through this class. In contract mode, closing also
    /// tells the contract its choice was cancelled.
    /// </summary>
    private new void CloseMenu()
    {
        base.CloseMenu();
        if (_mode == Mode.contract)
        {
            _scenarioContract.ContractChoosenCancelled();
        }
    }

    /// <summary>
    /// Opens the common flow for the given office. It refreshes every genre button, shows the pair
    /// panel or the research notice, clears the genres and goes to step one. The one-time demand
    /// tutorial fires when the office's parent building is at level 3, and the flag is saved right
    /// away.
    /// </summary>
    public void ShowMenu(ScriptersOfficeStage office)
    {
        _mode = Mode.common;
        _office = office;
        ContractsMenu.CloseMenu();
        ScriptingMenu.ShowMenu();
        ClearAllMultigenreGenres();
        GenresButtonsList.ForEach(t => t.UpdateInfo(office));
        NeedToResearchMultigenre.SetActive(false);
        MultigenreMode.SetActive(false);
        OneGenreMode.SetActive(false);
        if (!(bool) GlobalVars.Instance.IsMultiGenreAvailable)
        {
            NeedToResearchMultigenre.SetActive(true);
        }
        else
        {
            OneGenreMode.SetActive(true);
        }

        _selectedGenresList.Clear();
        SwitchStepTo(1);

		if (GameUIManager.tutorialController.DemandTriggerShowed == false && office.transform.parent.GetComponent<Construct>().buildingLvl == 3)
		{
			GameUIManager.tutorialController.StartNextQuest("Trigger Demand");
			GameUIManager.tutorialController.DemandTriggerShowed = true;
			NewSaveManager.SaveGameInfosByEvents(false);
		}
        base.ShowMenu();
    }

    /// <summary>
    /// True while at least one pair slot is empty.
    /// </summary>
    private bool CanSetMultigenre()
    {
        return _multigenreFirstGenre == FilmGenres.None || _multigenreSecondGenre == FilmGenres.None;
    }

    /// <summary>
    /// Fills the first empty slot. Confirm becomes active only once both slots hold a genre.
    /// </summary>
    private void SetMultigenre(FilmGenres genre)
    {
        if (_multigenreFirstGenre == FilmGenres.None)
        {
            _multigenreFirstGenre = genre;
        }
        else if (_multigenreSecondGenre == FilmGenres.None)
        {
            _multigenreSecondGenre = genre;
        }
        ConfirmMultigenreButton.GetComponent<TapOnElement>().SetActiveTo(!CanSetMultigenre());
    }

    /// <summary>
    /// Clears whichever slot holds the genre. Both slots are checked, so a genre in either one is
    /// freed.
    /// </summary>
    private void ClearGenreInMultigenres(FilmGenres genre)
    {
        if (_multigenreFirstGenre == genre)
        {
            _multigenreFirstGenre = FilmGenres.None;
        }
        if (_multigenreSecondGenre == genre)
        {
            _multigenreSecondGenre = FilmGenres.None;
        }
        ConfirmMultigenreButton.GetComponent<TapOnElement>().SetActiveTo(!CanSetMultigenre());
    }

    private void ClearAllMultigenreGenres()
    {
        _multigenreFirstGenre = FilmGenres.None;
        _multigenreSecondGenre = FilmGenres.None;
        ConfirmMultigenreButton.GetComponent<TapOnElement>().SetActiveTo(false);
    }

    /// <summary>
    /// Shows the part for the given step and sets the left-menu entries. Example for step 2: the
    /// genre prompt hides and its picked summary shows, the title and screenwriter prompts stay
    /// visible, and the picked title and screenwriter entries stay hidden. With steps up to 3, the
    /// picked screenwriter entry is never shown here; the hire branch in CheckTap turns it on
    /// directly.
    /// </summary>
    private void SwitchStepTo(int stepNumber)
    {
        PickAGenrePart.SetActive(stepNumber == 1);
        PickATitlePart.SetActive(stepNumber == 2);
        PickAScreenwriterPart.SetActive(stepNumber == 3);
        PickAGenreInfoInLeftMenu.GetComponent<TapOnElement>().SetTappedTo(stepNumber != 1);
        PickATitleInfoInLeftMenu.GetComponent<TapOnElement>().SetTappedTo(stepNumber != 2);
        PickAScreenwriterInfoInLeftMenu.GetComponent<TapOnElement>().SetTappedTo(stepNumber != 3);

        PickAGenreInfoInLeftMenu.SetActive(stepNumber <= 1);
        PickATitleInfoInLeftMenu.SetActive(stepNumber <= 2);
        PickAScreenwriterInfoInLeftMenu.SetActive(stepNumber <= 3);
        PickedGenreInfoInLeftMenu.SetActive(stepNumber > 1);
        PickedTitleInfoInLeftMenu.SetActive(stepNumber > 2);
        PickedScreenwriterInfoInLeftMenu.SetActive(stepNumber > 3);
    }

    /// <summary>
    /// Collapses runs of spaces to one by repeated replacing; for example, five spaces become
    /// three, then two, then one. Empty input, or input that collapses to a lone space, leaves the
    /// previous name in place.
    /// </summary>
    private void SetScenarioName()
    {
        string tmpScenarioName = ScriptNameTextInput.Text;
        while (tmpScenarioName.Contains("  "))
        {
            tmpScenarioName = tmpScenarioName.Replace("  ", " ");
        }

        if (!String.IsNullOrEmpty(ScriptNameTextInput.Text) && tmpScenarioName != " ")
        {
            _scenarioName = tmpScenarioName;
            ScriptNameTextInput.Text = _scenarioName;
            ScriptNameText.text = _scenarioName;
        }
    }

    /// <summary>
    /// Starts the title step with a random name shown as a label, not in edit mode.
    /// </summary>
    void ShowScenarioName()
    {
        ScriptNameText.gameObject.SetActive(true);
        ScriptNameTextInput.gameObject.SetActive(false);

        _scenarioName = Utils.GetRandomScriptName();
        ScriptNameTextInput.Text = _scenarioName;
        ScriptNameText.text = _scenarioName;
    }

    /// <summary>
    /// Rebuilds the scripter list from all objects tagged scripter. It refreshes each card, sorts
    /// by the main genre or by the genre pair, then places cards 330 units apart in the scroll area
    /// for the current mode. At least one genre must be selected, since index 0 is read. Common
    /// mode sets each card's price per use; contract mode sets the contract's stars and genre.
    /// </summary>
    void RefreshAvailableScripters()
    {
        _availableScripters.Clear();
        _addedScripters.Clear();
        tk2dUIScrollableArea scrollArea = _mode == Mode.common ? StaffScrollArea : ContractsStaffScrollArea;
        GameObject[] allScripters = GameObject.FindGameObjectsWithTag("scripter");
        FilmGenres selectedMainGenre = _selectedGenresList[0];
        List<FilmGenres> selectedSecondaryGenres = new List<FilmGenres>();
        if (_selectedGenresList.Count == 2)
        {
            // For a pair, both genres go into the secondary list, the main genre included.
            selectedSecondaryGenres.AddRange(_selectedGenresList);
        }
        foreach (GameObject oneScripter in allScripters)
        {
            var staff = oneScripter.GetComponent<FilmStaff>();
            staff.icon.GetComponent<CharInfo>().CheckIfNeedToFinishEducation(false);
            staff.icon.GetComponent<CharInfo>().Refresh(true, false);
            _availableScripters.Add(staff);
        }

        if (selectedSecondaryGenres.Count == 0)
        {
            _availableScripters = StaffManagment.SortStaffCards(_availableScripters, selectedMainGenre);
        }
        else
        {
            _availableScripters = StaffManagment.SortStaffCards(_availableScripters, selectedSecondaryGenres);	
        }


        for (int i = 0; i < _availableScripters.Count; i++)
        {
            // Education controls on each card are hidden and its education check is skipped, since
            // the card is used for hiring here.
            _availableScripters[i].icon.GetComponent<EducationCard>().enabled = false;
            _availableScripters[i].icon.GetComponent<EducationCard>().transform.FindChild("21. Education busy Info").gameObject.SetActive(false);
            _availableScripters[i].icon.GetComponent<EducationCard>().transform.FindChild("19. Educate").gameObject.SetActive(false);
            _availableScripters[i].icon.GetComponent<EducationCard>().transform.FindChild("22. Educate error").gameObject.SetActive(false);

            _availableScripters[i].icon.GetComponent<CharInfo>().SkipEducationCardCheck();

            _availableScripters[i].HireForScenarioCard(selectedMainGenre, scrollArea.contentContainer.transform, new Vector3(330 * i, 0, -20), Vector3.one);
            _availableScripters[i].icon.GetComponent<CharInfo>().CheckGoodGenre(selectedMainGenre, selectedSecondaryGenres);

            if (_mode == Mode.common)
            {
                _availableScripters[i].icon.GetComponent<CharInfo>()
                    .SetPricePerUseWithButton(selectedSecondaryGenres, GlobalVars.Instance.scriptingTimers.Find(
                        t => t.Lvl == _availableScripters[i].lvl).Value);
            }
            if (_mode == Mode.contract)
            {
                _availableScripters[i].icon.GetComponent<CharInfo>()
                    .SetContractInfo(_scenarioContract.ScenarioContractData.Stars, _scenarioContract.ScenarioContractData.Genre);
            }
        }

        // The scroll length leaves room for the first two cards. Example: 4 cards give (4 - 2) *
        // 330 + 180 = 840, 2 cards give 180, and 0 or 1 cards give 2.
        if (_availableScripters.Count <= 1)
        {
            scrollArea.ContentLength = 2;
        }
        else
        {
            scrollArea.ContentLength = (_availableScripters.Count - 2) * 330 + 180;
        }
    }

    /// <summary>
    /// Toggles a scripter: an added one is removed, and a new one is added while there is room
    /// under _scriptersMax. At the cap of one, the current pick is swapped for this one. Example
    /// with max 1: tap A adds A, tap B swaps A for B, and tap B again leaves none. Price and time
    /// are adjusted along the way, but SetPriceTime at the end recomputes both from the added list.
    /// </summary>
    void AddNewScripter(FilmStaff scripter)
    {
        List<FilmGenres> selectedSecondaryGenres = new List<FilmGenres>();
        if (_selectedGenresList.Count == 2)
        {
            selectedSecondaryGenres.AddRange(_selectedGenresList);
        }

        if (_addedScripters.Exists(sc => sc == scripter))
        {
            if (_mode == Mode.contract)
            {
                scripter.icon.GetComponent<CharInfo>().SetForContract(false);
            }
            if (_mode == Mode.common)
            {
                scripter.icon.GetComponent<CharInfo>().SetForScenario(false);
            }
            _scriptPrice -= scripter.icon.GetComponent<CharInfo>().GetPrice(selectedSecondaryGenres);
            if (_mode == Mode.common)
            {
                _scriptTime -= scripter.lvl * 30;
            }
            _addedScripters.Remove(scripter);
        }
        else if (_addedScripters.Count < _scriptersMax)
        {
            if (_mode == Mode.contract)
            {
                scripter.icon.GetComponent<CharInfo>().SetForContract(true);
            }
            if (_mode == Mode.common)
            {
                scripter.icon.GetComponent<CharInfo>().SetForScenario(true);
            }

            if (_mode == Mode.common)
            {
                _scriptPrice += scripter.icon.GetComponent<CharInfo>().GetPrice(selectedSecondaryGenres);
            }
            if (_mode == Mode.common)
            {
                _scriptTime += scripter.lvl * 30;
            }
            _addedScripters.Add(scripter);
        }
        else if (_addedScripters.Count == 1)
        {
            if (_mode == Mode.contract)
            {
                scripter.icon.GetComponent<CharInfo>().SetForContract(true);
            }
            if (_mode == Mode.common)
            {
                scripter.icon.GetComponent<CharInfo>().SetForScenario(true);
            }
            if (_mode == Mode.contract)
            {
                _addedScripters[0].icon.GetComponent<CharInfo>().SetForContract(false);
            }
            if (_mode == Mode.common)
            {
                _addedScripters[0].icon.GetComponent<CharInfo>().SetForScenario(false);
            }
            _scriptPrice -= _addedScripters[0].icon.GetComponent<CharInfo>().GetPrice(selectedSecondaryGenres);
            if (_mode == Mode.common)
            {
                _scriptTime -= _addedScripters[0].lvl * 30;
            }
            _addedScripters.Remove(_addedScripters[0]);

            if (_mode == Mode.common)
            {
                _scriptPrice += scripter.icon.GetComponent<CharInfo>().GetPrice(selectedSecondaryGenres);
            }
            if (_mode == Mode.common)
            {
                _scriptTime += scripter.lvl * 30;
            }
            _addedScripters.Add(scripter);
        }

        if (_mode == Mode.common)
        {
            // Common-mode time passes through the shared scripting/filming time adjustment.
            _scriptTime = Utils.GetScriptingOrFilmingTime(_scriptTime);
        }

        CheckAcceptButton();
        SetPriceTime();
    }

    /// <summary>
    /// Both accept buttons follow whether any scripter is added. The help arrow appears only the
    /// first time, guarded by a global flag.
    /// </summary>
    void CheckAcceptButton()
    {
        AcceptButtonHelpArrow.gameObject.SetActive(false);
        if (_addedScripters.Count > 0)
        {

            AcceptButton.GetComponent<TapOnElement>().SetActiveTo(true);
            AcceptContractButton.GetComponent<TapOnElement>().SetActiveTo(true);
            if (!GlobalVars.Instance.IsNewSctiptArrowShowed)
            {
                AcceptButtonHelpArrow.gameObject.SetActive(true);
                GlobalVars.Instance.IsNewSctiptArrowShowed = true;
            }
        }
        else
        {
            AcceptButton.GetComponent<TapOnElement>().SetActiveTo(false);
            AcceptContractButton.GetComponent<TapOnElement>().SetActiveTo(false);
        }
    }

    /// <summary>
    /// Recomputes price and time from scratch. Price sums each added card's price for the genre
    /// list. In common mode, time adds each scripter's timer for its level and reapplies the time
    /// adjustment after each addition. Contract-mode time stays as set from the contract.
    /// </summary>
    void SetPriceTime()
    {
        List<FilmGenres> selectedSecondaryGenres = new List<FilmGenres>();
        if (_selectedGenresList.Count == 2)
        {
            selectedSecondaryGenres.AddRange(_selectedGenresList);
        }

        _scriptPrice = 0;
        if (_mode == Mode.common)
        {
            _scriptTime = 0;
        }
        foreach (FilmStaff fs in _addedScripters)
        {
            _scriptPrice += fs.icon.GetComponent<CharInfo>().GetPrice(selectedSecondaryGenres);
            if (_mode == Mode.common)
            {
                _scriptTime += GlobalVars.Instance.scriptingTimers.Find(t => t.Lvl == fs.lvl).Value;
                _scriptTime = Utils.GetScriptingOrFilmingTime(_scriptTime);
            }
        }

        // The price text turns to the not-enough color when the price exceeds current money.
        if (_scriptPrice > GlobalVars.Instance.money)
        {
            ScriptPriceText.color = ColorConstants.ButtonNotEnoughValueColor;
        }
        else
        {
            ScriptPriceText.color = ColorConstants.ButtonEnoughValueColor;
        }
        ScriptTimeText.text = Utils.FormatIntToUsualTimeString(_scriptTime);
        ScriptPriceText.text = Utils.ToNumberWithSpaces(_scriptPrice.ToString());
    }

    /// <summary>
    /// Money is taken only in common mode. Contract runs pass the contract's character experience
    /// reward, and common runs pass 0.
    /// </summary>
    void StartScripting()
    {
        FilmGenres selectedMainGenre = _selectedGenresList[0];
        List<FilmGenres> selectedSecondaryGenres = new List<FilmGenres>();
        if (_selectedGenresList.Count == 2)
        {
            selectedSecondaryGenres.AddRange(_selectedGenresList);
        }

        if (_mode == Mode.common)
        {
            Utils.ChangeMoney(-_scriptPrice);
        }
		_office.StartScript(_addedScripters, selectedMainGenre, _scriptTime, _scriptTime, 20,
            _scriptPrice, _scenarioName, selectedSecondaryGenres, _mode == Mode.contract, _mode == Mode.common ? 0 : _scenarioContract.ScenarioContractData.RewardCharExp.GetDecryptedValue(), _scenarioContract);
        CloseMenu();
    }

    /// <summary>
    /// In the contract flow, the genre comes from the contract, the price is zero and the name is
    /// empty. The scripter list is built at once, skipping the genre and title steps. base.ShowMenu
    /// runs before the submenus are switched.
    /// </summary>
    public void ShowMenuFromContracts(ScenarioContract scenarioContract)
    {
        _mode = Mode.contract;
        _office = scenarioContract.Office;
        base.ShowMenu();
        ScriptingMenu.CloseMenu();
        ContractsMenu.ShowMenu();

        _selectedGenresList.Clear();
        _selectedGenresList.Add(scenarioContract.ScenarioContractData.Genre);

        _scriptTime = scenarioContract.ScenarioContractData.TimeInSeconds;
        _scriptTime = Utils.GetScriptingOrFilmingTime(_scriptTime);
        _scriptPrice = 0;
        _scenarioName = string.Empty;
        ScriptingContractInfo.SetParams(scenarioContract.ScenarioContractData.Genre, scenarioContract.ScenarioContractData.Stars);
        ContractTimeText.text = Utils.FormatIntToUsualTimeString(_scriptTime);
        _scenarioContract = scenarioContract;

        RefreshAvailableScripters();
        CheckAcceptButton();
    }

    /// <summary>
    /// Recolors the price every frame, so it tracks money changes while the popup stays open.
    /// </summary>
    protected override void Update()
    {
        base.Update();

        if (Utils.CheckResources(_scriptPrice))
        {
            ScriptPriceText.color = ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            ScriptPriceText.color = ColorConstants.ButtonNotEnoughValueColor;
        }
    }
}
