/*
 * Runs a timed director mini game in three steps. Step 1 is an intro with the first scene's
 * decoration and lead actor. A countdown then opens step 2, a round where the player taps
 * whichever of two costumes fits the current decoration. Step 3 is a result screen that writes the
 * earned fame points to the hangar as a bonus. Balance rows chosen by the hangar's scene count set
 * the round length and how many picks pass before the decoration advances. ShowMenu(FilmMaking)
 * must be called first, because it sets the hangar and resets the counters that the later steps
 * read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpMiniGameDirectorTest : PopUpBase
{
    /// <summary>
    /// This sprite collection has its textures reloaded on open and is handed to Utils.FreeMemory
    /// on close.
    /// </summary>
    private tk2dSpriteCollectionData _collection;
    
    private FilmMaking _hangar;

    /// <summary>
    /// True when the left slot holds the good costume. It is set on each pick in DoGameStep and
    /// read by the tap handler for scoring.
    /// </summary>
    private bool _isLeftCostumeGood;

    private int _famePoints;
    /// <summary>
    /// Counts picks since the last decoration change and is compared with DecorChangeCount in
    /// DoGameStep.
    /// </summary>
    private int _clickCount;
    /// <summary>
    /// Index into _hangar.scenesToCast. The value -1 means no decoration is loaded yet, so the next
    /// change picks 0 and rebuilds the costume lists.
    /// </summary>
    private int _decorationIndex;

    /// <summary>
    /// Seconds left in the round, counted down by StartGame.
    /// </summary>
    private float _timeToEnd;

    /// <summary>
    /// Holds the running press pulse so that a new tap can stop it; the coroutine clears it when it
    /// finishes.
    /// </summary>
    private IEnumerator _buttonAnimation;
    private IEnumerator _buttonTextAnimation;
    private IEnumerator _buttonTotalResultTextAnimation;

    /// <summary>
    /// Names of the costumes in the current pick, passed to CostumeHistory when a tap is made.
    /// </summary>
    private string _leftCostumeName;
    private string _rightCostumeName;

    /// <summary>
    /// Names are unique within each list and never appear in both, because FillBadCostumesList
    /// skips anything already good.
    /// </summary>
    private List<string> _goodCostumes = new List<string>();
    private List<string> _badCostumes = new List<string>();

    public GameObject Step1, Step2, Step3;
    public GameObject DoItButton, CancelButton;
    public tk2dTextMesh TitleText;
    public tk2dSprite DecorationImage;
    public GameObject CharacterParent;
    public GameObject CharacterLeftButtonCostumeParent;
    public GameObject CharacterRightButtonCostumeParent;
    public GameObject LeftGameButton;
    public GameObject RightGameButton;
    public tk2dSlicedSprite LeftGameButtonClickImage;
    public tk2dSlicedSprite RightGameButtonClickImage;
    public tk2dTextMesh LeftGameButtonClickText;
    public tk2dTextMesh RightGameButtonClickText;
    public tk2dTextMesh FamePointsText;
    public tk2dTextMesh FinishFamePointsText;
    public GameObject FinishButton;
    public GameObject DirectorParent;
    public tk2dSpriteAnimator TableAnimator;
    public tk2dTextMesh CountdownText;
    public CenterCostumeHistory CostumeHistory;

    /// <summary>
    /// First throws InvalidOperationException when no balance row has a SceneCount equal to the
    /// number of scenes; for example, three scenes use the row with SceneCount 3.
    /// </summary>
    private MiniGameDirectorBalanceParams CurrentTimeBalanceParams
    {
        get
        {
            return GlobalVars.Instance.miniGameDirectorBalanceParams.First(t => t.SceneCount == _hangar.scenesToCast.Count);
        }
    }

    /// <summary>
    /// Only this popup's buttons are handled; any other tapped object falls through every branch.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (go == CancelButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            this.CloseMenu();
        }
        else if (go == DoItButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The round starts only when the countdown coroutine reaches its last step.
            StartCoroutine(ShowCountdownText());  
        }
        else if (go == LeftGameButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Stopping the previous pulse keeps two coroutines from scaling the button images at
            // once after a quick second tap.
            if (_buttonAnimation != null)
            {
                StopCoroutine(_buttonAnimation);
            }
            if (_buttonTextAnimation != null)
            {
                StopCoroutine(_buttonTextAnimation);
            }
            if (_buttonTotalResultTextAnimation != null)
            {
                StopCoroutine(_buttonTotalResultTextAnimation);
            }
            _buttonAnimation = ShowGameButtonClickResultAnimation(true, _isLeftCostumeGood);
            StartCoroutine(_buttonAnimation);
            // The floating text shows +1 for a correct pick and -1 otherwise, although
            // RemoveFamePoints never takes the total below zero.
            StartCoroutine(ShowGameClickResultTextAnimation(true, _isLeftCostumeGood ? +1 : -1));
            StartCoroutine(ShowGameClickTotalPointsResultTextAnimation());
            CostumeHistory.ShowCostume(_leftCostumeName, _isLeftCostumeGood);
            // The pick is counted before DoGameStep so that the decoration changes right after the
            // pick that reaches DecorChangeCount.
            _clickCount++;
            if (_isLeftCostumeGood)
            {
                Messenger<string>.Broadcast("Make a noise", "Mini Game Good Costume");
                AddFamePoints();
            }
            else
            {
                RemoveFamePoints();
            }
            DoGameStep();
        }
        else if (go == RightGameButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_buttonAnimation != null)
            {
                StopCoroutine(_buttonAnimation);
            }
            if (_buttonTextAnimation != null)
            {
                StopCoroutine(_buttonTextAnimation);
            }
            if (_buttonTotalResultTextAnimation != null)
            {
                StopCoroutine(_buttonTotalResultTextAnimation);
            }
            // The right side is good exactly when the left is not, so every flag here is the
            // inverse of the left branch.
            _buttonAnimation = ShowGameButtonClickResultAnimation(false, !_isLeftCostumeGood);
            StartCoroutine(_buttonAnimation);
            StartCoroutine(ShowGameClickResultTextAnimation(false, !_isLeftCostumeGood ? +1 : -1));
            StartCoroutine(ShowGameClickTotalPointsResultTextAnimation());
            CostumeHistory.ShowCostume(_rightCostumeName, !_isLeftCostumeGood);
            _clickCount++;
            if (!_isLeftCostumeGood)
            {
                Messenger<string>.Broadcast("Make a noise", "Mini Game Good Costume");
                AddFamePoints();
            }
            else
            {
                RemoveFamePoints();
            }
            DoGameStep();
        }
        else if (go == FinishButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The tutorial event is sent only after the mini game trigger has been shown and
            // before its release trigger has been shown.
            if (GameUIManager.tutorialController.MiniGameTriggerShowed &&
                !GameUIManager.tutorialController.MiniGameReleaseTriggerShowed)
            {
                AnalyticsManager.Instance.SendTutorialEventInfoToLeanPlum(
                    Constants.LeanPlumTutorialEventNamesConstants.MiniGameDirectorActionButtonPressed);
            }
            this.CloseMenu();
        }
    }

    /// <summary>
    /// After the base close, the camera goes back to the hangar and the sprite collection is freed;
    /// ShowMenu(FilmMaking) sets the collection again on the next open.
    /// </summary>
    public override void CloseMenu()
    {
        base.CloseMenu();
        Utils.MoveCameraTo(_hangar.transform, null);

        Utils.FreeMemory(gameObject, _collection);
    }

    public void SetCollection(tk2dSpriteCollectionData collection)
    {
        _collection = collection;
        _collection.ReloadTextures();
    }

    /// <summary>
    /// Collection, hangar and all round counters are set before step 1 reads them. Setting
    /// _decorationIndex to -1 makes the first decoration change in ShowStep2 pick index 0.
    /// </summary>
    public void ShowMenu(FilmMaking hangar)
    {
        SetCollection(TableAnimator.Sprite.Collection);
        ShowMenu();

        _hangar = hangar;

        Step1.SetActive(false);
        Step2.SetActive(false);
        Step3.SetActive(false);

        _clickCount = 0;
        _timeToEnd = 0.0f;
        _famePoints = 0;
        _decorationIndex = -1;

        CountdownText.gameObject.SetActive(false);
        DoItButton.SetActive(true);
        CancelButton.SetActive(true);

        // The finish button stays untappable until ShowFinishButtonWithDelay enables it one second
        // into step 3.
        FinishButton.GetComponent<TapOnElement>().SetActiveTo(false);

        CostumeHistory.ClearAll();

        ShowStep1();
        // Tutorial hooks run only on the first open, and the flag is saved at once.
        if (!GameUIManager.tutorialController.MiniGameTriggerShowed)
        {
            GameUIManager.tutorialController.SetMiniGameDataToTapForMiniGameTutorial(DoItButton, gameObject,
           LeftGameButton, RightGameButton);
            GameUIManager.tutorialController.StartNextQuest("Trigger MiniGame");

            AnalyticsManager.Instance.SendTutorialEventInfoToLeanPlum(
               Constants.LeanPlumTutorialEventNamesConstants.DirectorMiniGameStart);

            GameUIManager.tutorialController.MiniGameTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents();
        }
    }

    /// <summary>
    /// At least one entry in scenesToCast and in actors is required, because index 0 of each is
    /// read.
    /// </summary>
    private void ShowStep1()
    {
        Step1.SetActive(true);
        TitleText.scale = new Vector3(0.5f, 0.5f, 1.0f);
        TitleText.text = Utils.FindTextInLocKit("mini_game_d_header");
        DecorationImage.SetSprite(Utils.GetDecorationSpriteCode(_hangar.scenesToCast[0]));

        var actorController = ((Component)_hangar.actors[0]).GetComponent<PersonController>();
        // Old models are cleared first so that reopening does not stack a second character.
        Utils.ClearChilds(CharacterParent.transform);
        HelperManager.CreateCharacter(actorController, CharacterParent.transform);
    }

    private void ShowStep2()
    {
        Step1.SetActive(false);
        Step2.SetActive(true);

        // The timer coroutine starts before the first decoration and costume pair are loaded in
        // this same call.
        GlobalVars.Instance.soundController.PlayMiniGameTheme();

        ShowFamePoints();
        StartCoroutine(StartGame());
        ChangeDecorationAndRefillCostumesIfNeed();
    }

    private void ShowStep3()
    {
        Step2.SetActive(false);
        Step3.SetActive(true);

        // The score becomes the hangar's FamePointsBonus and is saved right away.
        _hangar.FamePointsBonus = _famePoints;
        Debug.Log("BONUS=" + _hangar.FamePointsBonus);

        FinishFamePointsText.text = "+" + _famePoints;
        TitleText.scale = new Vector3(0.5f, 0.5f, 1.0f);
        TitleText.text = Utils.FindTextInLocKit("mini_game_d_header");

        Utils.ClearChilds(DirectorParent.transform);
        HelperManager.CreateCharacter(_hangar.director.GetComponent<PersonController>(), DirectorParent.transform);

        StartCoroutine(ShowFinishButtonWithDelay());
        // This loops without end, restarting the table animation whenever it stops, until the
        // coroutine is stopped.
        StartCoroutine(ShowTableAnimation());
        NewSaveManager.SaveGameInfosByEvents();
    }

    /// <summary>
    /// Advances the decoration in a cycle; with three scenes the index goes -1, 0, 1, 2, 0. With
    /// one scene it stays 0 after the first call and returns early, keeping the current costume
    /// lists.
    /// </summary>
    private void ChangeDecorationAndRefillCostumesIfNeed()
    {
        var previousDecorationIndex = _decorationIndex;
        if (_decorationIndex < 0)
        {
            _decorationIndex = 0;
        }
        else if (_decorationIndex + 1 < _hangar.scenesToCast.Count)
        {
            _decorationIndex++;
        }
        else
        {
            _decorationIndex = 0;
        }

        if (previousDecorationIndex == _decorationIndex)
        {
            return;
        }

        _goodCostumes.Clear();
        _badCostumes.Clear();
        // First throws when no costume balance row matches the decoration's id.
        var currentBalanceStats = GlobalVars.Instance.miniGameCostumesBalanceParams
            .First(t => t.DecorId == _hangar.scenesToCast[_decorationIndex]);

        DecorationImage.SetSprite(Utils.GetDecorationSpriteCode(_hangar.scenesToCast[_decorationIndex]));

        // The decoration's own costumes and those of up to three fitting decorations count as
        // good; a fit id of 0 adds nothing.
        AddCostumesToGoodList(GetDecorationCostumesNames((int)currentBalanceStats.DecorId));
        AddCostumesToGoodList(GetDecorationCostumesNames((int)currentBalanceStats.DecorIdFit1));
        AddCostumesToGoodList(GetDecorationCostumesNames((int)currentBalanceStats.DecorIdFit2));
        AddCostumesToGoodList(GetDecorationCostumesNames((int)currentBalanceStats.DecorIdFit3));

        FillBadCostumesList();

        // Draws a fresh pair for the new decoration. _clickCount is 0 here, either from ShowMenu
        // or after the reset in DoGameStep.
        DoGameStep();
    }

    /// <summary>
    /// Returns the male names, then the female names, of one decoration's costumes. Id 0 gives an
    /// empty list, and First throws if no costume set has that decor_id.
    /// </summary>
    private List<string> GetDecorationCostumesNames(int decorId)
    {
        List<string> returnList = new List<string>();

        if (decorId == 0)
        {
            return returnList;
        }

        var costumes = GlobalVars.Instance.costumes.First(t => t.decor_id == decorId);

        returnList.AddRange(costumes.male.Select(t => t.name));
        returnList.AddRange(costumes.female.Select(t => t.name));

        return returnList;
    }

    /// <summary>
    /// Only names not already present are added, so a costume shared by overlapping decorations is
    /// not drawn more often.
    /// </summary>
    private void AddCostumesToGoodList(List<string> costumesNames)
    {
        foreach (var name in costumesNames)
        {
            if (!_goodCostumes.Contains(name))
            {
                _goodCostumes.Add(name);
            }
        }
    }

    /// <summary>
    /// Every costume name of every decoration that is not good becomes bad, each name once. This
    /// must run after the good list is complete.
    /// </summary>
    private void FillBadCostumesList()
    {
        foreach (var costumeParam in GlobalVars.Instance.costumes)
        {
            var returnList = costumeParam.male.Select(t => t.name).ToList();
            returnList.AddRange(costumeParam.female.Select(t => t.name));
            foreach (var name in returnList)
            {
                if (!_goodCostumes.Contains(name) && !_badCostumes.Contains(name))
                {
                    _badCostumes.Add(name);
                }
            } 
        }
    }

    /// <summary>
    /// With DecorChangeCount 5, the fifth pick resets the counter and moves to the next decoration
    /// before a new pair is drawn.
    /// </summary>
    private void DoGameStep()
    {
        if (_clickCount == CurrentTimeBalanceParams.DecorChangeCount)
        {
            _clickCount = 0;
            ChangeDecorationAndRefillCostumesIfNeed();
        }

        Utils.ClearChilds(CharacterLeftButtonCostumeParent.transform);
        Utils.ClearChilds(CharacterRightButtonCostumeParent.transform);

        // Next(1, 101) yields 1 to 100, so 50 of the 100 values put the good costume on the left.
        _isLeftCostumeGood = Helper.Random.Next(1, 101) <= 50;

        var goodCostumeName = string.Empty;
        var badCostumeName = string.Empty;

        // Whatever the local names say, the first name always goes to the left slot. It is good
        // only when _isLeftCostumeGood is true; otherwise it comes from the bad list and the right
        // slot gets the good one.
        if (_isLeftCostumeGood)
        {
            // Both lists must be non-empty for these indexes to be valid.
            goodCostumeName = _goodCostumes[Helper.Random.Next(0, _goodCostumes.Count)];
            badCostumeName = _badCostumes[Helper.Random.Next(0, _badCostumes.Count)];
        }
        else
        {
            goodCostumeName = _badCostumes[Helper.Random.Next(0, _badCostumes.Count)];
            badCostumeName = _goodCostumes[Helper.Random.Next(0, _goodCostumes.Count)];   
        }

        _leftCostumeName = goodCostumeName;
        _rightCostumeName = badCostumeName;

		InstantiateCostume(CharacterLeftButtonCostumeParent, goodCostumeName);
        InstantiateCostume(CharacterRightButtonCostumeParent, badCostumeName);
    }

    /// <summary>
    /// Clones the first male or female costume prefab, across all decorations, whose name matches.
    /// If no name matches, foundItemGo stays null and the next access throws.
    /// </summary>
    private void InstantiateCostume(GameObject parent, string costumeName)
    {
        GameObject foundItemGo = null;
        foreach (var costumeParam in GlobalVars.Instance.costumes)
        {
            var returnList = costumeParam.male.ToList();
            returnList.AddRange(costumeParam.female);
            foreach (var itemGo in returnList)
            {
                if (itemGo.name == costumeName)
                {
                    // This break leaves only the inner loop; the null check below ends the outer
                    // one.
                    foundItemGo = (GameObject)UnityEngine.Object.Instantiate(itemGo);
                    break;
                }
            }
            if (foundItemGo != null)
            {
                break;
            }
        }
        foundItemGo.SetActive(true);
        foundItemGo.transform.parent = parent.transform;
        // The clone is placed at the slot's origin at z -10, scaled to 0.8, and given the slot's
        // layer.
        foundItemGo.transform.localPosition = new Vector3(0, 0, -10);
        foundItemGo.transform.localScale = new Vector3(0.8f, 0.8f, 1.0f);
        foundItemGo.layer = foundItemGo.transform.parent.gameObject.layer;
    }

    private void AddFamePoints()
    {
        _famePoints++;
        ShowFamePoints();
    }

    /// <summary>
    /// The total never goes below zero: a wrong pick at 0 points leaves 0.
    /// </summary>
    private void RemoveFamePoints()
    {
        if (_famePoints > 0)
        {
            _famePoints--;
        }
        ShowFamePoints();
    }

    private void ShowFamePoints()
    {
        FamePointsText.text = "+" + _famePoints;
    }

    /// <summary>
    /// Runs once per frame until time is up, then moves to step 3 by itself.
    /// </summary>
    private IEnumerator StartGame()
    {
        _timeToEnd = CurrentTimeBalanceParams.GameTime;
        TitleText.scale = new Vector3(0.7f, 0.7f, 1.0f);
        while (true)
        {
            // Ceiling shows whole seconds rounded up, so 2.3 s left displays as 3 and 0 appears
            // only at the end.
            TitleText.text = Utils.FormatIntToUsualTimeString((int) Math.Ceiling(_timeToEnd), 1);
            // Time is frozen while the tutorial object is active on the "Trigger MiniGame" quest.
            if (!GameUIManager.tutorialController.gameObject.activeInHierarchy || GameUIManager.tutorialController.currentTutorialQuest.name != "Trigger MiniGame")
            {
                _timeToEnd -= Time.deltaTime;
            }
            if (_timeToEnd <= 0.0f)
            {
                _timeToEnd = 0.0f;
                ShowStep3();
                yield break;
            }
            yield return 0;
        }
    }

    /// <summary>
    /// Enables the finish button once frame times add up to one second.
    /// </summary>
    private IEnumerator ShowFinishButtonWithDelay()
    {
        var time = 0.0f;
        while (true)
        {
            time += Time.deltaTime;
            if (time >= 1.0f)
            {
                FinishButton.GetComponent<TapOnElement>().SetActiveTo(true);
                yield break;
            }
            yield return 0;
        }
    }

    private IEnumerator ShowTableAnimation()
    {
        while (true)
        {
            if (!TableAnimator.Playing)
            {
                TableAnimator.Play();
            }

            yield return 0;
        }
    }

    /// <summary>
    /// time starts at stepTime, so the first label appears on the first frame. Later labels follow
    /// a second apart, and step 5, about four seconds in, starts the round.
    /// </summary>
    private IEnumerator ShowCountdownText()
    {
        var stepTime = 1.0f;
        var step = 0;

        var time = stepTime;

        CountdownText.gameObject.SetActive(true);
        DoItButton.SetActive(false);
        CancelButton.SetActive(false);

        while (true)
        {
            if (time >= stepTime)
            {
                step++;
                time = 0.0f;

                CountdownText.transform.localScale = Vector3.one;

                // Step 1 plays no sound; the DoItButton tap has just played one.
                if (step == 1)
                {
                    CountdownText.text = Utils.FindTextInLocKit("mini_game_d_countdown3");
                }
                if (step == 2)
                {
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                    CountdownText.text = Utils.FindTextInLocKit("mini_game_d_countdown2");
                }
                if (step == 3)
                {
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                    CountdownText.text = Utils.FindTextInLocKit("mini_game_d_countdown1");
                }
                if (step == 4)
                {
                    Messenger<string>.Broadcast("Make a noise", "acceptButton");
                    CountdownText.text = Utils.FindTextInLocKit("mini_game_d_countdown0");
                }
                if (step == 5)
                {
                    Messenger<EventTypes>.Broadcast("Event closed", EventTypes.miniGameCountdown);
                    ShowStep2();
                    CountdownText.gameObject.SetActive(false);
                    yield break;
                }
            }
            time += Time.deltaTime;
            // Each label shrinks from full size to a quarter over its second, then snaps back to
            // full size at the next step.
            CountdownText.transform.localScale = Vector3.Lerp(Vector3.one, new Vector3(0.25f, 0.25f, 1f), time / stepTime);
            yield return 0;
        }
    }

    /// <summary>
    /// Resets both button images and tints the tapped one red on a wrong pick. It then pulses that
    /// image from 0.9 to 1.15 to 0.9 to 1.0 in three 0.1 s steps and restores the normal sprite.
    /// </summary>
    private IEnumerator ShowGameButtonClickResultAnimation(bool left, bool goodClick)
    {
        LeftGameButtonClickImage.SetSprite("button_new");
        RightGameButtonClickImage.SetSprite("button_new");
        LeftGameButtonClickImage.transform.localScale = Vector3.one;
        RightGameButtonClickImage.transform.localScale = Vector3.one;
        tk2dSlicedSprite image = null;
        if (left)
        {
            image = LeftGameButtonClickImage;
            if (goodClick)
            {
                image.SetSprite("button_new");
            }
            else
            {
                image.SetSprite("buttonRed");
            }
            
        }
        else
        {
            image = RightGameButtonClickImage;
            if (goodClick)
            {
                image.SetSprite("button_new");
            }
            else
            {
                image.SetSprite("buttonRed");
            }
        }
        image.transform.localScale = new Vector3(0.9f, 0.9f, 1.0f);
        image.gameObject.SetActive(true);

        var stepTime = 0.1f;
        var step = 0;

        // Starting at stepTime makes step 1 begin on the first frame instead of after 0.1 s.
        var time = stepTime;

        var startScale = Vector3.zero;
        var finishScale = Vector3.zero;

        while (true)
        {
            if (time >= stepTime)
            {
                step++;
                time = 0.0f;

                if (step == 1)
                {
                    startScale = image.transform.localScale;
                    finishScale = new Vector3(1.15f, 1.15f, 1.0f);
                }
                if (step == 2)
                {
                    startScale = image.transform.localScale;
                    finishScale = new Vector3(0.9f, 0.9f, 1.0f);
                }
                if (step == 3)
                {
                    startScale = image.transform.localScale;
                    finishScale = Vector3.one;
                }
                if (step == 4)
                {
                    image.SetSprite("button_new");
                    _buttonAnimation = null;
                    yield break;
                }
            }
            time += Time.deltaTime;
            // Vector3.Lerp clamps t to 1, so a frame that overshoots still ends exactly on
            // finishScale.
            image.transform.localScale = Vector3.Lerp(startScale, finishScale, time / stepTime);
            yield return 0;
        }
    }

    /// <summary>
    /// Shows the result over the tapped button and slides it 80 units up for a gain or down for a
    /// loss over 0.3 s, then clears it. For example, result -1 gives the text "-1" moving to y -80.
    /// </summary>
    private IEnumerator ShowGameClickResultTextAnimation(bool left, int result)
    {
        var resulText = result < 0 ? result.ToString() : "+" + result;
        LeftGameButtonClickText.text = string.Empty;
        RightGameButtonClickText.text = string.Empty;
        tk2dTextMesh text = null;
        if (left)
        {
            text = LeftGameButtonClickText;
        }
        else
        {
            text = RightGameButtonClickText;
        }
        text.text = resulText;

        var stepTime = 0.3f;
        var step = 0;

        var time = stepTime;

        var startPosition = new Vector3(0.0f, 0.0f, -12.0f);
        var finishPosition = new Vector3(0.0f, result > 0 ? 80.0f : -80.0f, -12.0f);

        while (true)
        {
            if (time >= stepTime)
            {
                step++;
                time = 0.0f;

                // Step 2 comes after a single 0.3 s step, which ends the slide.
                if (step == 2)
                {
                    _buttonTextAnimation = null;
                    text.text = string.Empty;
                    yield break;
                }
            }
            time += Time.deltaTime;
            text.transform.localPosition = Vector3.Lerp(startPosition, finishPosition, time / stepTime);
            yield return 0;
        }
    }

    /// <summary>
    /// Pulses the fame total from 1.0 to 1.25 to 0.9 to 1.0 in 0.1 s steps, setting unit scale at
    /// both the start and the end.
    /// </summary>
    private IEnumerator ShowGameClickTotalPointsResultTextAnimation()
    {
        var stepTime = 0.1f;
        var step = 0;

        var time = stepTime;

        FamePointsText.transform.localScale = Vector3.one;

        var startScale = Vector3.zero;
        var finishScale = Vector3.zero;

        while (true)
        {
            if (time >= stepTime)
            {
                step++;
                time = 0.0f;

                if (step == 1)
                {
                    startScale = FamePointsText.transform.localScale;
                    finishScale = new Vector3(1.25f, 1.25f, 1.0f);
                }
                if (step == 2)
                {
                    startScale = FamePointsText.transform.localScale;
                    finishScale = new Vector3(0.9f, 0.9f, 1.0f);
                }
                if (step == 3)
                {
                    startScale = FamePointsText.transform.localScale;
                    finishScale = Vector3.one;
                }
                if (step == 4)
                {
                    _buttonTotalResultTextAnimation = null;
                    FamePointsText.transform.localScale = Vector3.one;
                    yield break;
                }
            }
            time += Time.deltaTime;
            FamePointsText.transform.localScale = Vector3.Lerp(startScale, finishScale, time / stepTime);
            yield return 0;
        }
    }

    /// <summary>
    /// Stops all of this component's coroutines, including the endless table animation loop, when
    /// the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
