/*
 * Runs the card deck popup for marketing and studio boost cards, together with a popup for
 * choosing a movie. ShowMenu binds a film, resets the selection and totals, lays out the marketing
 * cards, and shows either the marketing panel or a "no cards" holder. Cards enter the selection
 * through ChangeCardSelectState or through PopUpPickMovie, which calls back ClosePickMovieMenu;
 * the selection size decides which accept button is visible. Accept folds the bonuses of the
 * selected cards into the film and starts their disappearing animations. The last animation
 * triggers PauseOnUseMarketingCards, which sends notifications, destroys the cards, applies the
 * totals, reopens the movie hub and saves; taps are ignored while this runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpCardDeck : PopUpBase
{
    public PopUpBase CardDeckMenu;
    public PopUpBase StudioBoostMenu;
    public PopUpBase MarketingMenu;
    public PopUpPickMovie PickMovieMenu;

    public GameObject MarketingCardsAvailableState;
    public GameObject MarketingCardsUnavailableState;
    public GameObject StudioBoostCardsAvailableState;
    public GameObject StudioBoostCardsUnavailableState;

    public GameObject ExitButton;
    public GameObject ExitButtonStudioBoost;
    public GameObject ExitButtonMarketing;

    public GameObject BackButtonStudioBoost;
    public GameObject BackButtonMarketing;

    public GameObject AcceptButton;
    public GameObject UnavailableAcceptButton;

    public GameObject BoostsCardsParent;
    public GameObject MarketingCardsParent;

    public GameObject BoostCardPrefab;
    public GameObject MarketingCardPrefab;

    public tk2dUIScrollableArea BoostsCardsScroll;
    public tk2dUIScrollableArea MarketingCardsScroll;

    public GameObject HolderNoFilms;
    public PopUpBase HolderNoMarketingCards;

    public GameObject MarketingCardsCollider;

    /// <summary>
    /// Percent totals summed on Accept, then applied to the film as fractions (divided by 100) in
    /// PauseOnUseMarketingCards; ShowMenu resets both to zero.
    /// </summary>
    private int _revenueBoost;
    private int _movieMagicBoost;
    /// <summary>
    /// While true, CheckTap ignores every tap; cleared by ShowMenu and OnDisable.
    /// </summary>
    private bool _useCardsAnimationInProcess;
    /// <summary>
    /// Tells CloseMenu whether to reopen the movie hub after closing.
    /// </summary>
    private bool _fromMovieHub;

    /// <summary>
    /// Cards chosen for the next Accept; its count alone decides whether AcceptButton or
    /// UnavailableAcceptButton is shown.
    /// </summary>
    private readonly List<MarketingCardInfo> _marketingCardsForUseList = new List<MarketingCardInfo>();
    private readonly List<BoostCardInfo> _boostCardsList = new List<BoostCardInfo>();
    /// <summary>
    /// Every MarketingCardInfo under MarketingCardsParent, inactive ones included, in child order;
    /// rebuilt by UpdateMarketingCards.
    /// </summary>
    private readonly List<MarketingCardInfo> _marketingCardsList = new List<MarketingCardInfo>();

    private FilmItem _film;

    public List<BoostCardInfo> BoostCardsList
    {
        get { return _boostCardsList; }
    }
    public List<MarketingCardInfo> MarketingCardsList
    {
        get { return _marketingCardsList; }
    }
    /// <summary>
    /// Resetting here means a reopened popup accepts taps again, and it only returns to the movie
    /// hub if ShowMenu asks for it.
    /// </summary>
    protected override void OnDisable()
    {
        base.OnDisable();
        _useCardsAnimationInProcess = false;
        _fromMovieHub = false;
    }
    protected override void CheckTap(GameObject go)
    {
        if (_useCardsAnimationInProcess)
        {
            return;
        }

        if (go == ExitButton || go == ExitButtonStudioBoost || go == ExitButtonMarketing)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // Only the marketing exit clears the state held on each marketing card.
            if (go == ExitButtonMarketing)
            {
                MarketingCardInfo[] cardInfosInSctol =
                    MarketingCardsParent.transform.GetComponentsInChildren<MarketingCardInfo>();
                foreach (MarketingCardInfo item in cardInfosInSctol)
                {
                    item.ClearCard();
                }
            }

            // Turned back on here because opening the marketing panel turns this ResetScrollOnShow
            // component off.
            MarketingCardsScroll.GetComponent<ResetScrollOnShow>().enabled = true;

            CloseMenu();
        }
        else if (go == HolderNoFilms)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            HolderNoFilms.SetActive(false);
        }
        else if (go == HolderNoMarketingCards.gameObject)
        {
            // With no marketing cards to show, tapping the holder dismisses both the holder and
            // the whole popup.
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            HolderNoMarketingCards.CloseMenu();
            CloseMenu();
        }
        else if (go == StudioBoostCardsAvailableState)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            // Switching panels closes the other two, then relayouts the boost cards so newly added
            // ones are placed.
            CardDeckMenu.CloseMenu();
            MarketingMenu.CloseMenu();
            StudioBoostMenu.ShowMenu();
            UpdateBoostsCards();
        }
        else if (go == MarketingCardsAvailableState)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CardDeckMenu.CloseMenu();
            StudioBoostMenu.CloseMenu();

            UpdateMarketingCards();

            // The marketing panel is opened only when at least one card exists; otherwise the "no
            // cards" holder is shown instead.
            if (_marketingCardsList.Count > 0)
            {
                MarketingMenu.ShowMenu();
            }
            else 
                HolderNoMarketingCards.ShowMenu();

            MarketingCardsScroll.GetComponent<ResetScrollOnShow>().enabled = false;
        }
        else if (go == AcceptButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            UnavailableAcceptButton.SetActive(true);
            AcceptButton.SetActive(false);
            // Locks the popup against taps until the animations finish and the popup is hidden.
            _useCardsAnimationInProcess = true;
            MarketingCardsCollider.SetActive(true);

            foreach (MarketingCardInfo marketingCardForUse in _marketingCardsForUseList)
            {
                // Each card's percent counts twice: it is added to budgetToTakePrCardsModificator
                // right away, and to _revenueBoost for later. E.g. cards of 10 and 15 raise the
                // first modifier by 0.25 now, and budgetToTakeModificator by 25 / 100 = 0.25
                // afterwards.
                int boostPercent = marketingCardForUse.GetRevenueBonusToFilm();

                _revenueBoost += boostPercent;

                _film.budgetToTakePrCardsModificator += boostPercent / 100f;

                _movieMagicBoost += marketingCardForUse.GetMovieMagicBonusToFilm();

                _film.usedMarketingCardsList.Add((int)(marketingCardForUse.CardId));
            }

            List<GameObject> cardsForUsedMarketing = _marketingCardsForUseList.Select(x => x.gameObject).ToList();
            List<MarketingCardInfo> marketingCardsInfoForUsedMarketing =
                cardsForUsedMarketing.Select(t => t.GetComponent<MarketingCardInfo>()).ToList();

            foreach (MarketingCardInfo marketingCardInfoForUse in marketingCardsInfoForUsedMarketing)
            {
                // Only the last card's animation gets OnUseMarketingCards, so the finishing step
                // runs once. Accept is visible only when the selection is non-empty, so Last has
                // an element.
                Coroutiner.StartCoroutine(marketingCardInfoForUse.ShowDisappearingAnimation(marketingCardInfoForUse ==
                    marketingCardsInfoForUsedMarketing.Last()
                    ? OnUseMarketingCards
                    : (Action)null));
            }

            Messenger.Broadcast("usingMarketingCard");
        }
        else if (go == BackButtonStudioBoost || go == BackButtonMarketing)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");

            if (go == BackButtonMarketing)
            {
                // Back from marketing clears each card, slides the panel out to x = 1000, and then
                // deactivates the whole popup through the callback.
                MarketingCardInfo[] cardInfosInMarketingSctol =
                    MarketingCardsParent.transform.GetComponentsInChildren<MarketingCardInfo>();
                foreach (MarketingCardInfo item in cardInfosInMarketingSctol)
                {
                    item.ClearCard();
                }
                Action action = () =>
                {
                    gameObject.SetActive(false);
                };

                Coroutiner.StartCoroutine(
                    Utils.ShowWindow(MarketingMenu.transform,
                        new Vector3(0, 0, MarketingMenu.transform.localPosition.z),
                        new Vector3(1000, 0, MarketingMenu.transform.localPosition.z),
                        false, 0, action));
            }
            else
            {
                // Back from boosts returns to the deck menu instead of closing.
                StudioBoostMenu.CloseMenu();
                MarketingMenu.CloseMenu();
                CardDeckMenu.ShowMenu();
            }
        }
    }

    private void OnUseMarketingCards()
    {
        Coroutiner.StartCoroutine(PauseOnUseMarketingCards());
    }

    /// <summary>
    /// Sends one notification per used card, filling in the film name and that card's localized
    /// name.
    /// </summary>
    private IEnumerator PauseOnUseMarketingCards()
    {
        List<GameObject> marketingCards = _marketingCardsForUseList.Select(x => x.gameObject).ToList();
        foreach (GameObject marketingCard in marketingCards)
        {
            Messenger<string>.Broadcast("Send notification",
                    Utils.FindTextInLocKit("notif_movie_marketing", 0)
                        .Replace("%scriptname%", _film.name)
                        .Replace("%marketingId%",
                            Utils.FindTextInLocKit(
                                "menu_card_m_id" + marketingCard.GetComponent<MarketingCardInfo>().CardId + "_name", 0)));
        }

        // DestroyImmediate removes the cards now rather than at the end of the frame, so the
        // UpdateMarketingCards call below no longer finds them.
        marketingCards.ForEach(t => DestroyImmediate(t.gameObject));

        _film.budgetToTakeModificator += _revenueBoost / 100f;
        _film.movieMagicToTakeModificator += _movieMagicBoost / 100f;
        // Marks the film as marketed after both modifiers have been applied.
        _film.doneMarketing = true;

        NotificationManager.Instance.IncreaseMovieHubValue();

        UpdateMarketingCards();

        // A one-second pause before hiding the popup, restoring the normal camera, reopening the
        // movie hub and saving.
        yield return new WaitForSeconds(1f);

        gameObject.SetActive(false);
        GlobalVars.Instance.cameraStates = CameraStates.normal;
        GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);

        NewSaveManager.SaveGameInfosByEvents(false);
    }

    public void ShowMenu(FilmItem film, bool fromMovieHub = false)
    {
        // The marketing tutorial quest starts only the first time the popup opens; the flag is
        // saved at once.
        if (!GameUIManager.tutorialController.MarketingTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Marketing");
            GameUIManager.tutorialController.MarketingTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        _fromMovieHub = fromMovieHub;
        _film = film;

        // Clears per-session state so a previous, unfinished selection does not carry over to this
        // film.
        _marketingCardsForUseList.Clear();
        _revenueBoost = 0;
        _movieMagicBoost = 0;
        _useCardsAnimationInProcess = false;

        MarketingCardsCollider.SetActive(false);
        AcceptButton.SetActive(false);
        UnavailableAcceptButton.SetActive(true);
        gameObject.SetActive(true);

        CardDeckMenu.CloseMenu();
        StudioBoostMenu.CloseMenu();
        BackButtonMarketing.SetActive(false);

        UpdateMarketingCards();

        if (_marketingCardsList.Count > 0)
        {
            MarketingMenu.ShowMenu();
            // Slides the marketing panel in from x = 1000 to x = 0.
            Coroutiner.StartCoroutine(Utils.ShowWindow(MarketingMenu.transform,
                new Vector3(1000, 0, MarketingMenu.transform.localPosition.z),
                new Vector3(0, 0, MarketingMenu.transform.localPosition.z),
                true, 0, null));
        }
        else 
            HolderNoMarketingCards.ShowMenu();
        
        MarketingCardsScroll.GetComponent<ResetScrollOnShow>().enabled = false;

        GlobalVars.Instance.cameraStates = CameraStates.menu;
        // Both card categories show as available only from MainOfficeLevel 1 upward; at level 0
        // both show their unavailable states.
        if (GlobalVars.Instance.MainOfficeLevel >= 1)
        {
            MarketingCardsAvailableState.SetActive(true);
            MarketingCardsUnavailableState.SetActive(false);
        }
        else
        {
            MarketingCardsAvailableState.SetActive(false);
            MarketingCardsUnavailableState.SetActive(true);
        }

        if (GlobalVars.Instance.MainOfficeLevel >= 1)
        {
            StudioBoostCardsAvailableState.SetActive(true);
            StudioBoostCardsUnavailableState.SetActive(false);
        }
        else
        {
            StudioBoostCardsAvailableState.SetActive(false);
            StudioBoostCardsUnavailableState.SetActive(true);
        }

        // Binds every card, including inactive ones, to the film being marketed.
        foreach (MarketingCardInfo marketingCardInfo in _marketingCardsList)
        {
            marketingCardInfo.SetFilm(_film);
        }
    }

    public override void CloseMenu()
    {
        // Read before base.CloseMenu, whose deactivation clears the flag in OnDisable.
        bool fromMovieHub = _fromMovieHub;
        base.CloseMenu();

        if (fromMovieHub)
        {
            GlobalVars.Instance.popUpMovieHub.ShowMenu(null, false);
        }
    }

    /// <summary>
    /// Returns true and shows the holder when there are no marketing cards; returns false and shows
    /// nothing otherwise.
    /// </summary>
    public bool ShowNoMarketingsCardsErrorIfNeedAndGetResult()
    {
        UpdateMarketingCards();
        if (_marketingCardsList.Count == 0)
        {
            gameObject.SetActive(true);
            MarketingMenu.CloseMenu();
            HolderNoMarketingCards.ShowMenu();
            return true;
        }
        return false;
    }

    public void ShowNoMovieHolder()
    {
        HolderNoFilms.SetActive(true);
    }

    public void ShowPickMovieMenu(MarketingCardInfo cardInfo, bool withFilm = false)
    {
        PickMovieMenu.ShowMenu(cardInfo);
        if (withFilm)
        {
            // With withFilm the card leaves the selection; choosing a movie in the picker adds it
            // back through ClosePickMovieMenu.
            _marketingCardsForUseList.Remove(cardInfo);
        }
    }

    /// <summary>
    /// Called by PopUpPickMovie when it closes without a choice; it does nothing, so the selection
    /// and buttons stay unchanged.
    /// </summary>
    public void ClosePickMovieMenu()
    {
    }

    public void ClosePickMovieMenu(MarketingCardInfo cardInfo)
    {
        // Reopens the marketing panel and adds the card; after the Add the count is at least one,
        // so Accept always becomes available.
        MarketingMenu.ShowMenu();

        _marketingCardsForUseList.Add(cardInfo);

        if (_marketingCardsForUseList.Count > 0)
        {
            AcceptButton.SetActive(true);
            UnavailableAcceptButton.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles membership, so a second tap on a card deselects it; the accept buttons then follow
    /// the new count.
    /// </summary>
    public void ChangeCardSelectState(MarketingCardInfo cardInfo)
    {
        if (_marketingCardsForUseList.Contains(cardInfo))
        {
            _marketingCardsForUseList.Remove(cardInfo);
        }
        else
        {
            _marketingCardsForUseList.Add(cardInfo);
        }

        if (_marketingCardsForUseList.Count > 0)
        {
            AcceptButton.SetActive(true);
            UnavailableAcceptButton.SetActive(false);
        }
        else
        {
            AcceptButton.SetActive(false);
            UnavailableAcceptButton.SetActive(true);
        }
    }

    public void UpdateCards()
    {
       UpdateBoostsCards();
       UpdateMarketingCards();
    }

    /// <summary>
    /// Lays out the boost cards, inactive ones included, in child order at x = -15 + 350 * i. With
    /// more than two cards the scroll length grows by 350 per extra card; e.g. 5 cards give -65 + 3
    /// * 350 = 985, while two or fewer give 81.
    /// </summary>
    public void UpdateBoostsCards()
    {
        BoostCardInfo[] cardInfosInBoostSctol =
            BoostsCardsParent.transform.GetComponentsInChildren<BoostCardInfo>(true);
        _boostCardsList.Clear();
        _boostCardsList.AddRange(cardInfosInBoostSctol);
        int i = 0;
        foreach (BoostCardInfo item in cardInfosInBoostSctol)
        {
            item.transform.localPosition = new Vector3(-15 + 350 * i, item.transform.localPosition.y,
                item.transform.localPosition.z);
            i++;
        }
        if (i > 2)
        {
            BoostsCardsScroll.ContentLength = -65 + (i - 2) * 350;
        }
        else
        {
            BoostsCardsScroll.ContentLength = 81;
        }
    }

    public void UpdateMarketingCards()
    {
        List<MarketingCardInfo> cardInfosInMarketingSctol =
            MarketingCardsParent.transform.GetComponentsInChildren<MarketingCardInfo>(true).ToList();
        _marketingCardsList.Clear();
        // The stored list keeps child order; only the on-screen positions use the sorted order
        // below.
        _marketingCardsList.AddRange(cardInfosInMarketingSctol);

        cardInfosInMarketingSctol = cardInfosInMarketingSctol.OrderBy(t => t.CardId.GetDecryptedValue()).ToList();
        // OrderBy is a stable sort, so this second sort is the primary key, BoostCardLevel, and
        // cards of equal level stay in ascending decrypted CardId order.
        cardInfosInMarketingSctol = cardInfosInMarketingSctol.OrderBy(t => t.BoostCardLevel).ToList();

        int i = 0;
        foreach (MarketingCardInfo item in cardInfosInMarketingSctol)
        {
            item.transform.localPosition = new Vector3(-15 + 350 * i, item.transform.localPosition.y,
                item.transform.localPosition.z);
            i++;
        }
        // Same scroll length rule as the boost cards; e.g. 4 cards give -65 + 2 * 350 = 635.
        if (i > 2)
        {
            MarketingCardsScroll.ContentLength = -65 + (i - 2) * 350;
        }
        else
        {
            MarketingCardsScroll.ContentLength = 81;
        }
    }

    /// <summary>
    /// Parents a new prefab instance under the matching scroll area and relayouts that area, which
    /// overwrites the x position set here. Only marketing cards return their component; boost cards
    /// and any other type return null.
    /// </summary>
    public MarketingCardInfo AddNewCard(int cardId, MarketingCardType cardType, List<FilmGenres> filmGenreses = null, bool specialGenres = false)
    {
        if (cardType == MarketingCardType.Boost)
        {
            var newCard = Instantiate(BoostCardPrefab);
            newCard.transform.parent = BoostsCardsParent.transform;
            newCard.transform.localPosition = new Vector3(0f, -32f, -5f);
            newCard.transform.localScale = Vector3.one;
            newCard.GetComponent<BoostCardInfo>()
                .SetParams((BoostCardType) (cardId - 1), Utils.GetMarketingCardColorRarityById(cardId));

            UpdateBoostsCards();

            return null;
        }
        if (cardType == MarketingCardType.Marketing)
        {
            var newCard = Instantiate(MarketingCardPrefab);
            newCard.transform.parent = MarketingCardsParent.transform;
            newCard.transform.localPosition = new Vector3(0f, -32f, -5f);
            newCard.transform.localScale = Vector3.one;
            newCard.GetComponent<MarketingCardInfo>().SetParams(cardId, filmGenreses, specialGenres);

            UpdateMarketingCards();

            return newCard.GetComponent<MarketingCardInfo>();
        }
        return null;
    }
}

/// <summary>
/// Lists the movies a marketing card can be applied to and hands the chosen one back to
/// PopUpCardDeck.
/// </summary>
public class PopUpPickMovie : PopUpBase
{
    public GameObject ExitButton;
    public GameObject MoviePlaneParent;
    public tk2dUIScrollableArea Scroll;

    public FilmItem FilmItemPref;

    private MarketingCardInfo _cardInfo;

    public void ShowMenu(MarketingCardInfo cardInfo)
    {
        // Only films that are neither busy nor released are offered. With none, the deck's "no
        // films" holder is shown, and this popup stays hidden with _cardInfo unchanged.
        List<FilmItem> filmItems = GlobalVars.Instance.inventory.GetFilms().Where(filmItem => !filmItem.busy && !filmItem.released).ToList();

        if (filmItems.Count == 0)
        {
            GlobalVars.Instance.popUpCardDeck.ShowNoMovieHolder();
            return;
        }

        _cardInfo = cardInfo;
        gameObject.SetActive(true);
        List<Transform> cards = new List<Transform>();
        // Removes rows from an earlier opening, keeping children whose name contains "bricks".
        for (int j = 0; j < MoviePlaneParent.transform.childCount; j++)
        {
            Transform t = MoviePlaneParent.transform.GetChild(j);
            if (t.name.Contains("bricks"))
            { continue; }
            cards.Add(MoviePlaneParent.transform.GetChild(j));
        }
        cards.ForEach(t => Destroy(t.gameObject));

        int i = 0;
        // Each row is a copy of FilmItemPref named by its index, placed at y = -240 * i - 2, with
        // the film's name, genre and id copied onto it.
        foreach (var filmItem in filmItems)
        {
            var currentInstantiate = Instantiate(FilmItemPref.gameObject);
            currentInstantiate.gameObject.SetActive(true);
            currentInstantiate.transform.parent = MoviePlaneParent.transform;
            currentInstantiate.name = i.ToString();
            currentInstantiate.transform.localPosition = new Vector3(0, -240 * i - 2, -1);
            currentInstantiate.transform.localScale = new Vector3(1f, 1f, 1f);
            FilmItem currentfilmItem = currentInstantiate.GetComponent<FilmItem>();
            currentfilmItem.name = filmItem.name;
            currentfilmItem.genre = filmItem.genre;
            currentfilmItem.id = filmItem.id;
            i++;
        }

        // E.g. 5 films give 80 + 2 * 240 = 560; three or fewer give 81.
        if (i > 2)
        {
            Scroll.ContentLength = 80 + ((i - 3) * 240);
        }
        else
        {
            Scroll.ContentLength = 81;
        }
    }

    protected override void CheckTap(GameObject go)
    {
        // Tapping the exit button or the background closes the picker without a choice.
        if (go == ExitButton || go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
            GlobalVars.Instance.popUpCardDeck.ClosePickMovieMenu();
        }
        else if (go.transform.parent.GetComponent<FilmItem>() != null)
        {
            FilmItem filmItem = go.transform.parent.GetComponent<FilmItem>();
            _cardInfo.SetFilm(filmItem);
            gameObject.SetActive(false);
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpCardDeck.ClosePickMovieMenu(_cardInfo);
        }
    }
}
