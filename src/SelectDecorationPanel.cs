/*
 * Builds a scrolling row of decoration cards for one studio part and applies the player's pick.
 * Show stores the part, clears any old cards, then adds a "none" entry with Id -1 and one entry
 * per balance decoration of that part, placing each card by its index. Taps reach CheckTap through
 * "Tap on target" only while the panel is enabled. Picking a card sets or removes the part's entry
 * in ActiveStudioDecorations, closes the panel, reopens the decorations menu and saves.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The choice of decoration for one part of the studio: a card for "none" and one per decoration
/// of that part; the opened ones can be picked. The pick becomes the active decoration of the part.
/// </summary>
public class SelectDecorationPanel : MonoBehaviour
{
    public VanityCard cardPrefab;
    public Transform cardsParent;
    public tk2dUIScrollableArea scrollArea;
    public GameObject closeButton;

    /// <summary>
    /// Cards in creation order; the count so far is the slot index of the next card.
    /// </summary>
    private readonly List<VanityCard> _cards = new List<VanityCard>();
    private StudioDecorationType _type;

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    public void Show(StudioDecorationType type)
    {
        _type = type;
        gameObject.SetActive(true);
        ClearCards();

        // Id -1 marks the "none" card, which CheckTap turns into removing the part's active
        // decoration.
        var decorations = new List<StudioDecorationBalance>
        {
            new StudioDecorationBalance { Id = -1, Type = type, Genre = FilmGenres.None }
        };
        decorations.AddRange(GlobalVars.Instance.StudioDecorationBalances.Where(d => d.Type == type));
        foreach (StudioDecorationBalance decoration in decorations)
        {
            VanityCard card = Instantiate(cardPrefab);
            card.transform.parent = cardsParent;
            card.transform.localScale = Vector3.one;
            // x is offset times index, so the third card sits at 2 × VanityCardOffset.
            card.transform.localPosition = new Vector3(VanityCard.VanityCardOffset * _cards.Count, 0f, -1f);
            card.gameObject.SetActive(true);
            card.SetStudionDecoration(decoration);
            _cards.Add(card);
        }
        // Matches the row's length so the scroll area reaches the last card.
        scrollArea.ContentLength = VanityCard.VanityCardOffset * _cards.Count;
    }

    public void CloseMenu()
    {
        ClearCards();
        gameObject.SetActive(false);
    }

    private void CheckTap(GameObject go)
    {
        if (go == closeButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            return;
        }
        VanityCard picked = _cards.FirstOrDefault(c => c.PickButton == go);
        // Taps on anything other than a pick button or the close button are ignored.
        if (picked == null)
        {
            return;
        }
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        if (picked.StudioDecoration.Id == -1)
        {
            GlobalVars.Instance.ActiveStudioDecorations.Remove(_type);
        }
        else
        {
            GlobalVars.Instance.ActiveStudioDecorations[_type] = picked.StudioDecoration.Id;
        }
        // The pick is read and applied before CloseMenu destroys the cards.
        CloseMenu();
        GlobalVars.Instance.popUpAchievements.ShowDecorationsMenu();
        NewSaveManager.SaveGameInfosByEvents(false);
    }

    private void ClearCards()
    {
        foreach (VanityCard card in _cards)
        {
            Destroy(card.gameObject);
        }
        _cards.Clear();
    }
}
