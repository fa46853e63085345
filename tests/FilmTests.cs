/*
 * Drives the game through its interface as a player would: it broadcasts taps, runs engine frames
 * through GameRun, and then checks both the studio's state and the save the server holds. Every
 * test starts a fresh studio with StartStudio, and the helpers then chain. CastFilm fills the
 * shooting menu. Tapping Start on that menu hands the script to the hangar. FinishShooting waits
 * out the hangar's job and opens the finish popup. PlayCinema releases the shot film. SavedAfter
 * polls the single account's save text until a condition holds, because the save reaches the
 * server only as frames and real time pass. The helpers read GlobalVars.Instance afresh on each
 * call, so they work only after StartStudio has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The films: shooting a film in the hangar, the director mini-game, finishing the shooting, the cinema
// mini-game of the release and the hangar's contracts.
[Collection("Game")]
public class FilmTests
{
    // Runs frames until done holds: long waits in game time, with room for a busy machine.
    private static bool Until(GameRun run, Func<bool> done)
    {
        // Allows at most three hundred seconds of wall clock. RunUntil returns done's last value,
        // so callers wrap it in Assert.True and a timeout fails the test instead of hanging it.
        return run.RunUntil(done, 300);
    }

    private static void Tap(GameRun run, GameObject button)
    {
        // Broadcasts the tap message the game listens on, with the button as its target, instead
        // of pressing at a screen point. The three frames that follow let popups and menu steps
        // switch before the caller asserts.
        Messenger<GameObject>.Broadcast("Tap on target", button);
        run.RunFrames(3);
    }

    // A new studio past its onboarding, as the onboarding's last step leaves it: it still holds the
    // free script of the onboarding, its starting crew and its two sets.
    private static GlobalVars StartStudio(GameRun run)
    {
        // The server and data folder belong to this GameRun, so each test plays an account of its
        // own. Nothing reads the studio until the save manager reports its save loaded.
        run.Start();
        Assert.True(Until(run, () => SaveManagerJSON.Instance != null && SaveManagerJSON.Instance.Loaded));
        run.RunFrames(5);
        // Jumps straight to the onboarding's end by completing its last step, the hangar contracts
        // tutorial.
        GameUIManager.tutorialController.CompleteHangarContractsTutorial();
        run.RunFrames(2);
        return GlobalVars.Instance;
    }

    private static FilmStaff Staff(CharacterType type)
    {
        // Takes the first member of the type in allStaff's order. Hire and the later asserts both
        // go through this lookup, so they always refer to the same person.
        return GlobalVars.Instance.allStaff.First(t => t.type == type).GetComponent<FilmStaff>();
    }

    private static FilmMaking Hangar()
    {
        // The hangar's FilmMaking sits on a child of the construct, hence GetComponentInChildren.
        // First takes the first hangar in allConstructs.
        return GlobalVars.Instance.allConstructs.First(c => c.type == BuildingType.hangar).GetComponentInChildren<FilmMaking>();
    }

    // The movie hub, opened by its menu button, and the plane of one production in it.
    private static MovieHubPlane HubPlane(GameRun run, Func<MovieHubPlane, bool> which)
    {
        // Opens the hub on every call, so the planes reflect the current state. Single throws if
        // no plane matches, or more than one does, which turns a wrong hub state into a failed
        // test.
        Tap(run, GlobalVars.Instance.menuController.buttonMovieHubWeb);
        return GlobalVars.Instance.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(which);
    }

    private static void Hire(GameRun run, CharacterType type)
    {
        // Tapping the price button on the member's icon is how the menu hires for its current
        // step.
        Tap(run, Staff(type).icon.GetComponent<CharInfo>().buttonPrice);
    }

    private static SettingButton[] SetCards(PopUpShootNewFilmMenu menu)
    {
        return menu.DecorationsScroll.contentContainer.GetComponentsInChildren<SettingButton>();
    }

    // Start casting on the script's plane, hire the first director, cameraman and actor, and pick the
    // first set for the script's one scene: the menu is at its last step.
    private static PopUpShootNewFilmMenu CastFilm(GameRun run)
    {
        // Single: the onboarding studio holds exactly one script, so any other script present
        // fails the test here.
        Scenario script = GlobalVars.Instance.inventory.GetScenarios().Single();
        Tap(run, HubPlane(run, p => p.scenario == script).startCasting);
        PopUpShootNewFilmMenu menu = GlobalVars.Instance.popUpShootNewFilmMenu;
        Hire(run, CharacterType.director);
        Hire(run, CharacterType.cameraman);
        Hire(run, CharacterType.actor);
        // The tap goes to the addDecoration child of the first card. The script has one scene, so
        // one set moves the menu to its final step.
        Tap(run, SetCards(menu)[0].transform.FindChild("addDecoration").gameObject);
        return menu;
    }

    private static PopUpFinishFilm FinishShooting(GameRun run)
    {
        FilmMaking hangar = Hangar();
        // Waits in real time for the hangar's shooting to finish. The two frames let the hub plane
        // switch to its finish state before it is looked up.
        Assert.True(Until(run, () => hangar.IsBusyAndJobIsFinished()));
        run.RunFrames(2);
        // The plane is found by its finishFilm state, and Single expects exactly one production to
        // be in that state.
        Tap(run, HubPlane(run, p => p.planeState == MovieHubStates.finishFilm).finishFilmingButton);
        return GlobalVars.Instance.popUpFinishFilm;
    }

    private static JSONNode SavedAfter(GameRun run, Func<JSONNode, bool> holds)
    {
        // Single: each GameRun has its own server, holding only the account this test's studio
        // made.
        GameServer.Account account = run.Server.Accounts.Values.Single();
        // Parses the account's save text afresh on each check until holds accepts it, then parses
        // it once more to return it.
        Assert.True(Until(run, () => holds(JSON.Parse(account.Save))));
        return JSON.Parse(account.Save);
    }

    private static IEnumerable<JSONNode> Items(JSONNode array)
    {
        // Turns an array node into a sequence by index so that LINQ can search it.
        return Enumerable.Range(0, array.Count).Select(i => array[i]);
    }

    private static JSONNode SavedHangar(JSONNode save)
    {
        // Finds the hangar's entry among the saved buildings by comparing its type string.
        return Items(save["buildings"]).First(b => b["type"].Value == "hangar");
    }

    /// <summary>
    /// Walks the menu's steps in order (director, cameraman, actor, set, final) and checks that
    /// each hire lands on its plane and opens the next step.
    /// </summary>
    [Fact]
    public void ShootingAFilmHiresTheCrewPicksTheSetsAndStartsTheHangar()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudio(run);
            Scenario script = vars.inventory.GetScenarios().Single();
            // Money is read before casting so the final charge can be compared with the crew's
            // price.
            int money = vars.money;
            Tap(run, HubPlane(run, p => p.scenario == script).startCasting);

            PopUpShootNewFilmMenu menu = vars.popUpShootNewFilmMenu;
            Assert.True(menu.gameObject.activeSelf);
            Assert.Equal(script.name, menu.FilmNameText.text);
            Assert.True(menu.PickDirectorParent.activeSelf);
            Hire(run, CharacterType.director);
            Assert.Equal(Staff(CharacterType.director), menu.DirectorPlane.FilmStaff);
            Assert.True(menu.PickCameramanParent.activeSelf);
            Hire(run, CharacterType.cameraman);
            Assert.Equal(Staff(CharacterType.cameraman), menu.CameramanPlane.FilmStaff);
            Hire(run, CharacterType.actor);
            Assert.Equal(Staff(CharacterType.actor), menu.Actor1Plane.FilmStaff);

            Assert.True(menu.DecorationsStepParent.activeSelf);
            SettingButton set = SetCards(menu).First();
            DecorationItem decor = set.decor;
            // The studio's first set card is decoration 1 at full wear, shown as 100%.
            Assert.Equal(1, (int)decor.decor_id);
            Assert.Equal("100%", set.maintenanceText.text);
            Tap(run, set.transform.FindChild("addDecoration").gameObject);
            Assert.Equal(decor, menu.DecorationPlanes[0].DecorationItem);

            Assert.True(menu.FinalStepParent.activeSelf);
            // The shoot price is the sum of the three members' prices for the script's genres.
            // Only this sum is charged; the script's own price is added on top of it in the
            // hangar's budget, as checked below.
            int price = new[] { CharacterType.director, CharacterType.cameraman, CharacterType.actor }
                .Sum(t => Staff(t).icon.GetComponent<CharInfo>().GetPrice(script.multigenres));
            Assert.Equal(Helper.GetCostView(price), menu.ShootPriceText.text);
            Tap(run, menu.StartButton);

            Assert.False(menu.gameObject.activeSelf);
            Assert.Equal(money - price, (int)vars.money);
            FilmMaking hangar = Hangar();
            Assert.True(hangar.busy);
            Assert.True((float)hangar.time > 0f);
            Assert.Equal(script, hangar.script);
            Assert.Equal(script.price + price, (int)hangar.budget);
            Assert.Equal(new[] { Staff(CharacterType.director), Staff(CharacterType.cameraman), Staff(CharacterType.actor) }, hangar.staff);
            Assert.Equal(new List<int> { 1 }, hangar.scenesToCast);
            // Picking a set for a shooting takes 20 from its maintenance, from 100 down to 80.
            Assert.Equal(80, (int)decor.maintenance);
            // Shooting set 1 with the script's genre records that pairing as a completed fit.
            Assert.Contains(vars.completedFits, f => (int)f.decorId == 1 && f.genre == script.genre);

            // Waits until the save holds this script's shooting, then checks that the other
            // changes reached the save as well: the set id (stored as the string "1"), the wear,
            // the fit and the money.
            JSONNode save = SavedAfter(run, s => SavedHangar(s)["shooting"]["scriptId"].AsInt == script.id);
            Assert.Equal("1", SavedHangar(save)["shooting"]["sets"][0].Value);
            Assert.Equal(80, Items(save["decorations"]).First(d => d["decorationId"].AsInt == 1)["maintenance"].AsInt);
            Assert.Contains(Items(save["completedFits"]), f => f["decorId"].AsInt == 1 && f["genre"].Value == script.genre.ToString());
            Assert.Equal(money - price, save["studio"]["money"].AsInt);
        }
    }

    [Fact]
    public void StartingWithTooLittleMoneyOpensTheBuyMenuAndChargesNothing()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudio(run);
            // ChangeMoney takes a change rather than a total, so subtracting money minus 10 leaves
            // exactly 10, too little for the crew, as the buy menu opening shows.
            Utils.ChangeMoney(-(vars.money - 10));
            PopUpShootNewFilmMenu menu = CastFilm(run);

            Tap(run, menu.StartButton);

            Assert.True(vars.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(10, (int)vars.money);
            Assert.False(Hangar().busy);
            // Nothing moves on: the menu stays at its final step and the hangar stays idle.
            Assert.True(menu.FinalStepParent.activeSelf);
        }
    }

    [Fact]
    public void WithTheSetsWornOutTheSetsStepShowsItsPlaceholder()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudio(run);
            // Five shootings on each set wear it out.
            foreach (DecorationItem item in vars.inventory.GetDecorationItems())
            {
                // Each call takes off one shooting's wear, 20 points as the first test shows, so
                // five take a set from 100 to 0 and no card is offered.
                for (int i = 0; i < 5; i++)
                {
                    item.DecreaseHpForCasting();
                }
            }
            Scenario script = vars.inventory.GetScenarios().Single();
            Tap(run, HubPlane(run, p => p.scenario == script).startCasting);
            Hire(run, CharacterType.director);
            Hire(run, CharacterType.cameraman);
            Hire(run, CharacterType.actor);

            PopUpShootNewFilmMenu menu = vars.popUpShootNewFilmMenu;
            Assert.True(menu.DecorationsStepParent.activeSelf);
            Assert.True(menu.NoDecorsInfo.activeSelf);
            Assert.Empty(SetCards(menu));
            // Only the sets placeholder shows; the staff placeholder stays off because the crew
            // was hired.
            Assert.False(menu.NoStaffsInfo.activeSelf);
        }
    }

    [Fact]
    public void WithNoActorLeftForTheScriptTheCrewStepShowsItsPlaceholder()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudio(run);
            // The script needs one actor more than the studio has.
            FilmStaff[] actors = vars.allStaff.Where(t => t.type == CharacterType.actor).Select(t => t.GetComponent<FilmStaff>()).ToArray();
            Scenario script = vars.inventory.GetScenarios().Single();
            script.actorsCount = actors.Length + 1;
            Tap(run, HubPlane(run, p => p.scenario == script).startCasting);
            PopUpShootNewFilmMenu menu = vars.popUpShootNewFilmMenu;
            Hire(run, CharacterType.director);
            Hire(run, CharacterType.cameraman);
            // With the director and cameraman hired, actors are still on offer, so the staff
            // placeholder is still off.
            Assert.False(menu.NoStaffsInfo.activeSelf);

            // Hiring every actor leaves none to offer while the script still wants one more. The
            // menu therefore stays on the actor step with its placeholder and never reaches the
            // sets.
            foreach (FilmStaff actor in actors)
            {
                Tap(run, actor.icon.GetComponent<CharInfo>().buttonPrice);
            }

            Assert.True(menu.PickActorParent.activeSelf);
            Assert.True(menu.NoStaffsInfo.activeSelf);
            Assert.Empty(menu.StaffScroll.contentContainer.GetComponentsInChildren<CharInfo>());
            Assert.False(menu.DecorationsStepParent.activeSelf);
        }
    }

    [Fact]
    public void GoingBackFromTheLastStepGivesTheSetItsWearBack()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudio(run);
            // Picking the set inside CastFilm has already taken 20 wear off it, before Start is
            // tapped.
            PopUpShootNewFilmMenu menu = CastFilm(run);
            DecorationItem decor = menu.DecorationPlanes[0].DecorationItem;
            Assert.Equal(80, (int)decor.maintenance);

            // Going back unpicks the set and returns its wear, from 80 to 100.
            Tap(run, menu.BackButton);

            Assert.False(menu.FinalStepParent.activeSelf);
            Assert.True(menu.DecorationsStepParent.activeSelf);
            Assert.Null(menu.DecorationPlanes[0].DecorationItem);
            Assert.Equal(100, (int)decor.maintenance);
        }
    }

    // A studio whose main office is at level 3 plays the director mini-game after Start; it is shown
    // at its game step, with the film's set and the balance's costumes that go with it.
    private static PopUpMiniGameDirectorTest PlayDirectorGame(GameRun run, out HashSet<string> goodCostumes)
    {
        GlobalVars vars = StartStudio(run);
        // The level is set directly, two frames before casting, so that it is in place when Start
        // is tapped.
        vars.mainOffice.buildingLvl = 3;
        run.RunFrames(2);
        Tap(run, CastFilm(run).StartButton);

        PopUpMiniGameDirectorTest game = vars.popUpMiniGameDirectorTest;
        Assert.True(game.gameObject.activeSelf);
        Assert.True(game.Step1.activeSelf);
        // DoIt hides itself, and step 2 appears only after the game moves on over frames, hence
        // the wait.
        Tap(run, game.DoItButton);
        Assert.False(game.DoItButton.activeSelf);
        Assert.True(Until(run, () => game.Step2.activeSelf));

        // The balance row for the film's one set names that set and three fitting sets. Costumes
        // belonging to any of these four sets count as good picks.
        MiniGameCostumesBalanceParams row = vars.miniGameCostumesBalanceParams.First(t => (int)t.DecorId == Hangar().scenesToCast[0]);
        var sets = new[] { (int)row.DecorId, (int)row.DecorIdFit1, (int)row.DecorIdFit2, (int)row.DecorIdFit3 };
        // Costume names are pooled from the male and female lists of every matching costume entry.
        goodCostumes = new HashSet<string>(vars.costumes.Where(c => sets.Contains(c.decor_id)).SelectMany(c => c.male.Concat(c.female)).Select(c => c.name));
        return game;
    }

    private static bool LeftIsGood(PopUpMiniGameDirectorTest game, HashSet<string> goodCostumes)
    {
        // The shown costume is an instantiated object whose name carries Unity's "(Clone)" suffix;
        // stripping it gives the costume name to look up.
        return goodCostumes.Contains(game.CharacterLeftButtonCostumeParent.transform.GetChild(0).name.Replace("(Clone)", ""));
    }

    [Fact]
    public void TheDirectorMiniGameScoresPicksAgainstTheSetsCostumesAndGivesTheFilmItsFamePoints()
    {
        using (var run = new GameRun())
        {
            PopUpMiniGameDirectorTest game = PlayDirectorGame(run, out HashSet<string> good);
            Assert.Equal("+0", game.FamePointsText.text);

            // Three right picks and one wrong one.
            foreach (bool right in new[] { true, true, false, true })
            {
                // Taps left when the left is good and a right pick is wanted, or when the left is
                // bad and a wrong pick is wanted; otherwise it taps right.
                bool left = LeftIsGood(game, good) == right;
                Tap(run, left ? game.LeftGameButton : game.RightGameButton);
            }
            // Three right picks and one wrong one give +2: each right pick adds 1 and a wrong one
            // takes 1 away, so 1 + 1 − 1 + 1 = 2.
            Assert.Equal("+2", game.FamePointsText.text);

            Assert.True(Until(run, () => game.Step3.activeSelf));
            Assert.Equal("+2", game.FinishFamePointsText.text);
            FilmMaking hangar = Hangar();
            // The score becomes the hangar's fame bonus, and after Finish it is saved as the
            // shooting's famePoints.
            Assert.Equal(2, hangar.FamePointsBonus);
            run.RunFrames(60);
            Tap(run, game.FinishButton);
            Assert.False(game.gameObject.activeSelf);

            SavedAfter(run, s => SavedHangar(s)["shooting"]["famePoints"].AsInt == 2);
        }
    }

    [Fact]
    public void AWrongPickInTheDirectorMiniGameNeverTakesTheScoreBelowZero()
    {
        using (var run = new GameRun())
        {
            PopUpMiniGameDirectorTest game = PlayDirectorGame(run, out HashSet<string> good);

            // A wrong first pick at 0 leaves the score at +0 rather than −1. The right pick after
            // it reads +1, so the floor leaves no hidden debt.
            Tap(run, LeftIsGood(game, good) ? game.RightGameButton : game.LeftGameButton);
            Assert.Equal("+0", game.FamePointsText.text);
            Tap(run, LeftIsGood(game, good) ? game.LeftGameButton : game.RightGameButton);
            Assert.Equal("+1", game.FamePointsText.text);
        }
    }

    [Fact]
    public void FinishingTheShootingShowsTheCrewsExperienceAndPutsTheFilmInTheInventory()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudio(run);
            Scenario script = vars.inventory.GetScenarios().Single();
            string name = script.name;
            int story = script.story;
            Tap(run, CastFilm(run).StartButton);
            FilmStaff director = Staff(CharacterType.director);
            // Read before the finish popup, whose exit must add exactly the gain the popup shows.
            int exp = director.exp;

            PopUpFinishFilm finish = FinishShooting(run);

            Assert.True(finish.gameObject.activeSelf);
            Assert.Equal(name, finish.FilmNameText.text);
            // Sixty frames run before the popup's stars and experience figures are read.
            run.RunFrames(60);
            Assert.Equal(story, finish.Story.stars.Count(s => s.gameObject.activeSelf));
            UniversalMiniPlane[] crew = finish.CrewScrollParent.GetComponentsInChildren<UniversalMiniPlane>();
            Assert.Equal(3, crew.Length);
            // The crew planes are in hiring order, director first.
            Assert.Equal(director, crew[0].staff);
            Assert.StartsWith("+", crew[0].gainedExpText.text);
            // The gained experience is parsed from the "+N" text and later compared with what Exit
            // actually adds.
            int gained = int.Parse(crew[0].gainedExpText.text.Substring(1));
            Assert.True(gained > 0);

            Tap(run, finish.ExitButton);

            Assert.False(finish.gameObject.activeSelf);
            Assert.Equal(exp + gained, (int)director.exp);
            FilmItem film = vars.inventory.GetFilms().Single();
            Assert.Equal(name, film.name);
            Assert.Equal(story, (int)film.story);
            Assert.Equal(new List<int> { 1 }, film.scenesToCast);
            // The script is used up: the film replaces it in the inventory, and in the save below.
            Assert.Empty(vars.inventory.GetScenarios());
            Assert.False(Hangar().busy);
            // The director can be used again once the shooting ends.
            Assert.True(director.canBeUsed);
            MovieHubPlane plane = HubPlane(run, p => p.filmItem == film);
            Assert.True(plane.release.activeSelf);

            JSONNode save = SavedAfter(run, s => s["films"].Count == 1);
            Assert.Equal(name, save["films"][0]["name"].Value);
            Assert.Equal(0, save["scripts"].Count);
            // The hangar's saved entry carries no shooting once the film is done.
            Assert.True(SavedHangar(save)["shooting"] == null);
        }
    }

    // A shot film released from its plane in the movie hub: the cinema mini-game opens and is played.
    private static PopUpMiniGameCinema PlayCinema(GameRun run, out FilmItem film)
    {
        GlobalVars vars = StartStudio(run);
        Tap(run, CastFilm(run).StartButton);
        // Exiting the finish popup puts the film in the inventory, ready for release.
        Tap(run, FinishShooting(run).ExitButton);
        FilmItem shot = vars.inventory.GetFilms().Single();
        // The mini-game flag is off before release; the next test sees it set once the game has
        // opened.
        Assert.False(shot.cinemaMiniGameDone);
        Tap(run, HubPlane(run, p => p.filmItem == shot).release);

        PopUpMiniGameCinema cinema = vars.popUpMiniGameCinema;
        Assert.True(cinema.Step0.activeSelf);
        Tap(run, cinema.PlayGameButton);
        MiniGameReleaseBalanceParams row = vars.miniGameReleaseBalanceParams.First(t => t.FilmTier == shot.FilmTier);
        // Each of the four cinema rows shows as many active viewers as the tier's balance row
        // gives that row's audience.
        Assert.Equal(new[] { (int)row.Row1Audience, (int)row.Row2Audience, (int)row.Row3Audience, (int)row.Row4Audience },
            cinema.Rows.RowsList.Select(r => r.ViewersList.Count(v => v.gameObject.activeSelf)));
        Assert.Equal(shot.name, cinema.FilmNameText.text);
        // Step 2 is the phrase game, and it appears only after a real-time wait.
        Assert.True(Until(run, () => cinema.Step2.activeSelf));
        film = shot;
        return cinema;
    }

    // Taps the bubbles of good (green) phrases as they show, count times or until the film's scenes end.
    private static int TapGoodPhrases(GameRun run, PopUpMiniGameCinema cinema, int count)
    {
        int tapped = 0;
        // Stops after count taps or once step 2 closes, so the result falls short of count when
        // the scenes run out first.
        while (tapped < count && cinema.Step2.activeSelf)
        {
            // A good phrase is told apart by its colour: its green exceeds its blue by more than
            // 0.1. Other phrases fail this test and are left alone.
            ViewerComponent viewer = cinema.Rows.RowsList.SelectMany(r => r.ViewersList).FirstOrDefault(v =>
                v.PhraseText.gameObject.activeInHierarchy && v.PhraseText.color.g > v.PhraseText.color.b + 0.1f);
            if (viewer == null)
            {
                // No good phrase is showing yet, so it runs one frame and looks again.
                run.RunFrames(1);
                continue;
            }
            // Checked before the frames run on: the rows may hand the freed viewer a new phrase at once.
            Messenger<GameObject>.Broadcast("Tap on target", viewer.PhraseText.transform.parent.gameObject);
            Assert.False(viewer.PhraseText.gameObject.activeSelf);
            run.RunFrames(3);
            tapped++;
        }
        return tapped;
    }

    private static int Bonus(tk2dTextMesh text)
    {
        // Strips the plus sign and GetCostView's group spaces before parsing, so "+1 200 " becomes
        // 1200.
        return int.Parse(text.text.Replace("+", "").Replace(" ", ""));
    }

    [Fact]
    public void TheCinemaMiniGamePaysForAGoodPhraseAndTheReleaseGoesOn()
    {
        using (var run = new GameRun())
        {
            PopUpMiniGameCinema cinema = PlayCinema(run, out FilmItem film);
            GlobalVars vars = GlobalVars.Instance;
            // The flag is already set when the game opens, before any tap.
            Assert.True(film.cinemaMiniGameDone);
            int money = vars.money, movieMagic = vars.movieMagic;

            Assert.Equal(1, TapGoodPhrases(run, cinema, 1));

            MiniGameReleaseBalanceParams row = vars.miniGameReleaseBalanceParams.First(t => t.FilmTier == film.FilmTier);
            Assert.True(cinema.BonusesInfo.activeSelf);
            int moneyBonus = Bonus(cinema.MoneyBonus), movieMagicBonus = Bonus(cinema.MovieMagicBonus), fame = Bonus(cinema.FamePointsBonus);
            // One good tap pays one reward of one of three kinds. Dividing each bonus by its
            // reward amount counts the rewards, so the sum is 1 whichever kind came, for example a
            // money bonus equal to RewardOneAmount gives 1 + 0 + 0.
            Assert.Equal(1, moneyBonus / (int)row.RewardOneAmount + movieMagicBonus / (int)row.RewardTwoAmount + fame / (int)row.RewardThreeAmount);
            Assert.Equal(money + moneyBonus, (int)vars.money);
            Assert.Equal(movieMagic + movieMagicBonus, (int)vars.movieMagic);
            Assert.Equal(fame, (int)film.famePointsBonus);

            // The mini-game closes itself once the scenes end, and the film result popup follows.
            Assert.True(Until(run, () => !cinema.gameObject.activeSelf));
            Assert.True(vars.popUpFilmResult.gameObject.activeSelf);
            // The film's fame from the mini-game is saved with the release, once its result is collected.
            Tap(run, vars.popUpFilmResult.CollectButton);
            SavedAfter(run, s => s["films"].Count == 1 && s["films"][0]["released"].Value == "true"
                && s["films"][0]["cinemaMiniGameDone"].Value == "true" && s["films"][0]["famePoints"].AsInt == fame);
        }
    }

    [Fact]
    public void TheCinemaMiniGamesRewardsStopAfterItsMaximum()
    {
        using (var run = new GameRun())
        {
            PopUpMiniGameCinema cinema = PlayCinema(run, out FilmItem film);
            GlobalVars vars = GlobalVars.Instance;
            MiniGameReleaseBalanceParams row = vars.miniGameReleaseBalanceParams.First(t => t.FilmTier == film.FilmTier);
            int money = vars.money, movieMagic = vars.movieMagic;

            // All the taps land, two beyond the maximum, so the rewards get the chance to overrun.
            Assert.Equal((int)row.RewardMaxCount + 2, TapGoodPhrases(run, cinema, (int)row.RewardMaxCount + 2));

            int moneyBonus = Bonus(cinema.MoneyBonus), movieMagicBonus = Bonus(cinema.MovieMagicBonus), fame = Bonus(cinema.FamePointsBonus);
            // Counted as in the single-tap test, the rewards come to exactly the maximum, not the
            // maximum plus two.
            Assert.Equal((int)row.RewardMaxCount, moneyBonus / (int)row.RewardOneAmount + movieMagicBonus / (int)row.RewardTwoAmount + fame / (int)row.RewardThreeAmount);
            Assert.Equal(money + moneyBonus, (int)vars.money);
            Assert.Equal(movieMagic + movieMagicBonus, (int)vars.movieMagic);
            Assert.Equal(fame, (int)film.famePointsBonus);
        }
    }

    // A studio that has built its scriptwriters' office and has shot and released its first film (the
    // rewards of quests 1 and 2 collected), which opens the contracts: the hangar's contracters are out.
    private static GlobalVars StartStudioTakingContracts(GameRun run)
    {
        GlobalVars vars = StartStudio(run);
        // The shop's place tool is set up for the scriptwriters' office directly, without going
        // through the shop's menus.
        PlaceBuilding place = vars.popUpShop.placeBuilding.GetComponent<PlaceBuilding>();
        place.SetParams(BuildingType.scriptWrittersOffice, 0, 0, 0, true, 1);
        place.transform.position = new Vector3(-700f, place.transform.position.y, place.transform.position.z);
        run.RunFrames(2);
        Tap(run, place.acceptButton);
        Construct office = vars.allConstructs.Single(c => c.type == BuildingType.scriptWrittersOffice);
        // Construction runs in real time; the check mark shows when it is done, and tapping it
        // completes the building.
        Assert.True(Until(run, () => office.checkMark.activeSelf));
        Tap(run, office.checkMark);
        // The quest manager is told of the finished building directly, and quests 1 and 2 are
        // completed through their observers, which opens the contracts.
        QuestManager.Instance.OnBuildingFinished();
        foreach (int quest in new[] { 1, 2 })
        {
            QuestManager.Instance.GetQuestObserver(quest).CompleteQuest(quest);
        }
        // Waits for exactly two contracters in the hangar list; the tests use indices 0 and 1.
        Assert.True(Until(run, () => vars.ContractersInHangarList.Count == 2));
        run.RunFrames(5);
        return vars;
    }

    [Fact]
    public void AHangarContractIsShotAndPaysWhenItsContracterIsTapped()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudioTakingContracts(run);
            Contracter contracter = vars.ContractersInHangarList.First(t => t.Index == 0);
            HangarContractParamsData contract = contracter.currContract;
            // Only a free contracter takes a tap as an offer.
            Assert.True(contracter.IsContracterFree());

            Tap(run, contracter.gameObject);
            PopUpScenarioContracts offer = vars.popUpScenarioContracts;
            Assert.True(offer.gameObject.activeSelf);
            Assert.Equal(Helper.GetCostView((int)contract.rewardHardCurrency), offer.MoneyText.text);
            // Tapping OK on the offer opens the hangar contracts popup, which lists staff to send.
            Tap(run, offer.IsReadyToDoItPlaneOkButton);

            PopUpHangarContracts contracts = vars.popUpHangarContracts;
            Assert.True(contracts.gameObject.activeSelf);
            UniversalMiniPlane plane = contracts.StaffPlanesParent.GetComponentsInChildren<UniversalMiniPlane>().First();
            FilmStaff member = plane.staff;
            // The staff offered are of the type the contract asks for.
            Assert.Equal(contract.staffType, member.Type);
            int exp = member.exp;
            // Tapping a staff plane sends that member: the hangar starts a contract job, and both
            // the member and the contracter turn busy.
            Tap(run, plane.gameObject);

            FilmMaking hangar = Hangar();
            Assert.False(contracts.gameObject.activeSelf);
            Assert.True(hangar.busy && hangar.isContract);
            Assert.True(member.IsCharacterBusy);
            Assert.False(contracter.IsContracterFree());
            Assert.True(Until(run, () => hangar.checkMark.activeSelf));
            // Tapping the hangar's check mark ends the contract job: the contracter shows it done
            // and the member gains the contract's minimum experience.
            Tap(run, hangar.checkMark);

            Assert.True(contracter.ContractDone.activeSelf);
            Assert.False(hangar.busy);
            Assert.Equal(exp + (int)contract.minRewardCharXp, (int)member.exp);
            // These values are read after the job ends but before the contracter is paid, so the
            // deltas below are the payout alone.
            int money = vars.money, movieMagic = vars.movieMagic, studioExp = vars.exp;
            int id = contract.id, parts = vars.inventory.GetCraftDecorationParts().Count();
            // This contract's roll drops a part, as it does at the balance's item chance.
            contract.NeedDropItem = true;
            Tap(run, contracter.gameObject);
            // Paid and gone until its next contract: it takes no tap meanwhile.
            Assert.False(contracter.IsContracterFree());
            run.RunFrames(300);

            Assert.Equal(money + (int)contract.rewardHardCurrency, (int)vars.money);
            Assert.Equal(movieMagic + (int)contract.rewardMM, (int)vars.movieMagic);
            // The studio's experience grows by GetExpForAnyAction of the contract's hard time.
            Assert.Equal(studioExp + Utils.GetExpForAnyAction((int)contract.hardContractTime), (int)vars.exp);
            Assert.False(contracter.ContractDone.activeSelf);
            // A contract with another id, and the contracter free again, mark its return.
            Assert.True(Until(run, () => contracter.currContract.id != id && contracter.IsContracterFree()));
            Assert.Equal(parts + 1, vars.inventory.GetCraftDecorationParts().Count());
            // The new part is the contract's item, matching both its decoration id and its part
            // type.
            Assert.Contains(vars.inventory.GetCraftDecorationParts(), p => p.decor_id == contract.ItemId && p.typePart == contract.ItemPartType);
            SavedAfter(run, s => s["studio"]["money"].AsInt == (int)vars.money && s["studio"]["movieMagic"].AsInt == (int)vars.movieMagic
                && s["craftParts"].Count == parts + 1);
        }
    }

    [Fact]
    public void AContractAsksForACrewMemberTheHangarCanSend()
    {
        using (var run = new GameRun())
        {
            GlobalVars vars = StartStudioTakingContracts(run);
            Contracter contracter = vars.ContractersInHangarList.First(t => t.Index == 1);
            var asked = new HashSet<CharacterType>();
            // Sixty new contracts are drawn on one contracter, and every staff type asked for is
            // collected.
            for (int i = 0; i < 60; i++)
            {
                contracter.CalculateNewContract();
                asked.Add(contracter.currContract.staffType);
            }
            // Both sides are sorted, so the check ignores the order in which the types first
            // appeared. It requires exactly cameraman, director and actor, with no other type.
            Assert.Equal(new[] { CharacterType.cameraman, CharacterType.director, CharacterType.actor }.OrderBy(t => t), asked.OrderBy(t => t));
        }
    }
}
