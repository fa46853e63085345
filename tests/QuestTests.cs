/*
 * Drives a running game the way a player would and checks quest, daily quest, achievement and
 * daily login rewards in the UI and in the saved data. Each test opens a GameRun in a using block
 * and starts it, usually after editing the save it loads. It then taps buttons through the
 * Messenger broadcast in Tap and runs frames so the game can react. Finally it reads components
 * through GlobalVars and the server's stored save through Saved. Saves reach the server some
 * frames after the change that causes them, so checks on saved data poll through RunUntil. The
 * "Game" collection keeps xUnit from running these tests in parallel with the other classes in
 * that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Quests from the HUD's quest list, the daily quests, the achievements and the daily login reward, in a
// returning player's studio.
[Collection("Game")]
public class QuestTests
{
    /// <summary>
    /// Sends the same tap message the game handles for a player's touch, with the button as its
    /// target; the tests follow each tap with RunFrames or RunUntil so the game gets frames to
    /// respond.
    /// </summary>
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    /// <summary>
    /// Parses the save string of the server's only account; Single throws if the server holds no
    /// account or more than one, so these tests run with exactly one player.
    /// </summary>
    private static JSONNode Saved(GameRun run)
    {
        return JSON.Parse(run.Server.Accounts.Values.Single().Save);
    }

    [Fact]
    public void AQuestFromTheListIsFollowedToItsGoalAndItsRewardOpensTheNextQuests()
    {
        // The using block disposes the run when the test ends, including when an assert throws, so
        // the next test starts from a fresh game.
        using (var run = new GameRun())
        {
            // Quest 3: the main office to level 2, for 2 500 dollars, 60 experience, a card and a part.
            run.StartReturning(save => save["completedQuests"] = JSON.Parse("[\"1\",\"2\"]"));
            GlobalVars g = GlobalVars.Instance;
            PopUpQuestInfo info = g.popUpQuestInfo;
            // Single fails the test if quest 3 has no row or more than one; with quests 1 and 2
            // completed in the save, its row is expected to be listed.
            QuestMini row = g.popUpQuestList.QuestsMiniList.Single(t => t.QuestId == 3);
            Assert.True(row.BuildingImage.activeSelf);
            // The counter reads done over needed, so 0/1 means the single goal is not yet done.
            Assert.Equal("0/1", row.JobsInfoText.text);

            // Tapping the row opens the quest's info pop-up; five frames give it time to open and
            // fill in.
            Tap(row.gameObject);
            run.RunFrames(5);
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("A Bigger Office", info.QuestNameText.text);
            Assert.Equal("Upgrade the Main Office to level 2 to unlock new buildings.", info.QuestDescriptionText.text);
            Assert.True(info.CharacterDoc.activeSelf);
            // Single also asserts that quest 3 shows exactly one goal.
            QuestGoal goal = info.GoalsParent.GetComponentsInChildren<QuestGoal>().Single();
            Assert.Equal("0/1", goal.CountText.text);
            // Money and experience rewards carry CardId 0; their texts are trimmed and compared in
            // the order the pop-up lists them, so a change in that order breaks this assert.
            Assert.Equal(new[] { "2 500", "60" }, info.RewardsParent.GetComponentsInChildren<QuestRewardInfo>().Where(t => t.CardId == 0)
                .Select(t => t.RewardText.text.Trim()).ToArray());
            // The marketing card reward is the single reward entry with a nonzero CardId.
            Assert.Equal(1, info.RewardsParent.GetComponentsInChildren<QuestRewardInfo>().Single(t => t.CardId != 0).CardId);
            Assert.Single(info.RewardsParent.GetComponentsInChildren<CraftDecorationPart>());
            // Input check: no OK while a goal is open.
            Assert.False(info.OkButton.activeSelf);

            // The goal's button leads to the main office's upgrade.
            Tap(goal.DoButton);
            run.RunFrames(5);
            // Following the goal closes the info pop-up and opens the main office's upgrade pop-up
            // in its place.
            Assert.False(info.gameObject.activeSelf);
            PopUpUpgradeBuilding upgrade = GameUIManager.popUpUpgradeBuilding;
            Assert.True(upgrade.gameObject.activeSelf);
            Tap(upgrade.acceptButton.gameObject);
            run.RunFrames(5);
            // The upgrade takes time, so the test polls, with 60 as RunUntil's limit, for the
            // check mark on the main office; tapping the mark finishes the upgrade.
            Assert.True(run.RunUntil(() => g.mainOffice.checkMark.activeInHierarchy, 60));
            Tap(g.mainOffice.checkMark);
            run.RunFrames(5);
            // The row's counter in the list updates to 1/1 without the list being reopened.
            Assert.Equal("1/1", row.JobsInfoText.text);

            Tap(row.gameObject);
            run.RunFrames(5);
            // With every goal done, the OK button appears and the description switches to the
            // localised quest-complete text.
            Assert.True(info.OkButton.activeSelf);
            Assert.Equal(Utils.FindTextInLocKit("menu_quest_quest_complete"), info.QuestDescriptionText.text);
            // Totals are taken just before OK so each assert below checks only what the reward
            // added.
            int money = g.money, exp = g.exp, cards = g.popUpCardDeck.MarketingCardsList.Count, parts = g.inventory.GetCraftDecorationParts().Count();
            Tap(info.OkButton);
            run.RunFrames(5);
            Assert.False(info.gameObject.activeSelf);
            Assert.Equal(money + 2500, (int)g.money);
            // The expected experience is the old total plus the 60 earned minus 100, checked
            // together with a studio level of 1; a change to the level-up rules shows up in both
            // asserts.
            Assert.Equal(exp + 60 - 100, (int)g.exp);
            Assert.Equal(1, (int)g.studioLvl);
            Assert.Equal(cards + 1, g.popUpCardDeck.MarketingCardsList.Count);
            Assert.Equal(parts + 1, g.inventory.GetCraftDecorationParts().Count());
            // The completed quest's row leaves the list once its reward is taken.
            Assert.DoesNotContain(g.popUpQuestList.QuestsMiniList, t => t.QuestId == 3);
            // Quest 3 opens quests 4, 5 and 6.
            Assert.Equal(new[] { 4, 5, 6 }, g.popUpQuestList.QuestsMiniList.Select(t => t.QuestId).OrderBy(t => t).ToArray());
            // The save reaches the server later, so RunUntil polls the parsed save until "3"
            // appears among the completed quests.
            Assert.True(run.RunUntil(() => Saved(run)["completedQuests"].AsArray.Any(t => t.Value == "3")));
        }
    }

    /// <summary>
    /// Reads the first counter entry with the given key from the server save as a number; First
    /// throws if no entry has that key.
    /// </summary>
    private static int Counter(GameRun run, string key)
    {
        return Saved(run)["counters"].AsArray.First(t => t["key"].Value == key)["value"].AsInt;
    }

    [Fact]
    public void TheDailyLoginRewardOfTheThirdDayInARowIsCollectedOnce()
    {
        using (var run = new GameRun())
        {
            // The first start creates the account on the server, so its save and login days can be
            // edited before the second start.
            Assert.True(run.StartAndLoad());
            GameServer.Account account = run.Server.Accounts.Values.Single();
            JSONNode save = JSON.Parse(account.Save);
            // Marking the tutorial completed in the stored save makes the next start open the
            // studio with the tutorial finished.
            save["tutorial"]["current"] = new JSONData("TutorialCompleted");
            // The save is written back as a string, because that string is what the next start
            // loads.
            account.Save = save.ToString();
            // Logins yesterday and the day before make today the third day in a row.
            account.LoginDays.Add(DateTime.UtcNow.Date.AddDays(-1));
            account.LoginDays.Add(DateTime.UtcNow.Date.AddDays(-2));
            // The second start loads the edited save and the two earlier login days.
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            GlobalVars g = GlobalVars.Instance;
            PopUpDailyRewards daily = g.popUpDailyRewards;

            // Two days before today make today the third: 1 000 dollars and a common part.
            Assert.Equal(2, (int)g.DailyLoginDayNumber);
            Assert.True(daily.MenuChild.activeInHierarchy);
            // The first day's entry shows as past and collected.
            Assert.True(daily.DailyRewards[0].YesterdayBackground.activeSelf);
            Assert.True(daily.DailyRewards[0].ActivatedSprite.activeSelf);
            Assert.True(daily.DailyRewards[2].TodayBackground.activeSelf);
            Assert.True(daily.DailyRewards[3].ClosedBackground.activeSelf);
            Assert.Equal("Day 3", daily.DailyRewards[2].DayText.text);
            // The current-day panel shows a money reward and an item reward, with no card.
            CurrentRewardInfo reward = daily.CurrentDayReward;
            Assert.True(reward.MoneyReward.activeSelf);
            Assert.True(reward.ItemReward.activeSelf);
            Assert.False(reward.CardReward.activeSelf);
            int money = g.money;
            int parts = g.inventory.GetCraftDecorationParts().Count();

            Tap(daily.GetRewardButton);
            run.RunFrames(5);
            // Taking the reward closes the pop-up.
            Assert.False(daily.gameObject.activeSelf);
            Assert.Equal(money + 1000, (int)g.money);
            // The newest part in the inventory is taken as the one just given; its name is what
            // the reward text shows.
            CraftDecorationPart part = g.inventory.GetCraftDecorationParts().Last();
            Assert.Equal(parts + 1, g.inventory.GetCraftDecorationParts().Count());
            Assert.Equal(Utils.GetDecorationPartName(part.decor_id, part.typePart), reward.RewardCountText.text);
            // The saved day number reaching 2 records that today's reward was taken; RunUntil
            // waits for that save.
            Assert.True(run.RunUntil(() => Counter(run, "DailyLoginSavedDayNumber") == 2));
            // The saved craft parts hold the same one extra entry as the inventory.
            Assert.Equal(parts + 1, Saved(run)["craftParts"].Count);

            // The same day again: no reward.
            Assert.True(run.StartAndLoad());
            // After the restart, the pop-up and money are read again through GlobalVars.Instance
            // instead of through the earlier g and daily references.
            run.RunFrames(5);
            Assert.False(GlobalVars.Instance.popUpDailyRewards.gameObject.activeSelf);
            Assert.Equal(money + 1000, (int)GlobalVars.Instance.money);
        }
    }

    /// <summary>
    /// Finds the single achievement plane of the given type under the achievements panel;
    /// GetComponentsInChildren skips inactive objects by default, so the panel must be open and
    /// showing.
    /// </summary>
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
            run.StartReturning(save => save["buildings"][0]["level"] = new JSONData("3"));
            GlobalVars g = GlobalVars.Instance;
            int rewards = 0;
            // Counts broadcasts of the achievement reward message; the listener is removed right
            // after the tap, since Messenger is static and a left-over listener would keep
            // counting in later tests.
            Callback counted = () => rewards++;
            Messenger.AddListener("getAchievementReward", counted);
            // The red dot on the achievements menu button marks a reward waiting to be taken.
            GameObject redDot = g.menuController.buttonAchievementsMenuWeb.GetComponent<AchievementButtonInfoController>().RedCircleInformer;
            Assert.True(redDot.activeSelf);

            Tap(g.menuController.buttonAchievementsMenuWeb);
            run.RunFrames(5);
            Assert.True(g.popUpAchievements.AchievementsPanel.gameObject.activeInHierarchy);
            AchievementPlane office = Plane(AchievementType.MainOfficeUpgrade);
            Assert.Equal("Headquarters", office.NameText.text);
            Assert.Equal("Upgrade the Main Office to level 3.", office.DescriptionText.text);
            Assert.Equal("20", office.MovieMagicReward.text);
            Assert.Equal("5", office.PopcornReward.text);
            // A reached tier shows the take button and hides the progress bar.
            Assert.True(office.TakeRewardButton.activeSelf);
            Assert.False(office.ProgressBar.gameObject.activeSelf);
            // A plane with its reward waiting comes first; one short of its tier shows its progress and no button.
            Assert.True(office.transform.localPosition.y > Plane(AchievementType.FilmShootCount).transform.localPosition.y);
            AchievementPlane films = Plane(AchievementType.FilmShootCount);
            Assert.False(films.TakeRewardButton.activeSelf);
            Assert.True(films.ProgressBar.gameObject.activeSelf);
            // Totals before the tap, so the asserts check only what the reward added.
            int movieMagic = g.movieMagic, stars = g.popcorn;

            Tap(office.TakeRewardButton);
            run.RunFrames(5);
            Messenger.RemoveListener("getAchievementReward", counted);
            Assert.Equal(movieMagic + 20, (int)g.movieMagic);
            Assert.Equal(stars + 5, (int)g.popcorn);
            // Exactly one reward message is sent for one tap.
            Assert.Equal(1, rewards);
            // The next tier: 6 levels, not reached, so the button gives way to the progress bar.
            Assert.False(office.TakeRewardButton.activeSelf);
            Assert.True(office.ProgressBar.gameObject.activeSelf);
            // The bar text reads the office's level against the next tier's level.
            Assert.Equal("3 / 6", office.ProgressBarText.text);
            Assert.Equal("Upgrade the Main Office to level 6.", office.DescriptionText.text);
            // The saved achievement keeps tier 1 with its reward marked received; RunUntil waits
            // for that save.
            Assert.True(run.RunUntil(() => Saved(run)["achievements"].AsArray.Any(t => t["type"].Value == "MainOfficeUpgrade" && t["tier"].AsInt == 1 && t["rewardReceived"].Value == "true")));
        }
    }

    // A studio whose main office is at level 3, with a trailer being built and the day's daily quests
    // saved: the speed-up goal open, the hiring and earning goals done (10 points), no crate opened.
    private static void StartWithDailyQuests(GameRun run, Action<JSONNode> change = null)
    {
        // Edits only the main office level, an extra trailer and the daily quest data; every other
        // part of the save stays as StartReturning builds it.
        run.StartReturning(save =>
        {
            save["buildings"][0]["level"] = new JSONData("3");
            // The trailer is under construction with all 600 of its 600 build time left, which
            // gives the speed-up goal something to speed up.
            save["buildings"].AsArray.Add(JSON.Parse("{\"id\":\"20\",\"type\":\"trailer\",\"level\":\"0\",\"x\":\"-700\",\"y\":\"0\",\"z\":\"0\"," +
                "\"underConstruction\":\"true\",\"timeToBuild\":\"600\",\"fullTimeToBuild\":\"600\",\"trailerSlots\":\"1\"}"));
            // The first three jobs are SpeedUp at 0 of 1 (open), HireChar at 2 of 2 and EarnDollar
            // at 12 000 of 10 000; a count past its maximum counts as done.
            string jobs = "{\"type\":\"SpeedUp\",\"maxCount\":\"1\",\"currentCount\":\"0\"},{\"type\":\"HireChar\",\"maxCount\":\"2\",\"currentCount\":\"2\"}," +
                "{\"type\":\"EarnDollar\",\"maxCount\":\"10000\",\"currentCount\":\"12000\"}";
            // Seven more jobs at 0 of 2 bring the list to ten jobs.
            foreach (string type in new[] { "WriteScript", "ShootMovie", "AddVfx", "AddPr", "MakeContractScript", "MakeContractHangar", "CraftItem" })
            {
                jobs += ",{\"type\":\"" + type + "\",\"maxCount\":\"2\",\"currentCount\":\"0\"}";
            }
            // Three crates, none opened.
            save["dailyQuests"] = JSON.Parse("{\"jobs\":[" + jobs + "],\"cratesOpened\":[\"false\",\"false\",\"false\"]}");
            // The caller's change runs after the defaults, so it can overwrite any of them.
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
            // No red dot shows before anything changes.
            Assert.False(action.RedCircleInformer.activeSelf);

            Tap(action.gameObject);
            run.RunFrames(5);
            Assert.True(daily.gameObject.activeSelf);
            // Goal 0 is SpeedUp, the first job in the saved list; goal 1 is HireChar.
            DailyQuestGoal speedUp = daily.DailyQuestGoalsList[0];
            Assert.Equal("Speed up 1 jobs", speedUp.GoalText.text);
            Assert.Equal("0/1", speedUp.CountText.text);
            Assert.True(daily.DailyQuestGoalsList[1].CompletedGoal.activeSelf);
            Assert.Equal("10 points", daily.TotalPointsText.text);
            DailyQuestCrate first = daily.DailyQuestCrateList[0];
            // The first crate needs 15 points, so at 10 it cannot be taken.
            Assert.Equal("15 points", first.PointsText.text);
            Assert.False(first.CanTakeReward);
            // The pop-up is closed so that the tap can reach the trailer in the studio.
            Tap(daily.ExitButton);
            run.RunFrames(5);

            // Speeding the trailer's construction up does the goal.
            Construct trailer = g.allConstructs.Single(t => t.type == BuildingType.trailer);
            // Tapping the building under construction opens the speed-up pop-up.
            Tap(trailer.gameObject);
            run.RunFrames(5);
            Tap(g.popUpSpeedUpEvents.speedUpButton);
            run.RunFrames(5);
            // The red dot now marks a change in the daily quests.
            Assert.True(action.RedCircleInformer.activeSelf);
            Tap(action.gameObject);
            run.RunFrames(5);
            Assert.Equal("1/1", speedUp.CountText.text);
            Assert.True(speedUp.CompletedGoal.activeSelf);
            // Doing the speed-up goal takes the total from 10 to 15, so that goal is worth 5
            // points and the first crate becomes available.
            Assert.Equal("15 points", daily.TotalPointsText.text);
            Assert.True(first.CanTakeReward);

            // The crate's reward: 1 000 dollars, 10 movie magic, 2 stars, a bronze card and a common part.
            int money = g.money, movieMagic = g.movieMagic, stars = g.popcorn;
            int cards = g.popUpCardDeck.MarketingCardsList.Count, parts = g.inventory.GetCraftDecorationParts().Count();
            // Tapping an available crate takes its reward.
            Tap(first.gameObject);
            run.RunFrames(5);
            Assert.Equal(money + 1000, (int)g.money);
            Assert.Equal(movieMagic + 10, (int)g.movieMagic);
            Assert.Equal(stars + 2, (int)g.popcorn);
            Assert.Equal(cards + 1, g.popUpCardDeck.MarketingCardsList.Count);
            Assert.Equal(parts + 1, g.inventory.GetCraftDecorationParts().Count());
            // The crate switches to its opened look.
            Assert.True(first.RewardTaken);
            Assert.True(first.OpenedCrate.activeSelf);
            Assert.False(first.Crate.activeSelf);

            // Once only.
            Tap(first.gameObject);
            // A second tap must leave the money as it was after the first.
            run.RunFrames(5);
            Assert.Equal(money + 1000, (int)g.money);
            // The saved crate flag and the saved SpeedUp count of 1 confirm the change reached the
            // server.
            Assert.True(run.RunUntil(() => Saved(run)["dailyQuests"]["cratesOpened"][0].Value == "true"));
            Assert.Equal("1", Saved(run)["dailyQuests"]["jobs"][0]["currentCount"].Value);
        }
    }

    [Fact]
    public void ADailyCrateBelowItsPointsIgnoresTheTap()
    {
        using (var run = new GameRun())
        {
            StartWithDailyQuests(run);
            GlobalVars g = GlobalVars.Instance;
            Tap(g.menuController.dailyQuestActionButton.gameObject);
            run.RunFrames(5);
            int money = g.money, movieMagic = g.movieMagic;

            // At 10 points, below the first crate's 15, every crate is expected to stay closed and
            // give nothing when tapped.
            foreach (DailyQuestCrate crate in g.popUpDailyQuest.DailyQuestCrateList)
            {
                Tap(crate.gameObject);
                run.RunFrames(2);
                Assert.False(crate.RewardTaken);
                Assert.True(crate.Crate.activeSelf);
            }
            // Neither money nor movie magic changed over all the taps.
            Assert.Equal(money, (int)g.money);
            Assert.Equal(movieMagic, (int)g.movieMagic);
        }
    }

    [Fact]
    public void ANewDayRollsNewDailyQuestsFromTheBalanceAndClosesTheCrates()
    {
        using (var run = new GameRun())
        {
            // Yesterday's quests with the first crate opened; the day's login reward is not taken yet.
            StartWithDailyQuests(run, save =>
            {
                // The first crate already opened yesterday.
                save["dailyQuests"]["cratesOpened"][0] = new JSONData("true");
                // Setting the saved login day number to 5 leaves today's login reward not yet
                // taken.
                save["counters"].AsArray.Last(t => t["key"].Value == "DailyLoginSavedDayNumber")["value"] = new JSONData("5");
            });
            GlobalVars g = GlobalVars.Instance;
            // The login reward pop-up shows at the start and is taken before the daily quests are
            // opened.
            Assert.True(g.popUpDailyRewards.gameObject.activeSelf);
            Tap(g.popUpDailyRewards.GetRewardButton);
            run.RunFrames(5);
            Tap(g.menuController.dailyQuestActionButton.gameObject);
            run.RunFrames(5);

            PopUpDailyQuest daily = g.popUpDailyQuest;
            // The ten jobs rolled for the new day all differ, and BuyItem and CollectMoneyMap are
            // not among them.
            List<DailyQuestJobType> types = daily.DailyQuestGoalsList.Select(t => t.DailyQuestJobType).ToList();
            Assert.Equal(10, types.Distinct().Count());
            Assert.DoesNotContain(DailyQuestJobType.BuyItem, types);
            Assert.DoesNotContain(DailyQuestJobType.CollectMoneyMap, types);
            foreach (DailyQuestGoal goal in daily.DailyQuestGoalsList)
            {
                // Each goal's balance row gives the range its maximum count is rolled from.
                DailyQuestInfos row = g.dailyQuestInfosParams.First(t => t.DailyQuestJobType == goal.DailyQuestJobType);
                // Rolled before the login reward was taken, an earning goal counts its 500 dollars.
                int count = goal.DailyQuestJobType == DailyQuestJobType.EarnDollar ? 500 : 0;
                Assert.Equal(count, goal.CurrentCount);
                // An earning goal's maximum may go down to 0 instead of the row's minimum; every
                // other goal stays within the row's range.
                Assert.InRange(goal.MaxCount, goal.DailyQuestJobType == DailyQuestJobType.EarnDollar ? 0 : (int)row.MinCount, (int)row.MaxCount);
                Assert.Equal(count + "/" + goal.MaxCount, goal.CountText.text);
            }
            // With nothing done on the new day, the total is 0 points and every crate is closed
            // again.
            Assert.Equal("0 points", daily.TotalPointsText.text);
            Assert.All(daily.DailyQuestCrateList, t => Assert.False(t.RewardTaken));
            Assert.True(daily.DailyQuestCrateList[0].Crate.activeSelf);
            // The saved flag of the first crate goes back to false.
            Assert.True(run.RunUntil(() => Saved(run)["dailyQuests"]["cratesOpened"][0].Value == "false"));
        }
    }

    [Fact]
    public void ANewQuestsDialogPlaysItsLinesBeforeTheQuestGetsItsRow()
    {
        using (var run = new GameRun())
        {
            // Quest 17, open after quest 2, has two lines of Olivia's.
            run.StartReturning(save => save["completedQuests"] = JSON.Parse("[\"1\",\"2\"]"));
            GlobalVars g = GlobalVars.Instance;
            PopUpQuestList list = g.popUpQuestList;
            PopUpQuestInfo info = g.popUpQuestInfo;
            // Quests open after quest 2 start with the list's dialog showing.
            Assert.True(list.DialogIsShowing);
            Assert.True(list.Characters[2].activeSelf);
            // The shown line must be one of the three localised lines with keys ending in 1 to 3.
            Assert.Contains(list.CharacterText.text, Enumerable.Range(1, 3).Select(i => Utils.FindTextInLocKit("quest_main_olivia_" + i)));
            // While the dialog runs, quest 17 has no row in the list yet.
            Assert.DoesNotContain(list.QuestsMiniList, t => t.QuestId == 17);

            // OK on the dialog opens quest 17's info pop-up.
            Tap(list.OkDialogButton);
            run.RunFrames(5);
            Assert.True(info.gameObject.activeSelf);
            Assert.Equal("Side Jobs", info.QuestNameText.text);
            // The info pop-up plays its dialog in place of its characters panel.
            Assert.True(info.Dialog.activeSelf);
            Assert.False(info.CharactersParent.activeSelf);
            Assert.True(info.LeftCharactersList[2].activeSelf);
            Assert.Equal("Other studios need a sound stage and pay well for it.", info.DialogText.text);
            // Each tap on the dialog moves to the next line; a tap after the last line closes it
            // and brings back the characters panel.
            Tap(info.Dialog);
            run.RunFrames(2);
            Assert.Equal("Take a contract when the stage is free. Parts for new sets may drop too.", info.DialogText.text);
            Tap(info.Dialog);
            run.RunFrames(2);
            Assert.False(info.Dialog.activeSelf);
            Assert.True(info.CharactersParent.activeSelf);

            // Leaving the info pop-up ends the list's dialog and adds quest 17's row.
            Tap(info.ExitButton);
            run.RunFrames(5);
            Assert.False(info.gameObject.activeSelf);
            Assert.False(list.DialogIsShowing);
            Assert.Contains(list.QuestsMiniList, t => t.QuestId == 17);
        }
    }

    [Fact]
    public void AnAchievementTierReachedWhilePlayingIsUnlockedWithANoticeAndSaved()
    {
        using (var run = new GameRun())
        {
            run.StartReturning(save =>
            {
                // The main office starts at level 2, with the studio at level 3.
                save["buildings"][0]["level"] = new JSONData("2");
                save["studio"]["level"] = new JSONData("3");
            });
            GlobalVars g = GlobalVars.Instance;
            Construct office = g.mainOffice;
            var notices = new List<string>();
            // Collects the text of every notification sent during the upgrade.
            Callback<string> noticed = notices.Add;
            Messenger<string>.AddListener("Send notification", noticed);
            // The achievement is not unlocked before the upgrade.
            Assert.DoesNotContain(g.AchievementsUnlockedInfos, t => t.AchievementType == AchievementType.MainOfficeUpgrade);

            // The main office upgraded to level 3, its building sped up.
            Tap(office.buildingLvls[1]);
            // Tapping the office's level-1 object opens its pop-up, whose upgrade button is
            // reached through the level-0 object's MarketingOfficeStage.
            run.RunFrames(5);
            Tap(office.buildingLvls[0].GetComponent<MarketingOfficeStage>().popUpMainOffice.UpgradeBuildingButton);
            run.RunFrames(5);
            Tap(GameUIManager.popUpUpgradeBuilding.acceptButton.gameObject);
            run.RunFrames(5);
            // A tap on the office under construction opens the speed-up pop-up, and speeding up
            // finishes the build at once.
            Tap(office.gameObject);
            run.RunFrames(5);
            Tap(g.popUpSpeedUpEvents.speedUpButton);
            run.RunFrames(5);
            // Tapping the check mark completes the upgrade, bringing the office to level 3.
            Tap(office.checkMark);
            run.RunFrames(5);
            // The static listener is removed before the asserts, so a failing assert cannot leave
            // it behind.
            Messenger<string>.RemoveListener("Send notification", noticed);

            Assert.Equal(3, (int)g.MainOfficeLevel);
            // Tier 1 is unlocked with its reward not yet taken.
            Assert.Contains(g.AchievementsUnlockedInfos, t => t.AchievementType == AchievementType.MainOfficeUpgrade && t.TierLevelAchieved == 1 && !t.RewardReceived);
            Assert.Contains("Achievement unlocked: Headquarters", notices);
            // The unlocked tier reaches the saved achievements; RunUntil waits for that save.
            Assert.True(run.RunUntil(() => Saved(run)["achievements"].AsArray.Any(t => t["type"].Value == "MainOfficeUpgrade" && t["tier"].AsInt == 1)));
        }
    }
}
