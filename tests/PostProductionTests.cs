/*
 * Integration tests that play the studio's post-production through the same taps and frames a
 * player's session would use, then check the game objects and the save the server ends up holding.
 * StartStudio is called first in every test: it starts the game once, rewrites the account's save
 * JSON, and starts again so the game loads that edited state. ShootFilm and StartShooting shoot
 * films in the hangar to get a film onto the finish screen, and ApplyFirstEffect carries one
 * through the VFX apply screen. Every step goes through Tap, which broadcasts the game's tap
 * message and runs frames. Results are read from the GlobalVars singleton and from SavedStudio,
 * which polls the server's copy of the save. Tests sharing the xUnit collection "Game" run one
 * after another, since they share this global game state.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.Game.scripts;
using UnityEngine;
using Xunit;

// Post-production and marketing: the movie hub, visual effects in the VFX office, finishing them, the
// office's contracts, and the card deck's marketing and boost cards. Each test starts a studio past the
// onboarding as a returning player does: the first start makes the account, its save gets the studio's
// state, and the game starts again from that save; films are shot in the studio's hangar.
[Collection("Game")]
public class PostProductionTests
{
    /// <summary>
    /// Builds four hub planes at once: one film in the VFX office, one ready to release, one shot
    /// but not collected, and the empty plane for a new film.
    /// </summary>
    [Fact]
    public void TheMovieHubShowsEachFilmInItsStageWithItsActions()
    {
        // The edit adds two copies of the onboarding's script, so the inventory holds three
        // scripts.
        using (GameRun run = StartStudio(save => AddScripts(save, 2)))
        {
            GlobalVars g = GlobalVars.Instance;
            List<Scenario> scripts = g.inventory.GetScenarios().ToList();
            // The first film goes into the VFX office through its finish screen. The second is
            // only collected, and exit closes its finish screen, so it waits as ready to release.
            FilmItem inPostProduction = ShootFilm(run, scripts[0]);
            ApplyFirstEffect(run);
            FilmItem ready = ShootFilm(run, scripts[1]);
            Tap(run, g.popUpFinishFilm.ExitButton);
            // The third shoot is left at its check mark and never tapped, so it stays in the hub's
            // finishFilm state rather than becoming a collected film.
            FilmMaking hangar = StartShooting(run, scripts[2]);
            Assert.True(run.RunUntil(() => hangar.checkMark.activeInHierarchy));

            Tap(run, g.menuController.buttonMovieHubWeb);

            Assert.True(g.popUpMovieHub.gameObject.activeSelf);
            List<MovieHubPlane> planes = g.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().ToList();
            // Three films plus the one clear plane for starting a new film.
            Assert.Equal(4, planes.Count);
            // This plane is matched by its script, not by a film item, because its film was never
            // collected.
            MovieHubPlane shot = planes.Single(p => p.scenario == scripts[2]);
            Assert.Equal(MovieHubStates.finishFilm, shot.planeState);
            Assert.Equal(scripts[2].name, shot.nameMesh.text);
            Assert.True(shot.finishFilmingButton.activeInHierarchy);
            MovieHubPlane vfx = planes.Single(p => p.filmItem == inPostProduction);
            Assert.Equal(MovieHubStates.makingVFX, vfx.planeState);
            Assert.Equal(Utils.FindTextInLocKit("menu_mh_vfx"), vfx.eventTitle.text);
            Assert.True(vfx.timer.transform.parent.gameObject.activeInHierarchy);
            // The office's remaining time is a float, and truncating it can land one second below
            // what the timer text shows. For example, 59.6 becomes 59 while the text may read 60,
            // so both whole seconds are accepted.
            int timeLeft = (int)(float)Office().time;
            Assert.Contains(vfx.timer.text, new[] { Utils.FormatIntToUsualTimeString(timeLeft), Utils.FormatIntToUsualTimeString(timeLeft + 1) });
            Assert.True(vfx.speedUpButton.activeInHierarchy);
            MovieHubPlane readyPlane = planes.Single(p => p.filmItem == ready);
            Assert.Equal(MovieHubStates.readyToRelease, readyPlane.planeState);
            Assert.True(readyPlane.release.activeInHierarchy);
            // No marketing cards are added in this test, so the marketing start shows its inactive
            // sprite, while the VFX start is usable.
            Assert.True(readyPlane.startVFX.activeInHierarchy);
            Assert.False(readyPlane.startVFXInactiveSprite.activeSelf);
            Assert.True(readyPlane.startMarketingInactiveSprite.activeSelf);
            // The plane shows the budget with its digit groups separated by spaces through
            // ToNumberWithSpaces.
            Assert.Equal(Utils.ToNumberWithSpaces(ready.budget.ToString()), readyPlane.budgetMesh.text);
            MovieHubPlane newFilm = planes.Single(p => p.planeState == MovieHubStates.clear);
            Assert.True(newFilm.startScripting.activeInHierarchy);
            Assert.Equal(Utils.FindTextInLocKit("menu_mh_newfilm"), newFilm.nameMesh.text);

            // Tapping the plane's finish-filming button leads to the same finish screen as tapping
            // the hangar's check mark, and it closes the hub.
            Tap(run, shot.finishFilmingButton);

            Assert.False(g.popUpMovieHub.gameObject.activeSelf);
            Assert.True(g.popUpFinishFilm.gameObject.activeSelf);
            Assert.Equal(scripts[2].name, g.popUpFinishFilm.FilmNameText.text);
        }
    }

    /// <summary>
    /// Follows one effect from the finish screen to a running office: trends, artist assignment,
    /// charge, save, and restoration after a restart.
    /// </summary>
    [Fact]
    public void ApplyingEffectsChargesTheirBudgetAndTheOfficeStartsOnTheFilm()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            // Without AddScripts the studio has only the onboarding's script, so Single holds.
            FilmItem film = ShootFilm(run, g.inventory.GetScenarios().Single());
            int budget = film.budget;
            Assert.True(g.popUpFinishFilm.VfxButton.GetComponent<TapOnElement>().GetActiveState());

            Tap(run, g.popUpFinishFilm.VfxButton);

            PopUpApplyVfx apply = g.popUpApplyVfx;
            Assert.True(apply.gameObject.activeSelf);
            Assert.False(g.popUpFinishFilm.gameObject.activeSelf);
            Assert.Contains(film, g.inventory.GetFilms());
            // A level-1 office has one effect slot, and nothing is assigned yet.
            Assert.Equal(Utils.FindTextInLocKit("menu_vfx_slots") + " 0/1", apply.SpecialEffectsCountText.text);
            CardInfo card = Card(apply, 1);
            Assert.Equal(Utils.FindTextInLocKit("menu_vfx_id1"), card.VfxNameText.text);
            Assert.False(card.ErrorPlane.activeSelf);
            // Effect 2 is not in the save's openVfxIds here, so its card shows the error plane.
            // The tests that add it to openVfxIds find its assign button shown instead.
            Assert.True(Card(apply, 2).ErrorPlane.activeSelf);

            // Changing the trends costs its price and gives every card another genre.
            int money = g.money;
            FilmGenres genre = card.CurrentFilmGenre;
            Tap(run, apply.ButtonChangeTrends);
            // The price comes from the balance params, so this check holds whatever value is
            // configured.
            Assert.Equal(money - (int)g.globalVarsBalanceParams.VfxRefreshTrendsCostInDollars, (int)g.money);
            // Only the first card's genre is compared before and after the change.
            Assert.NotEqual(genre, card.CurrentFilmGenre);

            Tap(run, card.AssignButton);
            PopUpAssingToVfxCard assign = apply.PopUpAssingToVfxCard;
            Assert.True(assign.gameObject.activeSelf);
            List<UniversalMiniPlane> artists = assign.StaffPlaneParent.GetComponentsInChildren<UniversalMiniPlane>(true).ToList();
            // StartStudio adds exactly two post-production workers, and inactive planes are
            // counted too.
            Assert.Equal(2, artists.Count);
            FilmStaff artist = artists[0].staff;
            Assert.Equal(CharacterType.postProdWorker, artist.Type);
            // The artist is assigned by tapping the plane's "Move In Button" child, and the assign
            // popup closes.
            Tap(run, artists[0].transform.FindChild("Move In Button").gameObject);

            Assert.False(assign.gameObject.activeSelf);
            // Price and minutes come from the same game methods the screen uses. The checks below
            // therefore test that the screen shows and charges them, not the formulas themselves.
            int price = artist.icon.GetComponent<CharInfo>().GetVFXPrice(film.FilmTier);
            int minutes = assign.GetStaffMinutes(1, artist, film, Office().lvl);
            Assert.True(card.StaffPlane.gameObject.activeSelf);
            Assert.False(card.AssignButton.activeSelf);
            Assert.Equal(Utils.FindTextInLocKit("menu_vfx_slots") + " 1/1", apply.SpecialEffectsCountText.text);
            Assert.Equal(Helper.GetCostView(price), apply.PriceText.text);
            // GetStaffMinutes gives minutes and the screen shows seconds, so for example 5 minutes
            // is shown as the time for 300 seconds.
            Assert.Equal(Utils.FormatIntToUsualTimeString(minutes * 60), apply.TimeText.text);
            money = g.money;

            Tap(run, apply.AcceptButton);

            Assert.False(apply.gameObject.activeSelf);
            // The price moves from the studio's money into the film's budget. For example, with a
            // budget of 1000 and a price of 300, money drops by 300 and the budget becomes 1300.
            Assert.Equal(money - price, (int)g.money);
            Assert.Equal(budget + price, (int)film.budget);
            PostProdOfficeStage office = Office();
            Assert.True(office.busy);
            Assert.Same(film, office.film);
            Assert.Same(office, film.vfxOffice);
            Assert.Equal(new[] { artist }, office.postProdWorkers);
            Assert.False(artist.canBeUsed);
            Assert.True(office.timer.activeInHierarchy);
            // office.time counts down in seconds from minutes * 60. Up to two seconds may pass
            // during the taps' frames.
            Assert.InRange((float)office.time, minutes * 60 - 2, minutes * 60);
            // The save keeps numbers as strings, so money and budget are compared as text. The
            // film entry is found by its id.
            JsonNode saved = SavedStudio(run, s => (string)s["studio"]["money"] == (money - price).ToString());
            Assert.Equal((budget + price).ToString(), (string)saved["films"].AsArray().Single(t => (string)t["id"] == film.id.ToString())["budget"]);

            // The next start finds the office still on the film, with its artist and effect.
            bool fullEffect = office.CardEffectsList.Single().FullEffect;
            int artistId = artist.pc.Id;
            Assert.True(run.StartAndLoad());
            office = Office();
            Assert.True(office.busy);
            Assert.Equal(film.id, office.film.id);
            Assert.Same(office, office.film.vfxOffice);
            Assert.Equal(artistId, office.postProdWorkers.Single().pc.Id);
            Assert.False(office.postProdWorkers.Single().canBeUsed);
            Assert.Equal((1, fullEffect), (office.CardEffectsList.Single().CardId, office.CardEffectsList.Single().FullEffect));
            // The restart takes more frames than a tap, so ten seconds of slack are allowed.
            // fullTime is kept in minutes while time is in seconds.
            Assert.InRange((float)office.time, minutes * 60 - 10, minutes * 60);
            Assert.Equal(minutes, (int)(float)office.fullTime);
        }
    }

    /// <summary>
    /// Speeds up the office with popcorn, finishes the effect from the hub, and checks the
    /// modifiers and save the release leaves on the film.
    /// </summary>
    [Fact]
    public void FinishingPostProductionPutsTheCardsEffectsOnTheFilm()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            FilmItem film = ShootFilm(run, g.inventory.GetScenarios().Single());
            FilmStaff artist = ApplyFirstEffect(run);
            PostProdOfficeStage office = Office();
            bool fullEffect = office.CardEffectsList.Single().FullEffect;
            VfxBalanceParams effect = g.vfxBalanceParams.Single(t => t.Id == 1);
            int exp = artist.exp;
            Tap(run, g.menuController.buttonMovieHubWeb);
            MovieHubPlane plane = g.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.filmItem == film);
            int stars = g.popcorn;
            // The plane's premium text is the popcorn price of the speed-up, and exactly that
            // amount is expected to leave g.popcorn.
            int speedUpPrice = int.Parse(plane.premMesh.text);

            Tap(run, plane.speedUpButton);

            Assert.Equal(stars - speedUpPrice, (int)g.popcorn);
            Assert.Equal(MovieHubStates.finishVfx, plane.planeState);
            Assert.True(office.checkMark.activeSelf);
            Assert.True(plane.finishVfxPart.activeSelf);

            Tap(run, plane.finishVfxButton);

            PopUpFinishVfx finish = office.popUpFinishVfx;
            Assert.False(g.popUpMovieHub.gameObject.activeSelf);
            Assert.True(finish.gameObject.activeSelf);
            Assert.Equal(film.name, finish.FilmNameText.text);
            FinishVfxCard result = finish.VfxCardScrollParent.GetComponentsInChildren<FinishVfxCard>(true).Single();
            Assert.Equal(Utils.FindTextInLocKit("menu_vfx_id1"), result.CardNameText.text);
            // A partial effect gives half the dollar revenue with integer division. For example, a
            // RevDoll of 15 shows 7, and a full effect shows 15.
            int revenue = fullEffect ? effect.RevDoll : effect.RevDoll / 2;
            Assert.Equal(Utils.FindTextInLocKit("menu_card_revenue").Replace("#", revenue.ToString()), result.MovieRevenueText.text);
            // The finish screen's crew list holds the same FilmStaff object that was assigned.
            Assert.Same(artist, finish.CrewScrollParent.GetComponentsInChildren<UniversalMiniPlane>(true).Single().staff);
            Assert.True(finish.ReleaseButton.activeSelf);

            Tap(run, finish.ReleaseButton);

            Assert.False(finish.gameObject.activeSelf);
            // Releasing ends the office's hold on the film, frees the artist and marks the film's
            // VFX as done.
            Assert.True(film.doneVFX);
            Assert.Null(film.vfxOffice);
            Assert.False(office.busy);
            Assert.True(artist.canBeUsed);
            float multiplier = fullEffect ? 1f : 0.5f;
            // Each modifier is 1 plus the percentage scaled by the multiplier. For example, a
            // RevDoll of 10 on a partial effect gives 1 + 10 * 0.5 / 100 = 1.05, compared to four
            // decimals.
            Assert.Equal(1f + effect.RevDoll * multiplier / 100f, (float)film.budgetToTakeModificator, 4);
            Assert.Equal(1f + effect.RevMovieMagic * multiplier / 100f, (float)film.movieMagicToTakeModificator, 4);
            Assert.Equal(new[] { 1 }, film.usedVfxCardsList);
            // Either more exp or a level above 1 counts as the artist having gained experience.
            Assert.True(artist.exp > exp || artist.lvl > 1);
            Assert.True(g.popUpMovieHub.gameObject.activeSelf);
            // Polls until the server's save has the film marked doneVfx. The used card list is
            // saved as "1", and the VFX office's postProduction entry is empty once it is free.
            JsonNode saved = SavedStudio(run, s => s["films"].AsArray().Any(t => (string)t["id"] == film.id.ToString() && (string)t["doneVfx"] == "true"));
            Assert.Equal("1", (string)saved["films"].AsArray().Single(t => (string)t["id"] == film.id.ToString())["vfxCards"][0]);
            Assert.Null(saved["buildings"].AsArray().Single(t => (string)t["type"] == "postproduction")["postProduction"]);
        }
    }

    /// <summary>
    /// Runs a client's VFX contract from offer to collected reward: no charge at accept, completion
    /// at the check mark, payment at the next tap on the client.
    /// </summary>
    [Fact]
    public void AVfxContractPaysTheClientsRewardOnceTheOfficeIsDone()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            PostProdOfficeStage office = Office();
            VfxContract client = g.ContractersInVfxList.Single();
            // A client only gets a contract after some time has passed, so the test waits until it
            // has one and is free.
            Assert.True(run.RunUntil(() => client.VfxContractData != null && client.IsContracterFree()));
            VfxContractData contract = client.VfxContractData;

            Tap(run, client.gameObject);

            PopUpScenarioContracts offer = g.popUpScenarioContracts;
            Assert.True(offer.gameObject.activeSelf);
            Assert.Equal(Utils.FindTextInLocKit("menu_contract_v_header"), offer.TitleText.text);
            // The offer shows the contract's dollar and movie magic totals through GetCostView.
            Assert.Equal(Helper.GetCostView((int)contract.RewardDollarTotal), offer.MoneyText.text);
            Assert.Equal(Helper.GetCostView((int)contract.RewardMovieMagicTotal), offer.MovieMagicText.text);
            Assert.True(offer.IsReadyToDoItPlane.activeSelf);
            Tap(run, offer.IsReadyToDoItPlaneOkButton);
            PopUpApplyVfx apply = g.popUpApplyVfx;
            Assert.True(apply.gameObject.activeSelf);
            // Contract work has its trend-change button hidden.
            Assert.False(apply.ButtonChangeTrends.activeSelf);
            // The contract fixes the effect, so the card is chosen by the contract's VfxId.
            CardInfo card = Card(apply, (int)contract.VfxId);
            Tap(run, card.AssignButton);
            UniversalMiniPlane artistPlane = apply.PopUpAssingToVfxCard.StaffPlaneParent.GetComponentsInChildren<UniversalMiniPlane>(true).First();
            FilmStaff artist = artistPlane.staff;
            Tap(run, artistPlane.transform.FindChild("Move In Button").gameObject);
            int money = g.money;
            Tap(run, apply.AcceptButton);

            // Contract effects charge the studio nothing at accept.
            Assert.Equal(money, (int)g.money);
            Assert.True(office.busy);
            Assert.True(office.IsForContract);
            Assert.False(client.IsContracterFree());
            // fullTime in minutes times 60 has to equal the contract's TimeInSeconds, truncated to
            // whole seconds.
            int seconds = (int)((float)office.fullTime * 60);
            Assert.Equal(seconds, (int)contract.TimeInSeconds);
            int artistExp = artist.exp;
            // The contract's timer is run out by frames of game time, up to 4000, instead of
            // waiting for the real clock.
            Assert.True(RunFramesUntil(() => office.checkMark.activeInHierarchy, 4000));
            // The check mark frees the office and marks the contract complete, but pays nothing
            // yet.
            Tap(run, office.checkMark);
            Assert.False(office.busy);
            Assert.True(client.IsContractCompleted);
            Assert.True(client.ContractDone.activeSelf);
            Assert.True(artist.exp > artistExp || artist.lvl > 1);
            money = g.money;
            int movieMagic = g.movieMagic;
            int studioExp = g.exp;
            int studioLevel = g.studioLvl;

            // The second tap on the client collects the reward. The wait ends only when both money
            // and movie magic have changed.
            Tap(run, client.gameObject);
            Assert.True(run.RunUntil(() => g.money != money && g.movieMagic != movieMagic));

            Assert.Equal(money + (int)contract.RewardDollarTotal, (int)g.money);
            Assert.Equal(movieMagic + (int)contract.RewardMovieMagicTotal, (int)g.movieMagic);
            // Studio exp grows by GetExpForAnyAction for the contract's seconds, and a studio
            // level-up is accepted instead.
            Assert.True(g.exp == studioExp + Utils.GetExpForAnyAction(seconds) || g.studioLvl > studioLevel);
            Assert.Null(client.VfxContractData);
            Assert.False(client.IsContracterFree());
            // Polls until the server's save holds the same money and movie magic as the game.
            SavedStudio(run, s => (string)s["studio"]["money"] == ((int)g.money).ToString() && (string)s["studio"]["movieMagic"] == ((int)g.movieMagic).ToString());
        }
    }

    /// <summary>
    /// Two marketing cards, one sharing the film's genre and one not, are used on a fresh film. The
    /// test checks the summed modifiers, that both cards leave the deck, and the save.
    /// </summary>
    [Fact]
    public void MarketingCardsRaiseTheFilmsTakingsAndAreUsedUp()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            PopUpCardDeck deck = g.popUpCardDeck;
            // Card 5 lists Comedy and the onboarding's film is Comedy, so it applies in full. Card
            // 9 lists neither genre and is halved.
            MarketingCardInfo matching = deck.AddNewCard(5, MarketingCardType.Marketing, new List<FilmGenres> { FilmGenres.Comedy, FilmGenres.Drama });
            MarketingCardInfo other = deck.AddNewCard(9, MarketingCardType.Marketing, new List<FilmGenres> { FilmGenres.Action, FilmGenres.Horror });
            FilmItem film = ShootFilm(run, g.inventory.GetScenarios().Single());
            Assert.Equal(FilmGenres.Comedy, film.genre);

            Tap(run, g.popUpFinishFilm.MarketingButton);

            Assert.True(deck.gameObject.activeSelf);
            Assert.True(deck.MarketingMenu.gameObject.activeSelf);
            Assert.False(deck.HolderNoMarketingCards.gameObject.activeSelf);
            Assert.Equal(2, deck.MarketingCardsList.Count);
            Assert.Equal(Utils.FindTextInLocKit("menu_card_m_id5_name"), matching.TitleText.text);
            MarketingCardsBalanceParams full = g.marketingCardsBalanceParams.Single(t => t.Id == 5);
            MarketingCardsBalanceParams halved = g.marketingCardsBalanceParams.Single(t => t.Id == 9);
            // A card that doesn't match the film's genre gives half its movie magic, rounded up.
            // For example, 7 shows as ceil(3.5) = 4, in the red color.
            int otherMovieMagic = (int)Math.Ceiling(halved.RevMovieMagic * 0.5f);
            Assert.Equal(Utils.FindTextInLocKit("menu_card_moviemagic").Replace("#", otherMovieMagic.ToString()), other.EffectText.text);
            Assert.Equal((Color)Constants.ColorConstants.MarketingCardsRedColor, other.EffectText.color);
            // Accept stays hidden until a card has been used.
            Assert.False(deck.AcceptButton.activeSelf);

            Tap(run, matching.UseButton);
            Tap(run, other.UseButton);
            Assert.True(matching.AssignedImage.activeSelf);
            Tap(run, deck.AcceptButton);
            Assert.True(run.RunUntil(() => !deck.gameObject.activeSelf));

            // The halved card's dollars are rounded up the same way. For example, 10 + ceil(15 *
            // 0.5) = 18 gives a budget modifier of 1.18, while the PR-cards modifier holds only
            // 0.18.
            int revenue = full.RevDoll + (int)Math.Ceiling(halved.RevDoll * 0.5f);
            int movieMagic = full.RevMovieMagic + otherMovieMagic;
            Assert.Equal(1f + revenue / 100f, (float)film.budgetToTakeModificator, 4);
            Assert.Equal(revenue / 100f, (float)film.budgetToTakePrCardsModificator, 4);
            Assert.Equal(1f + movieMagic / 100f, (float)film.movieMagicToTakeModificator, 4);
            Assert.True(film.doneMarketing);
            Assert.Equal(new[] { 5, 9 }, film.usedMarketingCardsList);
            Assert.Empty(deck.MarketingCardsList);
            // A destroyed Unity object compares as false, so this checks that the used card's
            // object is gone.
            Assert.False(matching);
            Assert.True(g.popUpMovieHub.gameObject.activeSelf);
            JsonNode saved = SavedStudio(run, s => s["films"].AsArray().Any(t => (string)t["id"] == film.id.ToString() && (string)t["doneMarketing"] == "true"));
            JsonNode savedFilm = saved["films"].AsArray().Single(t => (string)t["id"] == film.id.ToString());
            Assert.Equal(new[] { "5", "9" }, savedFilm["marketingCards"].AsArray().Select(t => (string)t));
            Assert.Empty(saved["deckCards"].AsArray());
            // budgetMod is saved as text and parsed with the invariant culture, so a decimal point
            // reads the same under any locale.
            Assert.Equal(1f + revenue / 100f, float.Parse((string)savedFilm["budgetMod"], System.Globalization.CultureInfo.InvariantCulture), 4);
        }
    }

    /// <summary>
    /// With an empty deck the finish screen's marketing button is disabled, and the deck shows its
    /// holder instead of the card menu.
    /// </summary>
    [Fact]
    public void WithoutMarketingCardsTheDeckShowsItsEmptyHolder()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            FilmItem film = ShootFilm(run, g.inventory.GetScenarios().Single());
            PopUpCardDeck deck = g.popUpCardDeck;

            // The finish screen's marketing button can't be tapped; the deck it opens shows the holder.
            Assert.False(g.popUpFinishFilm.MarketingButton.GetComponent<BoxCollider>().enabled);
            Assert.True(g.popUpFinishFilm.MarketingButtonInactiveSprite.activeSelf);
            // The button's collider is off and Tap would fail, so the deck is opened directly for
            // this film.
            deck.ShowMenu(film, false);
            run.RunFrames(5);

            Assert.True(deck.HolderNoMarketingCards.gameObject.activeSelf);
            Assert.False(deck.MarketingMenu.gameObject.activeSelf);
            Assert.False(deck.AcceptButton.activeSelf);
            // Tapping the holder only closes the deck and leaves the film's marketing not done.
            Tap(run, deck.HolderNoMarketingCards.gameObject);
            Assert.False(deck.gameObject.activeSelf);
            Assert.False(film.doneMarketing);
        }
    }

    /// <summary>
    /// Uses a boost card from the deck opened through the hub, checks the timed effect it becomes,
    /// then restarts and finds the boost, the leftover boost card and the marketing card restored.
    /// </summary>
    [Fact]
    public void AStudioBoostCardBecomesATimedBoostAndClosingTheDeckBringsBackTheHub()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            PopUpCardDeck deck = g.popUpCardDeck;
            // Boost card id 1 becomes an EnergyDrink boost, and the second boost card is there to
            // be left over.
            MarketingCardInfo marketing = deck.AddNewCard(1, MarketingCardType.Marketing);
            deck.AddNewCard(1, MarketingCardType.Boost);
            deck.AddNewCard(1, MarketingCardType.Boost);
            FilmItem film = ShootFilm(run, g.inventory.GetScenarios().Single());
            Tap(run, g.popUpFinishFilm.ExitButton);
            Tap(run, g.menuController.buttonMovieHubWeb);
            MovieHubPlane plane = g.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.filmItem == film);
            // Opened from the hub's plane, the deck shows that studio boost cards are available
            // and hides the hub.
            Tap(run, plane.startMarketing);
            Assert.False(g.popUpMovieHub.gameObject.activeSelf);
            Assert.True(deck.StudioBoostCardsAvailableState.activeSelf);

            Tap(run, deck.StudioBoostCardsAvailableState);

            Assert.True(deck.StudioBoostMenu.gameObject.activeSelf);
            Assert.False(deck.MarketingMenu.gameObject.activeSelf);
            BoostCardInfo card = deck.BoostCardsList.First();
            Assert.Equal(BoostCardType.EnergyDrink, card.BoostCardType);
            int minutes = card.TimeInMinutes;
            Tap(run, card.UseButton);
            // Using a card turns it into a BoostCardEffect in g.boostCards on a later frame, so
            // the test waits for it.
            Assert.True(run.RunUntil(() => g.boostCards.Count == 1));

            BoostCardEffect boost = g.boostCards.Single();
            Assert.Equal(BoostCardType.EnergyDrink, boost.CardType);
            Assert.Equal(MarketingCardLevel.Bronze, boost.CardLevel);
            Assert.Equal(20, boost.GetEffectToCharacter());
            Assert.Single(deck.BoostCardsList);
            int timeLeft = boost.TimeToEndInSeconds;
            // The effect starts at the card's minutes times 60 seconds, and one second may already
            // have passed.
            Assert.InRange(timeLeft, minutes * 60 - 1, minutes * 60);
            run.RunFrames(100);
            // 100 frames are expected to take between one and two seconds off the boost's
            // remaining time.
            Assert.InRange((int)boost.TimeToEndInSeconds, timeLeft - 2, timeLeft - 1);

            // The deck was opened from the hub, so closing it brings the hub back.
            Tap(run, deck.ExitButtonStudioBoost);

            Assert.False(deck.gameObject.activeSelf);
            Assert.True(g.popUpMovieHub.gameObject.activeSelf);

            // The next start has the running boost, the boost card left and the marketing card with its genres.
            timeLeft = boost.TimeToEndInSeconds;
            NewSaveManager.SaveGameInfos();
            SavedStudio(run, s => s["boosts"].AsArray().Count == 1);
            List<FilmGenres> genres = marketing.CardGenresList.ToList();
            Assert.True(run.StartAndLoad());
            // GlobalVars.Instance is read again after the restart rather than kept from before it.
            g = GlobalVars.Instance;
            BoostCardEffect restored = g.boostCards.Single();
            Assert.Equal((BoostCardType.EnergyDrink, MarketingCardLevel.Bronze), (restored.CardType, restored.CardLevel));
            // The remaining time may lose up to ten seconds across the restart.
            Assert.InRange((int)restored.TimeToEndInSeconds, timeLeft - 10, timeLeft);
            Assert.Equal(BoostCardType.EnergyDrink, g.popUpCardDeck.BoostCardsList.Single().BoostCardType);
            MarketingCardInfo kept = g.popUpCardDeck.MarketingCardsList.Single();
            Assert.Equal(1, (int)kept.CardId);
            Assert.Equal(genres, kept.CardGenresList);
        }
    }

    /// <summary>
    /// With the office's only slot taken, the second effect's assign button shows the max-effects
    /// holder instead of the artist list.
    /// </summary>
    [Fact]
    public void AFullEffectListShowsItsHolderInsteadOfTheArtists()
    {
        // A VFX office of level 2 works on one effect; its second effect is researched.
        using (GameRun run = StartStudio(save =>
        {
            // This edits the VFX office added by StartStudio, the only building of type
            // "postproduction".
            save["buildings"].AsArray().Single(t => (string)t["type"] == "postproduction")["level"] = "2";
            save["openVfxIds"] = new JsonArray("2");
        }))
        {
            GlobalVars g = GlobalVars.Instance;
            ShootFilm(run, g.inventory.GetScenarios().Single());
            // Without accept, the apply screen stays open with card 1 holding its artist.
            ApplyFirstEffect(run, false);
            PopUpApplyVfx apply = g.popUpApplyVfx;
            CardInfo second = Card(apply, 2);
            Assert.True(second.AssignButton.activeSelf);

            Tap(run, second.AssignButton);

            // The slot count stays at 1/1, so no artist list opens.
            Assert.True(apply.HolderMaxVfx.activeSelf);
            Assert.False(apply.PopUpAssingToVfxCard.gameObject.activeSelf);
            Assert.Equal(Utils.FindTextInLocKit("menu_vfx_slots") + " 1/1", apply.SpecialEffectsCountText.text);
        }
    }

    /// <summary>
    /// Two slots but only one artist: once that artist is on card 1, assigning card 2 opens the
    /// no-free-staff notice.
    /// </summary>
    [Fact]
    public void WithoutAFreeArtistTheNoStaffNoticeOpens()
    {
        // A VFX office of level 3 works on two effects, but the studio has one artist.
        using (GameRun run = StartStudio(save =>
        {
            save["buildings"].AsArray().Single(t => (string)t["type"] == "postproduction")["level"] = "3";
            save["openVfxIds"] = new JsonArray("2");
            // StartStudio appends both artists to the end of the staff list and edit runs after
            // that, so this removes the second artist.
            save["staff"].AsArray().Remove(save["staff"].AsArray().Last());
        }))
        {
            GlobalVars g = GlobalVars.Instance;
            ShootFilm(run, g.inventory.GetScenarios().Single());
            ApplyFirstEffect(run, false);
            PopUpApplyVfx apply = g.popUpApplyVfx;
            // A level-3 office shows two slots, one of them taken.
            Assert.Equal(Utils.FindTextInLocKit("menu_vfx_slots") + " 1/2", apply.SpecialEffectsCountText.text);

            Tap(run, Card(apply, 2).AssignButton);

            Assert.True(g.popUpNoFreeStaff.gameObject.activeSelf);
            Assert.False(apply.PopUpAssingToVfxCard.gameObject.activeSelf);
            Assert.False(apply.HolderMaxVfx.activeSelf);
        }
    }

    /// <summary>
    /// With too little money, accepting opens the buy menu and leaves money, budget and office
    /// untouched.
    /// </summary>
    [Fact]
    public void EffectsBeyondTheStudiosMoneyOpenTheBuyMenuAndChargeNothing()
    {
        // edit runs after StartStudio sets 20000, so the money becomes 100.
        using (GameRun run = StartStudio(save => save["studio"]["money"] = "100"))
        {
            GlobalVars g = GlobalVars.Instance;
            FilmItem film = ShootFilm(run, g.inventory.GetScenarios().Single());
            int budget = film.budget;
            ApplyFirstEffect(run, false);
            PopUpApplyVfx apply = g.popUpApplyVfx;

            // The apply screen stays open behind the need-more-money popup.
            Tap(run, apply.AcceptButton);

            Assert.Equal(100, (int)g.money);
            Assert.Equal(budget, (int)film.budget);
            Assert.False(Office().busy);
            Assert.True(apply.gameObject.activeSelf);
            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
        }
    }

    /// <summary>
    /// Once the only client's job is done but not collected, the office's contracts button shows
    /// the no-contract error instead of an offer.
    /// </summary>
    [Fact]
    public void WithNoFreeClientTheOfficeShowsTheNoContractError()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            PostProdOfficeStage office = Office();
            VfxContract client = g.ContractersInVfxList.Single();
            // The contract is started from the office's select popup rather than from the client.
            Assert.True(run.RunUntil(() => client.VfxContractData != null && client.IsContracterFree()));
            Tap(run, office.gameObject);
            PopUpSelectFilmForVfx select = g.popUpSelectFilmForVfx;
            Assert.True(select.gameObject.activeSelf);
            Assert.True(select.SelectAction.activeSelf);
            Tap(run, select.ContractsButton);
            Assert.True(g.popUpScenarioContracts.gameObject.activeSelf);
            // The client's job done but its reward not yet collected.
            Tap(run, g.popUpScenarioContracts.IsReadyToDoItPlaneOkButton);
            PopUpApplyVfx apply = g.popUpApplyVfx;
            Tap(run, Card(apply, (int)client.VfxContractData.VfxId).AssignButton);
            Tap(run, apply.PopUpAssingToVfxCard.StaffPlaneParent.GetComponentsInChildren<UniversalMiniPlane>(true).First().transform.FindChild("Move In Button").gameObject);
            Tap(run, apply.AcceptButton);
            // The same frame-driven wait as the contract test, since the contract's timer can run
            // longer than RunUntil would allow.
            Assert.True(RunFramesUntil(() => office.checkMark.activeInHierarchy, 4000));
            Tap(run, office.checkMark);
            Assert.True(client.IsContractCompleted);

            // Tapping the office again reopens the select popup. The client's reward stays
            // uncollected, so no new contract is offered.
            Tap(run, office.gameObject);
            Tap(run, select.ContractsButton);

            Assert.True(g.popUpError.gameObject.activeSelf);
            Assert.False(g.popUpScenarioContracts.gameObject.activeSelf);
            Assert.Equal(Utils.FindTextInLocKit("menu_building_nocontract_error"), g.popUpError.ErrorTextMesh.text);
        }
    }

    /// <summary>
    /// Single fails the test unless exactly one post-production building exists, and its stage is
    /// searched in its children.
    /// </summary>
    private static PostProdOfficeStage Office()
    {
        return GlobalVars.Instance.allConstructs.Single(c => c.type == BuildingType.postproduction).GetComponentInChildren<PostProdOfficeStage>();
    }

    /// <summary>
    /// Cards sit in three scroll lists, and inactive ones are included. Single fails on a missing
    /// or duplicated id.
    /// </summary>
    private static CardInfo Card(PopUpApplyVfx apply, int id)
    {
        return new[] { apply.BasicEffectsScrollParent, apply.CharactersScrollParent, apply.AdvancedCgiScrollParent }
            .SelectMany(t => t.GetComponentsInChildren<CardInfo>(true)).Single(t => t.CardId == id);
    }

    // On the shown finish-film screen: the VFX button, the first effect card given the first artist, and
    // (with accept) the apply screen's accept. Gives the artist.
    private static FilmStaff ApplyFirstEffect(GameRun run, bool accept = true)
    {
        // Expects the finish-film screen to be shown, because the first tap is on its VFX button.
        GlobalVars g = GlobalVars.Instance;
        Tap(run, g.popUpFinishFilm.VfxButton);
        PopUpApplyVfx apply = g.popUpApplyVfx;
        Tap(run, Card(apply, 1).AssignButton);
        // The first artist plane is used. Its staff is read after the tap, while the plane object
        // is still held here.
        UniversalMiniPlane plane = apply.PopUpAssingToVfxCard.StaffPlaneParent.GetComponentsInChildren<UniversalMiniPlane>(true).First();
        Tap(run, plane.transform.FindChild("Move In Button").gameObject);
        if (accept)
        {
            Tap(run, apply.AcceptButton);
        }
        return plane.staff;
    }

    // Starts shooting the script in the studio's hangar with its crew, as the shoot menu's start does.
    private static FilmMaking StartShooting(GameRun run, Scenario script)
    {
        // The first hangar is used for every shoot.
        GlobalVars g = GlobalVars.Instance;
        FilmMaking hangar = g.allConstructs.First(c => c.type == BuildingType.hangar).GetComponentInChildren<FilmMaking>();
        // The crew is the first staff member of each needed type in allStaff.
        FilmStaff Crew(CharacterType type) => g.allStaff.First(t => t.type == type).GetComponent<FilmStaff>();
        // The same computed time is passed twice to the hangar.
        int time = Utils.GetScriptingOrFilmingTime(script.shootTimeInSeconds);
        hangar.SetParamsForStartCast(Crew(CharacterType.director), Crew(CharacterType.cameraman), new List<FilmStaff> { Crew(CharacterType.actor) },
            new List<int> { 1 }, script, new List<DecorationsInfoAfterFilmMaking>(), script.price, time, time, 0, false, 0);
        // Two frames let the hangar start the shoot before callers wait on its check mark.
        run.RunFrames(2);
        return hangar;
    }

    // Shoots the script and collects the film at the hangar's check mark: the finish screen shows it.
    private static FilmItem ShootFilm(GameRun run, Scenario script)
    {
        // The check mark shows only once the shoot has ended, and tapping it collects the film.
        FilmMaking hangar = StartShooting(run, script);
        Assert.True(run.RunUntil(() => hangar.checkMark.activeInHierarchy));
        Tap(run, hangar.checkMark);
        Assert.True(GlobalVars.Instance.popUpFinishFilm.gameObject.activeSelf);
        // hangar.film is the film just collected, which the finish screen now shows.
        return hangar.film;
    }

    // A returning player's studio past the onboarding and the quests that open the contracts: the starting
    // crew, the onboarding's script and the buildings, a scriptwriters office, a VFX office and two VFX
    // artists, 20000 dollars and 100 popcorn; edit changes the save before the game loads it.
    private static GameRun StartStudio(Action<JsonNode> edit = null)
    {
        // The first start creates the server account, which Single then finds.
        var run = new GameRun();
        Assert.True(run.StartAndLoad());
        var account = run.Server.Accounts.Values.Single();
        // The first start's onboarding gives the studio its first script; the save keeps it.
        NewSaveManager.SaveGameInfos();
        // Waits until the server's save has a script in it, which the test recognizes by the
        // "shootTime" text.
        Assert.True(run.RunUntil(() => account.Save != null && account.Save.Contains("shootTime")));
        JsonNode save = JsonNode.Parse(account.Save);
        // Marking the tutorial as completed and listing the quests as done lets the restart skip
        // the onboarding.
        save["tutorial"]["current"] = "TutorialCompleted";
        save["studio"]["money"] = "20000";
        save["studio"]["popcorn"] = "100";
        save["completedQuests"] = new JsonArray("1", "2", "3", "4", "5", "6", "7", "8", "17");
        // The first building in the save is raised to level 2.
        save["buildings"][0]["level"] = "2";
        AddBuilding(save, BuildingType.scriptWrittersOffice, 2);
        AddBuilding(save, BuildingType.postproduction, 1);
        foreach (string name in new[] { "Vera Fox", "Max Hale" })
        {
            // Each artist is a copy of the first staff entry, parsed from its JSON text, because a
            // JsonNode can have only one parent. The new id, name and type make it a separate
            // post-production worker.
            JsonNode artist = JsonNode.Parse(save["staff"][0].ToJsonString());
            artist["id"] = NextId(save).ToString();
            artist["name"] = name;
            artist["type"] = "postProdWorker";
            artist["visuals"] = "3";
            save["staff"].AsArray().Add(artist);
        }
        // edit runs last, so a test's changes override any value set above.
        edit?.Invoke(save);
        account.Save = save.ToJsonString();
        // The second start loads the edited save from the server, and two frames let it settle.
        Assert.True(run.StartAndLoad());
        run.RunFrames(2);
        return run;
    }

    // More written scripts like the first one.
    private static void AddScripts(JsonNode save, int count)
    {
        // Each copy is parsed from the first script's JSON with a fresh id and the names "Script
        // 2", "Script 3" and so on.
        for (int i = 0; i < count; i++)
        {
            JsonNode script = JsonNode.Parse(save["scripts"][0].ToJsonString());
            script["id"] = NextId(save).ToString();
            script["name"] = "Script " + (i + 2);
            save["scripts"].AsArray().Add(script);
        }
    }

    private static void AddBuilding(JsonNode save, BuildingType type, int level)
    {
        // Values are written as strings like the rest of the save. x grows with the id, so each
        // added building gets its own x.
        int id = NextId(save);
        save["buildings"].AsArray().Add(new JsonObject
        {
            ["id"] = id.ToString(), ["type"] = type.ToString(), ["level"] = level.ToString(), ["x"] = (700 * id).ToString(), ["y"] = "0",
            ["z"] = "0", ["underConstruction"] = "false", ["timeToBuild"] = "0", ["fullTimeToBuild"] = "0", ["trailerSlots"] = "1"
        });
    }

    private static int NextId(JsonNode save)
    {
        // Raises the save's lastId so new ids can't clash with ones the game already gave. For
        // example, a lastId of "41" becomes "42" and 42 is returned.
        int id = int.Parse((string)save["lastId"]) + 1;
        save["lastId"] = id.ToString();
        return id;
    }

    // Runs at most count frames of game time until done holds, without waiting for the clock.
    private static bool RunFramesUntil(Func<bool> done, int count)
    {
        // done is checked before each frame, so nothing runs if it already holds.
        for (int i = 0; i < count && !done(); i++)
        {
            EngineLoop.Frame();
        }
        // The final check decides the result, so a condition met on the last frame still counts.
        return done();
    }

    // The save the server holds once it satisfies done.
    private static JsonNode SavedStudio(GameRun run, Func<JsonNode, bool> done)
    {
        var account = run.Server.Accounts.Values.Single();
        // The save is parsed again on each check, and the one returned is parsed after the wait
        // ends.
        Assert.True(run.RunUntil(() => done(JsonNode.Parse(account.Save)), 10));
        return JsonNode.Parse(account.Save);
    }

    // A tap as the player makes it: only on a shown button whose collider is on.
    private static void Tap(GameRun run, GameObject button)
    {
        // A tap on a hidden object fails the test with the button's name.
        Assert.True(button.activeInHierarchy, button.name + " is not shown");
        // An object with no colliders passes this check, since Assert.All accepts an empty list.
        Assert.All(button.GetComponents<Collider>(), c => Assert.True(c.enabled, button.name + " can't be tapped"));
        // The game's tap message is broadcast with the button, and twenty frames run so the game
        // can act on it before the caller checks.
        Messenger<GameObject>.Broadcast("Tap on target", button);
        run.RunFrames(20);
    }
}
