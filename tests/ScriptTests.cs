/*
 * Drives the studio's script-writing flows by broadcasting taps and running frames, then checks
 * the game's state and the server's stored save. The flows covered are picking a genre, title and
 * writer in the new-script pop-up, paying and waiting for the office, finishing with the scenario
 * event, scenario contracts with their renewals and speed-ups, deleting a script, and resuming
 * after a restart. Every test first builds a returning studio through StartStudio, which saves and
 * starts the game again. Office, Writer and Planes therefore look objects up afresh on each call
 * rather than keeping references from before a restart. Wait raises the time scale for long timers
 * and sets it back to 1 afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts;
using UnityEngine;
using Xunit;

// Writing a script, finishing it, a scenario contract and deleting a script, from the movie hub and
// the scriptwriters' office of a returning player's studio.
[Collection("Game")]
public class ScriptTests
{
    private static void Tap(GameObject go)
    {
        // Goes through the same Messenger message the game listens to, so no camera, collider or
        // pointer position is involved in the tap.
        Messenger<GameObject>.Broadcast("Tap on target", go);
    }

    // Runs the game's clock ten times as fast while the studio waits for a timer.
    private static bool Wait(Func<bool> done, int frames = 3000)
    {
        // Ten times faster game time lets a writing or building timer end within the frame budget;
        // only the time scale changes, not the number of frames allowed.
        Time.timeScale = 10f;
        // The result is false if done never became true within frames, which the callers pass to
        // Assert.True.
        bool result = EngineLoop.RunUntil(done, frames);
        Time.timeScale = 1f;
        // Later waits measured in game time, such as the ten-second offer delay, rely on the scale
        // being back at 1 here.
        return result;
    }

    // Lets the saves that the game has sent reach the server, so that the save of the next action lands
    // after them.
    private static void LetSavesLand(GameRun run)
    {
        // Two frames let the game send its pending requests.
        run.RunFrames(2);
        // The wall-clock sleep gives the server time to store them, since running frames alone
        // does not wait for the server.
        System.Threading.Thread.Sleep(300);
    }

    private static string Save(GameRun run)
    {
        // Single throws unless the server holds exactly one account, so every test assumes a
        // single player.
        return run.Server.Accounts.Values.Single().Save;
    }

    // A returning player's studio: past the tutorials, with a scriptwriters' office built (placed
    // left of the main office) and a premium screenwriter hired (level 5, Comedy 6, Horror 4), saved
    // and started again. With contracts, the save also says that the first film was shot and
    // released (quests 1 and 2), which opens the contracts.
    private static void StartStudio(GameRun run, bool contracts = false)
    {
        // The first start creates the account that the later restart loads again.
        Assert.True(run.StartAndLoad());
        GlobalVars g = GlobalVars.Instance;
        GameUIManager.tutorialController.CompleteScriptingScenarioTutorial();
        PlaceBuilding place = g.popUpShop.placeBuilding.GetComponent<PlaceBuilding>();
        place.SetParams(BuildingType.scriptWrittersOffice, 0, 0, 0, true, 1);
        // Only x moves; y and z are kept from the placement the shop chose.
        place.transform.position = new Vector3(-700f, place.transform.position.y, place.transform.position.z);
        // Two frames let the placement take its new position before the accept button is tapped.
        run.RunFrames(2);
        Tap(place.acceptButton);
        // Single also proves that exactly one scriptwriters' office exists after the accept.
        Construct office = g.allConstructs.Single(c => c.type == BuildingType.scriptWrittersOffice);
        // Building shows the check mark within 100 frames; tapping it completes construction.
        Assert.True(EngineLoop.RunUntil(() => office.checkMark.activeSelf, 100));
        Tap(office.checkMark);
        StaffManagment.CreateNewPremiumStaff(8);
        LetSavesLand(run);
        // The saves already sent land first, so this full save arrives after them and is the one
        // kept.
        NewSaveManager.SaveGameInfos();
        var account = run.Server.Accounts.Values.Single();
        string writer = Writer().name;
        // Waiting for the writer's name in the stored save proves the hire was saved before the
        // restart.
        Assert.True(run.RunUntil(() => account.Save.Contains(writer)));
        LetSavesLand(run);
        if (contracts)
        {
            // This textual replace only matches an empty quest list written exactly this way; if
            // the save differs, nothing changes and the contracts stay closed.
            account.Save = account.Save.Replace("\"completedQuests\":[]", "\"completedQuests\":[\"1\",\"2\"]");
        }
        // The second start loads everything from the edited save, so all later objects are the
        // restored ones.
        Assert.True(run.StartAndLoad());
        run.RunFrames(5);
    }

    private static ScriptersOfficeStage Office()
    {
        // Single throws unless exactly one office exists; the stage sits on a child of the office.
        return GlobalVars.Instance.allConstructs.Single(c => c.type == BuildingType.scriptWrittersOffice).GetComponentInChildren<ScriptersOfficeStage>();
    }

    private static FilmStaff Writer()
    {
        // Exactly one scripter must be on the staff, or Single throws.
        return GlobalVars.Instance.allStaff.Single(s => s.type == CharacterType.scripter).GetComponent<FilmStaff>();
    }

    private static List<MovieHubPlane> Planes()
    {
        // Inactive planes are filtered out, so only the planes the hub currently shows are
        // returned.
        return UnityEngine.Object.FindObjectsOfType<MovieHubPlane>().Where(p => p.gameObject.activeInHierarchy).ToList();
    }

    private static List<MovieHubPlane> OpenMovieHub(GameRun run)
    {
        Tap(GlobalVars.Instance.menuController.buttonMovieHubWeb);
        run.RunFrames(2);
        Assert.True(GlobalVars.Instance.popUpMovieHub.gameObject.activeSelf);
        // The planes are read after the pop-up opens, so they match what it shows.
        return Planes();
    }

    // From the movie hub's new-film plane: a comedy named name, written by the screenwriter; the
    // pop-up is left at its accept button.
    private static PopUpWriteNewScript PickScript(GameRun run, string name)
    {
        // The new-film plane is the only shown plane whose start-scripting part is active.
        Tap(OpenMovieHub(run).Single(p => p.startScripting.activeSelf).startScripting);
        run.RunFrames(2);
        PopUpWriteNewScript popUp = GlobalVars.Instance.popUpWriteNewScript;
        Assert.True(popUp.gameObject.activeSelf);
        Tap(popUp.GenresButtonsList.Single(b => b.Genre == FilmGenres.Comedy).GenreButton);
        // The first tap on the rename button opens the text input and the second applies the typed
        // name.
        Tap(popUp.RenameScriptButton);
        popUp.ScriptNameTextInput.Text = name;
        Tap(popUp.RenameScriptButton);
        Tap(popUp.ConfirmNameScriptButton);
        // The writer is picked through the price button on the writer's own card.
        Tap(Writer().icon.GetComponent<CharInfo>().buttonPrice);
        // One frame lets the pop-up show the picked writer before the caller taps accept.
        run.RunFrames(1);
        return popUp;
    }

    private static Scenario WriteScript(GameRun run, string name)
    {
        // Accepting starts the writing at once, so the office is busy when looked up.
        Tap(PickScript(run, name).AcceptButton);
        ScriptersOfficeStage office = Office();
        // The wait ends when the office raises its check mark, meaning the script is finished but
        // not yet collected.
        Assert.True(Wait(() => office.checkMark.activeSelf));
        return office.makingScript;
    }

    [Fact]
    public void AScriptWrittenFromTheMovieHubIsPaidAndWrittenByTheOffice()
    {
        using (var run = new GameRun())
        {
            StartStudio(run);
            GlobalVars g = GlobalVars.Instance;
            int money = g.money;
            FilmStaff writer = Writer();
            // The price comes from the salary balance row for level 5, the premium writer's level.
            int price = (int)g.salaryBalanceParams.First(t => t.CharacterLevel == 5).ScreenwriterPrice;

            Tap(OpenMovieHub(run).Single(p => p.startScripting.activeSelf).startScripting);
            run.RunFrames(2);
            PopUpWriteNewScript popUp = g.popUpWriteNewScript;
            // Starting a script closes the hub before the new-script pop-up opens.
            Assert.False(g.popUpMovieHub.gameObject.activeSelf);
            Assert.True(popUp.PickAGenrePart.activeSelf);
            // A level-1 office writes comedies only.
            Assert.True(popUp.GenresButtonsList.Single(b => b.Genre == FilmGenres.Comedy).GenreButton.activeSelf);
            // A genre the office cannot write shows its closed marker instead of a button.
            Assert.True(popUp.GenresButtonsList.Single(b => b.Genre == FilmGenres.Drama).GenreClosed.activeSelf);

            Tap(popUp.GenresButtonsList.Single(b => b.Genre == FilmGenres.Comedy).GenreButton);
            Assert.True(popUp.PickATitlePart.activeSelf);
            // A default title is filled in before the player renames it.
            Assert.False(string.IsNullOrEmpty(popUp.ScriptNameText.text));
            Tap(popUp.RenameScriptButton);
            Assert.True(popUp.ScriptNameTextInput.gameObject.activeSelf);
            popUp.ScriptNameTextInput.Text = "The  Long   Night";
            Tap(popUp.RenameScriptButton);
            // Runs of spaces in the typed name collapse to one: "The  Long   Night" becomes "The
            // Long Night".
            Assert.Equal("The Long Night", popUp.ScriptNameText.text);
            Tap(popUp.ConfirmNameScriptButton);
            Assert.True(popUp.PickAScreenwriterPart.activeSelf);
            Assert.Equal("The Long Night", popUp.PickedTitleInfo.ScriptNameText.text);

            Tap(writer.icon.GetComponent<CharInfo>().buttonPrice);
            Assert.Equal(writer.name, popUp.PickedCharacterInfo.CharacterNameText.text);
            // Trim drops surrounding spaces in the price text before comparing with the balance
            // price.
            Assert.Equal(price.ToString(), popUp.ScriptPriceText.text.Trim());
            Tap(popUp.AcceptButton);
            run.RunFrames(2);

            ScriptersOfficeStage office = Office();
            Assert.False(popUp.gameObject.activeSelf);
            // The price is charged at the accept, not when the script is finished.
            Assert.Equal(money - price, (int)g.money);
            Assert.True(office.isStageBusy);
            Assert.False(writer.canBeUsed);
            Assert.Equal("The Long Night", office.makingScript.name);
            // The script in progress is saved right after the accept, before it is finished.
            Assert.True(run.RunUntil(() => Save(run).Contains("The Long Night")));

            Assert.True(Wait(() => office.checkMark.activeSelf));
            Scenario script = office.makingScript;
            Assert.True(office.IsBusyAndJobIsFinished());
            Assert.Equal(FilmGenres.Comedy, script.genre);
            // The writer's comedy skill is the story, which picks the tier row of the balance.
            Assert.Equal(6, (int)script.story);
            // The first balance row whose story range holds 6 is the tier; with rows 1–5 and 6–10,
            // the second would be chosen.
            ScenarioParams tier = g.scenarioBalanceParams.First(t => 6 >= t.StoryFrom && 6 <= t.StoryTo);
            Assert.Equal(tier.FilmTier, script.FilmTier);
            Assert.InRange((int)script.actorsCount, (int)tier.ActorsMin, (int)tier.ActorsMax);
            // Finishing charges nothing more than the price paid at the accept.
            Assert.Equal(money - price, (int)g.money);
        }
    }

    [Fact]
    public void AcceptingAScriptWithoutEnoughMoneyOpensTheBuyMenuAndChargesNothing()
    {
        using (var run = new GameRun())
        {
            StartStudio(run);
            GlobalVars g = GlobalVars.Instance;
            // Changing money by minus (money − 100) leaves exactly 100: with 5000 that is −4900,
            // ending at 100.
            Utils.ChangeMoney(-((int)g.money - 100));

            PopUpWriteNewScript popUp = PickScript(run, "Broke");
            Tap(popUp.AcceptButton);
            run.RunFrames(2);

            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            // Nothing is charged, and the office and writer stay free.
            Assert.Equal(100, (int)g.money);
            Assert.False(Office().isStageBusy);
            Assert.True(Writer().canBeUsed);
            // The new-script pop-up stays open under the buy menu, so the player can retry.
            Assert.True(popUp.gameObject.activeSelf);
        }
    }

    [Fact]
    public void FinishingAScriptWithItsEventGivesTheWriterExperienceAndPutsTheRenamedScriptInTheHub()
    {
        using (var run = new GameRun())
        {
            StartStudio(run);
            GlobalVars g = GlobalVars.Instance;
            Scenario script = WriteScript(run, "Day Shift");
            ScriptersOfficeStage office = Office();
            FilmStaff writer = Writer();
            int writerExp = writer.exp;

            // The finished script's plane is the one in the finish-script state.
            MovieHubPlane plane = OpenMovieHub(run).Single(p => p.planeState == MovieHubStates.finishScript);
            Assert.Equal("Day Shift", plane.nameMesh.text);
            Assert.True(plane.finishScriptingPart.activeSelf);
            Tap(plane.finishScriptingButton);
            run.RunFrames(2);

            // A finished tutorial offers the paid scenario event first.
            PopUpFinishScript finish = g.popUpFinishScript;
            // The event price is read from the random balance row for screenwriter level 5.
            int eventPrice = (int)g.scenarioRandomBalanceParams.First(t => t.ScreenwriterLevel == 5).EventPriceDollar;
            Assert.False(g.popUpMovieHub.gameObject.activeSelf);
            Assert.True(finish.ScenarioEventMenu.activeInHierarchy);
            Assert.False(finish.MainMenu.activeInHierarchy);
            Assert.Equal(eventPrice.ToString(), finish.DoScenarioEventPriceText.text);
            // These values are taken before the event so its bonuses can be checked as
            // differences.
            int money = g.money, actors = script.actorsCount, sets = script.numberOfScenes, revenue = script.budgetToTake;

            Tap(finish.DoScenarioEventButton);
            // The event price is charged immediately on the tap.
            Assert.Equal(money - eventPrice, (int)g.money);
            Assert.True(Wait(() => finish.TakeScriptButton.activeInHierarchy, 200));
            Assert.Equal(actors + office.ExtraActor, (int)script.actorsCount);
            Assert.Equal(sets + office.ExtraDecoration, (int)script.numberOfScenes);
            // The bonus is an integer percentage of revenue: 1000 with 15 gives 1000 + 150 = 1150,
            // and 999 with 15 gives 999 + 149 = 1148.
            Assert.Equal(revenue + revenue * office.ExtraRevenueBonusInPercents / 100, (int)script.budgetToTake);
            Assert.True(office.ScenarioEventDone);

            Tap(finish.TakeScriptButton);
            // The result is ignored; this only runs 20 frames at ten times speed so the main menu
            // can appear.
            Wait(() => false, 20);
            Assert.True(finish.MainMenu.activeInHierarchy);
            Assert.False(finish.ExitScenarioEventButton.activeInHierarchy);
            Assert.Equal("Day Shift", finish.ScriptNameText.text);
            Assert.Equal((int)script.actorsCount, finish.FinishScriptActorsList.Count(a => a.FullActor.activeSelf));
            Assert.Equal(1, finish.Story.stars.Count(s => s.gameObject.activeSelf));
            // Taking the script adds the office's character experience to the writer.
            Assert.Equal(writerExp + office.CharacterExp, (int)writer.exp);

            Tap(finish.RenameScriptButton);
            finish.ScriptNameTextInput.Text = "Night Shift";
            Tap(finish.RenameScriptButton);
            Assert.Equal("Night Shift", finish.ScriptNameText.text);
            // Saves already sent land first, so the save sent on exit, which holds the new name,
            // is the one stored last.
            LetSavesLand(run);
            Tap(finish.ExitButton);
            run.RunFrames(2);

            Assert.False(finish.gameObject.activeSelf);
            Assert.False(office.isStageBusy);
            Assert.True(writer.canBeUsed);
            // After exit the writer's experience is checked against a fixed gain of 20 over the
            // value before finishing.
            Assert.Equal(writerExp + 20, (int)writer.exp);
            Assert.Contains(script, g.inventory.GetScenarios());
            Assert.Equal("Night Shift", script.name);
            // The stored save must hold the renamed script as its name field.
            Assert.True(run.RunUntil(() => Save(run).Contains("\"name\":\"Night Shift\"")));
            MovieHubPlane scriptPlane = OpenMovieHub(run).Single(p => p.scenario == script);
            Assert.Equal("Night Shift", scriptPlane.nameMesh.text);
            // A collected script's plane shows the sell button, which the delete test uses.
            Assert.True(scriptPlane.sellButton.activeSelf);
        }
    }

    [Fact]
    public void AScenarioContractIsWrittenForFreeAndItsContractorPaysTheReward()
    {
        using (var run = new GameRun())
        {
            StartStudio(run, true);
            GlobalVars g = GlobalVars.Instance;
            ScriptersOfficeStage office = Office();
            FilmStaff writer = Writer();
            // The returning studio with contracts opened has exactly one scenario contractor.
            ScenarioContract contracter = g.ContractersInScenarioList.Single();
            ScenarioContractData offer = contracter.ScenarioContractData;
            Assert.True(contracter.IsContracterFree());

            Tap(contracter.gameObject);
            run.RunFrames(2);
            PopUpScenarioContracts window = g.popUpScenarioContracts;
            Assert.True(window.gameObject.activeSelf);
            Assert.True(window.IsReadyToDoItPlane.activeSelf);
            // Both totals are shown in the cost format that Helper.GetCostView produces.
            Assert.Equal(Helper.GetCostView((int)offer.RewardDollarTotal), window.MoneyText.text);
            Assert.Equal(Helper.GetCostView((int)offer.RewardMovieMagicTotal), window.MovieMagicText.text);
            Tap(window.IsReadyToDoItPlaneOkButton);
            run.RunFrames(2);

            PopUpWriteNewScript popUp = g.popUpWriteNewScript;
            CharInfo card = writer.icon.GetComponent<CharInfo>();
            Assert.False(window.gameObject.activeSelf);
            Assert.True(popUp.ContractsMenu.gameObject.activeSelf);
            // Only a free writer's card offers the assign button for a contract.
            Assert.True(card.CanAssignForContract);
            // These values are taken before assigning so the contract's effects can be checked as
            // differences.
            int money = g.money, movieMagic = g.movieMagic, studioExp = g.exp, writerExp = writer.exp;
            Tap(card.assignButton);
            Tap(popUp.AcceptContractButton);
            run.RunFrames(2);

            Assert.False(popUp.gameObject.activeSelf);
            // Contract writing charges no money, unlike a script started from the hub.
            Assert.Equal(money, (int)g.money);
            Assert.True(office.isStageBusy);
            Assert.True(office.IsForContract);
            Assert.True(contracter.IsContractInProcess);
            Assert.False(writer.canBeUsed);

            Assert.True(Wait(() => office.checkMark.activeSelf));
            // Tapping the office's check mark finishes a contract script directly, without the
            // finish-script pop-up.
            Tap(office.checkMark);
            run.RunFrames(2);
            Assert.True(contracter.IsContractCompleted);
            Assert.True(contracter.ContractDone.activeSelf);
            Assert.False(office.isStageBusy);
            Assert.True(writer.canBeUsed);
            // The writer's experience reward is given when the script is finished, before the
            // contractor pays.
            Assert.Equal(writerExp + (int)offer.RewardCharExp, (int)writer.exp);

            // The rewards are copied now because collecting clears the contractor's offer data.
            int dollars = offer.RewardDollarTotal, magic = offer.RewardMovieMagicTotal;
            LetSavesLand(run);
            Tap(contracter.gameObject);
            // Game time at collection is the start of the delay before the next offer.
            float collected = Time.time;
            Assert.True(Wait(() => g.money == money + dollars && g.movieMagic == movieMagic + magic, 100));
            // Studio experience for the contract comes from Utils.GetExpForAnyAction with the
            // offer's duration.
            Assert.Equal(studioExp + Utils.GetExpForAnyAction(offer.TimeInSeconds), (int)g.exp);
            Assert.False(contracter.IsContractCompleted);
            Assert.Null(contracter.ScenarioContractData);
            // Paid and gone until its next offer: it takes no tap meanwhile.
            Assert.False(contracter.IsContracterFree());
            // The stored save keeps money as a quoted string.
            Assert.True(run.RunUntil(() => Save(run).Contains("\"money\":\"" + (money + dollars) + "\"")));

            // A new offer comes ten seconds later.
            Assert.True(EngineLoop.RunUntil(() => contracter.ScenarioContractData != null, 600));
            // At time scale 1, the next offer must come between 9.9 and 10.5 seconds of game time
            // after collection.
            Assert.InRange(Time.time - collected, 9.9f, 10.5f);
            Assert.True(contracter.IsContracterFree());
        }
    }

    [Fact]
    public void RenewingAnOfferWithTooFewStarsOpensTheBuyMenuAndKeepsTheOffer()
    {
        using (var run = new GameRun())
        {
            StartStudio(run, true);
            GlobalVars g = GlobalVars.Instance;
            ScenarioContract contracter = g.ContractersInScenarioList.Single();
            ScenarioContractData offer = contracter.ScenarioContractData;
            // Stars are kept in the popcorn field.
            int stars = g.popcorn;

            Tap(contracter.gameObject);
            run.RunFrames(2);
            PopUpScenarioContracts window = g.popUpScenarioContracts;
            // int.Parse needs the price text to be a bare number.
            int price = int.Parse(window.SpeedUpCostText.text);
            // This is a precondition: the studio must hold fewer stars than the renewal costs.
            Assert.True(price > stars);
            Tap(window.ButtonSpeedUp);
            run.RunFrames(2);

            Assert.True(g.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(stars, (int)g.popcorn);
            // The very same offer object stays, with its life time still running.
            Assert.Same(offer, contracter.ScenarioContractData);
            Assert.True(offer.TimeContractLife > 0f);
        }
    }

    [Fact]
    public void DeletingAScriptRemovesItFromTheHubTheInventoryAndTheSave()
    {
        using (var run = new GameRun())
        {
            StartStudio(run);
            GlobalVars g = GlobalVars.Instance;
            // The returning studio's save holds exactly one collected script, the only plane with
            // a sell button.
            MovieHubPlane plane = OpenMovieHub(run).Single(p => p.sellButton.activeSelf);
            Scenario script = plane.scenario;
            string name = script.name;
            // This precondition makes the later check on the save meaningful.
            Assert.Contains("\"name\":\"" + name + "\"", Save(run));

            Tap(plane.sellButton);
            run.RunFrames(1);
            PopUpDeleteScript delete = g.popUpMovieHub.popUpDeleteScript;
            Assert.True(delete.gameObject.activeSelf);
            // Earlier saves land first, so the save sent by the delete is the last one stored.
            LetSavesLand(run);
            Tap(delete.buttonDelete);
            run.RunFrames(2);

            Assert.False(delete.gameObject.activeSelf);
            Assert.True(g.popUpMovieHub.gameObject.activeSelf);
            Assert.DoesNotContain(Planes(), p => p.nameMesh.text == name);
            Assert.DoesNotContain(g.inventory.GetScenarios(), s => s.name == name);
            // The deletion reaches the server's stored save, not only the game's state.
            Assert.True(run.RunUntil(() => !Save(run).Contains("\"name\":\"" + name + "\"")));
        }
    }

    [Fact]
    public void AScriptBeingWrittenGoesOnAfterASecondStart()
    {
        using (var run = new GameRun())
        {
            StartStudio(run);
            LetSavesLand(run);
            Tap(PickScript(run, "Long Haul").AcceptButton);
            // The script in progress must be saved before the restart, or there would be nothing
            // to resume.
            Assert.True(run.RunUntil(() => Save(run).Contains("Long Haul")));

            Assert.True(run.StartAndLoad());
            run.RunFrames(2);
            ScriptersOfficeStage office = Office();
            Assert.True(office.isStageBusy);
            Assert.Equal("Long Haul", office.makingScript.name);
            Assert.False(Writer().canBeUsed);
            MovieHubPlane plane = OpenMovieHub(run).Single(p => p.planeState == MovieHubStates.makingScript);
            Assert.Equal("Long Haul", plane.nameMesh.text);
            // The timer's parent being shown means the plane counts down the writing.
            Assert.True(plane.timer.transform.parent.gameObject.activeSelf);

            Assert.True(Wait(() => office.checkMark.activeSelf));
            // The restored script, not a new one, is the one that finishes.
            Assert.Equal("Long Haul", office.makingScript.name);
        }
    }

    [Fact]
    public void StarsPaidInAContractWindowFinishTheOfficesWritingForItsCollectButton()
    {
        using (var run = new GameRun())
        {
            StartStudio(run, true);
            GlobalVars g = GlobalVars.Instance;
            Tap(PickScript(run, "Rush Job").AcceptButton);
            ScriptersOfficeStage office = Office();
            Assert.True(office.isStageBusy);

            Tap(g.ContractersInScenarioList.Single().gameObject);
            run.RunFrames(2);
            PopUpScenarioContracts window = g.popUpScenarioContracts;
            Assert.True(window.IsBusyAndJobIsNotFinishedPlane.activeSelf);
            int stars = g.popcorn;
            // The expected speed-up price comes from the office's remaining time.
            int price = Utils.CalculateSpeedUpPrice((int)office.time);
            Assert.Equal(price.ToString(), window.IsBusyAndJobIsNotFinishedPlaneSpeedUpCostText.text);
            Tap(window.IsBusyAndJobIsNotFinishedPlaneOkButton);
            run.RunFrames(2);

            // Stars are charged by exactly the shown price.
            Assert.Equal(stars - price, (int)g.popcorn);
            // Paying finishes the writing at once, and the window switches to its finished plane.
            Assert.True(office.IsBusyAndJobIsFinished());
            Assert.True(window.IsBusyAndJobIsFinishedPlane.activeSelf);
            Tap(window.IsBusyAndJobIsFinishedPlaneOkButton);
            run.RunFrames(2);

            Assert.False(window.gameObject.activeSelf);
            // Collecting from the window opens the finish-script pop-up for the script written
            // from the hub.
            Assert.True(g.popUpFinishScript.gameObject.activeSelf);
            Assert.Equal("Rush Job", office.makingScript.name);
        }
    }

    // Helper.Random made to roll its lowest: every chance succeeds.
    private sealed class LuckyRandom : System.Random
    {
        public override int Next(int minValue, int maxValue)
        {
            // Only these two overloads are overridden; other members of Random keep their base
            // behaviour.
            return minValue;
        }

        public override double NextDouble()
        {
            return 0.0;
        }
    }

    [Fact]
    public void ARenewedOfferWhoseItemRollSucceedsAlsoGivesACraftPart()
    {
        // Helper.Random is shared static state, so the original is kept and put back in finally
        // for the other tests.
        System.Random random = Helper.Random;
        Helper.Random = new LuckyRandom();
        try
        {
            using (var run = new GameRun())
            {
                StartStudio(run, true);
                GlobalVars g = GlobalVars.Instance;
                ScriptersOfficeStage office = Office();
                ScenarioContract contracter = g.ContractersInScenarioList.Single();
                ScenarioContractData offer = contracter.ScenarioContractData;
                // Adding 100 stars makes the renewal affordable, unlike the test without them.
                Utils.ChangeStars(100);
                int stars = g.popcorn;

                Tap(contracter.gameObject);
                run.RunFrames(2);
                PopUpScenarioContracts window = g.popUpScenarioContracts;
                int price = int.Parse(window.SpeedUpCostText.text);
                Tap(window.ButtonSpeedUp);
                run.RunFrames(2);
                Assert.Equal(stars - price, (int)g.popcorn);
                ScenarioContractData renewed = contracter.ScenarioContractData;
                // A paid renewal replaces the offer with a new data object.
                Assert.NotSame(offer, renewed);
                Assert.True(renewed.NeedDropItem);
                // A reward child named rewardObject marks the item drop in the window.
                Assert.Contains(window.RewardsParent.transform.Cast<Transform>(), t => t.name == "rewardObject");

                Tap(window.IsReadyToDoItPlaneOkButton);
                Tap(Writer().icon.GetComponent<CharInfo>().assignButton);
                Tap(g.popUpWriteNewScript.AcceptContractButton);
                Assert.True(Wait(() => office.checkMark.activeSelf));
                Tap(office.checkMark);
                // No craft part exists before the contractor pays.
                Assert.Empty(g.inventory.GetCraftDecorationParts());
                Tap(contracter.gameObject);
                // The result is ignored; this runs 20 frames at ten times speed so the reward is
                // handed out.
                Wait(() => false, 20);

                // The part goes to the craft inventory, or to the rearrange pop-up while that has no room.
                CraftDecorationPart part = g.inventory.GetCraftDecorationParts().SingleOrDefault() ?? g.partToRearrange;
                Assert.NotNull(part);
                Assert.True(g.inventory.Contains(part) || g.popUpRearrange.gameObject.activeSelf);
                // The part matches the renewed offer's item id and part type.
                Assert.Equal((int)renewed.ItemId, part.decor_id);
                Assert.Equal(renewed.ItemPartType, part.typePart);
            }
        }
        finally
        {
            Helper.Random = random;
        }
    }
}
