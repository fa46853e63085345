/*
 * Runs a timed release mini-game for a film as a pop-up in four steps: an intro panel, a title
 * card with studio name, avatar and genres, a run of scene sets with costumed characters and
 * fading phrases, and a scrolling credits list. ShowMenu resets all state and opens the intro. The
 * play button starts a chain in which each step's coroutine calls the next step when its timer
 * runs out, and the last one calls the end callback and closes. The skip button ends at once.
 * During the steps, Rows reports rewards through three callbacks that add to running money,
 * movie-magic and fame totals shown on screen.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpMiniGameCinema : PopUpBase 
{
    private FilmItem _film;
    /// <summary>
    /// Index into the film's scenesToCast for the set now shown; -1 means no set has been shown
    /// since ShowMenu.
    /// </summary>
    private int _decorationIndex;
    private Color _startTextPhraseColor;
    /// <summary>
    /// Holds the running phrase coroutine so the next scene can stop it before starting its own.
    /// </summary>
    private IEnumerator _changeCostumesPhrasesEnumerator;
    /// <summary>
    /// Receives _closeMovieHubAfterReleasingFilm on skip or after the credits, and false when the
    /// tutorial is not yet complete.
    /// </summary>
    private System.Action<bool> _onGameEnd;
    private int _moneyBonus;
    private int _movieMagicBonus;
    private int _famePointsBonus;
    /// <summary>
    /// Holds only the most recently started pop-up animation; each new reward replaces the
    /// reference.
    /// </summary>
    private IEnumerator _showIncreaseResourcesAnimation;
    private bool _closeMovieHubAfterReleasingFilm;

    // Первый этап

    private MiniGameReleaseBalanceParams CurrentBalanceParams {
        get {
            // First throws if no balance entry matches the film's tier, so each tier the game uses
            // needs one.
            return GlobalVars.Instance.miniGameReleaseBalanceParams.First(t => t.FilmTier == _film.FilmTier);
        }
    }
        
    public tk2dTextMesh FilmNameText;
    public tk2dTextMesh PlayerNameText;
    public tk2dSpriteFromTexture PlayerAvatar;
    public tk2dSprite DefaultAvatar;
    public List<GameObject> LeftGenresList;
    public List<GameObject> RightGenresList;

    public GameObject PlayGameButton;
    public GameObject SkipGameButton;
    public GameObject Step0;
    public GameObject Step1;
    public GameObject Step2;
    public GameObject Step3;

    // Второй этап

    public List<GameObject> CostumesParentsList;
    public tk2dSprite DecorationImage;
    public List<tk2dTextMesh> PhrasesList;

    // Третий этап

    public tk2dUIScrollableArea StarringScrollArea;
    public Transform StarringScrollParent;
    public GameObject StarringCharacterPrefab;
    public GameObject EndingText;

    public RowsController Rows;
    public tk2dTextMesh MoneyBonus;
    public tk2dTextMesh MovieMagicBonus;
    public tk2dTextMesh FamePointsBonus;
    
    public tk2dTextMesh MoneyBonusForAnimationText;
    public tk2dTextMesh MovieMagicBonusForAnimationText;
    public tk2dTextMesh FamePointsBonusForAnimationText;
    public GameObject BonusesInfo;

    /// <summary>
    /// Every path ends the pop-up through _onGameEnd, so ShowMenu must have set it before any tap.
    /// </summary>
    protected override void CheckTap(GameObject go) 
    {
        // Первый этап


        if (go == PlayGameButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            ShowStep1();
        }

        if (go == SkipGameButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Skipping reports the stored flag and closes without running any step, so the film is
            // not marked as played.
            _onGameEnd(_closeMovieHubAfterReleasingFilm);
            CloseMenu();
        }
    }

    void Awake()
    {
        // Saves the first phrase's colour as the opaque colour for the fades; PhrasesList needs at
        // least one entry when the object wakes.
        _startTextPhraseColor = PhrasesList[0].color;
    }

    /// <summary>
    /// Overrides the base Update with an empty body, so there is no per-frame work here; all timing
    /// runs in coroutines.
    /// </summary>
    protected override void Update()
    {
    }

    public override void CloseMenu()
    {
        // Deactivating the GameObject also stops every coroutine this component started, so
        // closing halts any step still running.
        gameObject.SetActive(false);
    }
    
    public void ShowMenu(FilmItem film, System.Action<bool> onGameEnd, bool closeMovieHubAfterReleasingFilm = false)
    {
        _closeMovieHubAfterReleasingFilm = closeMovieHubAfterReleasingFilm;
        // Until the tutorial is finished the game never opens: the caller gets false and no state
        // is set.
        if (GameUIManager.tutorialController.currentTutorial != Tutorials.TutorialCompleted)
        {
            onGameEnd(false);
            return;
        }
        // The tutorial trigger runs only once; the flag is saved straight away so it is not shown
        // again.
        if (!GameUIManager.tutorialController.MiniGameReleaseTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger MiniGame Release");
            AnalyticsManager.Instance.SendTutorialEventInfoToLeanPlum(Constants.LeanPlumTutorialEventNamesConstants.ReleaseMiniGameStart);
            GameUIManager.tutorialController.MiniGameReleaseTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        _film = film;
        _onGameEnd = onGameEnd;
        gameObject.SetActive(true);
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        // Resetting to -1 makes the first call to ChangeDecorationAndRefillCostumesIfNeed show
        // scene 0.
        _decorationIndex = -1;
        _changeCostumesPhrasesEnumerator = null;
        Rows.HideViewers();
        Step0.SetActive(false);
        Step1.SetActive(false);
        Step2.SetActive(false);
        Step3.SetActive(false);
        _moneyBonus = 0;
        _movieMagicBonus = 0;
        _famePointsBonus = 0;
        UpdateBonusesInfo();
        BonusesInfo.SetActive(false);
        ShowStep0();
    }

    private void ShowStep0()
    {
        Step0.SetActive(true);
    }

    private void ShowStep1()
    {
        // Rows starts the viewers with the tier's balance values and from here reports rewards to
        // the three bonus methods below.
        Rows.ShowViewers(CurrentBalanceParams);
        Rows.SetFilmBonusCallback(ShowMoney, ShowMovieMagic, ChangeAndShowFilmFamePoints);
        BonusesInfo.SetActive(true);
        Step0.SetActive(false);
        Step1.SetActive(true);
        // Имя фильма
        FilmNameText.text = _film.name;
        // Имя игрока
        PlayerNameText.text = GameSessionController.StudioName;
        // Авар игрока
        PlayerAvatar.texture = GlobalVars.Instance.SocialNetworkConnector.PlayerAvatarTexture;

        PlayerAvatar.gameObject.SetActive(true);
        DefaultAvatar.gameObject.SetActive(false);
        // Guests see the default sprite in place of the social avatar.
        if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
        {
            PlayerAvatar.gameObject.SetActive(false);
            DefaultAvatar.gameObject.SetActive(true);
        }
        PlayerAvatar.ForceBuild();
        // Жанры
        foreach (var go in LeftGenresList)
        {
            // Each genre object's position in the list must match the enum's integer value; the
            // left side shows the first multigenre, or the single genre when there are none.
            FilmGenres currentGenre = _film.multigenres.Count == 0 ? _film.genre : _film.multigenres[0];
            go.SetActive(LeftGenresList.IndexOf(go) == (int)currentGenre);
        }
        foreach (var go in RightGenresList)
        {
            // The right side shows the second multigenre, or the same single genre as the left.
            FilmGenres currentGenre = _film.multigenres.Count == 0 ? _film.genre : _film.multigenres[1];
            go.SetActive(RightGenresList.IndexOf(go) == (int)currentGenre);
        }
        StartCoroutine(PlayStep1());
        Rows.SetParams(1);
    }

    private IEnumerator PlayStep1()
    {
        // The title card stays for five seconds of frame time, then the scene step starts.
        var time = 5f;
        while (true)
        {
            if (time <= 0f)
            {
                ShowStep2();
                yield break;
            }
            time -= Time.deltaTime;
            yield return 0;
        }
    }

    private void ShowStep2()
    {
        Step1.SetActive(false);
        Step2.SetActive(true);
        ChangeDecorationAndRefillCostumesIfNeed();
        StartCoroutine(PlayStep2());
        // The film counts as played once the scenes start, and the flag is saved at once, so
        // closing from here on still leaves it marked.
        _film.cinemaMiniGameDone = true;
        NewSaveManager.SaveGameInfosByEvents(false);
        Messenger<EventTypes>.Broadcast("Event closed", EventTypes.miniGameRelease);
        Rows.SetParams(2);
    }

    private void ChangeDecorationAndRefillCostumesIfNeed()
    {
        var oldDecorationIndex = _decorationIndex;
        // Moves to the next scene if there is one. With three scenes the index goes -1, 0, 1, 2,
        // and a later call leaves it at 2.
        if (_decorationIndex < 0)
        {
            _decorationIndex = 0;
        }
        else if (_decorationIndex + 1 < _film.scenesToCast.Count)
        {
            _decorationIndex++;
        }
        // No change means the last scene is still showing, so the costumes and phrases already
        // there are kept.
        if (oldDecorationIndex == _decorationIndex) return;
        DecorationImage.SetSprite(Utils.GetDecorationSpriteCode(_film.scenesToCast[_decorationIndex]));
        foreach (var costumeParent in CostumesParentsList)
        {
            Utils.ClearChilds(costumeParent.transform);
        }
        var decorationId = _film.scenesToCast[_decorationIndex];
        // Takes the first costume set for this scene's decoration; First throws if none matches.
        var costumes = GlobalVars.Instance.costumes.First(t => t.decor_id == decorationId);
        var potentialCostumesList = costumes.male.ToList();
        potentialCostumesList.AddRange(costumes.female);
        Utils.Shuffle(potentialCostumesList);
        // At most three characters are shown, one per costume slot, each with a costume drawn at
        // random from the shuffled male and female pool.
        var charactersCount = (int)_film.actorsCount;
        if (charactersCount > 3)
        {
            Debug.Log("There is more than 3 actors in film. Can not report statistics for more than 3. ");
            charactersCount = 3;
        }
        for (var i = 0; i < charactersCount; i++)
        {
            InstantiateCostume(CostumesParentsList[i], potentialCostumesList[i].name);
        }
        if (_changeCostumesPhrasesEnumerator != null)
        {
            StopCoroutine(_changeCostumesPhrasesEnumerator);
        }
        // The phrase coroutine gets the same first costumes that were placed, so costume i and
        // phrase slot i match.
        _changeCostumesPhrasesEnumerator = ChangeCostumesPhrases(potentialCostumesList.Take(charactersCount).ToList());
        StartCoroutine(_changeCostumesPhrasesEnumerator);
    }

    private void InstantiateCostume(GameObject parent, string costumeName)
    {
        GameObject instantiatedCostume = null;
        // Searches every decoration's male and female costumes and clones the first prefab whose
        // name matches.
        foreach (var costumes in GlobalVars.Instance.costumes)
        {
            var persList = costumes.male.ToList();
            persList.AddRange(costumes.female);
            foreach (var pers in persList)
            {
                if (pers.name == costumeName)
                {
                    instantiatedCostume = Instantiate(pers) as GameObject;
                    instantiatedCostume.name = pers.name;
                    break;
                }
            }
            if (instantiatedCostume != null) break;
        }
        instantiatedCostume.SetActive(true);
        instantiatedCostume.transform.parent = parent.transform;
        // The clone sits 10 units in front of its slot, at 0.8 scale, on the slot's layer so the
        // same camera draws it.
        instantiatedCostume.transform.localPosition = new Vector3(0f, 0f, -10f);
        instantiatedCostume.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
        instantiatedCostume.layer = instantiatedCostume.transform.parent.gameObject.layer;
    }

    private IEnumerator PlayStep2()
    {
        var showCount = _film.scenesToCast.Count;
        // The stage time is cut to whole seconds, then split evenly among the scenes. For example,
        // 12 seconds and 3 scenes gives 4 seconds per scene.
        var startTime = 1f * (int)CurrentBalanceParams.SecondStageDurationInSeconds / showCount;
        var time = startTime;
        Debug.Log("TIME=" + CurrentBalanceParams.SecondStageDurationInSeconds);
        while (true)
        {
            if (time <= 0f)
            {
                // After the last scene's time is used up, the credits start; before that the next
                // scene is shown.
                showCount--;
                if (showCount == 0)
                {
                    ShowStep3();
                    yield break;
                }
                time = startTime;
                ChangeDecorationAndRefillCostumesIfNeed();
            }
            // While the release tutorial quest is on screen the timer is frozen, so the player
            // loses no scene time.
            if (GameUIManager.tutorialController.gameObject.activeInHierarchy
                && GameUIManager.tutorialController.currentTutorialQuest.name == "Trigger MiniGame Release")
            {
                yield return 0;
                continue;
            }
            time -= Time.deltaTime;
            yield return 0;
        }
    }

    private IEnumerator ChangeCostumesPhrases(IList<GameObject> costumesList)
    {
        var showCount = _film.scenesToCast.Count;
        var startTime = 1f * (int)CurrentBalanceParams.SecondStageDurationInSeconds / showCount;
        // Each scene fits two phrases, each lasting half the scene's time.
        var changeTime = startTime / 2;
        var showTime = 0.25f;
        // Starting at changeTime makes the first frame pick a phrase at once.
        var time = changeTime;
        // Two phrases are shown; on the third switch all phrases are hidden and the coroutine
        // ends.
        var count = 2;
        tk2dTextMesh currentText = null;
        var startColor = new Color(_startTextPhraseColor.r, _startTextPhraseColor.g, _startTextPhraseColor.b, _startTextPhraseColor.a);
        var finishColor = new Color(startColor.r, startColor.g, startColor.b, 0f);
        while (true)
        {
            if (time >= changeTime)
            {
                foreach (var phrase in PhrasesList)
                {
                    phrase.gameObject.SetActive(false);
                    phrase.text = string.Empty;
                    phrase.color = startColor;
                }
                if (count == 0)
                {
                    yield break;
                }
                count--;
                // The random index picks both the costume and the phrase slot above it, so it
                // needs no more costumes than PhrasesList has slots.
                var randomValue = Helper.Random.Next(0, costumesList.Count);
                currentText = PhrasesList[randomValue];
                currentText.gameObject.SetActive(true);
                currentText.text = Utils.FindRandomTextInCinemaMiniGameCostumesLocKit(costumesList[randomValue].name,
                    (int)Constants.CinemaTextsCategoriesConstants.MainText);
                time = 0f;
            }
            // Each phrase fades in over its first 0.25 s and fades out over its last 0.25 s. With
            // a 4 s scene, each phrase lasts 2 s, and at 1.9 s it is 0.4 of the way to clear,
            // since (0.25 - 0.1) / 0.25 = 0.6 toward transparent.
            if (time < showTime) // Появление фразы
            {
                currentText.color = Color.Lerp(finishColor, startColor, time / showTime);
            }
            else if (changeTime - time < showTime && changeTime - time > 0f)
            {
                currentText.color = Color.Lerp(startColor, finishColor, (showTime - (changeTime - time)) / showTime);
            }
            else if (time > showTime && time < changeTime - showTime)
            {
                currentText.color = startColor;
            }
            time += Time.deltaTime;
            yield return 0;
        }
    }

    private void ShowStep3()
    {
        Step1.SetActive(false);
        Step2.SetActive(false);
        Step3.SetActive(true);
        var showTime = CreateStarringPlanesAndGetShowTime();
        StartCoroutine(ShowStarringInfo(showTime));
        Rows.SetParams(3);
    }

    private float CreateStarringPlanesAndGetShowTime()
    {
        // The first two children of the credits parent are kept; every child after them was made
        // by an earlier run and is destroyed.
        var createdPlanes = new List<Transform>();
        for (var i = 2; i < StarringScrollParent.transform.childCount; i++)
        {
            var child = StarringScrollParent.transform.GetChild(i);
            createdPlanes.Add(child);
        }
        createdPlanes.ForEach(t => Destroy(t.gameObject));
        var index = 0;
        var staffForDisplay = new List<int>();
        // Credits order: actors, directors and cameramen from the main list, then scripters and
        // post-production from the extra list; ids not found in allStaff under that type are left
        // out.
        staffForDisplay.AddRange(_film.CharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.actor)));
        staffForDisplay.AddRange(_film.CharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.director)));
        staffForDisplay.AddRange(_film.CharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.cameraman)));
        staffForDisplay.AddRange(_film.ExtraCharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.scripter)));
        staffForDisplay.AddRange(_film.ExtraCharactersIdsList.Where(id => GlobalVars.Instance.allStaff.Any(staff => staff.Id == id && staff.type == CharacterType.postProdWorker)));
        for (int i = 0; i < staffForDisplay.Count; i++)
        {
            var characterId = staffForDisplay[i];
            var character = GlobalVars.Instance.allStaff.FirstOrDefault(t => t.Id == characterId);
            GameObject instantiatedCharacter = Instantiate(StarringCharacterPrefab) as GameObject;
            instantiatedCharacter.SetActive(true);
            instantiatedCharacter.transform.parent = StarringScrollParent.transform;
            // Each entry sits 120 units below the one before, starting at y -240.
            instantiatedCharacter.transform.localPosition = new Vector3(0f, -240f - 120f * index, -1f);
            instantiatedCharacter.transform.localScale = new Vector3(0.8f, 0.8f, 1f);
            StarringInfoComponent starringInfoComponent = instantiatedCharacter.GetComponent<StarringInfoComponent>();
            starringInfoComponent.SetParams(character);
            index++;
        }
        // The scroll length grows by 120 per entry beyond two. With 5 entries it is 540 + 3 * 120
        // = 900, and the ending text is placed at that depth.
        StarringScrollArea.ContentLength = 540 + (index - 2) * 120;
        EndingText.transform.localPosition = new Vector3(EndingText.transform.localPosition.x, -StarringScrollArea.ContentLength, EndingText.transform.localPosition.z);
        // The credits scroll for 1.3 s per entry, so 5 entries take 6.5 s.
        return staffForDisplay.Count * 1.3f;
    }

    private IEnumerator ShowStarringInfo(float showTime)
    {
        var time = 0f;
        while (true)
        {
            time += Time.deltaTime;
            // The scroll stays at the bottom for half a second, then the game ends with the stored
            // flag.
            if (time >= showTime + 0.5)
            {
                _onGameEnd(_closeMovieHubAfterReleasingFilm);
                CloseMenu();
                yield break;
            }
            if (time >= showTime)
            {
                yield return 0;
                continue;
            }
            StarringScrollArea.Value = Mathf.Lerp(0f, 1f, time / showTime);
            yield return 0;
        }
    }

    private void ShowMoney(int points)
    {
        _moneyBonus += points;
        UpdateBonusesInfo();
        _showIncreaseResourcesAnimation = ShowIncreaseResourcesAnimation(MoneyBonusForAnimationText, "+" + Helper.GetCostView(points));
        StartCoroutine(_showIncreaseResourcesAnimation);
    }

    private void ShowMovieMagic(int points)
    {
        _movieMagicBonus += points;
        UpdateBonusesInfo();
        _showIncreaseResourcesAnimation = ShowIncreaseResourcesAnimation(MovieMagicBonusForAnimationText, "+" + points);
        StartCoroutine(_showIncreaseResourcesAnimation);
    }

    private void ChangeAndShowFilmFamePoints(int points)
    {
        // Fame is also added to the film itself, unlike money and movie magic, which only add to
        // the totals shown here.
        _film.famePointsBonus += points;
        _famePointsBonus += points;
        UpdateBonusesInfo();
        _showIncreaseResourcesAnimation = ShowIncreaseResourcesAnimation(FamePointsBonusForAnimationText, "+" + points);
        StartCoroutine(_showIncreaseResourcesAnimation);
    }

    private void UpdateBonusesInfo()
    {
        // The running totals are shown, while the pop-up animations show only the latest gain.
        MoneyBonus.text = "+" + Helper.GetCostView(_moneyBonus);
        MovieMagicBonus.text = "+" + _movieMagicBonus;
        FamePointsBonus.text = "+" + _famePointsBonus;
    }

    private IEnumerator ShowIncreaseResourcesAnimation(tk2dTextMesh textMesh, string text)
    {
        const float stepTime = 0.3f;
        var step = 0;
        // Starting at stepTime makes the first frame move to step 1 and reset the timer. The text
        // then rises from y 0 to 80 over 0.3 s and is hidden on the next step.
        var time = stepTime;
        var startPosition = new Vector3(0f, 0f, -12f);
        var finishPosition = new Vector3(0f, 80f, -12f);
        textMesh.gameObject.SetActive(true);
        textMesh.text = text;
        while (true)
        {
            if (time >= stepTime)
            {
                step++;
                time = 0f;
                if (step == 2)
                {
                    textMesh.gameObject.SetActive(false);
                    yield break;
                }
            }
            time += Time.deltaTime;
            textMesh.transform.localPosition = Vector3.Lerp(startPosition, finishPosition, time / stepTime);
            yield return 0;
        }
    }
}
