/*
 * The two SetParams methods share one path: Show activates the window, sets the film name and
 * clears old cards, then one card per stored id is added and the scroll length is set from the
 * card count. The window listens for taps only while active.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shows the VFX or the marketing cards a film has used, one info card each, over the movie hub
/// or the finish menus. It closes on its close button or on its shadow.
/// </summary>
public class PopUpMovieHubFilmInfo : MonoBehaviour
{
    public GameObject closeButton;
    public GameObject shadow;
    public tk2dTextMesh filmNameText;
    public MovieHubFilmInfoCard cardPrefab;
    public Transform cardsParent;
    public tk2dUIScrollableArea scrollArea;

    private const float CardWidth = 250f;

    private readonly List<MovieHubFilmInfoCard> _cards = new List<MovieHubFilmInfoCard>();

    private void OnEnable()
    {
        // Subscribing in OnEnable and unsubscribing in OnDisable ties tap handling to the window
        // being shown.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        if (go == closeButton || go == shadow)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Deactivating runs OnDisable, which removes the tap listener.
            gameObject.SetActive(false);
        }
    }

    public void SetParamsForVfx(FilmItem film)
    {
        Show(film);
        foreach (int id in film.usedVfxCardsList)
        {
            AddCard().SetParamsForVfxCard(id);
        }
        UpdateScroll();
    }

    public void SetParamsForMarketing(FilmItem film)
    {
        Show(film);
        foreach (int id in film.usedMarketingCardsList)
        {
            AddCard().SetParamsForMarketingCard(id);
        }
        UpdateScroll();
    }

    private void Show(FilmItem film)
    {
        gameObject.SetActive(true);
        filmNameText.text = Utils.RemoveSpecialCharacters(film.name);
        // The cards of the previous call are removed, so VFX and marketing cards never mix.
        foreach (MovieHubFilmInfoCard card in _cards)
        {
            Destroy(card.gameObject);
        }
        _cards.Clear();
    }

    private MovieHubFilmInfoCard AddCard()
    {
        MovieHubFilmInfoCard card = Instantiate(cardPrefab);
        card.transform.parent = cardsParent;
        card.transform.localScale = Vector3.one;
        // The third card sits at x = 250 * 2 = 500.
        card.transform.localPosition = new Vector3(CardWidth * _cards.Count, 0f, -1f);
        _cards.Add(card);
        return card;
    }

    private void UpdateScroll()
    {
        scrollArea.ContentLength = CardWidth * _cards.Count;
    }
}
