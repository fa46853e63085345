/*
 * Shoots a film in the hangar, releases it through the movie hub and checks the results of the
 * release. These include the film result pop-up, the money and movie magic it pays, genre demand,
 * split revenue paid over time and after a time away, the league charts with their daily rewards,
 * the weekly winner's airship and the map's box office chart. The private helpers build on one
 * another: ShootFilm makes the film, OpenHubWithFilm finishes the tutorial and opens the hub on
 * it, Release skips the cinema mini-game, Collect waits for the payout, and ReleaseFilm chains
 * them. Between starts, tests edit the fake server's accounts, chart entries and saves to set up
 * rivals and past results. ServerSave reads the stored save through SaveDataJson.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Assets.Game.scripts;
using GameServer;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Releasing a film and what comes of it: the film result, genre demand, the split revenue, the
// league charts and their daily reward, the weekly winner's airship and the map's box office.
[Collection("Game")]
public class ReleaseTests
{
    /// <summary>
    /// Sends the tap message the game handles for a player's touch, with the button as its target;
    /// the tests follow each tap with frames.
    /// </summary>
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    // A film shot in the hangar from the script the first tutorial gives, by the starting crew on a
    // starting set, and taken from the finish pop-up into the inventory.
    private static FilmItem ShootFilm(GameRun run)
    {
        // Uses the first hangar, the first script in the inventory, the whole staff as a pool and
        // only the first decoration's id as the set list.
        FilmMaking hangar = GlobalVars.Instance.allConstructs.First(c => c.type == BuildingType.hangar).GetComponentInChildren<FilmMaking>();
        Scenario script = GlobalVars.Instance.inventory.GetScenarios().First();
        List<FilmStaff> crew = GlobalVars.Instance.allStaff.Select(p => p.GetComponent<FilmStaff>()).ToList();
        List<int> sets = GlobalVars.Instance.inventory.GetDecorationItems().Select(d => (int)d.decor_id).Take(1).ToList();
        // Starts the shoot with one director, one cameraman and one actor from the staff, an empty
        // list of decoration results and the script's price.
        hangar.SetParamsForStartCast(crew.First(s => s.Type == CharacterType.director), crew.First(s => s.Type == CharacterType.cameraman),
            crew.Where(s => s.Type == CharacterType.actor).Take(1).ToList(), sets, script, new List<DecorationsInfoAfterFilmMaking>(),
            script.price, 5, 5, 0, false, 0);
        // Waits until the hangar's job is finished, then finishes it as a tap on its mark would.
        Assert.True(run.RunUntil(() => hangar.IsBusyAndJobIsFinished()));
        hangar.DoFinishWorkAfterClickMark();
        run.RunFrames(2);
        // Closing the finish pop-up leaves the film in the inventory.
        Tap(GlobalVars.Instance.popUpFinishFilm.ExitButton);
        run.RunFrames(2);
        // Single fails if there is no unreleased film or more than one, so each test shoots only
        // one film before releasing.
        return GlobalVars.Instance.inventory.GetFilms().Single(f => !f.released);
    }

    // A studio past its tutorials, with a shot film, and its movie hub opened by the menu button.
    private static MovieHubPlane OpenHubWithFilm(GameRun run, out FilmItem film)
    {
        film = ShootFilm(run);
        // The tutorial is completed before the hub is opened.
        GameUIManager.tutorialController.CompleteHangarContractsTutorial();
        run.RunFrames(2);
        Tap(GlobalVars.Instance.menuController.buttonMovieHubWeb);
        run.RunFrames(2);
        Assert.True(GlobalVars.Instance.popUpMovieHub.gameObject.activeSelf);
        // A lambda cannot use an out parameter in C#, so the film is copied to a local for the
        // plane lookup.
        FilmItem shot = film;
        // Returns the hub plane that holds the shot film; Single fails if no plane or more than
        // one holds it.
        return GlobalVars.Instance.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.filmItem == shot);
    }

    // Release from the hub's plane, the cinema mini-game skipped; the film result shows.
    private static PopUpFilmResult Release(GameRun run, MovieHubPlane plane)
    {
        Tap(plane.release);
        run.RunFrames(2);
        // Releasing opens the cinema mini-game first; skipping it goes straight to the film
        // result.
        Assert.True(GlobalVars.Instance.popUpMiniGameCinema.gameObject.activeSelf);
        Tap(GlobalVars.Instance.popUpMiniGameCinema.SkipGameButton);
        run.RunFrames(2);
        Assert.True(GlobalVars.Instance.popUpFilmResult.gameObject.activeSelf);
        return GlobalVars.Instance.popUpFilmResult;
    }

    // Collect on the film result: it closes once the shared screenshot is taken, and the money and
    // movie magic fly to the studio.
    private static void Collect(GameRun run, PopUpFilmResult result, FilmItem film, int moneyBefore)
    {
        Tap(result.CollectButton);
        // The result closes some frames after the tap, so RunUntil waits for it.
        Assert.True(run.RunUntil(() => !result.gameObject.activeSelf));
        // The money arrives over several frames; the test waits with >= so money added in the same
        // frames does not fail it.
        Assert.True(run.RunUntil(() => GlobalVars.Instance.money >= moneyBefore + film.budgetToTake));
    }

    // A film released and collected, and the movie hub that opens again after it closed.
    private static FilmItem ReleaseFilm(GameRun run)
    {
        MovieHubPlane plane = OpenHubWithFilm(run, out FilmItem film);
        // The money is read at the call, before the release pays anything.
        Collect(run, Release(run, plane), film, GlobalVars.Instance.money);
        // Closing the hub leaves the studio screen free for the next taps.
        Tap(GlobalVars.Instance.popUpMovieHub.ExitButton);
        run.RunFrames(2);
        return film;
    }

    private static GameSaveData ServerSave(GameRun run)
    {
        // Reads the save of the logged-in account from the fake server and converts it into
        // GameSaveData.
        return SaveDataJson.Read(JSON.Parse(run.Server.Accounts[GameSessionController.Login].Save));
    }

    /// <summary>
    /// Builds a rival from a copy of the player's current save with its own name and money and no
    /// films, and stores it under the username "rival", replacing any account already stored there.
    /// </summary>
    private static Account Rival(GameRun run, string studioName, int money)
    {
        GameSaveData save = ServerSave(run);
        save.Studio.Name = studioName;
        save.Studio.Money = money;
        save.Films.Clear();
        var rival = new Account { Username = "rival", StudioName = studioName, Save = SaveDataJson.Write(save) };
        run.Server.Accounts[rival.Username] = rival;
        return rival;
    }

    private static void ConfirmVisit(GameRun run, string userId)
    {
        // Tapping a rival opens a message pop-up whose action button confirms the visit.
        Assert.True(GlobalVars.Instance.popUpMessage.gameObject.activeSelf);
        Tap(GlobalVars.Instance.popUpMessage.ActionButton);
        // The game loads again, with the studio visited.
        Assert.True(run.RunUntil(() => !NewSaveManager.GameDataWasLoaded));
        Assert.True(run.RunUntil(() => NewSaveManager.GameDataWasLoaded));
        Assert.True(GameSessionController.IsVisitingAnotherStudio());
        Assert.Equal(userId, GameSessionController.UserIdToVisit);
    }

    [Fact]
    public void ReleasingAFilmShowsItsResultAndCollectPaysPostsToTheChartAndSaves()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            MovieHubPlane plane = OpenHubWithFilm(run, out FilmItem film);
            // Captures the film sent with the release message, so the test can check it is the
            // same instance.
            FilmItem broadcast = null;
            Callback<FilmItem> onRelease = f => broadcast = f;
            Messenger<FilmItem>.AddListener("releaseFilm", onRelease);
            // The listener is removed in finally because Messenger is static; a left-over listener
            // would outlive this test.
            try
            {
                // The comedy is new to the studio: twice the demand doubles its box office.
                int budget = film.budgetToTake;
                PopUpFilmResult result = Release(run, plane);
                // The release doubles the film's box office in place: a budget of 1 000 becomes 2
                // 000.
                Assert.Equal(2 * budget, (int)film.budgetToTake);
                Assert.Equal(film.name, result.FilmName.text);
                // The rating appears after its label with a leading space and a percent sign.
                Assert.Equal(" " + film.stinkyRating + "%", result.StinkyCheeseRatingText.addedAfterText);
                // Three character infos are shown, one for each of the director, cameraman and
                // actor the film was shot with.
                Assert.Equal(3, result.PopUpFilmResultCharacterInfoList.Count(c => c.gameObject.activeSelf));
                // The decoration panel appears some frames later, so RunUntil waits for it.
                Assert.True(run.RunUntil(() => result.MiddlePanelDecorationsParent.activeSelf));
                Assert.Equal(Utils.GetDecorationSpriteCode(film.scenesToCast[0]), result.MiddlePanelDecorationImage.CurrentSprite.name);
                // The money and movie magic texts count up over frames; RunUntil waits for their
                // final values.
                Assert.True(run.RunUntil(() => result.DollarText.text == Helper.GetCostView(2 * budget) &&
                                               result.MovieMagicText.text == Helper.GetCostView(film.movieMagicToTake)));

                // Totals are taken just before Collect, so only what the release pays is checked.
                int money = GlobalVars.Instance.money;
                int movieMagic = GlobalVars.Instance.movieMagic;
                Collect(run, result, film, money);
                Assert.True(run.RunUntil(() => GlobalVars.Instance.movieMagic == movieMagic + film.movieMagicToTake));
                Assert.Same(film, broadcast);
                Assert.True(film.released);
                // The first comedy released sets the genre's release count to 1.
                Assert.Equal(1, GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Comedy]);
                Assert.Equal(film.name, GlobalVars.Instance.billboardsList[0].FilmNameText.text);

                // Assert.Single fails unless the release posted exactly one chart entry, carrying
                // the doubled box office as its sum and the chart's daily score as its points.
                ChartEntry posted = Assert.Single(run.Server.Chart);
                Assert.Equal(GameSessionController.Login, posted.Username);
                Assert.Equal(film.name, posted.MovieName);
                Assert.Equal(2 * budget, posted.Sum);
                Assert.Equal(GlobalVars.Instance.popUpGlobalFilmsChart.GetDailyRaitingScore(film), posted.Points);

                // The released film reaches the server save some frames later, so RunUntil waits
                // for it.
                Assert.True(run.RunUntil(() => ServerSave(run).Films.Any(f => f.Released)));
                GameSaveData save = ServerSave(run);
                Assert.Equal(film.name, save.Films.Single().Name);
                // The saved release counts are keyed by the genre's name as a string.
                Assert.Equal(1, save.ReleasedFilmsInGenres["Comedy"]);
            }
            finally
            {
                Messenger<FilmItem>.RemoveListener("releaseFilm", onRelease);
            }
        }
    }

    [Fact]
    public void AnIdleFilmShowsItsGenreDemandAndStarsRaiseItUpToAHundred()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            // Comedies have come out often lately: the genre is past its start demand and low.
            GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Comedy] = 5;
            GlobalVars.Instance.demandsDictionary[FilmGenres.Comedy] = 70;
            MovieHubPlane plane = OpenHubWithFilm(run, out FilmItem film);
            Assert.True(plane.demand.activeSelf);
            Assert.Equal("70%", plane.demandValueText.text);
            Assert.True(plane.increaseDemand.GetActiveState());

            int stars = GlobalVars.Instance.popcorn;
            // The cost and the size of a boost come from the balance parameters.
            int cost = GlobalVars.Instance.globalVarsBalanceParams.DemandBoostPopcornCost;
            Tap(plane.increaseDemand.gameObject);
            run.RunFrames(2);
            Assert.Equal(stars - cost, (int)GlobalVars.Instance.popcorn);
            // Demand rises by the boost coefficient: 70 showing as 90% below means a step of 20
            // with this balance.
            Assert.Equal(70 + GlobalVars.Instance.globalVarsBalanceParams.DemandBoostCoeff, GlobalVars.Instance.demandsDictionary[FilmGenres.Comedy]);
            // The plane is looked up again after the boost, and the earlier reference is not
            // reused for the text.
            plane = GlobalVars.Instance.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.filmItem == film);
            Assert.Equal("90%", plane.demandValueText.text);

            Tap(plane.increaseDemand.gameObject);
            run.RunFrames(2);
            // A second boost from 90 stops at 100, yet the full star cost is charged again.
            Assert.Equal(100, GlobalVars.Instance.demandsDictionary[FilmGenres.Comedy]);
            Assert.Equal(stars - 2 * cost, (int)GlobalVars.Instance.popcorn);
            plane = GlobalVars.Instance.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.filmItem == film);
            Assert.Equal("100%", plane.demandValueText.text);
            // At 100% the boost button turns inactive.
            Assert.False(plane.increaseDemand.GetActiveState());
        }
    }

    [Fact]
    public void RaisingDemandWithTooFewStarsOpensTheBuyMenuAndChargesNothing()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            GlobalVars.Instance.ReleasedFilmsInGenresDictionary[FilmGenres.Comedy] = 5;
            GlobalVars.Instance.demandsDictionary[FilmGenres.Comedy] = 70;
            MovieHubPlane plane = OpenHubWithFilm(run, out FilmItem film);
            // Changing the stars by 1 minus the current count leaves exactly one: from 25 the
            // change is -24.
            Utils.ChangeStars(1 - GlobalVars.Instance.popcorn);

            Tap(plane.increaseDemand.gameObject);
            run.RunFrames(2);

            // Too few stars opens the buy pop-up, with no star charged and the demand left at 70.
            Assert.True(GlobalVars.Instance.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Equal(1, (int)GlobalVars.Instance.popcorn);
            Assert.Equal(70, GlobalVars.Instance.demandsDictionary[FilmGenres.Comedy]);
        }
    }

    [Fact]
    public void AReleasedFilmPaysItsSplitOverTimeAndWhatCameInWhileAwayIsCollectedAfterLoading()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            FilmItem film = ReleaseFilm(run);
            // A short film pays 20% of its box office over a minute, a part with each second gone by.
            Assert.Equal(film.budgetToTake * 20 / 100, (int)film.SplitRevenue);
            Assert.Equal(60, (int)film.SplitRevenueTimeInSeconds);
            int money = GlobalVars.Instance.money;
            float left = film.splitRevenueTimeInSecondsRemaining;
            // The assert below expects 500 frames to take 10 seconds of split time, 0.02 seconds a
            // frame.
            run.RunFrames(500);
            float gone = left - film.splitRevenueTimeInSecondsRemaining;
            Assert.Equal(10f, gone, 2);
            // Paid money is the truncated cumulative share after the frames minus the truncated
            // share before them, matching the game's rounding: with 400, 60 left and then 50 left,
            // 66 minus 0 gives 66.
            int paid = (int)(film.SplitRevenue * (60 - film.splitRevenueTimeInSecondsRemaining) / 60) - (int)(film.SplitRevenue * (60 - left) / 60);
            Assert.Equal(money + paid, (int)GlobalVars.Instance.money);

            money = GlobalVars.Instance.money;
            // Forces a save and waits until the server holds this money, so the snapshot below
            // matches what the next start loads.
            NewSaveManager.SaveGameInfos();
            Assert.True(run.RunUntil(() => ServerSave(run).Studio.Money == money));
            GameSaveData saved = ServerSave(run);
            FilmSaveInfo savedFilm = saved.Films.Single();
            // The player comes back an hour later: the rest of the split came in meanwhile.
            Account account = run.Server.Accounts[GameSessionController.Login];
            // Moves the saved time back by 3 600 seconds in the stored string, so the next start
            // sees an hour away, longer than the whole 60-second split.
            account.Save = Regex.Replace(account.Save, "\"savedAt\":\"(\\d+)\"", m => "\"savedAt\":\"" + (long.Parse(m.Groups[1].Value) - 3600) + "\"");
            // What came in meanwhile is the split minus the share already paid: 400 with 50
            // seconds left gives 400 minus 66, which is 334.
            int cameIn = savedFilm.SplitRevenue - (int)(savedFilm.SplitRevenue * (60 - savedFilm.SplitRevenueTimeLeft) / 60);

            Assert.True(run.StartAndLoad());
            PopUpSplitRevenueAfterLogin popUp = GlobalVars.Instance.popUpSplitRevenueAfterLogin;
            Assert.True(run.RunUntil(() => popUp.gameObject.activeSelf));
            Assert.Equal(Helper.GetCostView(cameIn), popUp.MoneyText.text);
            // Until Collect is tapped, the studio's money stays as saved.
            Assert.Equal(saved.Studio.Money, (int)GlobalVars.Instance.money);

            Tap(popUp.CollectButton);
            run.RunFrames(2);
            Assert.False(popUp.gameObject.activeSelf);
            Assert.Equal(saved.Studio.Money + cameIn, (int)GlobalVars.Instance.money);
            Assert.True(run.RunUntil(() => ServerSave(run).Studio.Money == saved.Studio.Money + cameIn));
            // After the collect, the saved film has no split time left.
            Assert.Equal(0f, ServerSave(run).Films.Single().SplitRevenueTimeLeft);
        }
    }

    [Fact]
    public void TheChartButtonShowsTheLeagueChartOfPostedResultsAndARowVisitsThatStudio()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            FilmItem film = ReleaseFilm(run);
            // The rival is stored with 777 in money, which the visit below checks for.
            Rival(run, "Red Fox Films", 777);
            // The rival's entry is dated today with 90 points, so it counts in the daily chart.
            run.Server.Chart.Add(new ChartEntry { Username = "rival", Points = 90, Sum = 50000, MovieName = "Fox Run", Day = DateTime.UtcNow.Date });
            // The first chart entry is the one the player's release posted.
            int points = run.Server.Chart[0].Points;
            PopUpGlobalFilmsChart chart = GlobalVars.Instance.popUpGlobalFilmsChart;

            Tap(GlobalVars.Instance.menuController.buttonGlobalChartMenuWeb);
            // The chart loads from the server; RunUntil waits for the spinner to go away.
            Assert.True(run.RunUntil(() => !chart.WaitingSpenner.activeSelf));

            Assert.True(chart.MenuParent.activeSelf);
            // A logged-in player does not see the guest login holder.
            Assert.False(chart.HolderGuestLogin.activeSelf);
            // The player starts in the first league, Bronze, with its icon in the header and the
            // first league image marked.
            Assert.Equal("Bronze League", chart.MyLeagueChartNameText.text);
            Assert.Equal("league_1_icn", chart.HeaderLeagueImage.CurrentSprite.name);
            Assert.True(chart.LeagueImagesList[0].ActiveLeagueImage.activeSelf);
            // Rows are sorted by object name; the asserts expect that order to put the rival first
            // and the player second.
            List<DailyChartPlane> rows = chart.DailyChartItemsScrollParent.GetComponentsInChildren<DailyChartPlane>().OrderBy(r => r.name).ToList();
            Assert.Equal(new[] { "rival", GameSessionController.Login }, rows.Select(r => r.SocNetId));
            Assert.Equal(new[] { "90", points.ToString() }, rows.Select(r => r.PlayerScore.text));
            // The rival's 90 points place it first and the player second.
            Assert.Equal(new[] { "1", "2" }, rows.Select(r => r.PlayerNumber.text));
            Assert.Equal("Red Fox Films", rows[0].PlayerName.text);
            // The first band, places 1 to 3, shows the league's reward for first place.
            var divider = chart.DailyChartItemsScrollParent.GetComponentsInChildren<DailyChartDividerPlane>().Single();
            Assert.Equal("Places 1-3", divider.Text.text);
            Assert.Equal("2500", divider.MoneyCountText.text);
            Assert.False(chart.NoFilmsInDailyChart.gameObject.activeSelf);
            Assert.True(chart.DailyChartBlockParent.activeSelf);
            // The global chart: every result so far, most first.
            List<GlobalChartPlane> global = chart.GlobalChartItemsScrollParent.GetComponentsInChildren<GlobalChartPlane>(true).OrderBy(r => r.name).ToList();
            Assert.Equal(new[] { "rival", GameSessionController.Login }, global.Select(r => r.SocNetId));
            Assert.Equal(new[] { "1", "2" }, global.Select(r => r.PlayerNumber.text));

            // The weekly tab: the week's results so far, and the player's own place below them.
            Tap(chart.WeeklyChartOffButton.gameObject);
            run.RunFrames(1);
            Assert.True(chart.WeeklyChartParent.activeSelf);
            Assert.False(chart.DailyChartParent.activeSelf);
            List<DailyChartPlane> weekly = chart.WeeklyChartItemsScrollParent.GetComponentsInChildren<DailyChartPlane>().OrderBy(r => r.name).ToList();
            Assert.Equal(new[] { "rival", GameSessionController.Login }, weekly.Select(r => r.SocNetId));
            Assert.Equal(new[] { "90", points.ToString() }, weekly.Select(r => r.PlayerScore.text));
            // The player's own place is shown again in a separate plane below the list.
            Assert.Equal("2", chart.WeeklyChartParent.transform.Find("MyInfoPlane").GetComponent<DailyChartPlane>().PlayerNumber.text);

            Tap(weekly[0].gameObject);
            ConfirmVisit(run, "rival");
            // The visited studio's save is the rival's, with its 777 in money.
            Assert.Equal(777, NewSaveManager.SaveData.Studio.Money);
        }
    }

    [Fact]
    public void WithNoFilmReleasedTodayTheChartShowsTheNoFilmsHolder()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            GameUIManager.tutorialController.CompleteHangarContractsTutorial();
            PopUpGlobalFilmsChart chart = GlobalVars.Instance.popUpGlobalFilmsChart;

            Tap(GlobalVars.Instance.menuController.buttonGlobalChartMenuWeb);
            Assert.True(run.RunUntil(() => !chart.WaitingSpenner.activeSelf));

            // With no entries today, the no-films holder shows and no daily rows are built.
            Assert.True(chart.NoFilmsInDailyChart.gameObject.activeSelf);
            Assert.False(chart.DailyChartBlockParent.activeSelf);
            Assert.Empty(chart.DailyChartItemsScrollParent.GetComponentsInChildren<DailyChartPlane>());
        }
    }

    // Yesterday the player came second in the first league: the next start shows the league reward.
    private static GameSaveData StartWithADueLeagueReward(GameRun run)
    {
        Assert.True(run.StartAndLoad());
        GameUIManager.tutorialController.CompleteHangarContractsTutorial();
        // Rival copies the player's server save, so the test waits until that save records the
        // completed tutorial before the copy is made.
        Assert.True(run.RunUntil(() => ServerSave(run).TutorialInfo.CurrentTutorial == Tutorials.TutorialCompleted));
        Rival(run, "Red Fox Films", 777);
        DateTime yesterday = DateTime.UtcNow.Date.AddDays(-1);
        // Yesterday's entries rank the rival first with 90 points and the player second with 40.
        run.Server.Chart.Add(new ChartEntry { Username = "rival", Points = 90, Day = yesterday });
        run.Server.Chart.Add(new ChartEntry { Username = GameSessionController.Login, Points = 40, Day = yesterday });
        // The save is read before the restart, so its money can be compared with the money after
        // loading.
        GameSaveData saved = ServerSave(run);

        Assert.True(run.StartAndLoad());
        // The restart finds yesterday's result and opens the league reward pop-up.
        Assert.True(run.RunUntil(() => GlobalVars.Instance.popUpInfoAboutDailyRewards.gameObject.activeSelf));
        return saved;
    }

    [Fact]
    public void ADueDailyLeagueRewardIsPostedToTheMailboxAndShownOnce()
    {
        using (var run = new GameRun())
        {
            GameSaveData saved = StartWithADueLeagueReward(run);
            PopUpInfoAboutDailyRewards popUp = GlobalVars.Instance.popUpInfoAboutDailyRewards;

            // Places 2 to 3 of the first league: 2000 dollars, 20 movie magic and 4 popcorn, sent to the
            // mailbox, whose Claim gives them; until then the studio's money is as it was.
            Bonus bonus = Assert.Single(run.Server.Accounts[GameSessionController.Login].Bonuses);
            // The reward is posted as one server bonus whose inner JSON lists dollars, movie magic
            // and popcorn.
            Assert.Equal("[{\"type\":\"dollar\",\"value\":\"1\",\"count\":\"2000\"},{\"type\":\"movieMagic\",\"value\":\"1\",\"count\":\"20\"}," +
                         "{\"type\":\"popcorn\",\"value\":\"1\",\"count\":\"4\"}]", bonus.Inner);
            Assert.False(bonus.Accepted);
            Assert.True(popUp.RewardsInfoMenu.activeSelf);
            // The pop-up's first reward plane shows the 2000 dollars.
            Assert.Equal("2000", RewardText(popUp.RewardInfoPlanes[0]));
            Assert.Equal(saved.Studio.Money, (int)GlobalVars.Instance.money);

            // The next start finds the reward sent: nothing is posted or shown again.
            Assert.True(run.StartAndLoad());
            // Fifty frames give the start time to post or show anything before the asserts.
            run.RunFrames(50);
            Assert.False(GlobalVars.Instance.popUpInfoAboutDailyRewards.gameObject.activeSelf);
            // Still a single bonus: nothing was posted a second time.
            Assert.Single(run.Server.Accounts[GameSessionController.Login].Bonuses);
            Assert.Equal(saved.Studio.Money, (int)GlobalVars.Instance.money);
        }
    }

    [Fact]
    public void AfterTheLeagueRewardShownAtTheStartIsClosedTheMenuButtonsAnswer()
    {
        using (var run = new GameRun())
        {
            StartWithADueLeagueReward(run);
            // The two taps come with no frame between them; after the pop-up closes, the chart
            // button must open the chart.
            Tap(GlobalVars.Instance.popUpInfoAboutDailyRewards.ExitButton);
            Tap(GlobalVars.Instance.menuController.buttonGlobalChartMenuWeb);
            run.RunFrames(2);

            Assert.True(GlobalVars.Instance.popUpGlobalFilmsChart.gameObject.activeSelf);
        }
    }

    private static string RewardText(DailyRewardInfoPlane plane)
    {
        // Reads the text of the child named "2. Text" under the plane's last child; FindChild
        // returns null when no such child exists, and the call chain would then throw.
        return plane.transform.GetChild(plane.transform.childCount - 1).FindChild("2. Text").GetComponent<tk2dTextMesh>().text;
    }

    [Fact]
    public void TheLeagueRewardInfoShowsTheRewardOfThePlacesBandAndTheBandAbove()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            GameUIManager.tutorialController.CompleteHangarContractsTutorial();
            PopUpGlobalFilmsChart chart = GlobalVars.Instance.popUpGlobalFilmsChart;
            PopUpInfoAboutDailyRewards info = GlobalVars.Instance.popUpInfoAboutDailyRewards;
            Tap(GlobalVars.Instance.menuController.buttonGlobalChartMenuWeb);
            Assert.True(run.RunUntil(() => !chart.WaitingSpenner.activeSelf));

            // No place today: the no-place view.
            Tap(chart.OpenDailyRewardsInfoButton);
            run.RunFrames(1);
            Assert.True(info.NoPlaceMenu.activeSelf);
            Assert.False(info.RewardsInfoMenu.activeSelf);

            // ShowMenu(2, 1) shows the same three amounts the mailbox bonus carries: 2000, 20 and
            // 4, with the top-three message.
            info.ShowMenu(2, 1);
            run.RunFrames(1);
            Assert.False(info.NoPlaceMenu.activeSelf);
            Assert.Equal("2000", RewardText(info.RewardInfoPlanes[0]));
            Assert.Equal("20", RewardText(info.RewardInfoPlanes[1]));
            Assert.Equal("4", RewardText(info.RewardInfoPlanes[2]));
            Assert.Equal("You are in the top three: hold on to it!", info.NextLevelTierText.text);

            // ShowMenu(5, 1) shows the lower 1500 band and points to places 2-3 as the next band
            // up.
            info.ShowMenu(5, 1);
            run.RunFrames(1);
            Assert.Equal("1500", RewardText(info.RewardInfoPlanes[0]));
            Assert.Equal("Reach places 2-3 for a bigger reward.", info.NextLevelTierText.text);

            // A place that no band of the league holds shows the table's first band.
            info.ShowMenu(5, 9);
            run.RunFrames(1);
            Assert.Equal("2500", RewardText(info.RewardInfoPlanes[0]));
            // The next-band text then names places 1-1.
            Assert.Equal("Reach places 1-1 for a bigger reward.", info.NextLevelTierText.text);
        }
    }

    [Fact]
    public void ReleasesLowerTheirGenresDemandAndRaiseTheOthersWithinFiftyAndAHundred()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            Dictionary<FilmGenres, int> demand = GlobalVars.Instance.demandsDictionary;
            Dictionary<FilmGenres, int> released = GlobalVars.Instance.ReleasedFilmsInGenresDictionary;
            // The demand coefficients are taken from the row for the current main office level.
            DemandBalanceParams coefficients = GlobalVars.Instance.demandBalanceParams.First(t => t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
            int down = coefficients.DownCoef, up = coefficients.UpCoef;
            foreach (FilmGenres genre in new[] { FilmGenres.Action, FilmGenres.Horror, FilmGenres.Romance })
            {
                // Five releases each keep these genres from counting as new.
                released[genre] = 5;
            }
            demand[FilmGenres.Action] = 80;
            demand[FilmGenres.Horror] = 70;
            demand[FilmGenres.Romance] = 98;
            demand[FilmGenres.Drama] = 52;

            // Releasing a drama lowers drama's demand to 50 from 52 and raises the others by the
            // up coefficient, with romance stopping at 100 from 98.
            DemandManager.Instance.ChangeDemandValues(FilmGenres.Drama, new List<FilmGenres>());
            Assert.Equal(50, demand[FilmGenres.Drama]);
            Assert.Equal(80 + up, demand[FilmGenres.Action]);
            Assert.Equal(100, demand[FilmGenres.Romance]);
            Assert.Equal(1, released[FilmGenres.Drama]);

            // A genre new to the studio keeps its start demand (twice the box office) and isn't lowered.
            DemandManager.Instance.ChangeDemandValues(FilmGenres.Comedy, new List<FilmGenres>());
            Assert.Equal(100, demand[FilmGenres.Comedy]);
            // GetDemandValue reports the new genre's 100 doubled to 200.
            Assert.Equal(200, DemandManager.Instance.GetDemandValue(FilmGenres.Comedy));
            // Drama, not released this time, rises by one up step from 50.
            Assert.Equal(50 + up, demand[FilmGenres.Drama]);

            // A mix lowers each of its genres by half as much, and its demand is theirs on average.
            DemandManager.Instance.ChangeDemandValues(FilmGenres.Action, new List<FilmGenres> { FilmGenres.Action, FilmGenres.Horror });
            // Action gained an up step from each of the two earlier releases and then loses half
            // the down step: 80 + up + up - down/2.
            Assert.Equal(80 + 2 * up - down / 2, demand[FilmGenres.Action]);
            Assert.Equal(70 + 2 * up - down / 2, demand[FilmGenres.Horror]);
            // Horror counts as released in the mix, going from 5 to 6.
            Assert.Equal(6, released[FilmGenres.Horror]);
            // The mix's coefficient is the two genres' demands added and divided by 200, their
            // average over 100: (80 + 70 + 4 up - 2 halves of down) / 200, compared to four
            // decimal places.
            Assert.Equal((150 + 4 * up - down / 2 * 2) / 200f,
                DemandManager.Instance.GetDemandCoef(FilmGenres.Action, new List<FilmGenres> { FilmGenres.Action, FilmGenres.Horror }), 4);
        }
    }

    [Fact]
    public void TheWeeklyWinnerIsOnTheAirshipAndATapVisitsThatStudio()
    {
        // These environment variables are set before the run starts and cleared in finally, so
        // later tests do not see them.
        Environment.SetEnvironmentVariable("GAME_SOCIAL_USER_ID", "1001");
        Environment.SetEnvironmentVariable("GAME_SOCIAL_USER_NAME", "Ann Lee");
        try
        {
            using (var run = new GameRun())
            {
                Assert.True(run.StartAndLoad());
                Rival(run, "Red Fox Films", 777);
                DateTime lastWeek = DateTime.UtcNow.Date.AddDays(-7);
                // The rival's 300 points dated seven days ago make it last week's winner.
                run.Server.Chart.Add(new ChartEntry { Username = "rival", Points = 300, Day = lastWeek });

                Assert.True(run.StartAndLoad());
                WeeklyWinnerInfoController airship = GlobalVars.Instance.weeklyWinnerInfoController;
                // The airship shows the winner's studio name some frames after loading.
                Assert.True(run.RunUntil(() => airship.DirigiblePlayerNameText.text == "Red Fox Films"));
                Assert.True(airship.Dirigible.activeSelf);
                Assert.True(airship.Stand.activeSelf);

                // Tapping the airship asks to visit the winner's studio.
                Tap(airship.Dirigible);
                ConfirmVisit(run, "rival");
                Assert.Equal(777, NewSaveManager.SaveData.Studio.Money);
            }
        }
        finally
        {
            Environment.SetEnvironmentVariable("GAME_SOCIAL_USER_ID", null);
            Environment.SetEnvironmentVariable("GAME_SOCIAL_USER_NAME", null);
        }
    }

    [Fact]
    public void TheMapsChartListsTheReleasedFilmByItsBoxOfficeAmongTheRivals()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            FilmItem film = ReleaseFilm(run);

            Tap(GlobalVars.Instance.menuController.buttonUSAMapWeb);
            run.RunFrames(2);
            Tap(GlobalVars.Instance.MapMenu.ChartButton);
            run.RunFrames(2);

            MapFilmsChart chart = GlobalVars.Instance.MapMenu.Chart;
            Assert.True(chart.gameObject.activeSelf);
            // Rows are sorted by their shown place number, parsed as an integer.
            List<MapChartItem> rows = chart.ItemsParent.GetComponentsInChildren<MapChartItem>().OrderBy(r => int.Parse(r.itemNumber.text)).ToList();
            // The rival box offices come from the balance row for the current main office level.
            RivalStudiosBalanceParams rivals = GlobalVars.Instance.rivalStudiosBalanceParams.First(t => t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
            // The chart holds 11 rows, the player's film among them.
            Assert.Equal(11, rows.Count);
            // The top row shows the first rival film's revenue.
            Assert.Equal(rivals.Movie1Revenue.ToString(), rows[0].boxOffice.text);
            MapChartItem own = rows.Single(r => r.film == film);
            Assert.Equal(film.name, own.filmName.text);
            Assert.Equal(GameSessionController.StudioName, own.playerName.text);
            Assert.Equal(film.budgetToTake.ToString(), own.boxOffice.text);
            // The film's place is the number of rows with a larger box office plus one: with three
            // rows above it, place 4.
            Assert.Equal(rows.Count(r => int.Parse(r.boxOffice.text) > film.budgetToTake) + 1, int.Parse(own.itemNumber.text));
        }
    }
}
