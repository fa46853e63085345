/*
 * Shows the results of a finished film and releases it when the player collects. ShowMenu works
 * out the film's random review percentage, movie magic, popcorn text, newspaper review and chart
 * position. It then starts two timed sequences: a revenue count-up and a middle-panel slideshow
 * that moves from crew to decorations to VFX/PR cards and ends on the star bars. The slideshow
 * pauses through WaitForSecondsOrTap, which stretches the count-up's duration. A tap in CheckTap
 * skips the rest of a pause and moves the count-up forward by the same time, and three timing
 * fields carry this shared state. Collect sets a flag, after an optional screenshot-and-share, and
 * Update turns that flag into OnCollectPressed, which releases the film and updates demand,
 * tutorial, saves, analytics, chart and billboards.
 */
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using static Constants;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Linq;

public class PopUpFilmResult : PopUpBase
{
    #region VARIABLES

    #region FROM Interspace
    /// <summary>
    /// Set by ShowMenu(FilmItem, bool) and read by almost every other method here, so that overload
    /// must run before the slideshow, tap handling or collect.
    /// </summary>
    private FilmItem _film;
    /// <summary>
    /// Chart position recorded by the previous ShowPlayerRaiting call. The field keeps its value
    /// between shows of this popup, so the new position can be compared with the last one.
    /// </summary>
    private int _currentDailyPosition;
    /// <summary>
    /// Written by ShowPlayerRaiting and read later in the same ShowMenu by FillGoodReleaseTexts, so
    /// those two calls must stay in that order.
    /// </summary>
    private bool _chartClimber;
    /// <summary>
    /// Set on each ShowMenu and consumed and reset in OnCollectPressed.
    /// </summary>
    private bool _closeMovieHubAfterReleasingFilm;
    /// <summary>
    /// Random percentage from CalculateStinkyRating. It scales movie magic, fills the rating
    /// caption, can add a good-release line and is sent to analytics on collect.
    /// </summary>
    private int _currentStinkyRating;
    #endregion

    #region NEW



    /// <summary>
    /// Four star bars, each paired with a check icon. They are filled only in
    /// ShowMiddlePanelFilmParams, the last step of the middle-panel slideshow.
    /// </summary>
    public ProgressBarStars Story;
    public tk2dSprite StoryCheckIcon;

    public ProgressBarStars Acting;
    public tk2dSprite ActingCheckIcon;

    public ProgressBarStars Direction;
    public tk2dSprite DirectionCheckIcon;

    public ProgressBarStars CameraWork;
    public tk2dSprite CameraWorkCheckIcon;

    /// <summary>
    /// The four middle panels are shown one at a time. HideAllMiddlePanels turns all of them off
    /// before each step activates its own.
    /// </summary>
    public GameObject MiddlePanelFilmParamsParent;
    public GameObject MiddlePanelCrewParent;
    public GameObject MiddlePanelDecorationsParent;
    public GameObject MiddlePanelVfxAndPrParent;

    /// <summary>
    /// Shown during the crew, decoration and card steps and hidden again for the final
    /// film-parameter step.
    /// </summary>
    public GameObject MiddlePanelAdditionalGameObjectsParent;

    /// <summary>
    /// FillCrewPanel and ShowTheRestOfCrewCharactersWithDelay index slots 0 to 3 directly, so this
    /// list needs at least four entries.
    /// </summary>
    public List<PopUpFilmResultCharacterInfo> PopUpFilmResultCharacterInfoList;

    public tk2dTextMesh MiddlePanelDollarText;
    public tk2dTextMesh MiddlePanelFamePointsText;

    public GameObject MiddlePanelRaitingIncreaseImage;
    public GameObject MiddlePanelRaitingDecreaseImage;

    public tk2dSprite MiddlePanelDecorationImage;

    public tk2dSprite MiddlePanelVfxImage;
    public tk2dSprite MiddlePanelPrImage;

    /// <summary>
    /// The entry at index i stands for league i+1. ShowMenu hides all of them, then
    /// ShowPlayerRaiting activates the one matching the player's league.
    /// </summary>
    public List<GameObject> LeagueTiersList;

    /// <summary>
    /// Each child is a newspaper variant. One is picked at random per show, and its GameObject name
    /// becomes part of the localisation key for the review text.
    /// </summary>
    public GameObject NewspapersParent;
    public GetTextFromFile StinkyCheeseRatingText;
    public tk2dTextMesh PaperText;
    public GameObject CollectButton;
    public tk2dTextMesh FilmName;
    public tk2dTextMesh CharacterName;
    public GameObject CharacterParent;

    public GameObject CharacterCostumeParent;
    public tk2dSprite DecorationImage;
    public tk2dTextMesh DecorationText;
    public tk2dSprite MovieTierIcon;
    public tk2dTextMesh DollarText;
    public tk2dTextMesh MovieMagicText;
    public tk2dTextMesh RaitingText;
    public GameObject RaitingIncreaseImage;
    public GameObject RaitingDecreaseImage;
    public tk2dTextMesh RatingExtraInfoText;
    public tk2dTextMesh DailyRaitingText;

    /// <summary>
    /// Only one of these two is active: RaitingInfo when the film may see the global chart,
    /// ClosedRaitingInfo otherwise.
    /// </summary>
    public GameObject RaitingInfo;
    public GameObject ClosedRaitingInfo;

    /// <summary>
    /// Its on/off state is stored in PlayerPrefs under "playerShareVkInfoState". Its visibility is
    /// also set every frame in Update on Kongregate and Android.
    /// </summary>
    public ToggleButton ShareVkInfoToggle;
    public PlayerChartPositionComponent PlayerChartPositionComponent;
    /// <summary>
    /// ShowPopcornAnimationCoroutine indexes this list from 0, so a popcorn count larger than the
    /// list size would run past its end.
    /// </summary>
    public List<FilmResultPopcornAnimation> PopcornsList;


    /// <summary>
    /// Set by CheckTap or by the screenshot callback. Update then calls OnCollectPressed on its
    /// next run, which clears the flag again.
    /// </summary>
    private bool _collectWasPressed;
    /// <summary>
    /// _maxRevenueAnimationTime and _timeSinceRevenueAnimationTime form the revenue count-up clock.
    /// WaitForSecondsOrTap rescales both and sets _secondsToWait, and CheckTap moves any remaining
    /// _secondsToWait into the clock.
    /// </summary>
    private float _maxRevenueAnimationTime;
    private float _timeSinceRevenueAnimationTime;
    private float _secondsToWait;

    /// <summary>
    /// Lines cycled by ShowGoodReleaseText. The list is cleared and refilled on each ShowMenu.
    /// </summary>
    private List<String> _goodReleaseTextsList = new List<string>();
    #endregion
    #endregion


    private void Start()
    {
        // Toggle events are persisted through OnShareVkInfoToggle, so the player's choice is
        // restored in the next ShowMenu.
        ShareVkInfoToggle.OnToggle += OnShareVkInfoToggle;
    }

    private void OnShareVkInfoToggle(bool state)
    {
        // 1 means on and 0 means off. ShowMenu reads these two values back, and if no key is
        // stored it turns the toggle on.
        PlayerPrefs.SetInt("playerShareVkInfoState", state ? 1 : 0);
    }

    protected override void OnEnable()
    {
        base.OnEnable();

        // Plays the finish-film sound every time the popup becomes active.
        GlobalVars.Instance.soundController.FinishMakingFilmWindow();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        StopCoroutine(ShowGoodReleaseText());
    }

    #region OVERRIDE

    /// <summary>
    /// A Collect tap either starts a screenshot-and-share, which sets the release flag only when
    /// the screenshot's second callback runs, or sets the flag at once when sharing is off or
    /// hidden. The toggle's on and off parts flip its state. The lines after the branches run for
    /// any tapped object.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {

        if (go == CollectButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (ShareVkInfoToggle.GetState() && ShareVkInfoToggle.gameObject.activeSelf)
            {
                string filmName = _film.name;

                // The first callback gets the screenshot result string and shares the film name
                // and its collected dollars. The second callback sets the release flag. filmName
                // is copied before the call, but budgetTaken is read from _film when the callback
                // runs.
                ScreenshotTaker.Instance.TakeScreenshotOfFilmResults(str =>
                {
                    GlobalVars.Instance.SocialNetworkConnector.ShareInfoAboutFilm(filmName, (int) (float) _film.budgetTaken, str);
                }, () =>
                {
                    _collectWasPressed = true;
                });
                // Fullscreen is switched off whenever a share is started.
                if (Screen.fullScreen)
                    Screen.fullScreen = false;
            }
            else
                _collectWasPressed = true;
        }

        else if (go == ShareVkInfoToggle.ElementOn)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ShareVkInfoToggle.SetState(false);
        }
        else if (go == ShareVkInfoToggle.ElementOff)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ShareVkInfoToggle.SetState(true);
        }
        // Any tap, even one outside the buttons, adds the remaining wait to the revenue clock and
        // zeroes the wait. WaitForSecondsOrTap then ends on its next frame, and the count-up jumps
        // ahead by the same amount. For example, with 1.5 s of wait left, the clock advances by
        // 1.5 s.
        _timeSinceRevenueAnimationTime += _secondsToWait;
        _secondsToWait = 0;
    }

    public override void CloseMenu()
    {
        // Only deactivates this GameObject. That also stops coroutines started with this
        // component's StartCoroutine, such as the slideshow and the good-release text cycle.
        gameObject.SetActive(false);
    }

    #endregion

    /// <summary>
    /// Releases the film. It runs from Update once _collectWasPressed is set, and clears that flag
    /// partway through.
    /// </summary>
    private void OnCollectPressed()
    {
        // The film is handed to FinishScenarioOrFilmManager and the popup is closed before the
        // "releaseFilm" broadcast. The released flag is set only after both.
        FinishScenarioOrFilmManager.Instance.FinishMakingFilm(gameObject, _film);

        CloseMenu();

        Messenger<FilmItem>.Broadcast("releaseFilm", _film);

        GlobalVars.Instance.soundController.CollectMoney();

        _film.released = true;

        // Until the tutorial part "8 tutorial quest" is finished the map menu is closed after
        // release; afterwards it is shown.
        if (!GameUIManager.tutorialController.IsTutorialPartFinished("8 tutorial quest"))
        {
            GlobalVars.Instance.MapMenu.CloseMenu();
        }
        else
        {
            GlobalVars.Instance.MapMenu.ShowMenu();
        }

        // Communicate with DemandManager about increasement demand
        DemandManager.Instance.ChangeDemandValues(_film.genre, _film.multigenres);
        // Holds the last genre, in dictionary order, whose demand is below 70. It is only compared
        // with None, so any genre under 70 triggers the one-time "Trigger Demand70" quest.
        // Example: demands {A: 80, B: 60} give B, and the quest starts once.
        var zeroDemandGenre = FilmGenres.None;
        foreach (var kvp in GlobalVars.Instance.demandsDictionary)
        {
            if (kvp.Value < 70)
            {
                zeroDemandGenre = kvp.Key;
            }
        }

        if (zeroDemandGenre != FilmGenres.None && !GameUIManager.tutorialController.Demand70TriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Demand70");
            GameUIManager.tutorialController.Demand70TriggerShowed = true;
        }

        // Posts this film's daily-chart points after demand has been updated.
        SendInfoAboutFilmsIfNeed(_film);

        // After the tutorial the movie hub is reopened. If the caller passed
        // closeMovieHubAfterReleasingFilm it is closed again right away, and the request is reset
        // for the next show.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
        {
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
        }

        if (_closeMovieHubAfterReleasingFilm)
        {
            GlobalVars.Instance.popUpMovieHub.CloseMenu();
        }
        _closeMovieHubAfterReleasingFilm = false;

        // The save call gets true while the tutorial is unfinished and false once it is completed.
        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            NewSaveManager.SaveGameInfosByEvents(true);
        }
        else
        {
            NewSaveManager.SaveGameInfosByEvents(false);
        }

        // Reports the film's budgets, fit values and the review percentage rolled in ShowMenu.
        AnalyticsManager.Instance.RunFilm(_film.id, _film.budgetToTake, _film.movieMagicToTake, _film.budget,
            _film.story, _film.acting, _film.direction, _film.cinematography, _currentStinkyRating);


        // Refreshes the player's chart position after the film's points have been posted.
        PlayerChartPositionComponent.ForceUpdate();

        // Sends the film's collected dollars, truncated to int, and a release count of one.
        GlobalVars.Instance.SocialNetworkConnector.SendStatisticsToSocNet("movieGrossDollar", (int) (float) _film.budgetTaken);
        GlobalVars.Instance.SocialNetworkConnector.SendStatisticsToSocNet("moviesReleased", 1);

        _collectWasPressed = false;

        // The chart entry is animated after the film is marked released and saved.
        GlobalVars.Instance.MapMenu.Chart.AddFilmWithAnimation(_film);

        Utils.UpdateArchivePlanesInMovieHub();

        foreach (var billboard in GlobalVars.Instance.billboardsList)
        {
            billboard.ShowBillboard();
        }
    }

    /// <summary>
    /// Uses Coroutiner rather than this component's StartCoroutine because CloseMenu has already
    /// deactivated this GameObject in OnCollectPressed, and Unity cannot start a coroutine on an
    /// inactive object.
    /// </summary>
    private void SendInfoAboutFilmsIfNeed(FilmItem film)
    {
        Coroutiner.StartCoroutine(SendInfoAboutFilmsToDailyRatingsIfNeedEnumerator(film));
    }

    /// <summary>
    /// Posts the points, dollars and name to the daily chart. The points come from
    /// GetCurrentDailyBonus, which reads _film rather than the film argument. The response callback
    /// is empty, so the answer is not used.
    /// </summary>
    private IEnumerator SendInfoAboutFilmsToDailyRatingsIfNeedEnumerator(FilmItem film)
    {
        Debug.Log("SEND INFO ABOUT FILMS TO DAILY RATINGS");
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();

        int filmDailyRaiting = GetCurrentDailyBonus();

        paramsDictionary.Add("points", filmDailyRaiting.ToString());
        paramsDictionary.Add("sum", film.budgetTaken.ToString());
        paramsDictionary.Add("movieName", film.name);

        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.UpdateDailyChartInfoRequest, true, answer =>
        {
        }, paramsDictionary, null));
    }

    /// <summary>
    /// First slideshow step. It collects crew staff in a fixed role order, fills the crew slots,
    /// and shows crew-only dollars and, as fame, the sum of the four fit values. Example: fits 3,
    /// 4, 2 and 5 show "+14". Ids not found in allStaff are logged and skipped.
    /// </summary>
    private void StartMiddlePanelAnimations()
    {
        HideAllMiddlePanels();
        MiddlePanelAdditionalGameObjectsParent.SetActive(true);

        var relevantStaffIds = new List<int>();
        FillRelevantCrewMemberIds(relevantStaffIds);
        var filmStaffList = new List<FilmStaff>();
        foreach (var characterId in relevantStaffIds)
        {
            var currentStaff = GlobalVars.Instance.allStaff.FirstOrDefault(t => t.Id == characterId);
            if (currentStaff == null)
            {
                Debug.LogWarning("currentCharacter == null for id: '" + characterId + "' in " + GetType());
                continue;
            }

            var filmStaff = currentStaff.GetComponent<FilmStaff>();
            filmStaffList.Add(filmStaff);
        }
        FillCrewPanel(filmStaffList);

        MiddlePanelDollarText.text = "+" + Helper.GetCostView((int)_film.budgetToTakeOnlyFromCrew);
        MiddlePanelFamePointsText.text = "+" + ((int)_film.direction + (int)_film.acting + (int)_film.story + (int)_film.cinematography);
        MiddlePanelCrewParent.SetActive(true);
    }

    /// <summary>
    /// Shows up to four staff in the slots and hides unused slots. With more than four, a second
    /// crew page follows after 2.5 s; otherwise the decorations step follows after 5 s. Example:
    /// with 6 staff, the first page shows entries 0 to 3 and the second shows entries 4 and 5.
    /// </summary>
    private void FillCrewPanel(List<FilmStaff> filmStaffList)
    {

        for (var i = 0; i < 4; i++)
        {
            if (i < filmStaffList.Count)
                PopUpFilmResultCharacterInfoList[i].SetCharacter(filmStaffList[i]);
            else
                PopUpFilmResultCharacterInfoList[i].Hide();

        }
        if (filmStaffList.Count > 4)
            StartCoroutine(ShowTheRestOfCrewCharactersWithDelay(filmStaffList));
        else
            StartCoroutine(ShowMiddlePanelDecorationsWithDelay(5));
    }

    /// <summary>
    /// Appends ids in this order: cameramen and directors and actors from CharactersIdsList, with
    /// scripters taken from ExtraCharactersIdsList after the cameramen. Each id is kept only if
    /// allStaff has a member with that id and role. This order decides who lands on the first crew
    /// page.
    /// </summary>
    private void FillRelevantCrewMemberIds(List<int> charactersIdsList)
    {
        charactersIdsList.AddRange(_film.CharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.cameraman)));
        charactersIdsList.AddRange(_film.ExtraCharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.scripter)));
        charactersIdsList.AddRange(_film.CharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.director)));
        charactersIdsList.AddRange(_film.CharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.actor)));
    }



    /// <summary>
    /// Second crew page. Entry 4 goes in slot 1 and entry 5, if present, in slot 2, while slots 0
    /// and 3 are hidden; the decorations step follows 2.5 s later.
    /// </summary>
    private IEnumerator ShowTheRestOfCrewCharactersWithDelay(List<FilmStaff> filmStaffList)
    {
        yield return StartCoroutine(WaitForSecondsOrTap(2.5f));
        PopUpFilmResultCharacterInfoList[0].Hide();
        PopUpFilmResultCharacterInfoList[1].SetCharacter(filmStaffList[4]);

        if (filmStaffList.Count > 5)
            PopUpFilmResultCharacterInfoList[2].SetCharacter(filmStaffList[5]);
        else
            PopUpFilmResultCharacterInfoList[2].Hide();

        PopUpFilmResultCharacterInfoList[3].Hide();
        StartCoroutine(ShowMiddlePanelDecorationsWithDelay(2.5f));
    }

    /// <summary>
    /// Decorations step. The dollar effect is crew dollars times the decorations modificator minus
    /// crew dollars. Example: 1000 × 1.2 − 1000 = 200, shown as "+200" in green; a modificator
    /// below 1 takes the red branch.
    /// </summary>
    private IEnumerator ShowMiddlePanelDecorationsWithDelay(float delay)
    {
        yield return StartCoroutine(WaitForSecondsOrTap(delay));
        HideAllMiddlePanels();
        MiddlePanelDecorationsParent.SetActive(true);
        ObscuredFloat modificator = _film.budgetToTakeDecorationsModificator;
        var dollarsFromDecorations = (int)((int)_film.budgetToTakeOnlyFromCrew * (float)modificator - (int)_film.budgetToTakeOnlyFromCrew);

        if (dollarsFromDecorations >= 0)
        {
            MiddlePanelDollarText.text = "+" + Helper.GetCostView(dollarsFromDecorations);
            MiddlePanelDollarText.color = ColorConstants.GreenColor;
        }
        else
        {
            MiddlePanelDollarText.text = "-" + Helper.GetCostView(dollarsFromDecorations);
            MiddlePanelDollarText.color = ColorConstants.RedColor;
        }

        // The sign of the decorations fame value picks the colour and which rating arrow is shown.
        var fameFromDecorations = Utils.CalculateDecorationsFameModificator(_film);

        if (fameFromDecorations >= 0)
        {
            MiddlePanelFamePointsText.text = "+" + fameFromDecorations;
            MiddlePanelFamePointsText.color = ColorConstants.GreenColor;
            MiddlePanelRaitingIncreaseImage.SetActive(true);
            MiddlePanelRaitingDecreaseImage.SetActive(false);
        }
        else
        {
            MiddlePanelFamePointsText.text = "-" + Mathf.Abs(fameFromDecorations);
            MiddlePanelFamePointsText.color = ColorConstants.RedColor;
            MiddlePanelRaitingIncreaseImage.SetActive(false);
            MiddlePanelRaitingDecreaseImage.SetActive(true);
        }

        // With several decorations, each is shown for one second in turn; with a single one it
        // stays for 5 s. Either way the VFX/PR step starts next.
        if (_film.scenesToCast.Count > 1)
        {
            foreach (int decorationId in _film.scenesToCast)
            {
                MiddlePanelDecorationImage.SetSprite(Utils.GetDecorationSpriteCode(decorationId));
                yield return StartCoroutine(WaitForSecondsOrTap(1));
            }
        }
        else
        {
            MiddlePanelDecorationImage.SetSprite(Utils.GetDecorationSpriteCode(_film.scenesToCast.First()));
            yield return StartCoroutine(WaitForSecondsOrTap(5));
        }

        StartCoroutine(ShowMiddlePanelVfxAndPr());
    }

    /// <summary>
    /// Skips straight to the film-parameter step when the film used no VFX or PR cards.
    /// </summary>
    private IEnumerator ShowMiddlePanelVfxAndPr()
    {
        int totalCardsAmount = _film.usedMarketingCardsList.Count + _film.usedVfxCardsList.Count;
        if (totalCardsAmount > 0)
        {
            HideAllMiddlePanels();
            MiddlePanelVfxAndPrParent.SetActive(true);

            Debug.LogWarningFormat("_film.budgetToTakePrCardsModificator({0}), _film.budgetToTakeVfxCardsModificator({1}), _film.budgetToTakeOnlyFromCrew({2})",
                _film.budgetToTakePrCardsModificator, _film.budgetToTakeVfxCardsModificator, _film.budgetToTakeOnlyFromCrew);

            // Each modifier is treated as an increment over 1, and the two are multiplied.
            // Example: PR 0.1 and VFX 0.2 give 1.1 × 1.2 = 1.32, so crew dollars of 1000 show
            // "+320".
            float cardPointsModificatorToShow = (_film.budgetToTakePrCardsModificator + 1) * (_film.budgetToTakeVfxCardsModificator + 1);
            var moneyFromCards = (int)_film.budgetToTakeOnlyFromCrew * cardPointsModificatorToShow - (int)_film.budgetToTakeOnlyFromCrew;
            MiddlePanelDollarText.text = "+" + Helper.GetCostView((int)moneyFromCards);

            int fameFromCards = 0;

            // Fame is the sum of MinLvl over the used VFX cards, and is counted only when doneVFX
            // is set. PR cards add no fame here.
            if (_film.doneVFX)
            {
                foreach (int cardId in _film.usedVfxCardsList)
                {
                    fameFromCards += (int) GlobalVars.Instance.vfxBalanceParams.Find(t => t.Id == cardId).MinLvl;
                }
            }


            MiddlePanelFamePointsText.text = "+" + fameFromCards;

            // Starts with a VFX card and switches type after each card while the other list still
            // has cards left. Example: 2 VFX and 1 PR show VFX, PR, VFX, one card per second.
            int prIndex = 0;
            int vfxIndex = 0;
            bool isVfx = true;
            for (int i = 0; i < totalCardsAmount; ++i)
            {
                if (isVfx && vfxIndex < _film.usedVfxCardsList.Count)
                {
                    int vfxCardId = _film.usedVfxCardsList[vfxIndex];
                    SetVfxSprite(vfxCardId);
                    yield return StartCoroutine(WaitForSecondsOrTap(1));

                    if (prIndex < _film.usedMarketingCardsList.Count)
                        isVfx = false;
                    vfxIndex++;
                }
                else if (prIndex < _film.usedMarketingCardsList.Count)
                {
                    int prCardId = _film.usedMarketingCardsList[prIndex];

                    SetPrSprite(prCardId);
                    yield return StartCoroutine(WaitForSecondsOrTap(1));

                    if (vfxIndex < _film.usedVfxCardsList.Count)
                        isVfx = true;
                    prIndex++;
                }
            }
            // A single card gets four more seconds, 5 s in total, the same as a single decoration.
            if (totalCardsAmount == 1)
                yield return StartCoroutine(WaitForSecondsOrTap(4));
        }

        ShowMiddlePanelFilmParams();
    }

    private void SetPrSprite(int prId)
    {
        // The PR sprite name is resolved from "<id>_marketingCard", and the VFX image is hidden
        // because the two images alternate.
        var code = ResourceInfoDefiner.GetResourceName(prId + "_marketingCard");
        MiddlePanelPrImage.gameObject.SetActive(true);
        MiddlePanelVfxImage.gameObject.SetActive(false);
        MiddlePanelPrImage.SetSprite(code);
    }

    private void SetVfxSprite(int vfxId)
    {
        // Ids 1–9 map to three groups of three. Example: id 5 gives "vfx_2_2" and id 7 gives
        // "vfx_3_1". Any other id leaves the bare "vfx_" prefix.
        var code = "vfx_";
        if (vfxId > 0 && vfxId < 4)
        {
            code += "1_" + vfxId;
        }
        else if (vfxId > 3 && vfxId < 7)
        {
            code += "2_" + (vfxId - 3);
        }
        else if (vfxId > 6 && vfxId < 10)
        {
            code += "3_" + (vfxId - 6);
        }
        MiddlePanelPrImage.gameObject.SetActive(false);
        MiddlePanelVfxImage.gameObject.SetActive(true);
        MiddlePanelVfxImage.SetSprite(code);
    }

    /// <summary>
    /// Final step. Star counts are halved, with truncation, for multigenre films, but each check
    /// icon compares the unhalved fit value. Example: acting 7 on a multigenre film with
    /// MinimumRatingForCheck 5 shows 3 stars and a check.
    /// </summary>
    private void ShowMiddlePanelFilmParams()
    {
        HideAllMiddlePanels();
        MiddlePanelAdditionalGameObjectsParent.SetActive(false);
        MiddlePanelFilmParamsParent.SetActive(true);
        var releasePopcornParams = GlobalVars.Instance.releasePopcornParams.First(t => t.FilmTier == _film.FilmTier);
        var requiredStarsForCheckIcon = (int) releasePopcornParams.MinimumRatingForCheck;

        float multiGenresModifier = 1f;
        if (_film.multigenres.Count > 0)
        {
            multiGenresModifier = 0.5f;
        }

        Acting.SetStars((int)(multiGenresModifier * (int)_film.acting), true);
        SetCheckIconForSprite(ActingCheckIcon, (int) _film.acting >= requiredStarsForCheckIcon);

        CameraWork.SetStars((int)(multiGenresModifier * (int)_film.cinematography), true);
        SetCheckIconForSprite(CameraWorkCheckIcon, (int)_film.cinematography >= requiredStarsForCheckIcon);

        Story.SetStars((int)(multiGenresModifier * (int)_film.story), true);
        SetCheckIconForSprite(StoryCheckIcon, (int)_film.story >= requiredStarsForCheckIcon);

        Direction.SetStars((int)(multiGenresModifier * (int)_film.direction), true);
        SetCheckIconForSprite(DirectionCheckIcon, (int)_film.direction >= requiredStarsForCheckIcon);
    }

    /// <summary>
    /// Besides hiding the panels, it restores green text and the increase arrow, so a red value
    /// from the decorations step does not carry into the next panel.
    /// </summary>
    private void HideAllMiddlePanels()
    {
        MiddlePanelFilmParamsParent.SetActive(false);
        MiddlePanelCrewParent.SetActive(false);
        MiddlePanelDecorationsParent.SetActive(false);
        MiddlePanelVfxAndPrParent.SetActive(false);

        MiddlePanelDollarText.color = ColorConstants.GreenColor;
        MiddlePanelFamePointsText.color = ColorConstants.GreenColor;
        MiddlePanelRaitingIncreaseImage.SetActive(true);
        MiddlePanelRaitingDecreaseImage.SetActive(false);
    }


    #region INTERSPACE_METHODS

    /// <summary>
    /// Entry point. The film must be stored before the calculations below, and ShowPlayerRaiting
    /// must run before FillGoodReleaseTexts. The revenue count-up is started before the slideshow,
    /// whose waits rescale the same timing fields.
    /// </summary>
    public void ShowMenu(FilmItem film, bool closeMovieHubAfterReleasingFilm = false)
    {
        ShowMenu();

        _closeMovieHubAfterReleasingFilm = closeMovieHubAfterReleasingFilm;
        _film = film;
        RaitingText.text = string.Empty;
        _film.SetStartSplitRevenueParams();


        foreach (GameObject tierIcon in LeagueTiersList)
        {
            tierIcon.SetActive(false);
        }

        // FilmTier is zero-based for the icon name: tier 0 gives "movie_tier_1_icn".
        int playerTier = (int)film.FilmTier + 1;
        MovieTierIcon.SetSprite("movie_tier_" + playerTier + "_icn");

        _currentStinkyRating = CalculateStinkyRating(film);
        var stinkyCheesePercentsModifier = _currentStinkyRating;
        var directorFitpointsModifier = (int)film.direction;
        var actorFitpointsModifier = (int)film.acting;
        var storyFitpointsModifier = (int)film.story;
        var cinematographyFitpointsModifier = (int)film.cinematography;

        var sumFitpoints = directorFitpointsModifier + actorFitpointsModifier + storyFitpointsModifier + cinematographyFitpointsModifier;
        // Movie magic is the fit-value sum scaled by the review percentage, then raised by the map
        // boost percent plus (modificator − 1). Example: fits summing to 14 at 80% give 11.2,
        // rounded to 11. A boost of 10 and a modificator of 1 then add (int)(11 × 0.1) = 1, giving
        // 12.
        var movieMagicFloat = sumFitpoints * stinkyCheesePercentsModifier / 100F;
        film.movieMagicToTake = (ObscuredInt)(int)System.Math.Round(movieMagicFloat);
        film.movieMagicToTake = (ObscuredInt)((int)film.movieMagicToTake + (int)((int)film.movieMagicToTake * (GlobalVars.Instance.MapMenu.FilmMovieMagicBoost / 100f + (film.movieMagicToTakeModificator - 1))));
        film.stinkyRating = _currentStinkyRating;

        FilmName.text = _film.name;

        // One random decoration is used both for the large decoration image and for the costume
        // character.
        int sceneDecoration = film.scenesToCast[Helper.Random.Next(0, film.scenesToCast.Count)];

        DecorationImage.SetSprite(Utils.GetDecorationSpriteCode(sceneDecoration));

        CreateOneCharacterForCostume(sceneDecoration);

        CalculatePopcorn(film);
        CalculateStinkyCheseRatingAndPapers(_currentStinkyRating, film);

        ShowPlayerRaiting();

        Coroutiner.StartCoroutine(ShowFilmRevenueAnimations());

        StartMiddlePanelAnimations();
        
        // The share toggle appears only after the tutorial. It restores the saved state and
        // defaults to on when nothing is saved.
        if ((GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted))
        {
            ShareVkInfoToggle.gameObject.SetActive(true);
            if (PlayerPrefs.HasKey("playerShareVkInfoState"))
            {
                if (PlayerPrefs.GetInt("playerShareVkInfoState") == 1)
                    ShareVkInfoToggle.SetState(true);
                if (PlayerPrefs.GetInt("playerShareVkInfoState") == 0)
                    ShareVkInfoToggle.SetState(false);
            }
            else
                ShareVkInfoToggle.SetState(true);
        }
        else
            ShareVkInfoToggle.gameObject.SetActive(false);

        // Runs last, after ShowPlayerRaiting has set _chartClimber.
        FillGoodReleaseTexts(_film, _currentStinkyRating);
    }

    /// <summary>
    /// Shows the review percentage in the rating caption, picks a random newspaper, and fills its
    /// review from a localisation key built from tier, paper name and quality bracket.
    /// </summary>
    private void CalculateStinkyCheseRatingAndPapers(int stinkyRating, FilmItem film)
    {
        GetTextFromFile rating = StinkyCheeseRatingText;
        rating.addedAfterText = " " + stinkyRating + "%";
        rating.UpdateText();

        //define Paper
        int papersCount = NewspapersParent.transform.childCount;

        // A random child index from 0 to count−1; exactly one newspaper stays active.
        int chosenPaper = UnityEngine.Random.Range(0, papersCount);

        for (int i = 0; i < papersCount; i++)
        {
            NewspapersParent.transform.GetChild(i).gameObject.SetActive(i == chosenPaper);
        }

        Transform paper = NewspapersParent.transform.GetChild(chosenPaper);
        string paperType = paper.name;

        //define articles text

        int paperQualityTier =GetStinkyCheeseFilmBracket(film);
        Debug.Log("Text code = qualityTier" + ((int) film.FilmTier + 1) + "_review" + paperType + "_bracket" +
                  (paperQualityTier == 1 ? "One" : paperQualityTier == 2 ? "Two" : paperQualityTier == 3 ? "Three" : "Four"));
        // Example key: tier index 1, paper named "A" and bracket 3 give
        // "qualityTier2_reviewA_bracketThree". Placeholders for actor, director and localised
        // genre are then replaced in the text.
        PaperText.text = Utils.FindTextInLocKit("qualityTier" + ((int) film.FilmTier + 1) + "_review" + paperType +
                                                "_bracket" + (
                                                    paperQualityTier == 1 ? "One" :
                                                    paperQualityTier == 2 ? "Two" :
                                                    paperQualityTier == 3 ? "Three" :
                                                    "Four"));
        PaperText.text = PaperText.text.Replace("%actors_name", _film.actorName);
        PaperText.text = PaperText.text.Replace("%r_directors_name", _film.directorName);
        PaperText.text = PaperText.text.Replace("%r_movie_genre", Utils.FindTextInLocKit("global_genres_" + _film.GetGenres().ToLower()));
        // Triple quotes in the localised text collapse to one. maxChars grows by 2 to fit the
        // quote marks wrapped around the text below.
        PaperText.text = PaperText.text.Replace("\"\"\"", "\"");
        rating.UpdateTextSize();
        rating.caption = string.Empty;
        PaperText.maxChars += 2;
        PaperText.text = "\"" + PaperText.text + "\"";
    }

    /// <summary>
    /// Picks a random character id that also exists in allStaff, shows that character's name in
    /// upper case and recreates its model under CharacterParent. Nothing changes if no id matches.
    /// </summary>
    private void CreateOneCrewCharacterForInterview()
    {
        if (_film.CharactersIdsList.Any())
        {
            var neededList = _film.CharactersIdsList.Where(t => GlobalVars.Instance.allStaff.Any(staff => staff.Id == t)).ToList();
            if (neededList.Count > 0)
            {
                int characterID = neededList[Helper.Random.Next(0, neededList.Count)];
                var character = GlobalVars.Instance.allStaff.First(t => t.Id == characterID);
                CharacterName.text = character.name.ToUpper();
                Utils.ClearChilds(CharacterParent.transform);
                HelperManager.CreateCharacter(character, CharacterParent.transform);
            }
        }
    }

    private void CreateOneCharacterForCostume(int decorationId)
    {
        Utils.ClearChilds(CharacterCostumeParent.transform);

        InstantiateCostume(decorationId);
    }

    private void SetCheckIconForSprite(tk2dSprite checkSprite, bool isChecked)
    {
        checkSprite.SetSprite(isChecked ? "questCheck" : "exit");
    }

    /// <summary>
    /// Rolls between the bracket's MinPercent and MaxPercent inclusive, then adds −15 to 14.
    /// Example: 40–60 becomes 25–74, so the result can fall outside the bracket's range.
    /// </summary>
    private int CalculateStinkyRating(FilmItem film)
    {
        var bracketNumber = GetStinkyCheeseFilmBracket(film);
        var neededBracketinfo = GlobalVars.Instance.stinkyCheeseBracketBalanceParams.First(t => t.BracketId == bracketNumber);

        var returnValue = Helper.Random.Next(neededBracketinfo.MinPercent, neededBracketinfo.MaxPercent + 1);
        returnValue += Helper.Random.Next(-15, 15);

        return returnValue;
    }

    /// <summary>
    /// Multigenre films have their fit sum halved by integer division, so 15 becomes 7. The sum is
    /// then compared with the thresholds from highest to lowest, and anything below BracketTwo is
    /// bracket 1.
    /// </summary>
    private int GetStinkyCheeseFilmBracket(FilmItem film)
    {
        var filmStinkyRatingParams = GlobalVars.Instance.stinkyCheeseRatingBalanceParams.First(t => t.FilmTier == film.FilmTier);
        var totalFitScore = (int)film.direction + (int)film.acting + (int)film.story + (int)film.cinematography;
        if (film.multigenres.Count > 0)
        {
            totalFitScore /= 2;
        }
        var bracketNumber = 0;
        if (totalFitScore >= filmStinkyRatingParams.BracketFour)
        {
            bracketNumber = 4;
        }
        else if (totalFitScore >= filmStinkyRatingParams.BracketThree)
        {
            bracketNumber = 3;
        }
        else if (totalFitScore >= filmStinkyRatingParams.BracketTwo)
        {
            bracketNumber = 2;
        }
        else
        {
            bracketNumber = 1;
        }
        return bracketNumber;
    }

    /// <summary>
    /// Shows the player's league icon and position, or the closed panel when the film cannot see
    /// the global chart. It also records whether the position improved since the last show.
    /// </summary>
    private void ShowPlayerRaiting()
    {
        var canShowChartPosition = GlobalVars.Instance.popUpGlobalFilmsChart.CanUserSeeGlobalChart(_film);
        if (canShowChartPosition)
        {
            RaitingInfo.SetActive(true);
            ClosedRaitingInfo.SetActive(false);
            RaitingIncreaseImage.SetActive(false);
            RaitingDecreaseImage.SetActive(false);
            RaitingIncreaseImage.SetActive(true);

            int playerLeage = GlobalVars.Instance.playerChartPositionComponent.League;
            int playerPosition = GlobalVars.Instance.playerChartPositionComponent.Position;
            // League 0 is shown as league 1.
            if (playerLeage == 0)
            {
                playerLeage = 1;
            }

            int previousPositionInChart = _currentDailyPosition;
            _currentDailyPosition = playerPosition;

            // A smaller number is a better position. On the first show the previous value is 0, so
            // this is false for any non-negative position.
            _chartClimber = _currentDailyPosition < previousPositionInChart;

            foreach (GameObject tierIcon in LeagueTiersList)
            {
                tierIcon.gameObject.SetActive((LeagueTiersList.IndexOf(tierIcon) + 1) == playerLeage);
            }

            // A position of 0 or below shows an empty text.
            RaitingText.text = _currentDailyPosition > 0 ? _currentDailyPosition.ToString() : string.Empty;
        }
        else
        {
            RaitingInfo.SetActive(false);
            ClosedRaitingInfo.SetActive(true);
        }
    }


    /// <summary>
    /// Counts the daily rating from old to new over timeToEnd seconds and sets the position text
    /// each frame. It ends on the exact new value.
    /// </summary>
    private IEnumerator ShowPlayerRaitingChange(int oldDailyRaiting, int newDailyRaiting, int newPosition, float timeToEnd = 2)
    {
        float maxTime = timeToEnd;

        while (true)
        {
            if (timeToEnd <= 0)
            {
                DailyRaitingText.text = newDailyRaiting.ToString();
                yield break;
            }
            timeToEnd -= Time.deltaTime;
            RaitingText.text = newPosition > 0 ? newPosition.ToString() : string.Empty;
            DailyRaitingText.text = ((int)Math.Round(Mathf.Lerp(oldDailyRaiting, newDailyRaiting, (maxTime - timeToEnd) / maxTime))).ToString();
            yield return 0;
        }
    }

    /// <summary>
    /// Counts dollars, movie magic and daily rating up from 0 linearly over
    /// _maxRevenueAnimationTime. WaitForSecondsOrTap can stretch that time and CheckTap can advance
    /// the clock. The daily target is this film's bonus plus the player's current chart points.
    /// </summary>
    private IEnumerator ShowFilmRevenueAnimations(float timeToEnd = 2)
    {
        _maxRevenueAnimationTime = timeToEnd;
        _timeSinceRevenueAnimationTime = 0;
        int newDailyRaiting = GetCurrentDailyBonus() + GlobalVars.Instance.playerChartPositionComponent.Points;

        while (true)
        {
            // Set here on each loop pass and overwritten below while the animation is still
            // running.
            DollarText.text = Helper.GetCostView((int) _film.budgetTaken);
            MovieMagicText.text = Helper.GetCostView((int)_film.movieMagicToTake);

            // Once the clock reaches the duration, exact final values are written and the
            // coroutine ends.
            if (_timeSinceRevenueAnimationTime >= _maxRevenueAnimationTime)
            {
                DollarText.text = Helper.GetCostView((int)_film.budgetTaken);
                MovieMagicText.text = Helper.GetCostView((int)_film.movieMagicToTake);
                DailyRaitingText.text = Helper.GetCostView(newDailyRaiting);
                yield break;
            }

            _timeSinceRevenueAnimationTime += Time.deltaTime;
            float percent = _timeSinceRevenueAnimationTime / _maxRevenueAnimationTime;
            DollarText.text = Helper.GetCostView((int)Math.Round(Mathf.Lerp(0, (float)_film.budgetTaken, percent)));
            MovieMagicText.text = ((int)Math.Round(Mathf.Lerp(0, (int)_film.movieMagicToTake, percent))).ToString();
            DailyRaitingText.text = ((int)Math.Round(Mathf.Lerp(0, newDailyRaiting, percent))).ToString();
            yield return 0;
        }
    }

    #endregion

    /// <summary>
    /// The release runs from here, on the frame after _collectWasPressed is set, whether the flag
    /// came from a tap or from the screenshot callback.
    /// </summary>
    protected override void Update()
    {
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Kongregate)
        {
            ShareVkInfoToggle.gameObject.SetActive(false);
        }
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android)
        {
            ShareVkInfoToggle.gameObject.SetActive(GlobalVars.Instance.SocialNetworkConnector.CanShareInfo());
        }
        if (_collectWasPressed)
        {
            OnCollectPressed();
        }
    }

    /// <summary>
    /// Waits the given seconds while extending the revenue count-up so it keeps its current
    /// fraction done. Example: max 2, elapsed 0.5 and seconds 1 give newMax = 2 − 0.25 + 2.5 = 4.25
    /// and elapsed = 4.25 × 0.5 / 2 = 1.0625, so progress stays at 25%.
    /// </summary>
    private IEnumerator WaitForSecondsOrTap(float seconds)
    {
        _secondsToWait = seconds;
        float newMax = _maxRevenueAnimationTime - _timeSinceRevenueAnimationTime / _maxRevenueAnimationTime + (_maxRevenueAnimationTime - _timeSinceRevenueAnimationTime + seconds);
        _timeSinceRevenueAnimationTime = newMax * _timeSinceRevenueAnimationTime / _maxRevenueAnimationTime;
        _maxRevenueAnimationTime = newMax;
        // Ends when the time runs out or when CheckTap zeroes _secondsToWait.
        while (_secondsToWait > 0)
        {
            _secondsToWait -= Time.deltaTime;
            yield return null;
        }
    }

    private void ShowPopcornAnimation(int popcornCount)
    {
        StartCoroutine(ShowPopcornAnimationCoroutine(popcornCount));
    }
    /// <summary>
    /// Shows popcorn items from index 0 upward, one every 1.5 s.
    /// </summary>
    private IEnumerator ShowPopcornAnimationCoroutine(int popcornCount)
    {
        for (int i = 0; i < popcornCount; i++)
        {
            PopcornsList[i].ShowPopcorn();
            yield return new WaitForSeconds(1.5f);
        }
    }

    /// <summary>
    /// Scores how evenly the four fit values are spread; a lower score earns more popcorn. Each
    /// repeated value adds BonusForZero. The resulting count, 0 to 5, picks the bonus text key.
    /// </summary>
    private void CalculatePopcorn(FilmItem film)
    {
        var fitValues = new List<double>();
        fitValues.Add(film.direction);
        fitValues.Add(film.acting);
        fitValues.Add(film.story);
        fitValues.Add(film.cinematography);
        var numberOfFilmPopcorn = CalculateStdDev(fitValues);

        var filmReleaseParams = GlobalVars.Instance.releasePopcornParams.First(t => t.FilmTier == film.FilmTier);
        List<int> fitList = new List<int>
        {
            film.direction, film.acting, film.story, film.cinematography
        };

        // Counts each value beyond the first in each group of equal values. Example: 3, 3, 3, 5
        // give 2 repeats, so BonusForZero is added twice.
        var repeatingsList = fitList.GroupBy(t => t).Where(t => t.Count() > 1);
        int repeatedCount = 0;
        foreach (var repeatGroup in repeatingsList)
        {
            repeatedCount += repeatGroup.Count() - 1;
        }

        for (var i = 0; i < repeatedCount; ++i)
        {
            numberOfFilmPopcorn += filmReleaseParams.BonusForZero;
        }

        var popcornForCheff = 0;

        // Thresholds are checked from fifth down to first, so the smallest score gets 5. A score
        // above FirstPopcornQuantity stays 0 and uses "release_pop0_bonus".
        if (numberOfFilmPopcorn <= filmReleaseParams.FifthPopcornQuantity)
        {
            popcornForCheff = 5;
        }
        else if (numberOfFilmPopcorn <= filmReleaseParams.FourthPopcornQuantity)
        {
            popcornForCheff = 4;
        }
        else if (numberOfFilmPopcorn <= filmReleaseParams.ThirdPopcornQuantityy)
        {
            popcornForCheff = 3;
        }
        else if (numberOfFilmPopcorn <= filmReleaseParams.SecondPopcornQuantity)
        {
            popcornForCheff = 2;
        }
        else if (numberOfFilmPopcorn <= filmReleaseParams.FirstPopcornQuantity)
        {
            popcornForCheff = 1;
        }


        DecorationText.text = Utils.FindTextInLocKit("release_pop" + popcornForCheff + "_bonus");
    }

    /// <summary>
    /// Sample standard deviation, dividing by count−1; an empty sequence returns 0. Example: 3, 3,
    /// 3, 5 have mean 3.5 and squared deviations summing to 3, so √(3/3) = 1.
    /// </summary>
    private double CalculateStdDev(IEnumerable<double> values)
    {
        double returnValue = 0;
        if (values.Count() > 0)
        {
            //Compute the Average
            double avg = values.Average();
            //Perform the Sum of (value-avg)
            double sum = values.Sum(d => Math.Pow(d - avg, 2));
            //Put it all together
            returnValue = Math.Sqrt((sum) / (values.Count() - 1));
        }
        return returnValue;
    }

    /// <summary>
    /// Flips gender 50/50 and clones a random costume of that gender from each entry whose decor_id
    /// matches; the last match is kept. The clone is parented and placed at (0, −8, −10), and takes
    /// the parent's layer.
    /// </summary>
    private void InstantiateCostume(int decId)
    {
        GameObject costumeObject = null;
        var gender = Helper.Random.Next(0, 100) < 50 ? Gender.female : Gender.male;
        foreach (var decorationCostume in GlobalVars.Instance.costumes)
        {
            if (decorationCostume.decor_id == decId)
            {
                if (gender == Gender.female)
                {
                    int index = Helper.Random.Next(0, decorationCostume.female.Count());
                    costumeObject = Instantiate(decorationCostume.female[index]);
                }
                else if (gender == Gender.male)
                {
                    int index = Helper.Random.Next(0, decorationCostume.male.Count());
                    costumeObject = Instantiate(decorationCostume.male[index]);
                }
            }
        }
        costumeObject.SetActive(true);
        costumeObject.transform.parent = CharacterCostumeParent.transform;
        costumeObject.transform.localPosition = new Vector3(0, -8, -10);
        costumeObject.transform.localScale = Vector3.one;
        costumeObject.layer = costumeObject.transform.parent.gameObject.layer;

        StartCoroutine(PlayAnimationsOfCostumes(new List<GameObject> { costumeObject }));
    }

    /// <summary>
    /// Plays "play" on the objects in random order, one per second, and removes each from the list
    /// passed in, so that list ends up empty.
    /// </summary>
    private IEnumerator PlayAnimationsOfCostumes(IList<GameObject> list)
    {
        while (list.Count != 0)
        {

            int ind = Helper.Random.Next(0, list.Count);

            list[ind].GetComponent<tk2dSpriteAnimator>().Play("play");
            list.Remove(list[ind]);
            yield return new WaitForSeconds(1);
            yield return 0;
        }
    }

    /// <summary>
    /// Collects the positive lines for this release and starts cycling them.
    /// </summary>
    private void FillGoodReleaseTexts(FilmItem film, int stinkyRating)
    {
        _goodReleaseTextsList.Clear();
        RatingExtraInfoText.text = string.Empty;
        if (film.goodVfx)
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_vfx"));
        }
        // Only a strictly highest fit value adds its line; with a tie for the top, none of these
        // four lines is added.
        if (((int)film.acting > (int)film.story) && ((int)film.acting > (int)film.direction) && ((int)film.acting > (int)film.cinematography))
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_actor"));
        }
        if (((int)film.story > (int)film.acting) && ((int)film.story > (int)film.direction) && ((int)film.story > (int)film.cinematography))
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_script"));
        }
        if (((int)film.direction > (int)film.acting) && ((int)film.direction > (int)film.story) && ((int)film.direction > (int)film.cinematography))
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_director"));
        }
        if (((int)film.cinematography > (int)film.acting) && ((int)film.cinematography > (int)film.story) && ((int)film.cinematography > (int)film.direction))
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_camera"));
        }
        if (stinkyRating > 50)
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_stinkyCheese"));
        }
        if (_chartClimber)
        {
            _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_chart"));
        }
        // The demand line is added at most once: for multigenre films when any genre is above 90,
        // otherwise when the main genre is.
        if (film.multigenres.Count > 0)
        {
            foreach (var genre in film.multigenres)
            {
                if (DemandManager.Instance.GetDemandValue(genre) > 90)
                {
                    _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_demand"));
                    break;
                }
            }
        }
        else
        {
            if (DemandManager.Instance.GetDemandValue(film.genre) > 90)
            {
                _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_demand"));
            }
        }
        // In the multigenre branch the break leaves only the genre loop, so each decoration with a
        // perfect fit adds its own line. In the single-genre branch it ends the decoration loop
        // after the first match.
        foreach (var decorId in film.scenesToCast)
        {
            var decorationFitpoints = GlobalVars.Instance.fits.First(t => t.decorId == decorId);
            if (film.multigenres.Count > 0)
            {
                foreach (var genre in film.multigenres)
                {
                    if (decorationFitpoints.genres.First(t => t.genre == genre).fit == 1)
                    {
                        _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_fit"));
                        break;
                    }

                }
            }
            else
            {
                if (decorationFitpoints.genres.First(t => t.genre == film.genre).fit == 1)
                {
                    _goodReleaseTextsList.Add(Utils.FindTextInLocKit("release_good_fit"));
                    break;
                }
            }
        }

        StartCoroutine(ShowGoodReleaseText());
    }

    /// <summary>
    /// Shows a random line every 4 s for as long as the list is non-empty, so the same line can
    /// repeat. It stops only when the list is cleared or the object is disabled.
    /// </summary>
    private IEnumerator ShowGoodReleaseText()
    {
        while (_goodReleaseTextsList.Count != 0)
        {
            int index = Helper.Random.Next(0, _goodReleaseTextsList.Count);
            string text = _goodReleaseTextsList[index];
            RatingExtraInfoText.text = text;
            yield return new WaitForSeconds(4);
            yield return 0;
        }
    }

    /// <summary>
    /// Starts from the chart's daily score for this film, adds its percent bonus (at least 1 when
    /// the percent is non-zero), then adds the flat bonus. Example: score 10 at 5% gives 0.5,
    /// truncated to 0 and raised to 1, so 11 before the flat bonus.
    /// </summary>
    private int GetCurrentDailyBonus()
    {
        int filmDailyRaiting = GlobalVars.Instance.popUpGlobalFilmsChart.GetDailyRaitingScore(_film);
        if (_film.famePointsBonusInPercents != 0)
        {
            int famePointsBonus = (int)(1f * filmDailyRaiting * _film.famePointsBonusInPercents / 100f);
            if (famePointsBonus < 1)
            {
                famePointsBonus = 1;
            }

            filmDailyRaiting += famePointsBonus;
        }
        Debug.Log("BONUS=" + _film.famePointsBonus);
        filmDailyRaiting += (int) _film.famePointsBonus;
        return filmDailyRaiting;
    }

    /// <summary>
    /// Stops coroutines started on this component when the application quits.
    /// </summary>
    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
