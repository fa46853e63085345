/*
 * Shows the popup that appears when a script is finished, in one of two modes: the main summary
 * (actors, decorations, tier, genres, story stars, the character's exp plane and renaming) or a
 * paid scenario event menu. ShowMenu stores the stage, scenario, staff member and exp in fields
 * that CheckTap, Finish and the event code read later, so it must run before any of them. Paying
 * for the event draws three different bonus types by weight, then rolls a separate chance for each
 * to decide which apply. ImproveScenario writes the winning bonuses into the stage, and a
 * coroutine animates one progress bar per drawn type. Taking the script redraws the popup through
 * ShowMenu in summary mode, while closing it commits the character's exp and hands back to the
 * stage through FinishScripting.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpFinishScript : PopUpBase
{
    private Scenario _scenario;
    private ScriptersOfficeStage _scriptersOfficeStage;
    private FilmStaff _filmStaff;
    private UniversalMiniPlane _characterPlane;
    /// <summary>
    /// Exp earned for this script, as passed to ShowMenu; SetFullExpToCharacter adds it to the
    /// staff member's snapshot exp.
    /// </summary>
    private int _exp;
    /// <summary>
    /// Snapshot of the staff member's exp and level, taken when the plane is created;
    /// SetFullExpToCharacter restores the level and adds _exp to this exp, so the total comes from
    /// the values captured at display time.
    /// </summary>
    private int _characterExp;
    private int _characterLevel;

    public GameObject ExitButton;
    public GameObject ExitScenarioEventButton;

    public List<FinishScriptActor> FinishScriptActorsList;
    public List<FinishScriptDecoration> FinishScriptDecorationsList;
    public GameObject UniversalPlanePrefab;
    public GameObject CharacterPlaneParent;
    public List<GameObject> TiersList;
    public List<GameObject> GenresList;
    public FinishScriptGenreSwitcherComponent Switcher;

    public List<GameObject> TiersScenarioEventList;
    public List<GameObject> GenresScenarioEventList;
    public FinishScriptGenreSwitcherComponent SwitcherScenarioEvent;

    public ProgressBarStars Story;

    public GameObject SelectBuildingButton;
    public ArrowJumping SelectBuildingButtonHelpArrow;
    public PopUpSelectBuilding PopUpSelectBuilding;

    public GameObject RenameScriptButton;
    public tk2dTextMesh ScriptNameText;
    public tk2dUITextInput ScriptNameTextInput;

    public GameObject MainMenu;

    public GameObject ScenarioEventMenu;
    /// <summary>
    /// Set only when the event menu is shown and 0 before that; Update compares it against the
    /// player's money every frame to colour the price.
    /// </summary>
    private int _scenarioEventPrice;
    public GameObject ScenarioEventFirstSubmenu;
    public GameObject ScenarioEventSecondSubmenu;
    public tk2dTextMesh DoScenarioEventPriceText;
    public GameObject DoScenarioEventButton;
    public GameObject CancelScenarioEventButton;
    public GameObject TakeScriptButton;
    public tk2dTextMesh FailScenarioEventText;

    public List<ScenarioEventInfoComponent> FirstScenarioEventInfoList;
    public List<ScenarioEventInfoComponent> SecondScenarioEventInfoList;
    public List<ScenarioEventInfoComponent> ThirdScenarioEventInfoList;
    public GameObject CharacterParentFirstSubmenu;
    public GameObject CharacterParentSecondSubmenu;
    public GameObject CloudAnimation;
    public List<tk2dUIProgressBar> ProgressBarsList;
    public List<GameObject> ScenarioEventsSuccessResultList;
    public List<GameObject> ScenarioEventsFailResultList;
    public GameObject EffectsParent;

    /// <summary>
    /// Bonus types whose own chance roll succeeded, mapped to their rolled value; its enumeration
    /// order decides which info list shows each entry.
    /// </summary>
    private readonly Dictionary<ScenarioEventRandomType, int> _scenarioRandomTypesDictionary = new Dictionary<ScenarioEventRandomType, int>();
    /// <summary>
    /// The three distinct types drawn for this event, in draw order; index i is the slot shown by
    /// progress bar i.
    /// </summary>
    private readonly List<ScenarioEventRandomType> _scenarioRandomTypes = new List<ScenarioEventRandomType>();

    /// <summary>
    /// This is looked up again on every access. First throws InvalidOperationException if no
    /// balance row matches the screenwriter's current level.
    /// </summary>
    private ScenarioRandomBalanceParams CurrentScenarioEventBalanceParams
    {
        get {
            return GlobalVars.Instance.scenarioRandomBalanceParams.First(t => t.ScreenwriterLevel == _filmStaff.lvl);
        }
    }

    /// <summary>
    /// The button checks are separate ifs, so one tap is tested against every button in turn. Which
    /// exit applies depends on which exit button is active, and a tap on the popup object itself
    /// acts as that exit.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (ExitButton.activeInHierarchy)
        {
            if (go == ExitButton || go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                // Exp is committed before Finish hides the popup and returns control to the stage.
                SetFullExpToCharacter();
                Finish();
                CloseMenu();
            }
        }
        else if (ExitScenarioEventButton.activeInHierarchy)
        {
            if (go == ExitScenarioEventButton || go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                // The event exit only closes the popup; it neither grants exp nor calls Finish.
                CloseMenu();
            }
        }
        if (go == SelectBuildingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SetFullExpToCharacter();
            // A name still typed in the input is applied before the scenario is handed to building
            // selection.
            if (ScriptNameTextInput.Text != _scenario.name)
            {
                SetScenarioName();
            }
            PopUpSelectBuilding.SetParams(BuildingType.hangar, _scenario);
        }
        if (go == RenameScriptButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The rename button toggles: the first tap opens the input filled with the current
            // name, and the second tap closes it and applies the typed name.
            if (ScriptNameText.gameObject.activeInHierarchy)
            {
                ScriptNameText.gameObject.SetActive(false);
                ScriptNameTextInput.gameObject.SetActive(true);
                ScriptNameTextInput.Text = _scenario.name;
                ScriptNameTextInput.SetFocus();
            }
            else
            {
                ScriptNameText.gameObject.SetActive(true);
                ScriptNameTextInput.gameObject.SetActive(false);
                SetScenarioName();
            }
        }
        if(go == CancelScenarioEventButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Declining marks the event as done, saves, and redraws the popup as the main summary,
            // because ShowMenu defaults to showScenarioEvent false.
            _scriptersOfficeStage.ScenarioEventDone = true;
            NewSaveManager.SaveGameInfosByEvents();
            ShowMenu(_scriptersOfficeStage, _scenario, _filmStaff, _exp);
        }
        // Because of &&, the money check only runs for taps on this button, and the branch runs
        // only when it passes.
        if (go == DoScenarioEventButton && Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot(_scenarioEventPrice, DoScenarioEventButton))
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Utils.ChangeMoney(-_scenarioEventPrice);
            ScenarioEventFirstSubmenu.SetActive(false);
            ScenarioEventSecondSubmenu.SetActive(true);
            CloudAnimation.SetActive(true);
            CharacterParentSecondSubmenu.SetActive(false);
            // The bonuses are rolled and written into the stage's Extra values through
            // ImproveScenario before FillExtraScenarioParams is called. The event is then marked
            // done and saved at once, while the animation is still running.
            CalculateScenarioRandomParams();
            _scriptersOfficeStage.FillExtraScenarioParams();
            _scriptersOfficeStage.ScenarioEventDone = true;
            NewSaveManager.SaveGameInfosByEvents();
        }
        if (go == TakeScriptButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ShowMenu(_scriptersOfficeStage, _scenario, _filmStaff, _exp);
        }
    }

    /// <summary>
    /// Forces the event mode off until the tutorial is complete, so a new player always sees the
    /// summary.
    /// </summary>
    public void ShowMenu(ScriptersOfficeStage scriptersOfficeStage, Scenario scenario, FilmStaff filmStaff, int characterExp, bool showScenarioEvent = false)
    {
        if (!GameUIManager.tutorialController.ScenarioFinishTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Scenario Finish");
        }

        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            showScenarioEvent = false;
        }
        // The help arrow appears only on the first finish ever, because the flag is saved at once.
        if (!GlobalVars.Instance.IsFinishScenarioArrowShowed)
        {
            SelectBuildingButtonHelpArrow.gameObject.SetActive(true);
            GlobalVars.Instance.IsFinishScenarioArrowShowed = true;
            NewSaveManager.SaveGameInfosByEvents();
        }
        else
        {
            SelectBuildingButtonHelpArrow.gameObject.SetActive(false);
        }
        base.ShowMenu();
        ScenarioEventMenu.SetActive(false);
        MainMenu.SetActive(false);
        _scenario = scenario;
        _scriptersOfficeStage = scriptersOfficeStage;
        _filmStaff = filmStaff;
        _exp = characterExp;
        // This is set again only by InstantiateCharacterPlane, which runs in the summary branch.
        _characterPlane = null;
        ExitButton.SetActive(false);
        SelectBuildingButton.SetActive(false);
        ExitButton.SetActive(true);
        SelectBuildingButton.SetActive(true);

        if (showScenarioEvent)
        {
            ScenarioEventMenu.SetActive(true);
            _scenarioEventPrice = (int) CurrentScenarioEventBalanceParams.EventPriceDollar;
            DoScenarioEventPriceText.text = _scenarioEventPrice.ToString();
            ScenarioEventFirstSubmenu.SetActive(true);
            ScenarioEventSecondSubmenu.SetActive(false);
            // Only the entry whose list index equals the tier cast to int stays active; for
            // example, tier value 2 shows the third object.
            foreach (GameObject tierObject in TiersScenarioEventList)
            {
                tierObject.gameObject.SetActive(TiersScenarioEventList.IndexOf(tierObject) == (int)scenario.FilmTier);
            }
            // A single genre is shown statically. With multigenres, a coroutine alternates between
            // the first two.
            if (scenario.multigenres.Count == 0)
            {
                SwitcherScenarioEvent.HideSwitcher();
                foreach (GameObject genreObject in GenresScenarioEventList)
                {
                    genreObject.gameObject.SetActive(GenresScenarioEventList.IndexOf(genreObject) == (int)scenario.genre);
                }
            }
            else
            {
                StartCoroutine(SwitchGenres(scenario, GenresScenarioEventList, SwitcherScenarioEvent));
            }

            Utils.ClearChilds(CharacterParentFirstSubmenu.transform);
            Utils.ClearChilds(CharacterParentSecondSubmenu.transform);
            // The character is built in both submenus, so the second submenu already holds it when
            // the animation reveals it.
            HelperManager.CreateCharacter(filmStaff.GetComponent<PersonController>(), CharacterParentFirstSubmenu.transform);
            HelperManager.CreateCharacter(filmStaff.GetComponent<PersonController>(), CharacterParentSecondSubmenu.transform);
        }
        else
        {
            MainMenu.SetActive(true);
            foreach (FinishScriptActor actor in FinishScriptActorsList)
            {
                // Slot i is lit when actorsCount is greater than i; for example, 3 actors light
                // slots 0, 1 and 2. The decorations follow the same rule with numberOfScenes.
                actor.SwitchActorImageState(scenario.actorsCount > FinishScriptActorsList.IndexOf(actor));
            }
            foreach (FinishScriptDecoration decoration in FinishScriptDecorationsList)
            {
                decoration.SwitchDecorationImageState(scenario.numberOfScenes > FinishScriptDecorationsList.IndexOf(decoration));
            }
            Utils.ClearChilds(CharacterPlaneParent.transform);
            InstantiateCharacterPlane(new Vector3(0, 0, 0), filmStaff, scenario, characterExp);
            foreach (GameObject tierObject in TiersList)
            {
                tierObject.gameObject.SetActive(TiersList.IndexOf(tierObject) == (int)scenario.FilmTier);
            }
            if (scenario.multigenres.Count == 0)
            {
                Switcher.HideSwitcher();
                foreach (GameObject genreObject in GenresList)
                {
                    genreObject.gameObject.SetActive(GenresList.IndexOf(genreObject) == (int)scenario.genre);
                }
            }
            else
            {
                StartCoroutine(SwitchGenres(scenario, GenresList, Switcher));
            }
            // Multigenre scripts show half the story as stars, truncated by the int cast; for
            // example, story 5 gives 2.5, which shows as 2 stars.
            var multiplier = 1f;
            if (scenario.multigenres.Count > 0)
                multiplier = 0.5f;

            Story.SetStars((int)(multiplier * scenario.story), true);
            ScriptNameText.text = scenario.name;
            ScriptNameTextInput.Text = scenario.name;

            // If the exp was granted in an earlier showing, the plane does not animate, so the
            // end-of-gain callback is run directly.
            if (_scriptersOfficeStage.ExpForFilmAddedToCharacters)
            {
                OnEndGainingExp();
            }
        }
    }

    /// <summary>
    /// Acts only while the popup is active, so a second call does nothing. It resets the name label
    /// and input, applies any pending rename, and then lets the stage finish scripting.
    /// </summary>
    public void Finish()
    {
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            ScriptNameText.gameObject.SetActive(true);
            ScriptNameTextInput.gameObject.SetActive(false);
            if (ScriptNameTextInput.Text != _scenario.name)
            {
                SetScenarioName();
            }
            _scriptersOfficeStage.FinishScripting();
        }
    }

    private void InstantiateCharacterPlane(Vector3 pos, FilmStaff fs, Scenario scenario, int characterExp)
    {
        var planeObject = Instantiate(UniversalPlanePrefab);
        planeObject.transform.parent = CharacterPlaneParent.transform;
        planeObject.transform.localPosition = pos;
        // Creates the plane under CharacterPlaneParent at three-quarter size.
        planeObject.transform.localScale = new Vector3(0.75f, 0.75f, 1f);
        var plane = planeObject.GetComponent<UniversalMiniPlane>();
        plane.SetParamsForCasting(fs, scenario.genre, scenario.multigenres);
        
        // When the exp was already granted, the plane shows a gain of 0 so it is not counted
        // twice. Otherwise it animates characterExp and calls OnEndGainingExp when done.
        if (_scriptersOfficeStage.ExpForFilmAddedToCharacters)
        {
            plane.SetFinishScriptView(0);
        }
        else
        {
            plane.SetFinishScriptView(characterExp, OnEndGainingExp);
        }

        _characterPlane = plane;
        _characterExp = fs.exp;
        _characterLevel = fs.lvl;
    }

    /// <summary>
    /// Stops the plane's animation and, only once per stage because of the flag, writes the real
    /// exp. For example, snapshot exp 40 plus _exp 25 gives SetExp(65), then CheckLvl handles any
    /// level-up. The result is saved at once.
    /// </summary>
    private void SetFullExpToCharacter()
    {
        _characterPlane.StopGainingExpAnimation();
        if (!_scriptersOfficeStage.ExpForFilmAddedToCharacters)
        {
            var charExp = _characterExp;
            _filmStaff.lvl = _characterLevel;
            _filmStaff.SetExp(charExp + _exp);
            _filmStaff.CheckLvl();

            _characterPlane.SetFinishScriptView(0);
            _scriptersOfficeStage.ExpForFilmAddedToCharacters = true;
            NewSaveManager.SaveGameInfosByEvents();
        }
    }

    /// <summary>
    /// Runs when the plane's exp animation ends. It enables the exit and building buttons and sets
    /// the granted flag without changing the staff member's exp.
    /// </summary>
    private void OnEndGainingExp()
    {
        ExitButton.SetActive(true);
        SelectBuildingButton.SetActive(true);
        _scriptersOfficeStage.ExpForFilmAddedToCharacters = true;
    }

    /// <summary>
    /// Shows the first genre at once, then flips between the two genres once the accumulated frame
    /// time passes 3 seconds. The loop has no end and runs until the coroutine is stopped or the
    /// object is deactivated.
    /// </summary>
    private IEnumerator SwitchGenres(Scenario scenario, List<GameObject> genresList, FinishScriptGenreSwitcherComponent switcher)
    {
        var timeToSwitch = 0f;
        var firstGenre = true;
        SwitchGenre(scenario, true, genresList, switcher);
        while (true)
        {
            if (timeToSwitch > 3f)
            {
                timeToSwitch = 0f;
                firstGenre = !firstGenre;
                SwitchGenre(scenario, firstGenre, genresList, switcher);
            }
            timeToSwitch += Time.deltaTime;
            yield return 0;
        }
    }

    private void SwitchGenre(Scenario scenario, bool firstGenre, List<GameObject> genresList, FinishScriptGenreSwitcherComponent switcher)
    {
        // Needs at least two entries in multigenres; only indices 0 and 1 are ever shown.
        var multiGenre = firstGenre ? scenario.multigenres[0] : scenario.multigenres[1];
        foreach (GameObject genreObject in genresList)
        {
            genreObject.gameObject.SetActive(genresList.IndexOf(genreObject) == (int)multiGenre);
        }
        switcher.ShowSwitcher(firstGenre);
    }

    /// <summary>
    /// Strips special characters from the typed name. If the result is empty or a single space, the
    /// old name is kept.
    /// </summary>
    private void SetScenarioName()
    {
        var newName = Utils.RemoveSpecialCharacters(ScriptNameTextInput.Text);
        
        if (!string.IsNullOrEmpty(newName) && newName != " ")
        {
            _scenario.name = newName;
            ScriptNameText.text = _scenario.name;
        }
    }

    /// <summary>
    /// Recolours the event price every frame, so it reflects money changes while the popup is open.
    /// </summary>
    protected override void Update()
    {
        base.Update();
        
        if (Utils.CheckResources(_scenarioEventPrice, 0, 0))
        {
            DoScenarioEventPriceText.color = Constants.ColorConstants.ButtonEnoughValueColor;
        }
        else
        {
            DoScenarioEventPriceText.color = Constants.ColorConstants.ButtonNotEnoughValueColor;
        }
    }

    /// <summary>
    /// Resets earlier results and hides the info widgets before a new roll, so nothing from a
    /// previous event stays visible.
    /// </summary>
    private void CalculateScenarioRandomParams()
    {
        _scenarioRandomTypes.Clear();
        _scenarioRandomTypesDictionary.Clear();
        FailScenarioEventText.gameObject.SetActive(false);
        foreach (ScenarioEventInfoComponent scenarioEventInfo in FirstScenarioEventInfoList)
        {
            scenarioEventInfo.Hide();
        }
        foreach (ScenarioEventInfoComponent scenarioEventInfo in SecondScenarioEventInfoList)
        {
            scenarioEventInfo.Hide();
        }
        foreach (ScenarioEventInfoComponent scenarioEventInfo in ThirdScenarioEventInfoList)
        {
            scenarioEventInfo.Hide();
        }


        var dictionary = new Dictionary<ScenarioEventRandomType, int>
        {
            {ScenarioEventRandomType.Actor, (int)CurrentScenarioEventBalanceParams.ActorPlusChance},
            {ScenarioEventRandomType.Decor, (int)CurrentScenarioEventBalanceParams.DecorPlusChance},
            {ScenarioEventRandomType.RevenueBoost, (int)CurrentScenarioEventBalanceParams.RevenueBoostChance},
            {ScenarioEventRandomType.MovieMagicBoost, (int)CurrentScenarioEventBalanceParams.MovieMagicBoostChance},
            {ScenarioEventRandomType.FamePoints, (int)CurrentScenarioEventBalanceParams.FamePointsChance},
        };

        // Draws three types by weight without replacement. For example, with weights 10, 10, 30,
        // 30, 20 (sum 100), a roll of 25 passes the running totals 10 and 20 and stops at 50 on
        // RevenueBoost, which is removed, leaving a sum of 70 for the next draw. Three draws need
        // three types with positive weight left.
        for (int i = 0; i < 3; i++)
        {
            var weightSum = Helper.Random.Next(1, dictionary.Sum(t => t.Value) + 1);
            var currentWeightSum = 0;
            foreach (var kvp in dictionary)
            {
                currentWeightSum += kvp.Value;
                if (weightSum <= currentWeightSum)
                {
                    _scenarioRandomTypes.Add(kvp.Key);
                    // Removing an entry inside the foreach is followed straight away by break, so
                    // the enumerator is never advanced after the change.
                    dictionary.Remove(kvp.Key);
                    break;
                }
            }
        }

        // Each slot gets its own roll from 1 to 100. A chance of 40 succeeds on rolls 1 through
        // 40, so any mix of slots, or none, may win.
        if (Helper.Random.Next(1, 101) <= CurrentScenarioEventBalanceParams.BoostOneChance)
        {
            _scenarioRandomTypesDictionary.Add(_scenarioRandomTypes[0], GetRandomValueForScenarioType(_scenarioRandomTypes[0]));
        }
        if (Helper.Random.Next(1, 101) <= CurrentScenarioEventBalanceParams.BoostTwoChance)
        {
            _scenarioRandomTypesDictionary.Add(_scenarioRandomTypes[1], GetRandomValueForScenarioType(_scenarioRandomTypes[1]));
        }
        if (Helper.Random.Next(1, 101) <= CurrentScenarioEventBalanceParams.BoostThreeChance)
        {
            _scenarioRandomTypesDictionary.Add(_scenarioRandomTypes[2], GetRandomValueForScenarioType(_scenarioRandomTypes[2]));
        }

        if (_scenarioRandomTypesDictionary.Count == 0) FailScenarioEventText.gameObject.SetActive(true);
        // Widgets are filled by position in the success dictionary, not by slot. If only the
        // second slot wins, its bonus appears in the first info list.
        if (_scenarioRandomTypesDictionary.Count >= 1)
        {
            foreach (var scenarioEventInfo in FirstScenarioEventInfoList)
            {
                scenarioEventInfo.SetParams(_scenarioRandomTypesDictionary.Keys.ElementAt(0), _scenarioRandomTypesDictionary.Values.ElementAt(0));
            }
        }

        if (_scenarioRandomTypesDictionary.Count >= 2)
        {
            foreach (var scenarioEventInfo in SecondScenarioEventInfoList)
            {
                scenarioEventInfo.SetParams(_scenarioRandomTypesDictionary.Keys.ElementAt(1), _scenarioRandomTypesDictionary.Values.ElementAt(1));
            }
        }
        if (_scenarioRandomTypesDictionary.Count >= 3)
        {
            foreach (var scenarioEventInfo in ThirdScenarioEventInfoList)
            {
                scenarioEventInfo.SetParams(_scenarioRandomTypesDictionary.Keys.ElementAt(2), _scenarioRandomTypesDictionary.Values.ElementAt(2));
            }
        }

        // The stage is changed before the animation, so the outcome is fixed before the player
        // sees it.
        ImproveScenario();

        foreach (var progressBar in ProgressBarsList)
        {
            progressBar.Value = 0;
        }
        foreach (var scenarioEventResultIcon in ScenarioEventsSuccessResultList)
        {
            scenarioEventResultIcon.SetActive(false);
        }
        foreach (var scenarioEventResultIcon in ScenarioEventsFailResultList)
        {
            scenarioEventResultIcon.SetActive(false);
        }

        TakeScriptButton.SetActive(false);
        EffectsParent.SetActive(false);
        StartCoroutine(ShowProgressBarAnimations());
    }

    /// <summary>
    /// Actor and Decor always give +1. Percentage types give a uniform integer from 1 up to the
    /// configured percent inclusive; for example, RevenueBoostPercent 15 gives 1 to 15.
    /// </summary>
    private int GetRandomValueForScenarioType(ScenarioEventRandomType type)
    {
        switch (type)
        {
            case ScenarioEventRandomType.Actor:
                return 1;
            case ScenarioEventRandomType.Decor:
                return 1;
            case ScenarioEventRandomType.RevenueBoost:
                return Helper.Random.Next(1, (int)CurrentScenarioEventBalanceParams.RevenueBoostPercent + 1);
            case ScenarioEventRandomType.MovieMagicBoost:
                return Helper.Random.Next(1, (int)CurrentScenarioEventBalanceParams.MovieMagicBoostPercent + 1);
            case ScenarioEventRandomType.FamePoints:
                return Helper.Random.Next(1, (int)CurrentScenarioEventBalanceParams.FamePointsPercent + 1);
            default:
                throw new System.ArgumentOutOfRangeException("type");
        }
    }

    /// <summary>
    /// Fills one bar per slot in order, each over 1 second. A slot whose bonus failed stops at a
    /// random time between 0.6 and 0.9 seconds and shows the fail icon instead. Slot indices go up
    /// to ProgressBarsList.Count - 1, which _scenarioRandomTypes must cover.
    /// </summary>
    private IEnumerator ShowProgressBarAnimations()
    {
        var progressBarIndex = 0;
        var time = 0f;
        var timeToFillProgressBar = 1f;
        float failTime = 0;
        if (!_scenarioRandomTypesDictionary.Keys.Contains(_scenarioRandomTypes[progressBarIndex]))
        {
            failTime = UnityEngine.Random.Range(0.6f, 0.9f);
        }
        while (true)
        {
            if (time > timeToFillProgressBar || (failTime > 0 && time >= failTime))
            {
                // A failed slot keeps its partly filled value instead of jumping to full.
                if (failTime == 0)
                    ProgressBarsList[progressBarIndex].Value = 1;
                ScenarioEventsSuccessResultList[progressBarIndex].SetActive(_scenarioRandomTypesDictionary.Keys.Contains(_scenarioRandomTypes[progressBarIndex]));
                ScenarioEventsFailResultList[progressBarIndex].SetActive(!_scenarioRandomTypesDictionary.Keys.Contains(_scenarioRandomTypes[progressBarIndex]));
                ++progressBarIndex;

                // After the last bar, the cloud is hidden and the character, the take button and
                // the effects are shown.
                if (progressBarIndex >= ProgressBarsList.Count)
                {
                    CloudAnimation.SetActive(false);
                    CharacterParentSecondSubmenu.SetActive(true);
                    TakeScriptButton.SetActive(true);
                    EffectsParent.SetActive(true);
                    yield break;
                }
                time = 0f;
                if (!_scenarioRandomTypesDictionary.Keys.Contains(_scenarioRandomTypes[progressBarIndex]))
                {
                    failTime = UnityEngine.Random.Range(0.6f, 0.9f);
                }
                else
                {
                    failTime = 0f;
                }
            }

            ProgressBarsList[progressBarIndex].Value = time / timeToFillProgressBar;
            time += Time.deltaTime;
            yield return 0;
        }
    }

    /// <summary>
    /// Copies each won bonus into the stage. Actor and Decor apply only if the new count stays
    /// within the configured maximum; for example, 4 actors plus 1 with a maximum of 5 is applied,
    /// while 5 actors plus 1 is not.
    /// </summary>
    private void ImproveScenario()
    {
        foreach (var keyValuePair in _scenarioRandomTypesDictionary)
        {
            switch (keyValuePair.Key)
            {
                case ScenarioEventRandomType.Actor:
                    if (_scenario.actorsCount + keyValuePair.Value <= CurrentScenarioEventBalanceParams.ActorPlusMax)
                    {
                        _scriptersOfficeStage.ExtraActor = keyValuePair.Value;
                    }
                    break;
                case ScenarioEventRandomType.Decor:
                    if (_scenario.numberOfScenes + keyValuePair.Value <= CurrentScenarioEventBalanceParams.DecorPlusMax)
                    {
                        _scriptersOfficeStage.ExtraDecoration = keyValuePair.Value;
                    }
                    break;
                case ScenarioEventRandomType.RevenueBoost:
                    _scriptersOfficeStage.ExtraRevenueBonusInPercents = keyValuePair.Value;
                    break;
                case ScenarioEventRandomType.MovieMagicBoost:
                    _scriptersOfficeStage.ExtraMovieMagicBonusInPercents = keyValuePair.Value;
                    break;
                case ScenarioEventRandomType.FamePoints:
                    _scriptersOfficeStage.ExtraFamePointsInPercents = keyValuePair.Value;
                    break;
            }
        }
    }

    /// <summary>
    /// Stops the genre and progress coroutines when the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
