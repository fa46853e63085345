/*
 * Drives the running game through taps and checks both the live objects and the JSON save held by
 * the in-process server. Every test builds its studio with StartStudio, which edits the server's
 * save before a second start, and acts only through Tap, which refuses hidden or collider-less
 * buttons and then lets twenty frames pass. Persistence is checked through SavedStudio, which
 * polls the server's save until a predicate holds, so the game's saving is waited for rather than
 * assumed. Amounts are traced from the start's 20000 dollars, 100 popcorn and four staff unless a
 * test's edit changes them.
 */
using System;
using System.Linq;
using System.Text.Json.Nodes;
using Assets.Game.scripts;
using PopUps.Shop;
using UnityEngine;
using Xunit;

// The crew: hiring from the shop's résumés, résumé slots, the head-hunter filter and the paid
// refresh, training, firing and the actors' trailers. Each test starts a studio past the onboarding
// as a returning player does: the first start makes the account, its save gets the studio's state,
// and the game starts again from that save.
[Collection("Game")]
public class StaffTests
{
    [Fact]
    public void HiringACandidateFromTheShopChargesItsPriceAndAddsThePerson()
    {
        // A résumé time of 100 keeps the current résumés in the shop, so the crew tab shows
        // candidates rather than the head-hunter filter.
        using (GameRun run = StartStudio(save => save["shop"]["resumesTimeLeft"] = "100"))
        {
            GlobalVars g = GlobalVars.Instance;
            int hired = 0;
            Callback onHire = () => hired++;
            // Counts hiringCharacter broadcasts; the listener is removed in finally so a failing
            // assert leaves no handler behind for later tests.
            Messenger.AddListener("hiringCharacter", onHire);
            try
            {
                Tap(run, g.menuController.buttonBuildWeb);
                Tap(run, g.popUpShop.tabCrewButton);
                Assert.True(g.popUpShop.crewTabWindow.gameObject.activeInHierarchy);
                HireCrewCard card = g.popUpShop.staffCards[0];
                FilmStaff candidate = card.currPerson.GetComponent<FilmStaff>();
                int price = card.priceForHire;
                int money = g.money;
                // The card formats its price with ToNumberWithSpaces, so the expected text is
                // formatted the same way.
                Assert.Equal(Utils.ToNumberWithSpaces(price.ToString()), card.priceMesh.text);
                Assert.Equal(candidate.name, card.nameMesh.text);
                // A generated name is exactly a first and a last name; the first comes from the
                // list for the candidate's gender, with 0 reading the male list.
                string[] names = candidate.name.Split(' ');
                Assert.Equal(2, names.Length);
                Assert.Contains(names[0], candidate.pc.Gender == 0 ? Textes.namesMale : Textes.namesFemale);
                Assert.Contains(names[1], Textes.lastNames);

                Tap(run, card.buttonBuy);

                Assert.Equal(money - price, (int)g.money);
                Assert.Contains(candidate.pc, g.allStaff);
                Assert.True(candidate.gameObject.activeSelf);
                // After the hire the card hides its buy button and shows its bottom text in its
                // place.
                Assert.False(card.buttonBuy.activeSelf);
                Assert.True(card.textPartBottom.activeSelf);
                Assert.Equal(1, hired);
                // Waits until the server's save holds the new person, then checks that the same
                // save carries the reduced money.
                JsonNode saved = SavedStudio(run, s => StaffIn(s, candidate) != null);
                Assert.Equal((money - price).ToString(), (string)saved["studio"]["money"]);
            }
            finally
            {
                Messenger.RemoveListener("hiringCharacter", onHire);
            }
        }
    }

    [Fact]
    public void TheResumesComeBackOnTheNextStart()
    {
        using (GameRun run = StartStudio(save => save["shop"]["resumesTimeLeft"] = "100"))
        {
            GlobalVars g = GlobalVars.Instance;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, g.popUpShop.tabCrewButton);
            // Keeps the first candidate's id and the second one's name and skills to compare after
            // the restart.
            int hired = g.popUpShop.staffCards[0].currPerson.GetComponent<PersonController>().Id;
            FilmStaff waiting = g.popUpShop.staffCards[1].currPerson.GetComponent<FilmStaff>();
            string name = waiting.name;
            int[] skills = waiting.mainSkill.Select(t => (int)t.skill).ToArray();
            Tap(run, g.popUpShop.staffCards[0].buttonBuy);
            // Five saved staff means the starting four plus this hire reached the server before
            // the restart.
            SavedStudio(run, s => s["staff"].AsArray().Count == 5);

            Assert.True(run.StartAndLoad());
            run.RunFrames(2);
            // GlobalVars.Instance is read again after the restart rather than kept from before it.
            g = GlobalVars.Instance;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, g.popUpShop.tabCrewButton);

            HireCrewCard first = g.popUpShop.staffCards[0];
            HireCrewCard second = g.popUpShop.staffCards[1];
            Assert.True(g.popUpShop.crewTabWindow.gameObject.activeInHierarchy);
            // The hired person stays on the first card, marked as hired, while the second card
            // offers the same unhired candidate with the same skills.
            Assert.Contains(first.currPerson.GetComponent<PersonController>(), g.allStaff);
            Assert.Equal(hired, first.currPerson.GetComponent<PersonController>().Id);
            Assert.True(first.textPartBottom.activeInHierarchy);
            Assert.Equal(name, second.nameMesh.text);
            Assert.Equal(skills, second.currPerson.GetComponent<FilmStaff>().mainSkill.Select(t => (int)t.skill).ToArray());
            Assert.True(second.buttonBuy.activeInHierarchy);
        }
    }

    [Fact]
    public void HiringWithoutEnoughMoneyOpensTheBuyMenuAndChargesNothing()
    {
        using (GameRun run = StartStudio(save =>
        {
            save["shop"]["resumesTimeLeft"] = "100";
            // Fifty dollars is too little for the first card's price, which the unchanged money
            // and staff count then confirm.
            save["studio"]["money"] = "50";
        }))
        {
            GlobalVars g = GlobalVars.Instance;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, g.popUpShop.tabCrewButton);
            HireCrewCard card = g.popUpShop.staffCards[0];

            Tap(run, card.buttonBuy);

            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(50, (int)g.money);
            // The candidate is not activated and the staff stays at the starting four.
            Assert.False(card.currPerson.activeSelf);
            Assert.Equal(4, g.allStaff.Count);
            Assert.True(card.buttonBuy.activeSelf);
        }
    }

    [Fact]
    public void TheNoFreeStaffNoticeOpensTheShopsResumes()
    {
        using (GameRun run = StartStudio(save => save["shop"]["resumesTimeLeft"] = "100"))
        {
            GlobalVars g = GlobalVars.Instance;
            // As the VFX screens show it when no VFX artist is free.
            g.popUpNoFreeStaff.ShowMenu();

            // The OK button leads straight to the shop's crew tab, where both open résumés can be
            // bought.
            Tap(run, g.popUpNoFreeStaff.OkButton);

            Assert.False(g.popUpNoFreeStaff.gameObject.activeSelf);
            Assert.True(g.popUpShop.crewTabWindow.gameObject.activeInHierarchy);
            Assert.All(g.popUpShop.staffCards.Take(2), t => Assert.True(t.buttonBuy.activeInHierarchy));
        }
    }

    [Fact]
    public void UnlockingAResumeSlotChargesItsPriceAndShowsANewCandidate()
    {
        using (GameRun run = StartStudio(save => save["shop"]["resumesTimeLeft"] = "100"))
        {
            GlobalVars g = GlobalVars.Instance;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, g.popUpShop.tabCrewButton);
            // With two slots open, the third card is the locked one and the fourth is hidden.
            HireCrewCard locked = g.popUpShop.staffCards[2];
            Assert.False(g.popUpShop.staffCards[3].gameObject.activeSelf);
            // The third slot's price sits at index 1 of storeStaffSlotsCosts; once it is bought,
            // the fourth card shows index 2.
            int price = g.storeStaffSlotsCosts[1];
            Assert.Equal(price.ToString(), locked.unlockPriceMesh.text);

            Tap(run, locked.lockedCard);

            // Paid from the start's 20000 dollars: a slot price of 5000, say, would leave 15000.
            Assert.Equal(20000 - price, (int)g.money);
            Assert.Equal(3, (int)g.shopStaffSlotsCount);
            Assert.False(locked.lockedCard.activeSelf);
            Assert.True(locked.buttonBuy.activeInHierarchy);
            Assert.Equal(locked.currPerson.name, locked.nameMesh.text);
            HireCrewCard next = g.popUpShop.staffCards[3];
            Assert.True(next.lockedCard.activeInHierarchy);
            Assert.Equal(g.storeStaffSlotsCosts[2].ToString(), next.unlockPriceMesh.text);
            // The slot count is saved as a counter entry, read back with Counter.
            JsonNode saved = SavedStudio(run, s => Counter(s, "shopStaffSlotsCount") == "3");
            Assert.Equal((20000 - price).ToString(), (string)saved["studio"]["money"]);
        }
    }

    [Fact]
    public void TheHeadHunterFilterRerollsTheResumesInTheChosenGenreAndRestartsTheTimer()
    {
        // Without a résumé time set, the crew tab opens on the head-hunter filter instead of the
        // résumé cards.
        using (GameRun run = StartStudio(save => AddBuilding(save, BuildingType.scriptWrittersOffice, 2)))
        {
            GlobalVars g = GlobalVars.Instance;
            PopUpShop shop = g.popUpShop;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, shop.tabCrewButton);
            CrewFilterPopUp filter = shop.crewTabWindow.crewFilterPopUp;
            Assert.True(filter.gameObject.activeInHierarchy);
            Assert.False(shop.crewTabWindow.gameObject.activeSelf);
            CrewFilterButton drama = FilterButton(filter, FilmGenres.Drama);
            // Action's button is closed in this studio while Drama can be chosen.
            Assert.True(FilterButton(filter, FilmGenres.Action).ClosedButton.activeSelf);
            // The price entry is picked by the static Drama counter, clamped to 0..4, so a counter
            // of 7 still reads index 4, the last of the five prices.
            int price = g.headHunterFilterPrices.First(t => t.genre == FilmGenres.Drama && !t.isVfx).prices[Mathf.Clamp(CrewFilterPopUp.dramaCounter, 0, 4)];
            Assert.Equal(Utils.ToNumberWithSpaces(price.ToString()), drama.CoinsText.text);

            // Choosing the genre puts its price on the accept button; accepting pays it in
            // dollars.
            Tap(run, drama.EnableButton);
            Assert.Equal(Utils.ToNumberWithSpaces(price.ToString()), filter.AcceptButtonText.text);
            Tap(run, filter.AcceptButton);

            Assert.Equal(20000 - price, (int)g.money);
            Assert.False(filter.gameObject.activeSelf);
            Assert.True(shop.crewTabWindow.gameObject.activeInHierarchy);
            foreach (HireCrewCard card in shop.staffCards.Take(2))
            {
                Assert.True(card.buttonBuy.activeInHierarchy);
                // Each new candidate has Drama among the genres of its main skills.
                Assert.Contains(FilmGenres.Drama, card.currPerson.GetComponent<FilmStaff>().mainSkill.Select(t => t.genre));
            }
            int timer = g.resumeRefreshTimers.First(t => t.Lvl == g.MainOfficeLevel).Value;
            // shop.time holds the moment the new résumés expire; with the main office's refresh
            // timer T, the taps' frames take under a second, so the remainder lies between T−1 and
            // T.
            Assert.InRange(shop.time - Time.time, timer - 1, timer);
            JsonNode saved = SavedStudio(run, s => (string)s["studio"]["money"] == (20000 - price).ToString());
            Assert.True(float.Parse((string)saved["shop"]["resumesTimeLeft"]) > 0);
            // The save records each candidate's first and second genre, and the first candidate
            // must carry Drama in one of them.
            Assert.Contains("Drama", new[] { (string)saved["shop"]["candidates"][0]["firstGenre"], (string)saved["shop"]["candidates"][0]["secondGenre"] });
        }
    }

    [Fact]
    public void AnUnaffordableRefreshOrFilterOpensTheBuyMenuAndRerollsNothing()
    {
        using (GameRun run = StartStudio(save =>
        {
            // Fifty dollars and one popcorn make both the paid refresh and the Drama filter
            // unaffordable, and a résumé time of 5 lets the résumés run out during the test.
            AddBuilding(save, BuildingType.scriptWrittersOffice, 2);
            save["shop"]["resumesTimeLeft"] = "5";
            save["studio"]["money"] = "50";
            save["studio"]["popcorn"] = "1";
        }))
        {
            GlobalVars g = GlobalVars.Instance;
            PopUpShop shop = g.popUpShop;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, shop.tabCrewButton);
            GameObject candidate = shop.staffCards[0].currPerson;

            // The refresh button opens the paid-refresh message and the head-hunter button
            // confirms it, the same pair the paid-refresh test uses.
            Tap(run, shop.CrewRefreshButton);
            Tap(run, shop.HeadHunterButton);

            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(1, (int)g.popcorn);
            // Assert.Same shows the first card still holds the same candidate object, so nothing
            // was rerolled.
            Assert.Same(candidate, shop.staffCards[0].currPerson);
            Tap(run, g.popUpNeedMoreMoney.ExitButton);

            // The résumés' time runs out: the shop goes over to the filter.
            CrewFilterPopUp filter = shop.crewTabWindow.crewFilterPopUp;
            Assert.True(run.RunUntil(() => filter.gameObject.activeInHierarchy));
            Tap(run, FilterButton(filter, FilmGenres.Drama).EnableButton);

            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            // The genre placeholder staying hidden shows Drama was not chosen.
            Assert.False(filter.ChosenGenrePlaceholder.activeSelf);
            Assert.Equal(50, (int)g.money);
            Assert.Same(candidate, shop.staffCards[0].currPerson);
        }
    }

    [Fact]
    public void TrainingSendsThePersonToTheAcademyAndGivesExperienceWhenTheTimeIsUp()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            // The starting crew has one director; Single fails the test otherwise.
            FilmStaff director = OpenCrewList(run, CharacterType.director).Single();
            EducationCard card = director.icon.GetComponent<EducationCard>();
            // The first level's training parameters apply to this level-1 director.
            TrainingParams training = g.trainingParams.First(t => t.CharLvl == 1);
            // A profession without staff has its tab closed.
            Assert.False(g.popUpHireStaff.typePlanes.Single(t => t.name == "scripter").GetComponent<BoxCollider>().enabled);

            // The educate button opens the choice, whose normal price is shown before
            // startEducation pays it in dollars.
            Tap(run, card.educateButton);
            Assert.Equal(Utils.ToNumberWithSpaces(training.NormalTrainingCost.ToString()), card.usualEducationPriceMesh.text);
            Tap(run, card.startEducation);

            Assert.Equal(20000 - training.NormalTrainingCost, (int)g.money);
            // While training, the director can't be used, is busy and walks inside a building, and
            // the card swaps its button for the timer.
            Assert.False(director.canBeUsed);
            Assert.True(director.pc.busy);
            Assert.Equal(PersMovingStates.moveInsideBuilding, director.pc.state);
            Assert.True(card.timer.activeSelf);
            Assert.False(card.educateButton.activeSelf);
            // The save's educationTimeLeft leaves "0" once the training is under way.
            JsonNode saved = SavedStudio(run, s => (string)StaffIn(s, director)["educationTimeLeft"] != "0");
            Assert.Equal((20000 - training.NormalTrainingCost).ToString(), (string)saved["studio"]["money"]);

            // The frame count turns the training time into steps of 0.02 s with five to spare: a
            // time of 30 would run 1505 frames.
            run.RunFrames((int)(training.NormalTrainingTime / 0.02f) + 5);

            // The normal training's experience is added but stays under the second level.
            Assert.Equal((int)training.NormalTrainingXp, (int)director.exp);
            Assert.Equal(1, (int)director.lvl);
            Assert.True(director.canBeUsed);
            Assert.False(director.pc.busy);
            Assert.False(card.timer.activeSelf);
            Assert.True(card.educateButton.activeSelf);
        }
    }

    [Fact]
    public void PremiumTrainingAndTheSpeedUpFinishAtOnceForPopcorn()
    {
        using (GameRun run = StartStudio(save => save["studio"]["popcorn"] = "1000"))
        {
            GlobalVars g = GlobalVars.Instance;
            FilmStaff director = OpenCrewList(run, CharacterType.director).Single();
            EducationCard card = director.icon.GetComponent<EducationCard>();
            TrainingParams training = g.trainingParams.First(t => t.CharLvl == 1);

            // A timed training sped up for popcorn ends on the next frame.
            Tap(run, card.educateButton);
            Tap(run, card.startEducation);
            // The speed-up price comes from the time left on the card, read right after the
            // training starts.
            int speedUp = Utils.CalculateSpeedUpPrice(card.GetTime());
            Assert.Equal(speedUp.ToString(), card.speedUpPriceMesh.text);
            Tap(run, card.speedUpEducation);

            // Paying popcorn ends the training at once with the normal training's experience.
            Assert.Equal(1000 - speedUp, (int)g.popcorn);
            Assert.Equal((int)training.NormalTrainingXp, (int)director.exp);
            Assert.True(director.canBeUsed);
            Assert.False(card.timer.activeSelf);

            // Premium training: its experience at once, here enough for the next level.
            Tap(run, card.educateButton);
            Tap(run, card.educateForPremium);

            // Premium training costs popcorn only; the dollars spent are still just the first
            // normal training.
            Assert.Equal(1000 - speedUp - training.PremiumTrainingCost, (int)g.popcorn);
            Assert.Equal(20000 - training.NormalTrainingCost, (int)g.money);
            Assert.Equal(2, (int)director.lvl);
            // Crossing a level subtracts its threshold: with normal XP N, premium XP P and level
            // 2's threshold L from CharacterLevelsBalanceParams[1], the director keeps N+P−L, e.g.
            // 100+300−250=150.
            Assert.Equal(training.NormalTrainingXp + training.PremiumtrainingXp - g.CharacterLevelsBalanceParams[1].Exp, (int)director.exp);
            Assert.True(director.canBeUsed);
            // Waits for level 2 to reach the server's save.
            SavedStudio(run, s => (string)StaffIn(s, director)["level"] == "2");
        }
    }

    [Fact]
    public void TrainingBeyondTheAcademysLevelShowsTheAcademyError()
    {
        // Puts the first saved staff entry at level 10, far past what the level-1 academy from
        // StartStudio trains.
        using (GameRun run = StartStudio(save => save["staff"][0]["level"] = "10"))
        {
            FilmStaff director = OpenCrewList(run, CharacterType.director).Single();
            EducationCard card = director.icon.GetComponent<EducationCard>();

            // The card shows the academy error in place of the educate button.
            Assert.True(card.IsStaffNeedAcademyErrorActive);
            Assert.True(card.educationError.activeSelf);
            Assert.Equal("Train at an academy of level 2 to go further", card.educationErrorMesh.text);
            Assert.False(card.educateButton.activeSelf);
        }
    }

    [Fact]
    public void FiringRemovesThePersonFromTheStaff()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            FilmStaff actor = OpenCrewList(run, CharacterType.actor).First();
            // The switch leaves the education state, so each card shows its fire button.
            Tap(run, g.popUpHireStaff.buttonSwitchState);
            Assert.False(g.popUpHireStaff.isEducationState);
            RemoveStaffCard fire = actor.icon.GetComponent<RemoveStaffCard>();

            Tap(run, fire.removeButton);

            Assert.DoesNotContain(actor.pc, g.allStaff);
            // Unity's overloaded == reports a destroyed object as null, so the fired actor's
            // object is gone.
            Assert.True(actor == null);
            // One of the two actors remains in the list and the studio's four staff drop to three,
            // as the save then shows.
            Assert.Single(g.popUpHireStaff.staff);
            Assert.Equal(3, g.allStaff.Count);
            SavedStudio(run, s => s["staff"].AsArray().Count == 3);
        }
    }

    [Fact]
    public void TheLastPersonOfARoleCannotBeFired()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            FilmStaff director = OpenCrewList(run, CharacterType.director).Single();
            Tap(run, g.popUpHireStaff.buttonSwitchState);
            GameObject fire = director.icon.GetComponent<RemoveStaffCard>().removeButton;

            // The fire button is shown but inactive, with its collider off, so Tap would refuse
            // it.
            Assert.True(fire.activeInHierarchy);
            Assert.False(fire.GetComponent<TapOnElement>().GetActiveState());
            Assert.False(fire.GetComponent<BoxCollider>().enabled);
            Assert.Contains(director.pc, g.allStaff);
        }
    }

    [Fact]
    public void ATrailerSettlesAnActorSellsAPlaceAndEvictsTheActor()
    {
        using (GameRun run = StartStudio())
        {
            GlobalVars g = GlobalVars.Instance;
            Construct building = g.allConstructs.Single(t => t.type == BuildingType.trailer);
            // The trailer's first level object carries the controller that opens the menu.
            TrailerController trailer = building.buildingLvls[0].GetComponent<TrailerController>();
            PopUpTrailerMenu menu = trailer.popUpTrailerMenu;

            Tap(run, trailer.gameObject);
            Assert.True(menu.gameObject.activeSelf);
            SettleTrailerPlane first = menu.TrailerPlanesList[0];
            SettleTrailerPlane second = menu.TrailerPlanesList[1];
            // Only the first place is open; the second offers a purchase at the balance popcorn
            // price.
            Assert.True(second.BuySlotButton.activeSelf);
            Assert.Equal(g.globalVarsBalanceParams.TrailerSlotCostInPopcorn.ToString(), second.SlotPriceText.text);

            // Settle: the list of actors, one row each.
            Tap(run, first.SettleActorButton);
            PopUpSettleStaffToTrailer settle = g.popUpSettleStaffToTrailer;
            // The settle list has one row per actor, two here, each named by its index, so row "0"
            // is the first.
            Transform row = settle.StaffPlaneParent.transform.Cast<Transform>().Single(t => t.name == "0");
            Assert.Equal(2, settle.StaffPlaneParent.transform.childCount);
            FilmStaff actor = row.GetComponent<UniversalMiniPlane>().staff;
            Tap(run, row.FindChild("Move In Button").gameObject);

            Assert.False(settle.gameObject.activeSelf);
            Assert.Same(building, actor.trailer);
            Assert.True(first.ActorPlane.activeSelf);
            // The name plate puts each word on its own line: a name "A B" shows as "A\nB\n".
            Assert.Equal(string.Join("", actor.name.Split(' ').Select(t => t + "\n")), first.NameMesh.text);
            // The save links the actor to the trailer by the building's id.
            SavedStudio(run, s => (string)StaffIn(s, actor)["trailerId"] == building.Id.ToString());

            // A second place for popcorn.
            int popcorn = g.popcorn;
            Tap(run, second.BuySlotButton);
            Assert.Equal(popcorn - g.globalVarsBalanceParams.TrailerSlotCostInPopcorn, (int)g.popcorn);
            // Buying raises the trailer's slot count to two and opens the second place for
            // settling.
            Assert.Equal(2, trailer.TrailerSlotsCount);
            Assert.True(second.SettleActorButton.activeSelf);
            // The count is saved on the building entry as trailerSlots.
            SavedStudio(run, s => (string)s["buildings"].AsArray().Single(t => (string)t["id"] == building.Id.ToString())["trailerSlots"] == "2");

            // Evict.
            Tap(run, first.RemoveActorFromTrailerButton);
            Assert.Null(actor.trailer);
            Assert.True(first.SettleActorButton.activeSelf);
            Assert.False(first.ActorPlane.activeSelf);
            // An evicted actor is saved with trailerId "-1".
            SavedStudio(run, s => (string)StaffIn(s, actor)["trailerId"] == "-1");
        }
    }

    [Fact]
    public void ABusyActorCannotBeEvicted()
    {
        using (GameRun run = StartStudio(save =>
        {
            // The first actor in the save is housed in the trailer and given training time, so the
            // actor starts busy.
            JsonNode actor = save["staff"].AsArray().First(t => (string)t["type"] == "actor");
            // The id node is cloned because a JsonNode that already has a parent can't be attached
            // to a second one.
            actor["trailerId"] = save["buildings"].AsArray().First(t => (string)t["type"] == "trailer")["id"].DeepClone();
            actor["educationTimeLeft"] = "100";
        }))
        {
            GlobalVars g = GlobalVars.Instance;
            Construct building = g.allConstructs.Single(t => t.type == BuildingType.trailer);
            TrailerController trailer = building.buildingLvls[0].GetComponent<TrailerController>();
            // Finds that actor as the only staff member with a trailer.
            FilmStaff actor = g.allStaff.Select(t => t.GetComponent<FilmStaff>()).Single(t => t.trailer != null);
            Assert.True(actor.IsCharacterBusy);

            Tap(run, trailer.gameObject);
            SettleTrailerPlane first = trailer.popUpTrailerMenu.TrailerPlanesList[0];
            Tap(run, first.RemoveActorFromTrailerButton);

            // The busy warning shows and the actor stays in the trailer.
            Assert.True(trailer.popUpTrailerMenu.HolderActorIsBusy.activeSelf);
            Assert.Same(building, actor.trailer);
            Assert.True(first.ActorPlane.activeSelf);
        }
    }

    [Fact]
    public void EachHeadHunterFilterUseRaisesThatGenresPrice()
    {
        using (GameRun run = StartStudio(save => AddBuilding(save, BuildingType.scriptWrittersOffice, 2)))
        {
            GlobalVars g = GlobalVars.Instance;
            PopUpShop shop = g.popUpShop;
            HeadHunterFilterPrice prices = g.headHunterFilterPrices.First(t => t.genre == FilmGenres.Drama && !t.isVfx);
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, shop.tabCrewButton);
            CrewFilterPopUp filter = shop.crewTabWindow.crewFilterPopUp;
            // dramaCounter is static, so it is read here rather than assumed zero, since earlier
            // tests in the run may have raised it.
            int uses = CrewFilterPopUp.dramaCounter;
            // Comedy's price is kept to show that only the used genre rises.
            string comedy = FilterButton(filter, FilmGenres.Comedy).CoinsText.text;
            Tap(run, FilterButton(filter, FilmGenres.Drama).EnableButton);
            Tap(run, filter.AcceptButton);

            // Once every résumé is taken the filter shows again, Drama at its next price.
            Tap(run, shop.staffCards[0].buttonBuy);
            Tap(run, shop.staffCards[1].buttonBuy);
            Assert.True(filter.gameObject.activeInHierarchy);
            // The Drama button now shows the price one step further on, and the test requires it
            // to differ from the one just paid.
            Assert.Equal(Utils.ToNumberWithSpaces(prices.prices[Mathf.Clamp(uses + 1, 0, 4)].ToString()), FilterButton(filter, FilmGenres.Drama).CoinsText.text);
            Assert.NotEqual(prices.prices[Mathf.Clamp(uses, 0, 4)], prices.prices[Mathf.Clamp(uses + 1, 0, 4)]);
            Assert.Equal(comedy, FilterButton(filter, FilmGenres.Comedy).CoinsText.text);
        }
    }

    [Fact]
    public void ThePaidRefreshRerollsTheResumesForPopcorn()
    {
        using (GameRun run = StartStudio(save => save["shop"]["resumesTimeLeft"] = "100"))
        {
            GlobalVars g = GlobalVars.Instance;
            PopUpShop shop = g.popUpShop;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, shop.tabCrewButton);
            // The current candidates' objects are kept to check afterwards that they were
            // destroyed.
            GameObject[] before = shop.staffCards.Take(2).Select(t => t.currPerson).ToArray();
            int price = g.globalVarsBalanceParams.UpdateResumesPriceInPopcorn;

            Tap(run, shop.CrewRefreshButton);
            // The message shows the refresh price through Helper.GetCostView.
            Assert.Equal(Helper.GetCostView(price), shop.crewTabWindow.crewRefreshPriceText.text);
            Tap(run, shop.HeadHunterButton);

            Assert.False(shop.crewTabWindow.crewRefreshMessagePopUp.activeSelf);
            // Paid from the start's 100 popcorn.
            Assert.Equal(100 - price, (int)g.popcorn);
            // Unity's null check shows the old candidates were destroyed, while new ones fill both
            // cards.
            Assert.All(before, t => Assert.True(t == null));
            Assert.All(shop.staffCards.Take(2), t => Assert.Equal(t.currPerson.name, t.nameMesh.text));
            int timer = g.resumeRefreshTimers.First(t => t.Lvl == g.MainOfficeLevel).Value;
            Assert.InRange(shop.time - Time.time, timer - 1, timer);
            SavedStudio(run, s => (string)s["studio"]["popcorn"] == (100 - price).ToString());
        }
    }

    [Fact]
    public void APremiumResumeIsPaidInPopcorn()
    {
        using (GameRun run = StartStudio(save =>
        {
            save["shop"]["resumesTimeLeft"] = "100";
            save["studio"]["popcorn"] = "5000";
        }))
        {
            GlobalVars g = GlobalVars.Instance;
            HireCrewCard card = g.popUpShop.staffCards[0];
            // The card is made premium before the tab opens, and the candidate it then shows
            // carries that flag.
            card.isPremium = true;
            Tap(run, g.menuController.buttonBuildWeb);
            Tap(run, g.popUpShop.tabCrewButton);
            PersonController candidate = card.currPerson.GetComponent<PersonController>();
            Assert.True(candidate.isPremium);
            int price = card.priceForHire;

            Tap(run, card.buttonBuy);

            // The price is taken in popcorn, leaving the 20000 dollars untouched.
            Assert.Equal(5000 - price, (int)g.popcorn);
            Assert.Equal(20000, (int)g.money);
            Assert.Contains(candidate, g.allStaff);
        }
    }

    // A studio past the onboarding: the starting crew and buildings plus an academy and a trailer,
    // with 20000 dollars and 100 popcorn; edit changes the save before the game loads it.
    private static GameRun StartStudio(Action<JsonNode> edit = null)
    {
        var run = new GameRun();
        // The first start makes the account; its save is waited for before it is edited.
        Assert.True(run.StartAndLoad());
        // Single expects the fresh server to hold exactly this one account.
        var account = run.Server.Accounts.Values.Single();
        Assert.True(run.RunUntil(() => account.Save != null));
        JsonNode save = JsonNode.Parse(account.Save);
        // Marks the onboarding done so the restart skips it.
        save["tutorial"]["current"] = "TutorialCompleted";
        // Values are written as strings, as the save stores them.
        save["studio"]["money"] = "20000";
        save["studio"]["popcorn"] = "100";
        AddBuilding(save, BuildingType.academy, 1);
        AddBuilding(save, BuildingType.trailer, 1);
        if (edit != null)
        {
            edit(save);
        }
        // Writing the edited JSON back and starting again makes the game load it as a returning
        // player's save.
        account.Save = save.ToJsonString();
        Assert.True(run.StartAndLoad());
        run.RunFrames(2);
        return run;
    }

    private static void AddBuilding(JsonNode save, BuildingType type, int level)
    {
        // Ids continue from lastId, which is raised so the next building gets a fresh id.
        int id = int.Parse((string)save["lastId"]) + 1;
        save["lastId"] = id.ToString();
        // x spaces buildings 700 apart by id, e.g. id 12 at 8400; each is added finished, with no
        // build time, and one trailer place.
        save["buildings"].AsArray().Add(new JsonObject
        {
            ["id"] = id.ToString(), ["type"] = type.ToString(), ["level"] = level.ToString(),
            ["x"] = (700 * id).ToString(), ["y"] = "0", ["z"] = "0", ["underConstruction"] = "false",
            ["timeToBuild"] = "0", ["fullTimeToBuild"] = "0", ["trailerSlots"] = "1"
        });
    }

    private static string Counter(JsonNode save, string key)
    {
        // Counters are saved as key–value entries, and Single expects the key exactly once.
        return (string)save["counters"].AsArray().Single(t => (string)t["key"] == key)["value"];
    }

    private static JsonNode StaffIn(JsonNode save, FilmStaff staff)
    {
        // Matches by the person's id and yields null while the person isn't in the save, which the
        // hiring test waits on.
        return save["staff"].AsArray().SingleOrDefault(t => (string)t["id"] == staff.pc.Id.ToString());
    }

    // The save the server holds once it satisfies done.
    private static JsonNode SavedStudio(GameRun run, Func<JsonNode, bool> done)
    {
        var account = run.Server.Accounts.Values.Single();
        // Each poll parses the save afresh, and the tree returned is parsed again after the wait.
        Assert.True(run.RunUntil(() => done(JsonNode.Parse(account.Save)), 10));
        return JsonNode.Parse(account.Save);
    }

    // The crew menu's list of one profession, opened from the menu's crew button.
    private static System.Collections.Generic.List<FilmStaff> OpenCrewList(GameRun run, CharacterType type)
    {
        GlobalVars g = GlobalVars.Instance;
        Tap(run, g.menuController.buttonEmployStaffWeb);
        // Picks the profession plane named after the CharacterType, then checks that every listed
        // person's icon is shown.
        Tap(run, g.popUpHireStaff.typePlanes.Single(t => t.name == type.ToString()));
        Assert.All(g.popUpHireStaff.staff, t => Assert.True(t.icon.activeInHierarchy));
        // Returns the popup's own list, so later changes such as a firing show in it.
        return g.popUpHireStaff.staff;
    }

    private static CrewFilterButton FilterButton(CrewFilterPopUp filter, FilmGenres genre)
    {
        // Includes inactive buttons and skips the VFX twin of each genre.
        return filter.GetComponentsInChildren<CrewFilterButton>(true).Single(t => t.Genre == genre && !t.isVFX);
    }

    // A tap as the player makes it: only on a shown button whose collider is on.
    private static void Tap(GameRun run, GameObject button)
    {
        // Fails the test, naming the button, if it is hidden or any collider on it is off.
        Assert.True(button.activeInHierarchy, button.name + " is not shown");
        Assert.All(button.GetComponents<Collider>(), c => Assert.True(c.enabled, button.name + " can't be tapped"));
        // The tap is broadcast as the input message, then twenty frames let the game react.
        Messenger<GameObject>.Broadcast("Tap on target", button);
        run.RunFrames(20);
    }
}
