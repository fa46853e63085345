/*
 * Runs the decoration lottery popup. Achievements whose reward was taken fill a tiered progress
 * bar, and each tier passed beyond the decorations already opened unlocks a draw. Activating a
 * draw fills GlobalVars' VanityStudioDecorationIds with up to three ids and then lays out one
 * VanityCard per id. Tapping a card's pick button opens that decoration, clears the offer, saves,
 * and switches the achievements popup to its decorations tab. The offer is kept in GlobalVars
 * rather than here, so a draw left unpicked is shown again instead of being redrawn.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class VanityLottery : PopUpBase
{
    public VanityCard VanityCardPrefab;
    public GameObject NotActiveVanity;
    public GameObject ActiveVanity;
    public GameObject VanityInProccess;
    public GameObject ActivateVanityButton;
    public tk2dUIProgressBar ProgressBar;
    public tk2dTextMesh ProgressBarText;
    /// <summary>
    /// Cards currently on screen; the list is rebuilt each time the pick panel is shown.
    /// </summary>
    private List<VanityCard> _vanityCards = new List<VanityCard>();

    protected override void CheckTap(GameObject go)
    {
        // CreateRandomDecorations must run before ShowPickVanityPanel, which only reads the stored
        // ids.
        if (go == ActivateVanityButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CreateRandomDecorations();
            ShowPickVanityPanel();
            return;
        }

        // A tap counts as a pick only when it hits one of the live cards' pick buttons.
        if (_vanityCards.Select(v => v.PickButton).Contains(go))
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            var vanityCard = _vanityCards.First(v => v.PickButton == go);
            // Clearing the offer lets the next lottery draw new cards. Only the chosen id becomes
            // opened, and the first open is over: later offers no longer lead with the background.
            GlobalVars.Instance.VanityStudioDecorationIds.Clear();
            GlobalVars.Instance.OpenedStudioDecorations.Add(vanityCard.StudioDecoration.Id);
            GameUIManager.tutorialController.VanityFirstOpenShowed = true;
            GlobalVars.Instance.popUpAchievements.ShowDecorationsMenu();

            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    public override void ShowMenu()
    {
        base.ShowMenu();
        // Only achievements whose reward was received count toward the bar.
        var achievementsUnlocked = GlobalVars.Instance.AchievementsUnlockedInfos.Count(a => a.RewardReceived);
        int balanceIndex = 0;
        int smallerSteps = 0;
        int biggerSteps = (int) GlobalVars.Instance.VanityLotteryBalances[balanceIndex].StarsCount;
        // Each balance entry's StarsCount is the size of one tier, and smallerSteps the running
        // total of the tiers passed. The loop moves up while the stars above that total still fill
        // the current tier, and stops at the last tier. Example with tiers 5 and 10 and 7 stars:
        // balanceIndex becomes 1, and the bar shows 2 / 10.
        while (balanceIndex < GlobalVars.Instance.VanityLotteryBalances.Count - 1 && (achievementsUnlocked - smallerSteps) >= (int) GlobalVars.Instance.VanityLotteryBalances[balanceIndex].StarsCount)
        {
            balanceIndex++;
            smallerSteps += (int) GlobalVars.Instance.VanityLotteryBalances[balanceIndex - 1].StarsCount;
            biggerSteps = (int) GlobalVars.Instance.VanityLotteryBalances[balanceIndex].StarsCount;
        }
        // The bar shows progress inside the current tier: the stars past the completed tiers,
        // divided by that tier's size.
        ProgressBar.Value = 1.0f*((achievementsUnlocked - smallerSteps))/(biggerSteps);
        ProgressBarText.text = 1.0f * ((achievementsUnlocked - smallerSteps)) + " / " + biggerSteps;
        TurnOffPanels();
        // balanceIndex counts completed tiers, and while it is greater than the number of opened
        // decorations, a pick is owed. For example, 7 stars with tiers of 5 and 10 gives 1, so
        // with no decoration opened the lottery is active.
        if (balanceIndex > GlobalVars.Instance.OpenedStudioDecorations.Count)
        {
            // The first time a draw is available, the tutorial quest for it starts.
            if (!GameUIManager.tutorialController.VanityFirstOpenShowed)
            {
                GameUIManager.tutorialController.StartNextQuest("Trigger Vanity First Open");
            }
            ActiveVanity.SetActive(true);
        }
        else
        {
            NotActiveVanity.SetActive(true);
        }
    }

    private void CreateRandomDecorations()
    {
        // An offer already drawn is kept, so reopening the lottery shows the same cards.
        if (GlobalVars.Instance.VanityStudioDecorationIds.Count > 0)
        {
            return;
        }
        GlobalVars.Instance.VanityStudioDecorationIds.Clear();
        // Counts every balance not yet opened, of any genre, and caps the result at three cards.
        // For example, 10 balances with 8 opened gives 2.
        var freeDecorationsCount = GlobalVars.Instance.StudioDecorationBalances.Count - GlobalVars.Instance.OpenedStudioDecorations.Count;
        if (freeDecorationsCount == 0)
        {
            return;
        }
        if (freeDecorationsCount > 3)
            freeDecorationsCount = 3;

        int decorationsAdded = 0;
        List<FilmGenres> genres = Utils.GetGenresFromScriptersOffices();
        var allAvailableDecorations = GlobalVars.Instance.StudioDecorationBalances.Where(d => genres.Contains(d.Genre) && !GlobalVars.Instance.OpenedStudioDecorations.Contains(d.Id)).Select(d => d.Id.GetDecryptedValue()).ToList();
        // Before the first pick, the offer starts with the genre-None background, which counts as
        // one of the cards.
        if (!GameUIManager.tutorialController.VanityFirstOpenShowed)
        {
            decorationsAdded++;
            var comedyBackground = GlobalVars.Instance.StudioDecorationBalances.FirstOrDefault(d => d.Genre == FilmGenres.None && d.Type == StudioDecorationType.Background);
            GlobalVars.Instance.VanityStudioDecorationIds.Add(comedyBackground.Id);
        }
        // No more cards than there are decorations of the offices' genres left to draw.
        freeDecorationsCount = Math.Min(freeDecorationsCount, decorationsAdded + allAvailableDecorations.Count);
        // Draws random indexes and skips ids already in the offer, so every card is distinct. The
        // Math.Min cap above bounds how many cards are needed.
        while (decorationsAdded < freeDecorationsCount)
        {
            var random = Helper.Random.Next(0, allAvailableDecorations.Count);
            if (!GlobalVars.Instance.VanityStudioDecorationIds.Contains(allAvailableDecorations[random]))
            {
                decorationsAdded++;
                GlobalVars.Instance.VanityStudioDecorationIds.Add(allAvailableDecorations[random]);
            }
        }
    }

    private void ShowPickVanityPanel()
    {
        TurnOffPanels();
        VanityInProccess.SetActive(true);
        // Old cards are destroyed before new ones are made, so repeated calls don't stack them.
        foreach (var vanityCard in _vanityCards)
        {
            Destroy(vanityCard.gameObject);
        }
        _vanityCards.Clear();
        float xOffset = VanityCard.VanityCardOffset;
        float xStartPosition = -xOffset;
        foreach (ObscuredInt decorationId in GlobalVars.Instance.VanityStudioDecorationIds)
        {
            var vanityCard = Instantiate(VanityCardPrefab);
            vanityCard.transform.SetParent(VanityInProccess.transform);
            vanityCard.transform.localScale = Vector3.one;
            // An id with no matching balance still gets a card, left as the prefab shows it.
            var studioDecoration = GlobalVars.Instance.StudioDecorationBalances.FirstOrDefault(d => d.Id == decorationId);
            if (studioDecoration != null)
            {
                vanityCard.SetStudionDecoration(studioDecoration);
            }
            _vanityCards.Add(vanityCard);
        }
        // The tutorial highlights the first card, the one added for the tutorial in
        // CreateRandomDecorations; an empty offer has none.
        if (!GameUIManager.tutorialController.VanityFirstOpenShowed && _vanityCards.Count > 0)
        {
            GameUIManager.tutorialController.SetStudioDecorationVanityObject(_vanityCards[0].PickButton);
        }
        // Three cards sit at x -350, 0 and 350. Two sit at 175 and -175, with the first card on
        // the right. One card sits at the centre with z -1 instead of -2. Any other count, such as
        // zero, is not positioned.
        switch (_vanityCards.Count)
        {
            case 3:
                for (int i = 0; i < _vanityCards.Count; i++)
                {
                    _vanityCards[i].transform.localPosition = new Vector3(xStartPosition + (xOffset) * (i), 0, -2);
                }
                break;
            case 2:
                _vanityCards[0].transform.localPosition = new Vector3((xOffset ) * (0.5f), 0, -2);
                _vanityCards[1].transform.localPosition = new Vector3(-(xOffset) * (0.5f), 0, -2);
                break;
            case 1:
                _vanityCards[0].transform.localPosition = new Vector3(0, 0, -1);
                break;
        }
    }

    /// <summary>
    /// Hides all three state panels so the caller can show exactly one.
    /// </summary>
    private void TurnOffPanels()
    {
        NotActiveVanity.SetActive(false);
        ActiveVanity.SetActive(false);
        VanityInProccess.SetActive(false);
    }
}
