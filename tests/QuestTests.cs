using System;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

[Collection("Game")]
public class QuestTests
{
    private readonly ITestOutputHelper _out;
    public QuestTests(ITestOutputHelper o) { _out = o; }

    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    private static void StartReturning(GameRun run, Action<JSONNode> change = null)
    {
        Assert.True(run.StartAndLoad());
        GameServer.Account account = run.Server.Accounts.Values.Single();
        JSONNode save = JSON.Parse(account.Save);
        save["tutorial"]["current"] = new JSONData("TutorialCompleted");
        save["counters"].AsArray.Add(JSON.Parse("{\"key\":\"DailyLoginSavedDayNumber\",\"value\":\"" + (int)GlobalVars.Instance.DailyLoginDayNumber + "\"}"));
        change?.Invoke(save);
        account.Save = save.ToString();
        Assert.True(run.StartAndLoad());
        run.RunFrames(5);
    }

    private static void Log(string s) { System.IO.File.AppendAllText("/tmp/quests/probe.txt", s + "\n"); }

    private static JSONNode Saved(GameRun run)
    {
        return JSON.Parse(run.Server.Accounts.Values.Single().Save);
    }

    [Fact]
    public void AQuestFromTheListIsFollowedToItsGoalAndItsRewardOpensTheNextQuests()
    {
        using (var run = new GameRun())
        {
            StartReturning(run, save => save["completedQuests"] = JSON.Parse("[\"1\",\"2\"]"));
            GlobalVars g = GlobalVars.Instance;
            PopUpQuestInfo info = g.popUpQuestInfo;
            QuestMini row = g.popUpQuestList.QuestsMiniList.Single(t => t.QuestId == 3);
            Assert.Equal("0/1", row.JobsInfoText.text);

            Tap(row.gameObject);
            run.RunFrames(5);
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("A Bigger Office", info.QuestNameText.text);
            Assert.False(info.OkButton.activeSelf);
            QuestGoal goal = info.GoalsParent.GetComponentsInChildren<QuestGoal>().Single();
            Assert.Equal("0/1", goal.CountText.text);
            Log("goal: " + goal.GoalText.text + " rewards " + string.Join(",", info.RewardsParent.GetComponentsInChildren<QuestRewardInfo>().Select(t => t.name)));

            // The goal's button leads to the main office's upgrade.
            Tap(goal.DoButton);
            run.RunFrames(5);
            Assert.False(info.gameObject.activeSelf);
            PopUpUpgradeBuilding upgrade = GameUIManager.popUpUpgradeBuilding;
            Assert.True(upgrade.gameObject.activeSelf);
            Tap(upgrade.acceptButton.gameObject);
            run.RunFrames(5);
            Assert.True(run.RunUntil(() => g.mainOffice.checkMark.activeInHierarchy, 60));
            Tap(g.mainOffice.checkMark);
            run.RunFrames(5);
            Assert.Equal("1/1", row.JobsInfoText.text);

            Tap(row.gameObject);
            run.RunFrames(5);
            Assert.True(info.OkButton.activeSelf);
            int money = g.money;
            Tap(info.OkButton);
            run.RunFrames(5);
            Assert.False(info.gameObject.activeSelf);
            Assert.Equal(money + 2500, (int)g.money);
            Log("exp " + (int)g.exp + " lvl " + (int)g.studioLvl);
            Log("opened: " + string.Join(",", QuestManager.Instance.OpenedQuestsList.Select(q => (int)q.QuestId)));
            Log("rows: " + string.Join(",", g.popUpQuestList.QuestsMiniList.Select(q => q.QuestId)));
            Assert.True(run.RunUntil(() => Saved(run)["completedQuests"].AsArray.Any(t => t.Value == "3")));
        }
    }

    private static int Counter(GameRun run, string key)
    {
        return Saved(run)["counters"].AsArray.First(t => t["key"].Value == key)["value"].AsInt;
    }

    [Fact]
    public void TheDailyLoginRewardOfTheThirdDayInARowIsCollectedOnce()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            GameServer.Account account = run.Server.Accounts.Values.Single();
            JSONNode save = JSON.Parse(account.Save);
            save["tutorial"]["current"] = new JSONData("TutorialCompleted");
            account.Save = save.ToString();
            account.LoginDays.Add(DateTime.UtcNow.Date.AddDays(-1));
            account.LoginDays.Add(DateTime.UtcNow.Date.AddDays(-2));
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            GlobalVars g = GlobalVars.Instance;
            PopUpDailyRewards daily = g.popUpDailyRewards;

            // Two days before today make today the third: 1 000 dollars and a common part.
            Assert.Equal(2, (int)g.DailyLoginDayNumber);
            Assert.True(daily.MenuChild.activeInHierarchy);
            Assert.True(daily.DailyRewards[0].YesterdayBackground.activeSelf);
            Assert.True(daily.DailyRewards[0].ActivatedSprite.activeSelf);
            Assert.True(daily.DailyRewards[2].TodayBackground.activeSelf);
            Assert.True(daily.DailyRewards[3].ClosedBackground.activeSelf);
            Assert.Equal("Day 3", daily.DailyRewards[2].DayText.text);
            CurrentRewardInfo reward = daily.CurrentDayReward;
            Assert.True(reward.MoneyReward.activeSelf);
            Assert.True(reward.ItemReward.activeSelf);
            Assert.False(reward.CardReward.activeSelf);
            Log("item text " + reward.RewardCountText.text);
            int money = g.money;
            int parts = g.inventory.GetCraftDecorationParts().Count();

            Tap(daily.GetRewardButton);
            run.RunFrames(5);
            Assert.False(daily.gameObject.activeSelf);
            Assert.Equal(money + 1000, (int)g.money);
            Assert.Equal(parts + 1, g.inventory.GetCraftDecorationParts().Count());
            Assert.True(run.RunUntil(() => Counter(run, "DailyLoginSavedDayNumber") == 2));
            Assert.Equal(parts + 1, Saved(run)["craftParts"].Count);

            // The same day again: no reward.
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            Assert.False(GlobalVars.Instance.popUpDailyRewards.gameObject.activeSelf);
            Assert.Equal(money + 1000, (int)GlobalVars.Instance.money);
        }
    }

    private static AchievementPlane Plane(AchievementType type)
    {
        return GlobalVars.Instance.popUpAchievements.AchievementsPanel.GetComponentsInChildren<AchievementPlane>().Single(t => t.AchievementType == type);
    }

    [Fact]
    public void AReachedAchievementTierIsTakenFromTheAchievementsWindowForMovieMagicAndStars()
    {
        using (var run = new GameRun())
        {
            // The main office at level 3 reaches the first tier of its achievement.
            StartReturning(run, save => save["buildings"][0]["level"] = new JSONData("3"));
            GlobalVars g = GlobalVars.Instance;
            int rewards = 0;
            Callback counted = () => rewards++;
            Messenger.AddListener("getAchievementReward", counted);

            Tap(g.menuController.buttonAchievementsMenuWeb);
            run.RunFrames(5);
            Assert.True(g.popUpAchievements.AchievementsPanel.gameObject.activeInHierarchy);
            AchievementPlane office = Plane(AchievementType.MainOfficeUpgrade);
            Assert.Equal("Headquarters", office.NameText.text);
            Assert.Equal("Upgrade the Main Office to level 3.", office.DescriptionText.text);
            Assert.Equal("20", office.MovieMagicReward.text);
            Assert.Equal("5", office.PopcornReward.text);
            Assert.True(office.TakeRewardButton.activeSelf);
            Assert.False(office.ProgressBar.gameObject.activeSelf);
            // A plane with its reward waiting comes first; one short of its tier shows its progress and no button.
            Assert.True(office.transform.localPosition.y > Plane(AchievementType.FilmShootCount).transform.localPosition.y);
            AchievementPlane films = Plane(AchievementType.FilmShootCount);
            Assert.False(films.TakeRewardButton.activeSelf);
            Assert.True(films.ProgressBar.gameObject.activeSelf);
            int movieMagic = g.movieMagic, stars = g.popcorn;

            Tap(office.TakeRewardButton);
            run.RunFrames(5);
            Messenger.RemoveListener("getAchievementReward", counted);
            Assert.Equal(movieMagic + 20, (int)g.movieMagic);
            Assert.Equal(stars + 5, (int)g.popcorn);
            Assert.Equal(1, rewards);
            // The next tier: 6 levels, not reached, so the button gives way to the progress bar.
            Assert.False(office.TakeRewardButton.activeSelf);
            Assert.True(office.ProgressBar.gameObject.activeSelf);
            Assert.Equal("3 / 6", office.ProgressBarText.text);
            Assert.Equal("Upgrade the Main Office to level 6.", office.DescriptionText.text);
            Assert.True(run.RunUntil(() => Saved(run)["achievements"].AsArray.Any(t => t["type"].Value == "MainOfficeUpgrade" && t["tier"].AsInt == 1 && t["rewardReceived"].Value == "true")));
        }
    }

    // A studio whose main office is at level 3, with a trailer being built and the day's daily quests
    // saved: the speed-up goal open, the hiring and earning goals done (10 points), no crate opened.
    private static void StartWithDailyQuests(GameRun run, Action<JSONNode> change = null)
    {
        StartReturning(run, save =>
        {
            save["buildings"][0]["level"] = new JSONData("3");
            save["buildings"].AsArray.Add(JSON.Parse("{\"id\":\"20\",\"type\":\"trailer\",\"level\":\"0\",\"x\":\"-700\",\"y\":\"0\",\"z\":\"0\"," +
                "\"underConstruction\":\"true\",\"timeToBuild\":\"600\",\"fullTimeToBuild\":\"600\",\"trailerSlots\":\"1\"}"));
            string jobs = "{\"type\":\"SpeedUp\",\"maxCount\":\"1\",\"currentCount\":\"0\"},{\"type\":\"HireChar\",\"maxCount\":\"2\",\"currentCount\":\"2\"}," +
                "{\"type\":\"EarnDollar\",\"maxCount\":\"10000\",\"currentCount\":\"12000\"}";
            foreach (string type in new[] { "WriteScript", "ShootMovie", "AddVfx", "AddPr", "MakeContractScript", "MakeContractHangar", "CraftItem" })
            {
                jobs += ",{\"type\":\"" + type + "\",\"maxCount\":\"2\",\"currentCount\":\"0\"}";
            }
            save["dailyQuests"] = JSON.Parse("{\"jobs\":[" + jobs + "],\"cratesOpened\":[\"false\",\"false\",\"false\"]}");
            change?.Invoke(save);
        });
    }

    [Fact]
    public void DoingADailyQuestGoalEarnsThePointsThatOpenTheFirstCrateOnce()
    {
        using (var run = new GameRun())
        {
            StartWithDailyQuests(run);
            GlobalVars g = GlobalVars.Instance;
            PopUpDailyQuest daily = g.popUpDailyQuest;
            DailyQuestAction action = g.menuController.dailyQuestActionButton;
            Assert.True(action.gameObject.activeInHierarchy);
            Assert.False(action.RedCircleInformer.activeSelf);

            Tap(action.gameObject);
            run.RunFrames(5);
            Assert.True(daily.gameObject.activeSelf);
            DailyQuestGoal speedUp = daily.DailyQuestGoalsList[0];
            Assert.Equal("Speed up 1 jobs", speedUp.GoalText.text);
            Assert.Equal("0/1", speedUp.CountText.text);
            Assert.True(daily.DailyQuestGoalsList[1].CompletedGoal.activeSelf);
            Assert.Equal("10 points", daily.TotalPointsText.text);
            DailyQuestCrate first = daily.DailyQuestCrateList[0];
            Assert.Equal("15 points", first.PointsText.text);
            Assert.False(first.CanTakeReward);
            Tap(daily.ExitButton);
            run.RunFrames(5);

            // Speeding the trailer's construction up does the goal.
            Construct trailer = g.allConstructs.Single(t => t.type == BuildingType.trailer);
            Tap(trailer.gameObject);
            run.RunFrames(5);
            Tap(g.popUpSpeedUpEvents.speedUpButton);
            run.RunFrames(5);
            Assert.True(action.RedCircleInformer.activeSelf);
            Tap(action.gameObject);
            run.RunFrames(5);
            Assert.Equal("1/1", speedUp.CountText.text);
            Assert.True(speedUp.CompletedGoal.activeSelf);
            Assert.Equal("15 points", daily.TotalPointsText.text);
            Assert.True(first.CanTakeReward);

            // The crate's reward: 1 000 dollars, 10 movie magic, 2 stars, a bronze card and a common part.
            int money = g.money, movieMagic = g.movieMagic, stars = g.popcorn;
            int cards = g.popUpCardDeck.MarketingCardsList.Count, parts = g.inventory.GetCraftDecorationParts().Count();
            Tap(first.gameObject);
            run.RunFrames(5);
            Assert.Equal(money + 1000, (int)g.money);
            Assert.Equal(movieMagic + 10, (int)g.movieMagic);
            Assert.Equal(stars + 2, (int)g.popcorn);
            Assert.Equal(cards + 1, g.popUpCardDeck.MarketingCardsList.Count);
            Assert.Equal(parts + 1, g.inventory.GetCraftDecorationParts().Count());
            Assert.True(first.RewardTaken);
            Assert.True(first.OpenedCrate.activeSelf);
            Assert.False(first.Crate.activeSelf);

            // Once only.
            Tap(first.gameObject);
            run.RunFrames(5);
            Assert.Equal(money + 1000, (int)g.money);
            Assert.True(run.RunUntil(() => Saved(run)["dailyQuests"]["cratesOpened"][0].Value == "true"));
            Assert.Equal("1", Saved(run)["dailyQuests"]["jobs"][0]["currentCount"].Value);
        }
    }

    [Fact]
    public void Probe()
    {
        using (var run = new GameRun())
        {
            StartReturning(run, save => save["completedQuests"] = JSON.Parse("[\"1\",\"2\"]"));
            Log(JSON.Parse(run.Server.Accounts.Values.Single().Save).ToString());
            Log("opened: " + string.Join(",", QuestManager.Instance.OpenedQuestsList.Select(q => (int)q.QuestId)));
            Log("rows: " + string.Join(",", GlobalVars.Instance.popUpQuestList.QuestsMiniList.Select(q => q.QuestId)));
            var row = GlobalVars.Instance.popUpQuestList.QuestsMiniList.First();
            Tap(row.gameObject);
            run.RunFrames(5);
            var info = GlobalVars.Instance.popUpQuestInfo;
            Log("info active " + info.gameObject.activeSelf + " name " + info.QuestNameText.text + " descr " + info.QuestDescriptionText.text + " ok " + info.OkButton.activeSelf);
        }
    }
}
