/*
 * Drives the game's decoration features end to end inside a GameRun: each test builds a studio
 * save, loads it, taps scene objects by broadcasting "Tap on target", then checks the opened
 * dialogs, the in-memory state on GlobalVars.Instance and, by polling, the save held by the run's
 * server. StudioWithCraftOffice is the usual start: it loads once so the server has an account,
 * rewrites that account's save (tutorial done, a craft office, plus each test's own changes) and
 * loads again, so everything later comes from the edited save. Helpers such as OpenCraft, Drag,
 * Row and RowOf reach into the popups, and Tap and Drag advance frames so the UI can react before
 * the next assertion. All tests share the "Game" collection, so xUnit runs them one after another
 * rather than in parallel.
 */
using System;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Decorations: the catalogue, crafting, transmuting, inventory pages, selling parts, buying
// decorations, gacha crates, the vanity lottery and the setting filter.
[Collection("Game")]
public class DecorationTests
{
    /// <summary>
    /// The save holds a first part and a general part of decoration 3 plus a comedy fit for
    /// decoration 1; the test checks that row 0 (decoration 1) shows its count, full maintenance
    /// and fits, and that row 2 (decoration 3) shows part counts but no craft button.
    /// </summary>
    [Fact]
    public void TheCraftOfficeOpensTheCatalogueWithARowPerDecoration()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                AddPart(save, 3, PartType.firstPart, 0, 0);
                AddPart(save, 7, PartType.general, 2, 0);
                save.CompletedFits.Add(new CompletedFit { decorId = 1, genre = FilmGenres.Comedy });
            });
            PopUpCraftDecorationsInfo catalogue = GlobalVars.Instance.popUpCraftDecorationsInfo;
            // Tapping the office's stage object is what opens the catalogue; nothing is shown
            // before it.
            Tap(run, office.gameObject);

            Assert.True(catalogue.gameObject.activeSelf);
            // 41 is the number of rows the catalogue builds under its parent, one per decoration
            // it lists.
            Assert.Equal(41, catalogue.DecorationInfoParent.GetComponentsInChildren<DecorationInfo>().Length);
            // The two decorations of a new studio come first, then those with the most parts.
            DecorationInfo owned = Row(catalogue, 0);
            Assert.Equal(Utils.FindTextInDecorationsLocKit("d1"), owned.decorationNameTextMesh.text);
            Assert.Equal("Common", owned.decorationRarityTextMesh.text);
            Assert.Equal("1", owned.decorationCountTextMesh.text);
            Assert.Equal(1f, owned.decorationMaintenanceProgressBar.Value);
            Assert.True(owned.Maintance.activeSelf);
            // The genre list stays hidden until its button is tapped, so the fit texts are read
            // only after this tap.
            Tap(run, owned.genresButton);
            Assert.True(owned.genres.activeSelf);
            // Comedy reads as a good fit because of the CompletedFit added to the save; Drama has
            // no entry and reads as no fit.
            Assert.Equal(Utils.FindTextInLocKit("menu_casting_goodfit"), owned.decorationGenreInfosList.Single(t => t.Genre == FilmGenres.Comedy).ResultText.text);
            Assert.Equal(Utils.FindTextInLocKit("menu_casting_nofit"), owned.decorationGenreInfosList.Single(t => t.Genre == FilmGenres.Drama).ResultText.text);

            DecorationInfo parts = Row(catalogue, 2);
            Assert.Equal(Utils.FindTextInDecorationsLocKit("d3"), parts.decorationNameTextMesh.text);
            Assert.Equal("0", parts.decorationCountTextMesh.text);
            Assert.False(parts.Maintance.activeSelf);
            // The four counts follow the order first, second, third, general part; the save gave
            // decoration 3 one first part and one general part, hence 1, 0, 0, 1.
            Assert.Equal(new[] { "1", "0", "0", "1" }, new[] { parts.parts1CountText.text, parts.parts2CountText.text, parts.parts3CountText.text, parts.generalPartsCountText.text });
            // With only two of its four parts owned, decoration 3 cannot be crafted, so its craft
            // button stays hidden.
            Assert.False(parts.craftButton.activeSelf);
            Assert.True(parts.unknownBackground.activeSelf);
        }
    }

    [Fact]
    public void TheCatalogueCraftButtonFillsTheSlotsAndCraftsTheDecoration()
    {
        using (var run = new GameRun())
        {
            // FullSet puts all four parts of decoration 3 in the inventory, which brings its row
            // to the top of the catalogue with an active craft button.
            CraftOfficeStage office = StudioWithCraftOffice(run, save => FullSet(save, 3));
            CraftDialog craft = GlobalVars.Instance.popUpCraftDecorations;
            int crafted = 0;
            // The counter lets the test see that exactly one "craftingDecoration" message goes
            // out; it is removed further down so a listener on the shared Messenger does not count
            // messages in later tests.
            Callback counted = () => crafted++;
            Messenger.AddListener("craftingDecoration", counted);
            Tap(run, office.gameObject);
            DecorationInfo row = Row(GlobalVars.Instance.popUpCraftDecorationsInfo, 0);
            Assert.Equal(Utils.FindTextInDecorationsLocKit("d3"), row.decorationNameTextMesh.text);
            Assert.True(row.craftButton.activeSelf);

            // The catalogue's craft button closes the catalogue, opens the craft dialog and fills
            // every slot with the owned parts, so the result name is shown before anything is
            // crafted.
            Tap(run, row.craftButton);
            Assert.True(craft.gameObject.activeSelf);
            Assert.False(GlobalVars.Instance.popUpCraftDecorationsInfo.gameObject.activeSelf);
            Assert.All(craft.slots, t => Assert.NotNull(t.craftPart));
            Assert.True(craft.craftButton.GetActiveState());
            Assert.Equal(Utils.FindDecorNameInLocKit("d3"), craft.resultDecorName.text);

            Tap(run, craft.craftButton.gameObject);
            // Crafting takes several frames, so the test polls, with a limit of 20, until every
            // slot is empty and the message has been counted once.
            Assert.True(run.RunUntil(() => craft.slots.All(t => t.craftPart == null) && crafted == 1, 20));
            Messenger.RemoveListener("craftingDecoration", counted);
            // After crafting, the parts are gone from the inventory and from the grid's first
            // page, and decoration 3 appears once among the decoration items and among the used
            // decorations.
            Assert.Single(GlobalVars.Instance.inventory.GetDecorationItems(), t => t.decor_id == 3);
            Assert.Contains(GlobalVars.Instance.usedDecorations, t => t.decorId == 3);
            Assert.Empty(GlobalVars.Instance.inventory.GetCraftDecorationParts());
            Assert.Empty(craft.grid.gridPages[0].objects);
            // The server's copy of the save can lag behind the in-memory state, so the saved
            // decorations and parts are polled rather than read at once.
            Assert.True(run.RunUntil(() => SavedGame(run).Decorations.Any(t => t.DecorationId == 3) && SavedGame(run).CraftParts.Count == 0));
            Assert.Contains(3, SavedGame(run).UsedDecorations);
        }
    }

    [Fact]
    public void PartsOfDifferentRaritiesAreABadRecipeAndCraftNothing()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                // Decorations 3 and 21 are of different rarities, so their parts cannot make one
                // recipe.
                AddPart(save, 3, PartType.firstPart, 0, 0);
                AddPart(save, 21, PartType.general, 2, 0);
            });
            CraftDialog craft = OpenCraft(run, office);
            // Drag stands in for the player's drag, putting each part in a slot: here slots 0 and
            // 1.
            Drag(run, Part(3, PartType.firstPart), 0);
            Drag(run, Part(21, PartType.general), 1);

            // A mixed recipe shows the bad recipe text and disables crafting; the third slot is
            // captioned as closed and its collider is off, so nothing can be dropped there.
            Assert.Equal(Utils.FindTextInLocKit("menu_craft_badrecipe"), craft.resultDecorName.text);
            Assert.False(craft.craftButton.GetActiveState());
            Assert.Equal(Utils.FindTextInLocKit("menu_craft_xslot"), craft.slots[2].slotCaption.text);
            Assert.False(craft.slots[2].slotObj.GetComponent<Collider>().enabled);
            // Nothing is consumed: both parts stay in the inventory and the two decorations of a
            // new studio are still the only decoration items.
            Assert.Equal(2, GlobalVars.Instance.inventory.GetCraftDecorationParts().Count());
            Assert.Equal(2, GlobalVars.Instance.inventory.GetDecorationItems().Count());
        }
    }

    [Fact]
    public void FourCommonPartsTransmuteForMoneyIntoANewPart()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                // The IsTransmuteAvailable flag is what unlocks the transmute page; the
                // locked-page test leaves it unset.
                save.Flags["IsTransmuteAvailable"] = true;
                for (int i = 0; i < 4; i++)
                {
                    // Parts of decorations 3 to 6 go to cells x = 0, 2, 4 and 6 of row 0, e.g. i =
                    // 2 gives decoration 5 at (4, 0).
                    AddPart(save, 3 + i, PartType.firstPart, 2 * i, 0);
                }
            });
            CraftDialog craft = OpenCraft(run, office);
            int money = GlobalVars.Instance.money;
            // The transmute page uses the same slots as crafting, so the four drags below fill
            // slots 0 to 3.
            Tap(run, craft.transmutePageButton.gameObject);
            Assert.True(craft.TransmuteBackground.activeSelf);
            Assert.False(craft.LockedTransmute.activeSelf);
            for (int i = 0; i < 4; i++)
            {
                Drag(run, Part(3 + i, PartType.firstPart), i);
            }
            Assert.True(craft.transmuteButton.GetActiveState());
            // Four common parts show a transmute price of 100, the amount then taken from the
            // money.
            Assert.Equal("100", craft.transmutePriceMesh.text);

            Tap(run, craft.transmuteButton.gameObject);
            // The cast makes both sides int, so the int overload of Assert.Equal compares them.
            Assert.Equal(money - 100, (int)GlobalVars.Instance.money);
            Assert.True(run.RunUntil(() => craft.slots.All(t => t.craftPart == null), 20));
            // Transmuting consumes all four parts and yields exactly one part of common rarity,
            // placed on the grid's first page.
            CraftDecorationPart made = GlobalVars.Instance.inventory.GetCraftDecorationParts().Single();
            Assert.Equal(RarityLevel.common, made.rarity);
            Assert.Contains(made.gridObj, craft.grid.gridPages[0].objects);
            Assert.True(run.RunUntil(() => SavedGame(run).CraftParts.Count == 1));
            // The saved part carries the same decoration id as the one made in memory, tying the
            // save to the result.
            Assert.Equal(made.decor_id, SavedGame(run).CraftParts[0].DecorationId);
            Assert.Equal(money - 100, SavedGame(run).Studio.Money);
        }
    }

    [Fact]
    public void BeforeItsResearchTheTransmutePageIsLocked()
    {
        using (var run = new GameRun())
        {
            // Without the transmute flag in the save, the transmute page shows its locked panel
            // instead of its slots.
            CraftDialog craft = OpenCraft(run, StudioWithCraftOffice(run));
            Tap(run, craft.transmutePageButton.gameObject);
            Assert.True(craft.TransmuteBackgroundDecor.activeSelf);
            Assert.True(craft.LockedTransmute.activeSelf);
        }
    }

    [Fact]
    public void PagingPastTheLastGridPageBuysANewPageWithStars()
    {
        using (var run = new GameRun())
        {
            CraftDialog craft = OpenCraft(run, StudioWithCraftOffice(run));
            int stars = GlobalVars.Instance.popcorn;
            // Paging right from the only grid page offers to buy a second one for 10 stars instead
            // of moving.
            Tap(run, craft.rightObject);
            Assert.True(craft.buyPageButton.activeSelf);
            Assert.Equal("10", craft.buyPageMesh.text);
            Assert.Single(craft.grid.gridPages);

            // Buying adds the page, moves to it (index 1), hides the offer and raises the next
            // page's shown price to 20.
            Tap(run, craft.buyPageButton);
            Assert.Equal(2, craft.grid.gridPages.Count);
            Assert.Equal(1, craft.grid.pageIndex);
            Assert.False(craft.buyPageButton.activeSelf);
            Assert.Equal("20", craft.buyPageMesh.text);
            Assert.Equal(stars - 10, (int)GlobalVars.Instance.popcorn);
            // The number of bought pages is kept in the "craft_pages" counter of the save.
            Assert.True(run.RunUntil(() => SavedGame(run).Counters["craft_pages"] == 1));

            // Loading again rebuilds the game from the server's save, so two pages here show that
            // the bought page comes back from that counter.
            Assert.True(run.StartAndLoad());
            Assert.Equal(2, GlobalVars.Instance.popUpCraftDecorations.grid.gridPages.Count);
        }
    }

    [Fact]
    public void ATappedPartIsSoldForMoneyAndLeavesTheGrid()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                // Two second parts of decoration 3 at (0, 0) and (2, 0), so the set window counts
                // 2 of that kind.
                AddPart(save, 3, PartType.secondPart, 0, 0);
                AddPart(save, 3, PartType.secondPart, 2, 0);
            });
            CraftDialog craft = OpenCraft(run, office);
            PopUpCraftSet set = GlobalVars.Instance.popUpCraftSet;
            int money = GlobalVars.Instance.money;
            CraftDecorationPart part = Part(3, PartType.secondPart);
            // Tapping a part in the grid opens the set window for its decoration; index 1 of its
            // count, sell and button lists is the second part.
            Tap(run, part.gameObject);
            Assert.True(set.gameObject.activeSelf);
            Assert.Equal(Utils.FindTextInDecorationsLocKit("d3"), set.decorName.text);
            Assert.Equal("2", set.countMeshes[1].text);
            Assert.True(set.buttonsSellParts[1].activeSelf);
            // Only kinds the player owns show a sell button: there is no first part, so button 0
            // stays hidden.
            Assert.False(set.buttonsSellParts[0].activeSelf);
            Assert.Equal("100", set.sellMeshes[1].text);

            // Selling one part pays 100, drops the count from 2 to 1 and removes one part from
            // both the inventory and the grid's first page.
            Tap(run, set.buttonsSellParts[1]);
            Assert.Equal(money + 100, (int)GlobalVars.Instance.money);
            Assert.Equal("1", set.countMeshes[1].text);
            Assert.Single(GlobalVars.Instance.inventory.GetCraftDecorationParts());
            Assert.Single(craft.grid.gridPages[0].objects);
            Assert.True(run.RunUntil(() => SavedGame(run).CraftParts.Count == 1));
            Assert.Equal(money + 100, SavedGame(run).Studio.Money);
        }
    }

    [Fact]
    public void ATappedGeneralPartIsSoldFromTheGeneralPartsWindow()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                // General parts are not tied to a part slot of the decoration, so tapping one
                // opens the separate general-parts window.
                AddPart(save, 3, PartType.general, 0, 0);
                AddPart(save, 3, PartType.general, 2, 0);
            });
            CraftDialog craft = OpenCraft(run, office);
            PopUpCraftGeneralSet set = GlobalVars.Instance.popUpCraftGeneralSet;
            int money = GlobalVars.Instance.money;
            Tap(run, Part(3, PartType.general).gameObject);
            Assert.True(set.gameObject.activeSelf);
            // The general window has three counts; both saved general parts fall under the first,
            // giving 2, 0, 0.
            Assert.Equal(new[] { "2", "0", "0" }, set.CountMeshesTextList.Select(t => t.text));
            Assert.True(set.ButtonsSellPartsList[0].activeSelf);
            Assert.Equal("100", set.SellMeshesTextList[0].text);

            // Selling from the first entry pays 100 and leaves one part in the count, on the grid
            // and in the save.
            Tap(run, set.ButtonsSellPartsList[0]);
            Assert.Equal(money + 100, (int)GlobalVars.Instance.money);
            Assert.Equal("1", set.CountMeshesTextList[0].text);
            Assert.Single(craft.grid.gridPages[0].objects);
            Assert.True(run.RunUntil(() => SavedGame(run).CraftParts.Count == 1));
        }
    }

    [Fact]
    public void AUsedDecorationIsBoughtBackWithStarsFromTheCatalogue()
    {
        using (var run = new GameRun())
        {
            // Putting decoration 5 in UsedDecorations makes it one the player has had before,
            // which is what makes it eligible for buying back.
            CraftOfficeStage office = StudioWithCraftOffice(run, save => save.UsedDecorations.Add(5));
            // The setting is switched on after loading but before the catalogue is opened, so the
            // rows built on the next tap show buy buttons.
            SettingsManager.Instance.ShowBuyDecorationsButton = true;
            int stars = GlobalVars.Instance.popcorn;
            Tap(run, office.gameObject);
            DecorationInfo row = RowOf(5);
            Assert.True(row.buyDecorationButton.activeSelf);
            Assert.Equal("10", row.buyDecorationPriceText.text);
            // Decoration 1 is owned and not in the used list, so its row offers no purchase.
            Assert.False(RowOf(1).buyDecorationButton.activeSelf);

            // Buying costs 10 stars, adds decoration 5 to the inventory, shows the reward popup
            // and refreshes the row to count 1 with its buy button hidden.
            Tap(run, row.buyDecorationButton);
            Assert.Equal(stars - 10, (int)GlobalVars.Instance.popcorn);
            Assert.Single(GlobalVars.Instance.inventory.GetDecorationItems(), t => t.decor_id == 5);
            Assert.True(GlobalVars.Instance.popUpRewardItem.gameObject.activeSelf);
            Assert.Equal("1", RowOf(5).decorationCountTextMesh.text);
            Assert.False(RowOf(5).buyDecorationButton.activeSelf);
            Assert.True(run.RunUntil(() => SavedGame(run).Decorations.Any(t => t.DecorationId == 5)));
            Assert.Equal(stars - 10, SavedGame(run).Studio.Popcorn);
        }
    }

    [Fact]
    public void ACrowbarBoughtInTheGachaOpensACrateWithAPartForTheInventory()
    {
        using (var run = new GameRun())
        {
            // OfficeLevel3 raises the main office so that the row of decoration 3 shows an active
            // gacha button.
            CraftOfficeStage office = StudioWithCraftOffice(run, OfficeLevel3);
            PopUpGacha gacha = GlobalVars.Instance.popUpGacha;
            int money = GlobalVars.Instance.money;
            Tap(run, office.gameObject);
            DecorationInfo row = RowOf(3);
            Assert.True(row.openGachaButton.GetActiveState());
            Tap(run, row.openGachaButton.gameObject);
            Assert.True(gacha.gameObject.activeSelf);
            Assert.Equal(Utils.FindTextInLocKit("gacha_header_open"), gacha.TitleText.text);
            // The shown price comes from Helper.GetCostView(1000), the same formatting the popup
            // uses, so the test does not depend on how 1000 is written.
            Assert.Equal(Helper.GetCostView(1000), gacha.PriceText.text);
            // The crate's scroll lists four decorations.
            Assert.Equal(4, gacha.DecorationsScrollParent.childCount);

            // Buying a crowbar takes 1000 money, holds one crowbar and switches the title to the
            // bought text.
            Tap(run, gacha.BuyCrowbarButton);
            Assert.Equal(money - 1000, (int)GlobalVars.Instance.money);
            Assert.Equal(1, gacha.CrowbarsCount);
            Assert.Equal(Utils.FindTextInLocKit("gacha_header_bought"), gacha.TitleText.text);
            Assert.Equal("1", gacha.Box.CrowbarsCountText.text);

            // The first tap opens the crate and shows the reward; the second tap on the opened
            // crate moves the part into the inventory, uses up the crowbar and shows the broken
            // title.
            Tap(run, gacha.Box.ClosedBox);
            Assert.True(gacha.Box.OpenedBox.activeSelf);
            Assert.True(GlobalVars.Instance.popUpRewardItem.gameObject.activeSelf);
            Tap(run, gacha.Box.OpenedBox);
            Assert.Single(GlobalVars.Instance.inventory.GetCraftDecorationParts());
            Assert.Equal(0, gacha.CrowbarsCount);
            Assert.Equal(Utils.FindTextInLocKit("gacha_header_broken"), gacha.TitleText.text);
            Assert.True(run.RunUntil(() => SavedGame(run).CraftParts.Count == 1));
            Assert.Equal(money - 1000, SavedGame(run).Studio.Money);
            // Both the money spent and the crowbar count of zero are checked in the server's save.
            Assert.Equal(0, SavedGame(run).Crowbars);
        }
    }

    [Fact]
    public void ShortOfMoneyTheGachaOpensTheBuyMenuAndChargesNothing()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                OfficeLevel3(save);
                // Money of 100 is below the crowbar's price of 1000.
                save.Studio.Money = 100;
            });
            PopUpGacha gacha = GlobalVars.Instance.popUpGacha;
            Tap(run, office.gameObject);
            Tap(run, RowOf(3).openGachaButton.gameObject);
            Tap(run, gacha.BuyCrowbarButton);
            // Short of money, the need-more-money popup opens and neither the money nor the
            // crowbar count changes.
            Assert.True(GlobalVars.Instance.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(100, (int)GlobalVars.Instance.money);
            Assert.Equal(0, gacha.CrowbarsCount);
        }
    }

    [Fact]
    public void APartForAFullGridWaitsInTheRearrangeSlotAndCanBeSoldThere()
    {
        using (var run = new GameRun())
        {
            CraftOfficeStage office = StudioWithCraftOffice(run, save =>
            {
                // Thirty parts of two cells fill the grid's one page.
                for (int i = 0; i < 30; i++)
                {
                    // i runs from 0 to 29: x = i % 10 gives 0 to 9 and y = i / 10 * 2 gives 0, 2
                    // or 4, e.g. i = 23 lands at (3, 4).
                    AddPart(save, 3, PartType.firstPart, i % 10, i / 10 * 2);
                }
            });
            PopUpGacha gacha = GlobalVars.Instance.popUpGacha;
            PopUpRearrange rearrange = GlobalVars.Instance.popUpRearrange;
            CraftDialog craft = GlobalVars.Instance.popUpCraftDecorations;
            Tap(run, office.gameObject);
            Tap(run, RowOf(3).openGachaButton.gameObject);
            Tap(run, gacha.BuyCrowbarButton);
            Tap(run, gacha.Box.ClosedBox);
            Tap(run, gacha.Box.OpenedBox);

            // With the grid full, the crate's part is kept in partToRearrange instead of the
            // inventory, which still holds only the 30 saved parts.
            CraftDecorationPart waiting = GlobalVars.Instance.partToRearrange;
            Assert.NotNull(waiting);
            Assert.True(rearrange.gameObject.activeSelf);
            Assert.Equal(30, GlobalVars.Instance.inventory.GetCraftDecorationParts().Count());
            Assert.DoesNotContain(waiting, GlobalVars.Instance.inventory.GetCraftDecorationParts());

            // OK on the rearrange popup opens the craft dialog with the waiting part shown in its
            // rearrange slot.
            Tap(run, rearrange.OkButton);
            Assert.True(craft.gameObject.activeSelf);
            Assert.True(craft.rearrangeSlot.activeSelf);
            Assert.Equal(waiting, craft.rearrangePart);
            // The part's rarity is not fixed by the test, so the expected price is read from the
            // costs entry for that rarity.
            int money = GlobalVars.Instance.money, price = GlobalVars.Instance.itemsCostsList[(int)waiting.rarity].hardValSellPrice;
            // Selling from the rearrange slot pays that price, empties the slot and hides it,
            // leaving the inventory at 30.
            Tap(run, craft.sellRearrangePartButton);
            Assert.Equal(money + price, (int)GlobalVars.Instance.money);
            Assert.Null(craft.rearrangePart);
            Assert.False(craft.rearrangeSlot.activeSelf);
            Assert.Equal(30, GlobalVars.Instance.inventory.GetCraftDecorationParts().Count());
        }
    }

    [Fact]
    public void WithEnoughAchievementStarsTheLotteryOpensAStudioDecorationThatBoostsRevenue()
    {
        using (var run = new GameRun())
        {
            // Three collected achievements count as three stars, enough for the first lottery.
            StudioWithCraftOffice(run, save => Vanity(save, 3));
            DecorationsPanel panel = OpenStudioDecorations(run);
            VanityLottery lottery = panel.VanityLottery;
            Tap(run, panel.LotteryButton);
            Assert.True(lottery.ActiveVanity.activeSelf);
            Assert.False(lottery.NotActiveVanity.activeSelf);
            // The first tier needs 3 stars and is passed, so the bar starts the second tier, of 6,
            // at "0 / 6".
            Assert.Equal("0 / 6", lottery.ProgressBarText.text);

            // Starting the lottery deals three cards, each with its pick button shown.
            Tap(run, lottery.ActivateVanityButton);
            Assert.True(lottery.VanityInProccess.activeSelf);
            VanityCard[] cards = lottery.VanityInProccess.GetComponentsInChildren<VanityCard>();
            // Three of the decorations of the office's genres (comedy and drama: 1, 3, 8 and 9).
            Assert.Equal(3, cards.Length);
            Assert.All(cards, t => Assert.Contains((int)t.StudioDecoration.Id, new[] { 1, 3, 8, 9 }));
            Assert.All(cards, t => Assert.True(t.PickButton.activeSelf));
            StudioDecorationBalance picked = cards[0].StudioDecoration;

            // Picking a card opens that decoration, empties the offered ids, closes the lottery
            // and returns to the decorations panel.
            Tap(run, cards[0].PickButton);
            Assert.Contains(picked.Id, GlobalVars.Instance.OpenedStudioDecorations);
            Assert.Empty(GlobalVars.Instance.VanityStudioDecorationIds);
            Assert.False(lottery.gameObject.activeSelf);
            Assert.True(panel.gameObject.activeSelf);

            // Chosen for its part of the studio, it boosts the revenue of films of its genre.
            DecorationButton part = new[] { panel.BackgroundDecorationButton, panel.SkyDecorationButton, panel.GroundDecorationButton, panel.FenceDecorationButton }
                // The two arrays are parallel: the index of the picked decoration's type picks its
                // button, e.g. a Sky decoration gives index 1 and SkyDecorationButton.
                [new[] { StudioDecorationType.Background, StudioDecorationType.Sky, StudioDecorationType.Ground, StudioDecorationType.Fence }.ToList().IndexOf(picked.Type)];
            Tap(run, part.gameObject);
            SelectDecorationPanel select = GlobalVars.Instance.popUpAchievements.SelectDecorationPanel;
            // The selection panel lists opened decorations of that part as cards; Single requires
            // exactly one card for the picked id.
            VanityCard choice = select.cardsParent.GetComponentsInChildren<VanityCard>().Single(t => t.StudioDecoration.Id == picked.Id);
            Assert.True(choice.PickButton.activeSelf);
            Tap(run, choice.PickButton);
            // Picking makes it the active decoration for its type, renames the panel button and is
            // written to the save under the type's name.
            Assert.Equal((int)picked.Id, (int)GlobalVars.Instance.ActiveStudioDecorations[picked.Type]);
            Assert.Equal(Utils.FindTextInLocKit("decor_" + picked.Id), part.DecorationNameText.text);
            Assert.True(run.RunUntil(() => SavedGame(run).ActiveStudioDecorations.ContainsKey(picked.Type.ToString())));
            Assert.Equal(new[] { (int)picked.Id }, SavedGame(run).OpenedStudioDecorations);
        }
    }

    [Fact]
    public void WithTooFewAchievementStarsTheLotteryStaysInactive()
    {
        using (var run = new GameRun())
        {
            // Two stars fall short of the first tier of 3.
            StudioWithCraftOffice(run, save => Vanity(save, 2));
            DecorationsPanel panel = OpenStudioDecorations(run);
            Tap(run, panel.LotteryButton);
            Assert.True(panel.VanityLottery.NotActiveVanity.activeSelf);
            Assert.False(panel.VanityLottery.ActiveVanity.activeSelf);
            // The bar shows the stars gathered within the tier, "2 / 3", and the lottery stays
            // inactive.
            Assert.Equal("2 / 3", panel.VanityLottery.ProgressBarText.text);
        }
    }

    [Fact]
    public void WhenFewerThanThreeDecorationsFitTheOfficesTheLotteryOffersThoseThereAre()
    {
        using (var run = new GameRun())
        {
            StudioWithCraftOffice(run, save =>
            {
                Vanity(save, 19);
                // Decorations 1 and 3 are already opened, leaving only 8 and 9 of the four that
                // fit the office's genres.
                save.OpenedStudioDecorations.AddRange(new[] { 1, 3 });
            });
            DecorationsPanel panel = OpenStudioDecorations(run);
            VanityLottery lottery = panel.VanityLottery;
            Tap(run, panel.LotteryButton);
            Assert.True(lottery.ActiveVanity.activeSelf);
            // Tiers of 3, 6 and 10 stars are passed with 19: the bar starts the last tier, of 15.
            Assert.Equal("0 / 15", lottery.ProgressBarText.text);

            Tap(run, lottery.ActivateVanityButton);
            VanityCard[] cards = lottery.VanityInProccess.GetComponentsInChildren<VanityCard>();
            // Only two cards are dealt; sorting the ids makes the check independent of card order.
            Assert.Equal(new[] { 8, 9 }, cards.Select(t => (int)t.StudioDecoration.Id).OrderBy(t => t));
        }
    }

    [Fact]
    public void TheFirstLotteryLeadsWithTheBackgroundAndTheNextOffersItNoMore()
    {
        using (var run = new GameRun())
        {
            StudioWithCraftOffice(run, save =>
            {
                Vanity(save, 9);
                // Removing the trigger that Vanity adds makes this the player's first lottery.
                save.TutorialInfo.ShownTriggers.Remove("VanityFirstOpenShowed");
            });
            DecorationsPanel panel = OpenStudioDecorations(run);
            VanityLottery lottery = panel.VanityLottery;
            Tap(run, panel.LotteryButton);
            Tap(run, lottery.ActivateVanityButton);
            VanityCard[] cards = lottery.VanityInProccess.GetComponentsInChildren<VanityCard>();
            // The first lottery puts decoration 2 on the first card.
            Assert.Equal(2, (int)cards[0].StudioDecoration.Id);
            Tap(run, cards[0].PickButton);

            // Two lotteries are due with 9 stars; the second draws from the offices' genres alone.
            Tap(run, panel.LotteryButton);
            Assert.True(lottery.ActiveVanity.activeSelf);
            Tap(run, lottery.ActivateVanityButton);
            cards = lottery.VanityInProccess.GetComponentsInChildren<VanityCard>();
            Assert.Equal(3, cards.Length);
            Assert.All(cards, t => Assert.Contains((int)t.StudioDecoration.Id, new[] { 1, 3, 8, 9 }));
        }
    }

    // Achievements whose stars were collected, and a script writers' office of the first two genres.
    private static void Vanity(GameSaveData save, int stars)
    {
        // Each star is one achievement type, from 0 upward, at tier 1 with its reward taken, so
        // the number of achievements equals stars.
        for (int i = 0; i < stars; i++)
        {
            save.Achievements.Add(new AchievementUnlockedInfo { AchievementType = (AchievementType)i, TierLevelAchieved = 1, RewardReceived = true });
        }
        // A level 2 script writers' office at X = -1400; its genres are what the lottery draws
        // decorations from.
        save.Buildings.Add(new BuildingSaveInfo { Id = 901, Type = BuildingType.scriptWrittersOffice, Level = 2, X = -1400f });
        // Marking the first-open trigger as shown skips the first-lottery case unless a test
        // removes it again.
        save.TutorialInfo.ShownTriggers.Add("VanityFirstOpenShowed");
    }

    // The main office's menu, its studio decorations button.
    private static DecorationsPanel OpenStudioDecorations(GameRun run)
    {
        // The stage of the main office's first level is the object that opens its menu when
        // tapped.
        MarketingOfficeStage stage = GlobalVars.Instance.mainOffice.buildingLvls[0].GetComponent<MarketingOfficeStage>();
        Tap(run, stage.gameObject);
        Tap(run, stage.popUpMainOffice.GoToStrudioDecorerationButton);
        Assert.True(GlobalVars.Instance.popUpAchievements.gameObject.activeSelf);
        return GlobalVars.Instance.popUpAchievements.DecorationPanel;
    }

    [Fact]
    public void TheSettingFilterArrowsSwitchTheSetsTheCastingScreenLists()
    {
        using (var run = new GameRun())
        {
            // A new studio past its onboarding holds a script, a crew and the sets 1 (adventure) and 2 (war).
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            // The contracts tutorial is completed directly, then two frames let the game settle
            // before the inventory is read.
            GameUIManager.tutorialController.CompleteHangarContractsTutorial();
            run.RunFrames(2);
            // Single fails unless the new studio holds exactly one script.
            Scenario script = GlobalVars.Instance.inventory.GetScenarios().Single();
            Tap(run, GlobalVars.Instance.menuController.buttonMovieHubWeb);
            // The casting is started from the movie hub plane of that script.
            Tap(run, GlobalVars.Instance.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.scenario == script).startCasting);
            PopUpShootNewFilmMenu menu = GlobalVars.Instance.popUpShootNewFilmMenu;
            // Hiring the first director, cameraman and actor found, by tapping each price button,
            // moves the menu on to the decorations step.
            foreach (CharacterType type in new[] { CharacterType.director, CharacterType.cameraman, CharacterType.actor })
            {
                Tap(run, GlobalVars.Instance.allStaff.First(t => t.type == type).GetComponent<FilmStaff>().icon.GetComponent<CharInfo>().buttonPrice);
            }
            Assert.True(menu.DecorationsStepParent.activeSelf);
            RubricatorController filter = menu.DecorationsStepParent.GetComponentInChildren<RubricatorController>();
            // tab gives the name of the one active filter element; sets gives the decoration ids
            // of the listed set buttons, in their order.
            Func<string> tab = () => filter.elements.Single(t => t.activeSelf).name;
            Func<int[]> sets = () => menu.DecorationsScroll.contentContainer.GetComponentsInChildren<SettingButton>().Select(t => (int)t.decor.decor_id).ToArray();
            Assert.Equal("0. All", tab());
            Assert.Equal(new[] { 1, 2 }, sets());

            Tap(run, filter.nextSett);
            Assert.Equal("1. Adventure", tab());
            Assert.Equal(new[] { 1 }, sets());
            Tap(run, filter.nextSett);
            Assert.Equal("2. War", tab());
            Assert.Equal(new[] { 2 }, sets());
            // The third filter matches neither owned set, so the list is empty and the
            // no-decorations note is shown.
            Tap(run, filter.nextSett);
            Assert.Empty(sets());
            Assert.True(menu.NoDecorsInfo.activeSelf);
            // Four taps back from the fourth filter go through 2, 1 and 0, then wrap round to the
            // last, "6. Modern".
            Tap(run, filter.prevSett);
            Tap(run, filter.prevSett);
            Tap(run, filter.prevSett);
            Tap(run, filter.prevSett);
            Assert.Equal("6. Modern", tab());
        }
    }

    private static void OfficeLevel3(GameSaveData save)
    {
        // Both the office building's level and the MainOfficeLevel counter are set to 3.
        save.Buildings.Single(t => t.Type == BuildingType.office).Level = 3;
        save.Counters["MainOfficeLevel"] = 3;
    }

    // The three parts of the decoration and a general part of its rarity, in the craft inventory.
    private static void FullSet(GameSaveData save, int decorId)
    {
        // The four parts sit at x = 0, 2, 4 and 6 of row 0, so they do not share a cell.
        AddPart(save, decorId, PartType.firstPart, 0, 0);
        AddPart(save, decorId, PartType.secondPart, 2, 0);
        AddPart(save, decorId, PartType.thirdPart, 4, 0);
        AddPart(save, decorId, PartType.general, 6, 0);
    }

    // A part in the craft grid's first page at the cell (x, y).
    private static void AddPart(GameSaveData save, int decorId, PartType type, int x, int y)
    {
        // Ids are 9000 plus the list's current length, so successive calls on an empty list give
        // 9000, 9001, 9002 and so on.
        save.CraftParts.Add(new CraftPartSaveInfo { Id = 9000 + save.CraftParts.Count, DecorationId = decorId, PartType = type, CellX = x, CellY = y });
    }

    // A returning player past the tutorial with a craft office, the save changed as given.
    private static CraftOfficeStage StudioWithCraftOffice(GameRun run, Action<GameSaveData> change = null)
    {
        // The first load creates the studio's account on the test server; Single fails unless
        // there is exactly one.
        Assert.True(run.StartAndLoad());
        GameServer.Account account = run.Server.Accounts.Values.Single();
        GameSaveData save = SaveDataJson.Read(JSON.Parse(account.Save));
        save.TutorialInfo.CurrentTutorial = Tutorials.TutorialCompleted;
        // The craft office gets Id 900 and X = -700, apart from the script writers' office that
        // Vanity adds with Id 901.
        save.Buildings.Add(new BuildingSaveInfo { Id = 900, Type = BuildingType.craftOffice, Level = 1, X = -700f });
        // The test's own changes come last, so they can alter anything set above.
        change?.Invoke(save);
        account.Save = SaveDataJson.Write(save);
        // Loading again makes the game start from the edited save instead of the one it wrote
        // first.
        Assert.True(run.StartAndLoad());
        run.RunFrames(5);
        // Single requires exactly one craft office in the loaded studio.
        Construct office = GlobalVars.Instance.allConstructs.Single(t => t.type == BuildingType.craftOffice);
        return office.GetComponentsInChildren<CraftOfficeStage>().Single();
    }

    // The craft dialog, opened from the catalogue.
    private static CraftDialog OpenCraft(GameRun run, CraftOfficeStage office)
    {
        Tap(run, office.gameObject);
        // The craft dialog is reached through the catalogue's own open button, after the tap on
        // the office shows the catalogue.
        Tap(run, GlobalVars.Instance.popUpCraftDecorationsInfo.OpenCraftButton);
        Assert.True(GlobalVars.Instance.popUpCraftDecorations.gameObject.activeSelf);
        return GlobalVars.Instance.popUpCraftDecorations;
    }

    private static CraftDecorationPart Part(int decorId, PartType type)
    {
        // First returns the first matching part and throws if the inventory has none of that
        // decoration and kind.
        return GlobalVars.Instance.inventory.GetCraftDecorationParts().First(t => t.decor_id == decorId && t.typePart == type);
    }

    // What the dialog does when a part is picked up from the grid and dropped on a slot.
    private static void Drag(GameRun run, CraftDecorationPart part, int slot)
    {
        // The dialog's drag state is set up as a drag would leave it: the moving part and its grid
        // object, with the part already lifted off the grid.
        CraftDialog craft = GlobalVars.Instance.popUpCraftDecorations;
        craft.movingObj = part;
        craft.gridObj = part.gridObj;
        craft.grid.RemoveObject(part.gridObj);
        // TryToPutInSlot places the moving part in the given slot; clearing movingObj afterwards
        // ends the drag, and 20 frames let the dialog update its result and buttons.
        craft.TryToPutInSlot(craft.slots[slot].slotObj);
        craft.movingObj = null;
        run.RunFrames(20);
    }

    private static DecorationInfo RowOf(int decorId)
    {
        // Rows are found by their localised decoration name; Single fails if no row or more than
        // one row shows it.
        string name = Utils.FindTextInDecorationsLocKit("d" + decorId);
        return GlobalVars.Instance.popUpCraftDecorationsInfo.DecorationInfoParent.GetComponentsInChildren<DecorationInfo>().Single(t => t.decorationNameTextMesh.text == name);
    }

    private static DecorationInfo Row(PopUpCraftDecorationsInfo catalogue, int index)
    {
        // Rows are named by their index in the catalogue, so the lookup goes by the child's name,
        // e.g. "2" for the third row.
        return catalogue.DecorationInfoParent.transform.FindChild(index.ToString()).GetComponent<DecorationInfo>();
    }

    private static GameSaveData SavedGame(GameRun run)
    {
        // The save is parsed afresh from the server on each call, so repeated calls inside
        // RunUntil see each new write.
        return SaveDataJson.Read(JSON.Parse(run.Server.Accounts.Values.Single().Save));
    }

    private static void Tap(GameRun run, GameObject target)
    {
        // A tap is a broadcast of the target object to the "Tap on target" listeners, followed by
        // two frames so the handlers and the UI can respond.
        Messenger<GameObject>.Broadcast("Tap on target", target);
        run.RunFrames(2);
    }
}
