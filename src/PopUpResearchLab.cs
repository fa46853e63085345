/*
 * Runs a research-lab popup with a main page and four card pages: map, crew training, vfx and
 * special. CheckTap sends every tap to one branch. A category tap gathers that page's card
 * components once, refreshes every card's state against the current ResearchLabStage, and then
 * either opens the page or shows one of two notice holders. Picking a card stores it and enables
 * that page's accept button. Accepting spends movie magic, starts research on the stage and hides
 * the popup. ShowMenu must run first, because it stores the stage that UpdateCards, the accept
 * branches and the upgrade branch all read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpResearchLab : PopUpBase
{
    /// <summary>
    /// Filled on the first tap of the map category and never scanned again while it holds entries;
    /// UpdateCards skips it while it is still empty.
    /// </summary>
    private List<MapCardInfo> _mapCards = new List<MapCardInfo>();
    /// <summary>
    /// The map card the player has picked, or null; only SelectMapCard sets it, and the map accept
    /// branch reads and then clears it.
    /// </summary>
    private MapCardInfo _mapCardInfo;

    /// <summary>
    /// Set by ShowMenu. UpdateCards, UpdateBuildingInfo, the accept branches and the upgrade branch
    /// all dereference it.
    /// </summary>
    private ResearchLabStage _researchLabStage;
    /// <summary>
    /// Denominator for the map research percentage in UpdateResearchedTexts, not the size of
    /// _mapCards.
    /// </summary>
    private const int MapCardsCount = 7;

    private List<CrewTrainingCardInfo> _crewTrainingCards = new List<CrewTrainingCardInfo>();
    private const int CrewCardsCount = 25;
    private CrewTrainingCardInfo _crewTrainingCardInfo;

    private List<VfxOpenCardInfo> _vfxOpenCardList = new List<VfxOpenCardInfo>();
    private const int VfxCardsCount = 8;

    private List<SpecialCardInfo> _specialCardList = new List<SpecialCardInfo>();
    private const int SpecialCardsCount = 2;
    private VfxOpenCardInfo _vfxOpenCardInfo;
    private SpecialCardInfo _specialCardInfo;

    /// <summary>
    /// Captured from the map page labels in Start, then written back to the labels of all four
    /// pages whenever a selection is cleared.
    /// </summary>
    string _startTimeText;
    string _startMovieMagicText;

    /// <summary>
    /// Fetched again on every UpdateBuildingInfo call.
    /// </summary>
    private TapOnElement _upgradeBuildingButton;

    public GameObject Main;
    public GameObject Map;
    public GameObject Crew;
    public GameObject Vfx;
    public GameObject Special;

    public GameObject MapCardsParent;
    public GameObject CrewCardsParent;
    public GameObject VfxCardsParent;
    public GameObject SpecialParent;

    public tk2dUIScrollableArea MapCardsScroll;
    public tk2dUIScrollableArea CrewCardsScroll;
    public tk2dUIScrollableArea VfxCardsScroll;
    public tk2dUIScrollableArea SpecialScroll;

    public GameObject ExitButton;
    public GameObject MapExitButton;
    public GameObject CrewTrainingExitButton;
    public GameObject VfxOpenExitButton;
    public GameObject SpecialExitButton;
    public GameObject MapBackButton ;
    public GameObject CrewTrainingBackButton ;
    public GameObject VfxOpenBackButton ;
    public GameObject SpecialBackButton ;
    public GameObject MapUpgradesCard;
    public GameObject CrewTrainingCard;
    public GameObject VfxOpenCard;
    public GameObject SpecialCard;

    public tk2dTextMesh MapTimeText;
    public tk2dTextMesh MapMovieMagicText;
    public tk2dTextMesh CrewTrainingTimeText;
    public tk2dTextMesh CrewTrainingMovieMagicText;
    public tk2dTextMesh VfxOpenTimeText;
    public tk2dTextMesh VfxOpenMovieMagicText;
    public tk2dTextMesh SpecialTimeText;
    public tk2dTextMesh SpecialMovieMagicText;
    public GameObject MapAcceptButton;
    public GameObject MapUnavailableAcceptButton;
    public GameObject CrewTrainingAcceptButton;
    public GameObject CrewTrainingUnavailableAcceptButton;
    public GameObject VfxOpenAcceptButton;
    public GameObject VfxOpenUnavailableAcceptButton;
    public GameObject SpecialAcceptButton;
    public GameObject SpecialUnavailableAcceptButton;
    public tk2dTextMesh MapResearchedText;
    public tk2dTextMesh CrewTrainingResearchedText;
    public tk2dTextMesh VfxOpenResearchedText;
    public tk2dTextMesh SpecialResearchedText;
    public GameObject tutorialTrigger;

    public GameObject HolderNeedUpgradeBuilding;
    public GameObject HolderFullResearch;

    public GameObject UpgradeBuildingButton;
    public tk2dTextMesh UpgradeBuildingButtonText;
    public tk2dTextMesh BuildingLevelText;

    /// <summary>
    /// Runs before any card can be selected, so the defaults hold the labels' authored text rather
    /// than a card's values.
    /// </summary>
    public void Start()
    {
        _startTimeText = MapTimeText.text;
        _startMovieMagicText = MapMovieMagicText.text;
    }

    /// <summary>
    /// The checks run in order and every matched branch returns, so only the first match acts. A
    /// tap on no listed object does nothing.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton ||
            go == MapExitButton ||
            go == CrewTrainingExitButton ||
            go == VfxOpenExitButton ||
            go == SpecialExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            return;
        }

        // Tapping either notice holder dismisses both, whichever one was showing.
        if (go == HolderNeedUpgradeBuilding ||
            go == HolderFullResearch)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            HolderNeedUpgradeBuilding.SetActive(false);
            HolderFullResearch.SetActive(false);
            return;
        }

        if (go == MapUpgradesCard)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // includeInactive is true so that cards currently hidden are still collected. Later
            // taps reuse the list.
            if (_mapCards.Count == 0)
                _mapCards = MapCardsParent.GetComponentsInChildren<MapCardInfo>(true).ToList();
            UpdateCards();
            // Priority is any Opened, then any Closed, then all Used. An empty list fails both Any
            // tests and passes All, so it shows HolderFullResearch. If the cards match none of the
            // three tests, the tap only plays the sound.
            if (_mapCards.Any(t => t.ResearchCardState == ResearchCardState.Opened))
            {
                // Main slides from x 0 to -1000 and is deactivated by this callback once the slide
                // ends, while Map slides from 1000 to 0.
                Action completedFunc = () => Main.SetActive(false);
                Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(0, 0, Main.transform.localPosition.z),
                                                new Vector3(-1000, 0, Main.transform.localPosition.z), false, 0,
                                                completedFunc));
                Coroutiner.StartCoroutine(Utils.ShowWindow(Map.transform, new Vector3(1000, 0, Map.transform.localPosition.z),
                                               new Vector3(0, 0, Map.transform.localPosition.z), true));
                Map.SetActive(true);
            }
            else if (_mapCards.Any(t => t.ResearchCardState == ResearchCardState.Closed))
                HolderNeedUpgradeBuilding.SetActive(true);
            else if (_mapCards.All(t => t.ResearchCardState == ResearchCardState.Used))
                HolderFullResearch.SetActive(true);

            return;
        }

        if (go == tutorialTrigger)
        {
            tutorialTrigger.SetActive(false);
            return;
        }

        if (go == CrewTrainingCard)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_crewTrainingCards.Count == 0)
                _crewTrainingCards = CrewCardsParent.GetComponentsInChildren<CrewTrainingCardInfo>(true).ToList();
            UpdateCards();
            // Unlike the other three categories, the crew page is swapped in by toggling active
            // flags, with no slide.
            if (_crewTrainingCards.Any(t => t.ResearchCardState == ResearchCardState.Opened))
            {
                Main.SetActive(false);
                Crew.SetActive(true);
            }
            else if (_crewTrainingCards.Any(t => t.ResearchCardState == ResearchCardState.Closed))
                HolderNeedUpgradeBuilding.SetActive(true);
            else if (_crewTrainingCards.All(t => t.ResearchCardState == ResearchCardState.Used))
                HolderFullResearch.SetActive(true);

            return;
        }

        if (go == VfxOpenCard)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_vfxOpenCardList.Count == 0)
                _vfxOpenCardList = VfxCardsParent.GetComponentsInChildren<VfxOpenCardInfo>(true).ToList();
            UpdateCards();
            if (_vfxOpenCardList.Any(t => t.ResearchCardState == ResearchCardState.Opened))
            {
                Action completedFunc = () => Main.SetActive(false);
                Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(0, 0, Main.transform.localPosition.z),
                                                new Vector3(-1000, 0, Main.transform.localPosition.z), false, 0,
                                                completedFunc));
                Coroutiner.StartCoroutine(Utils.ShowWindow(Vfx.transform, new Vector3(1000, 0, Vfx.transform.localPosition.z),
                                                new Vector3(0, 0, Vfx.transform.localPosition.z), true));
                Vfx.SetActive(true);
            }
            else if (_vfxOpenCardList.Any(t => t.ResearchCardState == ResearchCardState.Closed))
                HolderNeedUpgradeBuilding.SetActive(true);
            else if (_vfxOpenCardList.All(t => t.ResearchCardState == ResearchCardState.Used))
                HolderFullResearch.SetActive(true);

            return;
        }

        if (go == SpecialCard)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_specialCardList.Count == 0)
                _specialCardList = SpecialParent.GetComponentsInChildren<SpecialCardInfo>(true).ToList();
            UpdateCards();
            if (_specialCardList.Any(t => t.ResearchCardState == ResearchCardState.Opened))
            {
                Action completedFunc = () => Main.SetActive(false);
                Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(0, 0, Main.transform.localPosition.z),
                                                new Vector3(-1000, 0, Main.transform.localPosition.z), false, 0,
                                                completedFunc));
                Coroutiner.StartCoroutine(Utils.ShowWindow(Special.transform, new Vector3(1000, 0, Special.transform.localPosition.z),
                                                new Vector3(0, 0, Special.transform.localPosition.z), true));
                Special.SetActive(true);
            }
            else if (_specialCardList.Any(t => t.ResearchCardState == ResearchCardState.Closed))
                HolderNeedUpgradeBuilding.SetActive(true);
            else if (_specialCardList.All(t => t.ResearchCardState == ResearchCardState.Used))
                HolderFullResearch.SetActive(true);

            return;
        }

        // Main is activated before its slide-in starts so that it is visible while it moves, while
        // Map is turned off only by the callback after it slides out to x 1000.
        if (go == MapBackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Main.SetActive(true);
            Action completedFunc = () => Map.SetActive(false);
            Coroutiner.StartCoroutine(Utils.ShowWindow(Map.transform, new Vector3(0, 0, Map.transform.localPosition.z),
                                            new Vector3(1000, 0, Map.transform.localPosition.z), false, 0,
                                            completedFunc));
            Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(-1000, 0, Main.transform.localPosition.z),
                                           new Vector3(0, 0, Main.transform.localPosition.z), true));
            // Percentages are refreshed on return because an accepted research can change the
            // researched-card dictionary.
            UpdateResearchedTexts();

            _mapCards.ForEach(t => t.Unselect());
            // Clears the stored selection and puts the labels and accept buttons back to their
            // defaults after every card has been unselected.
            SelectMapCard(null);

            return;
        }

        if (go == CrewTrainingBackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Main.SetActive(true);
            Crew.SetActive(false);
            UpdateResearchedTexts();

            // This branch only unselects the cards; the stored crew selection and its labels are
            // cleared later by CloseMenu.
            _crewTrainingCards.ForEach(t => t.Unselect());
            return;
        }

        if (go == VfxOpenBackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Main.SetActive(true);
            Action completedFunc = () => Vfx.SetActive(false);
            Coroutiner.StartCoroutine(Utils.ShowWindow(Vfx.transform, new Vector3(0, 0, Vfx.transform.localPosition.z),
                                            new Vector3(1000, 0, Vfx.transform.localPosition.z), false, 0,
                                            completedFunc));
            Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(-1000, 0, Main.transform.localPosition.z),
                                            new Vector3(0, 0, Main.transform.localPosition.z), true));
            UpdateResearchedTexts();

            _vfxOpenCardList.ForEach(t => t.Unselect());
            SelectVfxOpenCard(null);
            return;
        }

        if (go == SpecialBackButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Main.SetActive(true);
            Action completedFunc = () => Special.SetActive(false);
            Coroutiner.StartCoroutine(Utils.ShowWindow(Special.transform, new Vector3(0, 0, Special.transform.localPosition.z),
                                            new Vector3(1000, 0, Special.transform.localPosition.z), false, 0,
                                            completedFunc));
            Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(-1000, 0, Main.transform.localPosition.z),
                                            new Vector3(0, 0, Main.transform.localPosition.z), true));
            UpdateResearchedTexts();

            _specialCardList.ForEach(t => t.Unselect());
            SelectSpecialCard(null);
            return;
        }

        //Accept button section:

        if (go == MapAcceptButton)
        {
            // Money is taken and research started only when the check returns true; otherwise this
            // branch leaves the selection and the popup as they were.
            if (Utils.MovieMagicCheckHaveEnoughAndShowBuyMenuIfNot(_mapCardInfo.GetMovieMagicCost(),go))
            {
                Utils.ChangeMovieMagic(-_mapCardInfo.GetMovieMagicCost());

                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                // The card's minutes are converted to seconds and passed for both time arguments;
                // for example, 30 minutes gives 1800 and 1800.
                _researchLabStage.StartResearch(_mapCardInfo.GetEffect(),
                                                _mapCardInfo.GetTimeToResearchCardEffectInMinutes() * 60,
                                                _mapCardInfo.GetTimeToResearchCardEffectInMinutes() * 60);
                // The selection is dropped and the buttons are swapped before UpdateCards, so the
                // refreshed card states see the research that has just started.
                _mapCardInfo = null;
                MapAcceptButton.SetActive(false);
                MapUnavailableAcceptButton.SetActive(true);
                UpdateCards();
                // The popup is hidden by deactivating its object, not through CloseMenu, and the
                // camera state is restored by hand.
                gameObject.SetActive(false);
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }
            return;
        }

        if (go == CrewTrainingAcceptButton)
        {
            if (Utils.MovieMagicCheckHaveEnoughAndShowBuyMenuIfNot(_crewTrainingCardInfo.GetMovieMagicCost(),go))
            {
                Utils.ChangeMovieMagic(-_crewTrainingCardInfo.GetMovieMagicCost());

                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _researchLabStage.StartResearch(_crewTrainingCardInfo.GetEffect(),
                                                _crewTrainingCardInfo.GetTimeToResearchCardEffectInMinutes() * 60,
                                                _crewTrainingCardInfo.GetTimeToResearchCardEffectInMinutes() * 60);
                _crewTrainingCardInfo = null;
                CrewTrainingAcceptButton.SetActive(false);
                CrewTrainingUnavailableAcceptButton.SetActive(true);
                UpdateCards();
                gameObject.SetActive(false);
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }
            return;
        }

        if (go == VfxOpenAcceptButton)
        {
            if (Utils.MovieMagicCheckHaveEnoughAndShowBuyMenuIfNot(_vfxOpenCardInfo.GetMovieMagicCost(),go))
            {
                Utils.ChangeMovieMagic(-_vfxOpenCardInfo.GetMovieMagicCost());

                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _researchLabStage.StartResearch(_vfxOpenCardInfo.GetEffect(),
                                                _vfxOpenCardInfo.GetTimeToResearchCardEffectInMinutes() * 60,
                                                _vfxOpenCardInfo.GetTimeToResearchCardEffectInMinutes() * 60);
                _vfxOpenCardInfo = null;
                VfxOpenAcceptButton.SetActive(false);
                VfxOpenUnavailableAcceptButton.SetActive(true);
                UpdateCards();
                gameObject.SetActive(false);
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }
            return;
        }

        if (go == SpecialAcceptButton)
        {
            if (Utils.MovieMagicCheckHaveEnoughAndShowBuyMenuIfNot(_specialCardInfo.GetMovieMagicCost(),go))
            {
                Utils.ChangeMovieMagic(-_specialCardInfo.GetMovieMagicCost());

                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                _researchLabStage.StartResearch(_specialCardInfo.GetEffect(),
                                                _specialCardInfo.GetTimeToResearchCardEffectInMinutes() * 60,
                                                _specialCardInfo.GetTimeToResearchCardEffectInMinutes() * 60);
                _specialCardInfo = null;
                SpecialAcceptButton.SetActive(false);
                SpecialUnavailableAcceptButton.SetActive(true);
                UpdateCards();
                gameObject.SetActive(false);
                GlobalVars.Instance.cameraStates = CameraStates.normal;
            }
            return;
        }

        // The menu is closed first, and then the Construct on the lab's parent object is handed to
        // the upgrade popup together with its type.
        if (go == UpgradeBuildingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            var construct = _researchLabStage.transform.parent.GetComponent<Construct>();
            GameUIManager.popUpUpgradeBuilding.SetParams(construct, construct.type);
            return;
        }
    }

    /// <summary>
    /// After the base close, every page's selection is cleared. A SelectX(null) call with nothing
    /// selected returns without changes.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();
        SelectMapCard(null);
        SelectCrewTrainingCard(null);
        SelectVfxOpenCard(null);
        SelectSpecialCard(null);
    }

    /// <summary>
    /// The flags pick a page to jump to, in the priority vfx, then map, then special. They are
    /// ignored on the first open, while the tutorial quest runs.
    /// </summary>
    public void ShowMenu(ResearchLabStage researchLabStage, bool toVfx = false, bool toMap = false, bool toSpecial = false)
    {
        Coroutiner.StartCoroutine(Utils.ShowWindow(Main.transform, new Vector3(1000, 0, Main.transform.localPosition.z),
                                        new Vector3(0, 0, Main.transform.localPosition.z), true));
        // Stored before base.ShowMenu and before the redirect taps below, which reach UpdateCards
        // and read the stage.
        _researchLabStage = researchLabStage;
        base.ShowMenu();
        // Every open starts on the main page, whatever page was showing when the popup last
        // closed.
        Main.SetActive(true);
        Map.SetActive(false);
        Crew.SetActive(false);
        Vfx.SetActive(false);
        Special.SetActive(false);

        // The quest is started once, marked as shown and saved at once, so later opens take the
        // else branch.
        if (!GameUIManager.tutorialController.LabMenuTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Research lab");
            GameUIManager.tutorialController.LabMenuTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        else
        {
            tutorialTrigger.SetActive(false);
            // The redirect reuses CheckTap, so a category with no Opened card shows a notice
            // holder instead of its page.
            if (toVfx)
                CheckTap(VfxOpenCard);
            else if (toMap)
                CheckTap(MapUpgradesCard);
            else if (toSpecial)
                CheckTap(SpecialCard);
        }

        UpdateResearchedTexts();
        UpdateBuildingInfo();
    }

    /// <summary>
    /// The level label and the upgrade button's state and text both follow the lab's current lvl.
    /// </summary>
    private void UpdateBuildingInfo()
    {
        BuildingLevelText.text = _researchLabStage.lvl.ToString();

        _upgradeBuildingButton = UpgradeBuildingButton.GetComponent<TapOnElement>();
        // For example, at lvl 2 this asks whether level 3 can be built; if so, the button is
        // enabled with the normal upgrade text.
        if (CheckAvailability.ToBuild(BuildingType.researchLab, _researchLabStage.lvl + 1))
        {
            _upgradeBuildingButton.SetActiveTo(true);
            UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_btn_bldings");
        }
        else
        {
            _upgradeBuildingButton.SetActiveTo(false);
            // The balance table is searched for a research-lab entry at the next level. A match
            // means an upgrade level exists that cannot be built yet; no match gives the
            // max-upgrade text.
            var builParams = GlobalVars.Instance.buildingBalanceParams.FirstOrDefault(t => t.Type == BuildingType.researchLab && (int)t.Level == _researchLabStage.lvl + 1);
            if (builParams != null)
            {
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_unavailable_btn");
                // The placeholder in the localized string is replaced with the main office level
                // taken from that balance entry.
                UpgradeBuildingButtonText.text = UpgradeBuildingButtonText.text.Replace("%mainOfficeLvlUpgrade%",
                                                                                        builParams.MainOfficeLevel.
                                                                                            ToString());
            }
            else
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn");

        }


    }

    /// <summary>
    /// Acts as a toggle. With a card stored, tapping the same card or passing null clears the
    /// selection; a different card replaces the old one after unselecting it. Passing null with
    /// nothing stored changes nothing.
    /// </summary>
    public void SelectMapCard(MapCardInfo mapCardInfo)
    {
        if (_mapCardInfo != null)
        {
            // The old card is unselected in every case, before the code decides whether to clear
            // or to replace it.
            _mapCardInfo.Unselect();
            if (_mapCardInfo == mapCardInfo || mapCardInfo == null)
            {
                MapTimeText.text = _startTimeText;
                MapMovieMagicText.text = _startMovieMagicText;
                _mapCardInfo = null;
                MapAcceptButton.SetActive(false);
                MapUnavailableAcceptButton.SetActive(true);
                return;
            }
        }

        if (mapCardInfo == null)
            return;
        _mapCardInfo = mapCardInfo;
        // The page labels copy the text already shown on the chosen card rather than computing it
        // from the card's cost.
        MapTimeText.text = _mapCardInfo.TimeText.text;
        MapMovieMagicText.text = _mapCardInfo.MovieMagicText.text;
        // Exactly one of the two accept buttons is active at any time, and this pair of calls
        // swaps them.
        MapAcceptButton.SetActive(true);
        MapUnavailableAcceptButton.SetActive(false);
    }

    /// <summary>
    /// Same toggle rules as SelectMapCard, applied to the crew page's stored card, labels and
    /// accept buttons.
    /// </summary>
    public void SelectCrewTrainingCard(CrewTrainingCardInfo crewTrainingCardInfo)
    {
        if (_crewTrainingCardInfo != null)
        {
            _crewTrainingCardInfo.Unselect();
            if (_crewTrainingCardInfo == crewTrainingCardInfo || crewTrainingCardInfo == null)
            {
                CrewTrainingTimeText.text = _startTimeText;
                CrewTrainingMovieMagicText.text = _startMovieMagicText;
                _crewTrainingCardInfo = null;
                CrewTrainingAcceptButton.SetActive(false);
                CrewTrainingUnavailableAcceptButton.SetActive(true);
                return;
            }
        }

        if (crewTrainingCardInfo == null)
            return;
        _crewTrainingCardInfo = crewTrainingCardInfo;
        CrewTrainingTimeText.text = _crewTrainingCardInfo.TimeText.text;
        CrewTrainingMovieMagicText.text = _crewTrainingCardInfo.MovieMagicText.text;
        CrewTrainingAcceptButton.SetActive(true);
        CrewTrainingUnavailableAcceptButton.SetActive(false);
    }

    /// <summary>
    /// Same toggle rules as SelectMapCard, applied to the special page. Note that the default texts
    /// captured from the map labels are written here too.
    /// </summary>
    public void SelectSpecialCard(SpecialCardInfo specialCardInfo)
    {
        if (_specialCardInfo != null)
        {
            _specialCardInfo.Unselect();
            if (_specialCardInfo == specialCardInfo || specialCardInfo == null)
            {
                SpecialTimeText.text = _startTimeText;
                SpecialMovieMagicText.text = _startMovieMagicText;
                _specialCardInfo = null;
                SpecialAcceptButton.SetActive(false);
                SpecialUnavailableAcceptButton.SetActive(true);
                return;
            }
        }

        if (specialCardInfo == null)
            return;
        _specialCardInfo = specialCardInfo;
        SpecialTimeText.text = _specialCardInfo.TimeText.text;
        SpecialMovieMagicText.text = _specialCardInfo.MovieMagicText.text;
        SpecialAcceptButton.SetActive(true);
        SpecialUnavailableAcceptButton.SetActive(false);
    }

    /// <summary>
    /// Same toggle rules as SelectMapCard, applied to the vfx page's stored card, labels and accept
    /// buttons.
    /// </summary>
    public void SelectVfxOpenCard(VfxOpenCardInfo vfxOpenCardInfo)
    {
        if (_vfxOpenCardInfo != null)
        {
            _vfxOpenCardInfo.Unselect();
            if (_vfxOpenCardInfo == vfxOpenCardInfo || vfxOpenCardInfo == null)
            {
                VfxOpenTimeText.text = _startTimeText;
                VfxOpenMovieMagicText.text = _startMovieMagicText;
                _vfxOpenCardInfo = null;
                VfxOpenAcceptButton.SetActive(false);
                VfxOpenUnavailableAcceptButton.SetActive(true);
                return;
            }
        }

        if (vfxOpenCardInfo == null)
            return;
        _vfxOpenCardInfo = vfxOpenCardInfo;
        VfxOpenTimeText.text = _vfxOpenCardInfo.TimeText.text;
        VfxOpenMovieMagicText.text = _vfxOpenCardInfo.MovieMagicText.text;
        VfxOpenAcceptButton.SetActive(true);
        VfxOpenUnavailableAcceptButton.SetActive(false);
    }

    /// <summary>
    /// Refreshes every collected card in all four lists, whichever page is open, and then lays out
    /// each list's active cards in one row.
    /// </summary>
    private void UpdateCards()
    {
        // The state update runs before the layout because it may toggle the cards' active flags,
        // and the layout counts only active cards.
        foreach (var mapCardInfo in _mapCards)
            mapCardInfo.UpdateCardState(_researchLabStage);
        foreach (var crewTrainingCardInfo in _crewTrainingCards)
            crewTrainingCardInfo.UpdateCardState(_researchLabStage);
        foreach (var vfxOpenCardInfo in _vfxOpenCardList)
            vfxOpenCardInfo.UpdateCardState(_researchLabStage);
        foreach (var specialCardInfo in _specialCardList)
            specialCardInfo.UpdateCardState(_researchLabStage);

        var i = 0;
        // Active cards are ordered by object name with the default string comparison, so a card
        // named Card10 sorts before Card2.
        foreach (var mapCard in _mapCards.Select(t => t.gameObject).Where(t => t.activeSelf).OrderBy(t => t.name))
        {
            // The x position steps by 350, giving -15, 335, 685 and so on for slots 0, 1, 2; y and
            // z are kept.
            mapCard.transform.localPosition = new Vector3(-15 + 350 * i, mapCard.transform.localPosition.y,
                                                          mapCard.transform.localPosition.z);
            mapCard.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            i++;
        }
        // i ends up as the number of active cards. For example, 5 cards give -70 + 3 * 350 = 980,
        // while 0, 1 or 2 cards give the fixed 81.
        if (i > 2)
            MapCardsScroll.ContentLength = -70 + (i - 2) * 350;
        else
            MapCardsScroll.ContentLength = 81;

        i = 0;
        // Same layout and scroll length rules as the map row, applied to the crew cards.
        foreach (var crewTrainingCard in _crewTrainingCards.Select(t => t.gameObject).Where(t => t.activeSelf).OrderBy(t => t.name))
        {
            crewTrainingCard.transform.localPosition = new Vector3(-15 + 350 * i, crewTrainingCard.transform.localPosition.y,
                                                                   crewTrainingCard.transform.localPosition.z);
            crewTrainingCard.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            i++;
        }
        if (i > 2)
            CrewCardsScroll.ContentLength = -70 + (i - 2) * 350;
        else
            CrewCardsScroll.ContentLength = 81;

        i = 0;
        // Same layout and scroll length rules as the map row, applied to the vfx cards.
        foreach (var vfxOpenCard in _vfxOpenCardList.Select(t => t.gameObject).Where(t => t.activeSelf).OrderBy(t => t.name))
        {
            vfxOpenCard.transform.localPosition = new Vector3(-15 + 350 * i, vfxOpenCard.transform.localPosition.y,
                                                              vfxOpenCard.transform.localPosition.z);
            vfxOpenCard.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            i++;
        }
        if (i > 2)
            VfxCardsScroll.ContentLength = -70 + (i - 2) * 350;
        else
            VfxCardsScroll.ContentLength = 81;

        i = 0;
        // Same layout and scroll length rules as the map row, applied to the special cards.
        foreach (var specialCard in _specialCardList.Select(t => t.gameObject).Where(t => t.activeSelf).OrderBy(t => t.name))
        {
            specialCard.transform.localPosition = new Vector3(-15 + 350 * i, specialCard.transform.localPosition.y,
                                                              specialCard.transform.localPosition.z);
            specialCard.transform.localScale = new Vector3(0.95f, 0.95f, 1f);
            i++;
        }
        if (i > 2)
            SpecialScroll.ContentLength = -70 + (i - 2) * 350;
        else
            SpecialScroll.ContentLength = 81;
    }

    /// <summary>
    /// Counts the dictionary entries whose value matches each category and shows each count as a
    /// whole-number percentage of that category's constant.
    /// </summary>
    private void UpdateResearchedTexts()
    {
        // The multiplication by 1.0f forces float division, since integer division would give 0
        // below the total. The int cast truncates: for example, 3 of 8 gives 37.5, shown as "37%".
        VfxOpenResearchedText.text = (int)(GlobalVars.Instance.researchedCardIdsDictionary.Count(t => t.Value == ResearchCardsType.Vfx) * 1.0f / VfxCardsCount * 100.0f) + "%";
        CrewTrainingResearchedText.text = (int)(GlobalVars.Instance.researchedCardIdsDictionary.Count(t => t.Value == ResearchCardsType.CrewTraining) * 1.0f / CrewCardsCount * 100.0f) + "%";
        MapResearchedText.text = (int)(GlobalVars.Instance.researchedCardIdsDictionary.Count(t => t.Value == ResearchCardsType.Map) * 1.0f / MapCardsCount * 100.0f) + "%";
        SpecialResearchedText.text = (int)(GlobalVars.Instance.researchedCardIdsDictionary.Count(t => t.Value == ResearchCardsType.Special) * 1.0f / SpecialCardsCount * 100.0f) + "%";
    }

    /// <summary>
    /// Counts entries of every category together; for example, 5 researched entries return 12.
    /// </summary>
    public int FreeResearchesCount()
    {
        return 17 - GlobalVars.Instance.researchedCardIdsDictionary.Count();
    }
}
