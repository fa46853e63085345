/*
 * Shown when a film's VFX post-production ends. It shows genre, tier and title, one card per
 * applied VFX effect and one plane per worker animating their experience gain, then lets the
 * player go to release, to the marketing card deck, or to marketing info. CreateCrewPlanes records
 * each worker's exp, level and gained exp in lists kept at the same index as the planes.
 * SetFullExpToCharacter applies them once, guarded by office.ExpForFilmAddedToCharacters, on
 * release, on marketing or on close. Finish hides the popup and releases the stage only while it
 * is still active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PopUpFinishVfx : PopUpBase
{
    PostProdOfficeStage _office;
    FilmItem _film;
    public GameObject UniversalPlanePrefab;
    public GameObject FinishVfxCardPrefab;
    public GameObject ExitButton;
    public FinishScriptGenreSwitcherComponent Switcher;
    public List<GameObject> TiersList;
    public List<GameObject> GenresList;
    public tk2dTextMesh FilmNameText;
    public tk2dUIScrollableArea VfxCardScrollArea;
    public Transform VfxCardScrollParent;
    public tk2dUIScrollableArea CrewScrollArea;
    public Transform CrewScrollParent;
    public GameObject ReleaseButton;
    public GameObject MarketingButton;
    public GameObject MarketingButtonInactiveSprite;
    public GameObject MarketingDoneButton;
    public PopUpMovieHubFilmInfo PopUpMovieHubFilmInfo;

    /// <summary>
    /// These four lists stay aligned: one index refers to the same worker in each.
    /// </summary>
    private List<UniversalMiniPlane> _characterPlanesList = new List<UniversalMiniPlane>();
    private List<int> _characterExpsList = new List<int>();
    private List<int> _characterGainingExpsList = new List<int>();
    private List<int> _characterLevelsList = new List<int>();

    /// <summary>
    /// Number of worker animations expected to report; _expAddedCount counts the ones that have.
    /// </summary>
    private int _charactersCount;
    private int _expAddedCount;

    protected override void CheckTap(GameObject go)
    {
        //if not show release and other buttons - dont work
        if (ExitButton.activeInHierarchy)
        {
            if (go == ExitButton || go == gameObject)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                CloseMenu();
            }
        }

        #region Button Actions
        //заценил результат - закрыли окно и переходим к фильму
        if (go == ReleaseButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Experience is applied before Finish releases the office stage.
            SetFullExpToCharacter();
            Finish();

            GlobalVars.Instance.popUpMovieHub.ShowMenu(_film, true);
        }
        else if (go == MarketingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            SetFullExpToCharacter();
            Finish();

            GlobalVars.Instance.popUpCardDeck.ShowMenu(_film, false); // не межмонтажный режим
        }
        else if (go == MarketingDoneButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            PopUpMovieHubFilmInfo.SetParamsForMarketing(_film);
        }
        #endregion
    }

    /// <summary>
    /// Заполним 
    /// </summary>
    public void ShowMenu(PostProdOfficeStage office, FilmItem film)
    {
        // Base ShowMenu runs before the office and film are stored.
        ShowMenu();

        _office = office;
        _film = film;

        SendAnalytics(office, film);

        _charactersCount = office.postProdWorkers.Count;
        _expAddedCount = 0;

        #region Panels Filling

        #region Buttons
        // Everything is hidden first so that only one of MarketingButton and MarketingDoneButton
        // ends up visible.
        ExitButton.SetActive(false);
        ReleaseButton.SetActive(false);
        MarketingButton.SetActive(false);
        MarketingDoneButton.SetActive(false);

        ExitButton.SetActive(true);
        ReleaseButton.SetActive(true);

        if (!_film.doneMarketing)
        {
            MarketingButton.SetActive(true);
        }
        else {
            MarketingDoneButton.SetActive(true);
        }

        // The marketing button is tappable only if the deck holds marketing cards; otherwise the
        // inactive sprite is shown.
        var mActive = GlobalVars.Instance.popUpCardDeck.MarketingCardsList.Count > 0;
        MarketingButton.GetComponent<TapOnElement>().SetActiveTo(mActive);
        MarketingButtonInactiveSprite.SetActive(!mActive);
        #endregion

        #region Genre and Tier
        // Cleared here so that CreateCrewPlanes refills them from index 0 in step with the new
        // planes.
        _characterPlanesList.Clear();
        _characterExpsList.Clear();
        _characterGainingExpsList.Clear();
        _characterLevelsList.Clear();

        //задисэйблим/раздисэйблим соотвотствующие кадры с жанром
        if (film.multigenres.Count == 0)
        {
            Switcher.HideSwitcher();

            foreach (var genres in GenresList)
            {
                genres.gameObject.SetActive(GenresList.IndexOf(genres) == (int)film.genre);
            }
        }
        else
        {
            // The coroutine never ends on its own; Unity stops it when the object is deactivated,
            // and OnApplicationQuit stops it too.
            StartCoroutine(SwitchGenres(film));
        }

        foreach (var tiers in TiersList)
        {
            tiers.gameObject.SetActive(TiersList.IndexOf(tiers) == (int)film.FilmTier);
        }
        #endregion

        FilmNameText.text = film.name;

        #region VFX Cards
        CreateVfxPlanes(_office);
        #endregion

        #region Workers
        CreateCrewPlanes(_office, _film);
        #endregion
        #endregion

        // On reopening after experience was already applied, no animation callbacks will arrive,
        // so the finished state is set here directly.
        if (office.ExpForFilmAddedToCharacters)
        {
            ExpAddedFinished();
        }
    }

    public override void CloseMenu()
    {
        // Closing also applies experience before the stage is released.
        SetFullExpToCharacter();
        Finish();
        
        base.CloseMenu();
    }

    void SendAnalytics(PostProdOfficeStage office, FilmItem film)
    {
        // Totals over all effect cards; a card without full effect counts half, using integer
        // division, so 5 becomes 2.
        float rating = 0f;
        float rev = 0f;
        for (int i = 0; i < _office.CardEffectsList.Count; i++)
        {
            CardEffect currentVfxCard = office.CardEffectsList[i];
            VfxBalanceParams vfxParams = GlobalVars.Instance.vfxBalanceParams.First(t => (int)t.Id == currentVfxCard.CardId);

            ObscuredInt rat = vfxParams.RevDoll;
            if (!currentVfxCard.FullEffect)
                rat = rat / 2;
            rating += rat;

            ObscuredInt rev2 = vfxParams.RevMovieMagic;
            if (!currentVfxCard.FullEffect)
                rev2 = rev2 / 2;
            rev += rev2;
        }

        // Sum of each worker's VFX price for this film tier.
        int persons = 0;
        foreach (var staff in office.postProdWorkers)
        {
            persons += staff.icon.GetComponent<CharInfo>().GetVFXPrice(film.FilmTier);
        }

        // office.fullTime is scaled by 60 and truncated, then also used to derive the experience
        // value.
        AnalyticsManager.Instance.VfxCompletion(persons, (int)rating, (int)rev, (int)((float)office.fullTime * 60), Utils.GetExpForAnyAction(((int)((float)office.fullTime * 60))));
    }

    /// <summary>
    /// освобождение
    /// </summary>
    public void Finish()
    {
        // The active check makes repeat calls do nothing, so the stage is released once.
        if (gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            _office.BreakPostProd(true);
        }
    }

    private IEnumerator SwitchGenres(FilmItem film)
    {
        // Time.deltaTime builds up each frame; once it passes 3 seconds the genre flips and the
        // timer resets.
        var timeToSwitch = 0f;
        bool firstGenre = true;
        SwitchGenre(film, true);
        while (true)
        {
            if (timeToSwitch > 3f)
            {
                timeToSwitch = 0;
                firstGenre = !firstGenre;
                SwitchGenre(film, firstGenre);
            }

            timeToSwitch += Time.deltaTime;
            yield return 0;
        }

    }

    /// <summary>
    /// Reads indexes 0 and 1, so multigenres needs at least two entries.
    /// </summary>
    private void SwitchGenre(FilmItem film, bool firstGenre)
    {
        FilmGenres enabled;

        if (firstGenre)
        {
            enabled = film.multigenres[0];
        }
        else
        {
            enabled = film.multigenres[1];
        }

        foreach (var genres in GenresList)
        {
            genres.gameObject.SetActive(GenresList.IndexOf(genres) == (int)enabled);
        }

        Switcher.ShowSwitcher(firstGenre);
    }

    private void CreateVfxPlanes(PostProdOfficeStage office)
    {
        List<Transform> oldPlanes = new List<Transform>();

        // Unlike the crew list elsewhere, every child here is destroyed, with no exclusions.
        for (int i = 0; i < VfxCardScrollParent.transform.childCount; i++)
        {
            oldPlanes.Add(VfxCardScrollParent.transform.GetChild(i));
        }
        oldPlanes.ForEach(t =>
        {
            Destroy(t.gameObject);
        });

        int i2 = 0;
        for (int i = 0; i < office.CardEffectsList.Count; i++)
        {
            CardEffect card = office.CardEffectsList[i];
            var miniPlane = (GameObject)Instantiate(FinishVfxCardPrefab);

            miniPlane.SetActive(true);
            miniPlane.transform.parent = VfxCardScrollParent.transform;
            // Cards are 275 apart: index 0 at x = -25, index 1 at x = 250.
            miniPlane.transform.localPosition = new Vector3(-25 + (275 * i2), 0, -1);
            miniPlane.transform.localScale = Vector3.one;

            FinishVfxCard miniPlanePopup = miniPlane.GetComponent<FinishVfxCard>();

            miniPlanePopup.SetParams(card.CardId, card.FullEffect);

            i2++;
        }

        // Two cards give 52 and three give 327; zero or one give 1.
        if (i2 > 1)
        {
            VfxCardScrollArea.ContentLength = 52 + ((i2 - 2) * 275);
        }
        else
        {
            VfxCardScrollArea.ContentLength = 1;
        }
    }

    private void CreateCrewPlanes(PostProdOfficeStage office, FilmItem film)
    {
        List<Transform> oldPlanes = new List<Transform>();

        for (int i = 0; i < CrewScrollParent.transform.childCount; i++)
        {
            oldPlanes.Add(CrewScrollParent.transform.GetChild(i));
        }
        oldPlanes.ForEach(t =>
        {
            Destroy(t.gameObject);
        });

        int i2 = 0;
        foreach (FilmStaff fs in office.postProdWorkers)
        {
            // опыт
            int exp = film.scenesToCast.Count * (int)GlobalVars.Instance.globalVarsBalanceParams.SceneExpRare;

            float expModificator = 0;
            FilmStaff character = fs;

            var characterToMovieExpQualityParam = GlobalVars.Instance.characterToMovieExpQualityParams.First(t => t.CharacterTier == character.CharacterTier);

            // Each tier picks its multiplier from the worker's tier row; a tier matching none
            // leaves 0, so exp2 equals exp.
            if ((int)film.FilmTier == 0)
            {
                expModificator = characterToMovieExpQualityParam.FirstFilmTierQuality;
            }
            if (film.FilmTier == FilmOrCharacterTier.Indie)
            {
                expModificator = characterToMovieExpQualityParam.SecondFilmTierQuality;
            }
            if (film.FilmTier == FilmOrCharacterTier.BMovie)
            {
                expModificator = characterToMovieExpQualityParam.ThirdFilmTierQuality;
            }
            if (film.FilmTier == FilmOrCharacterTier.Mainstream)
            {
                expModificator = characterToMovieExpQualityParam.FourthFilmTierQuality;
            }
            if (film.FilmTier == FilmOrCharacterTier.Blockbuster)
            {
                expModificator = characterToMovieExpQualityParam.FifthFilmTierQuality;
            }

            // The bonus is truncated: 40 with modifier 0.5 gives 40 + 20 = 60.
            int exp2 = exp + (int)(exp * expModificator);

            //создадим копию ЮОнивер.Плейн
            var miniPlane = (GameObject)Instantiate(UniversalPlanePrefab);

            miniPlane.transform.parent = CrewScrollParent.transform;

            miniPlane.transform.localPosition = new Vector3(-50 + (226 * i2), 0, -1);
            miniPlane.transform.localScale = new Vector3(0.8f, 0.8f, 1);

            UniversalMiniPlane miniPlanePopup = miniPlane.GetComponent<UniversalMiniPlane>();

            //передаст характеристики ЧелИнфо в ЮОнивер.Плейн
            miniPlanePopup.SetParamsForCasting(fs, film.genre, film.multigenres );

            // Once experience is applied, the plane shows 0 and gets no callback, so
            // OnEndGainingExp is not counted.
            if (office.ExpForFilmAddedToCharacters)
            {
                miniPlanePopup.SetFinishVfxView(0, null);
            }
            else
            {
                miniPlanePopup.SetFinishVfxView(exp2, OnEndGainingExp);
            }

            i2++;

            _characterPlanesList.Add(miniPlanePopup);
            // Exp and level are recorded before any animation, so the final values are computed
            // from this starting point.
            _characterExpsList.Add(fs.exp);
            _characterGainingExpsList.Add(exp2);
            _characterLevelsList.Add(fs.lvl);
        }
        // Three planes give 180 and four give 406; fewer than three give 1.
        if (i2 > 2)
        {
            CrewScrollArea.ContentLength = 180 + ((i2 - 3) * 226);
        }
        else
        {
            CrewScrollArea.ContentLength = 1;
        }
    }

    private void SetFullExpToCharacter()
    {
        // Animations are stopped first so that planes still counting do not keep running.
        foreach (var crewMan in _characterPlanesList)
        {
            crewMan.StopGainingExpAnimation();
        }

        // сеттим опыт только в случае выхода из попАпФинишВфх, чтобы не сеттить в каждом уроне, пока выходишь
        if (!_office.ExpForFilmAddedToCharacters)
        {
            foreach (var crewMan in _characterPlanesList)
            {
                // берем индекс чела из мини плейн
                int i = _characterPlanesList.IndexOf(crewMan);
                // и по нему же берем его текущее количество опыта
                int exp = _characterExpsList[i];

                // к нему же добавляем сколько начислено
                crewMan.staff.lvl = _characterLevelsList[i];
                crewMan.staff.SetExp(exp + _characterGainingExpsList[i]);
                crewMan.staff.CheckLvl();

                crewMan.SetFinishFilmView(0, null);
            }

            // Setting the flag makes later calls skip this block; progress is then saved.
            _office.ExpForFilmAddedToCharacters = true;

            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    private void OnEndGainingExp()
    {
        // Each finished animation counts once; when all workers have reported, the buttons and
        // flag are set.
        _expAddedCount++;
        if (_expAddedCount == _charactersCount)
        {
            ExpAddedFinished();
        }
    }

    private void ExpAddedFinished()
    {
        ExitButton.SetActive(true);
        ReleaseButton.SetActive(true);

        if (!_film.doneMarketing)
        {
            MarketingButton.SetActive(true);
        }
        else
        {
            MarketingDoneButton.SetActive(true);
        }

        // From here on, SetFullExpToCharacter and CreateCrewPlanes treat the experience as already
        // added.
        _office.ExpForFilmAddedToCharacters = true;
    }

    private void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
