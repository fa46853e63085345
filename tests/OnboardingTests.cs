/*
 * Plays a new account's onboarding by repeatedly tapping whatever the running tutorial step points
 * at. It then checks what each finished tutorial saves, the unlocked menus, a start that resumes
 * mid-onboarding, in-game notices, menu badges and scheduled Android reminders. WalkQuest does the
 * playing: PointedAt picks each step's target, RunUntil waits for it to be active, and Hidden
 * names the inactive ancestor when it never shows. Quests and After are read together by index.
 * StartReturning instead skips the onboarding by editing the parsed save JSON and starting again.
 */
using System;
using System.Linq;
using Area730.Notifications;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// The onboarding of a new account (the tutorial quests and what they point at), the in-game notices
// and badges, and the local reminders.
[Collection("Game")]
public class OnboardingTests
{
    /// <summary>
    /// Unlike MapTests' Tap, this one runs three frames after the broadcast, so each tap's effects
    /// show before the next step.
    /// </summary>
    private static void Tap(GameRun run, GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
        run.RunFrames(3);
    }

    /// <summary>
    /// The account's current save text is parsed on each call, so repeated calls inside RunUntil
    /// see each new upload.
    /// </summary>
    private static JSONNode Saved(GameRun run)
    {
        return JSON.Parse(run.Server.Accounts.Values.Single().Save);
    }

    // What the running step points at: its bubble, its target, or the placing building's accept button.
    private static GameObject PointedAt(TutorialStep step)
    {
        // In the default case objToTap comes first. Failing that, the first active object of
        // manyObjectsToTap is used, or else the first of them even if inactive, so WalkQuest keeps
        // waiting and its failure can name what hides it. An empty list gives null, which is
        // reported as no target.
        switch (step.type)
        {
            case TutorialStepTypes.justMessage:
                return step.stepObj;
            case TutorialStepTypes.placeBuild:
                return GlobalVars.Instance.popUpShop.placeBuilding.GetComponent<PlaceBuilding>().acceptButton;
            default:
                return step.objToTap ?? step.manyObjectsToTap.FirstOrDefault(t => t.activeInHierarchy) ?? step.manyObjectsToTap.FirstOrDefault();
        }
    }

    private static string Hidden(GameObject go)
    {
        // Walks up from the object while each level is active itself, stopping at the first
        // inactive one or at the root. An active button under an inactive panel gives "button
        // hidden under panel"; an inactive object names itself.
        Transform t = go.transform;
        while (t.parent != null && t.gameObject.activeSelf)
        {
            t = t.parent;
        }
        return go.name + " hidden under " + t.name;
    }

    // Taps what each step of the running quest points at, once it shows, until the quest is done; a
    // building to place is first dragged onto free ground.
    private static void WalkQuest(GameRun run, string name)
    {
        TutorialController tutorial = GameUIManager.tutorialController;
        TutorialQuestController quest = tutorial.currentTutorialQuest;
        Assert.Equal(name, quest.name);
        // The loop ends once the step index passes the last step.
        while (quest.currStepIndex < quest.tutorialSteps.Count)
        {
            int index = quest.currStepIndex;
            TutorialStep step = quest.tutorialSteps[index];
            GameObject target = null;
            // target is assigned inside the condition, so after the wait it holds the last
            // candidate seen, which the failure message uses. The second argument bounds the wait.
            bool shown = run.RunUntil(() => (target = PointedAt(step)) != null && target.activeInHierarchy, 120);
            // The message is built only when the wait failed.
            Assert.True(shown, shown ? "" : name + " step " + index + " (" + step.type + "): " + (target == null ? "no target" : Hidden(target)));
            if (step.type == TutorialStepTypes.placeBuild)
            {
                GlobalVars.Instance.popUpShop.placeBuilding.transform.position = new Vector3(-700f, 0f, 0f);
                // The three frames let the move take effect before the accept button is tapped.
                run.RunFrames(3);
            }
            Tap(run, target);
            // Each tap must advance the step; without this check, a tap that does nothing would
            // make the loop run forever.
            Assert.True(quest.currStepIndex > index, name + " step " + index + " (" + step.type + ") stays on a tap of " + target.name);
        }
    }

    /// <summary>
    /// Quests and After line up by index: After[i] is the tutorial expected as current once
    /// Quests[i] has been walked.
    /// </summary>
    private static readonly string[] Quests =
    {
        "Shooting Film Tutorial Quest", "Build Scriptwriters Office Tutorial Quest", "Quest And Hiring Tutorial Quest", "Scripting Tutorial Quest"
    };

    private static readonly Tutorials[] After =
    {
        Tutorials.BuildScriptwritersOffice, Tutorials.QuestAndHiring, Tutorials.ScriptingScenario, Tutorials.TutorialCompleted
    };

    [Fact]
    public void ANewAccountWalksTheOnboardingByTappingWhatItPointsAt()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            TutorialController tutorial = GameUIManager.tutorialController;
            GlobalVars vars = GlobalVars.Instance;
            MenuController menu = vars.menuController;
            // A new account starts at ShootFilm, with the build and hire buttons hidden.
            Assert.Equal(Tutorials.ShootFilm, tutorial.currentTutorial);
            Assert.False(menu.buttonBuildWeb.activeSelf);
            Assert.False(menu.buttonEmployStaffWeb.activeSelf);

            for (int i = 0; i < Quests.Length; i++)
            {
                WalkQuest(run, Quests[i]);
                Assert.Equal(After[i], tutorial.currentTutorial);
                // Each tutorial's end is saved, with the parts done so far.
                Assert.True(run.RunUntil(() => Saved(run)["tutorial"]["current"].Value == After[i].ToString()));
                JSONNode parts = Saved(run)["tutorial"]["finishedParts"];
                // finishedParts must list the names of exactly the quests walked so far, in order.
                Assert.Equal(Quests.Take(i + 1), Enumerable.Range(0, parts.Count).Select(t => parts[t].Value));
            }

            // The first film released, the office built, a screenwriter hired and a comedy written.
            Assert.True(vars.inventory.GetFilms().Single().released);
            Assert.Single(vars.allConstructs, t => t.type == BuildingType.scriptWrittersOffice && t.state == Construct.States.builded);
            Assert.Single(vars.allStaff, t => t.type == CharacterType.scripter);
            Assert.Equal(FilmGenres.Comedy, vars.inventory.GetScenarios().Single().genre);
            Assert.Contains(-21, vars.completedQuestsIdsList.Select(t => (int)t));
            Assert.False(tutorial.gameObject.activeSelf);
            // After the onboarding every one of these menu buttons must show; the button's name in
            // the message tells which one failed.
            foreach (GameObject button in new[] { menu.buttonBuildWeb, menu.buttonEmployStaffWeb, menu.buttonSettingMenuWeb, menu.buttonChatMenuWeb,
                menu.buttonGlobalChartMenuWeb, menu.buttonMovieHubWeb, menu.buuttonPopUpButtons, menu.navigation })
            {
                Assert.True(button.activeSelf, button.name);
            }
            Assert.False(vars.BlockMovieHubByTutorial || vars.BlockCrewMenuMenuByTutorial || vars.BlockHangarRadialMenuByTutorial);
            // The script written last waits in the movie hub (the film went out through it): its
            // button counts it until the hub is opened.
            NotificationManager badges = NotificationManager.Instance;
            Assert.True(badges.MovieHubNotification.activeSelf);
            Assert.Equal("1", badges.MovieHubNotificationText.text);
            Tap(run, menu.buttonMovieHubWeb);
            Assert.False(badges.MovieHubNotification.activeSelf);
            // As the onboarding ends, the day reminders are scheduled.
            foreach ((int id, long delay) in new[] { (1, 90000000L), (2, 176400000L), (3, 262800000L), (7, 608400000L) })
            {
                Notification reminder = AndroidNotifications.Scheduled.Single(t => t.Id == id);
                Assert.Equal(delay, reminder.Delay);
                Assert.Equal("Your studio misses you", reminder.Title);
            }

            // The next start goes on past the onboarding.
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            Assert.Equal(Tutorials.TutorialCompleted, GameUIManager.tutorialController.currentTutorial);
            Assert.False(GameUIManager.tutorialController.gameObject.activeSelf);
            Assert.True(GlobalVars.Instance.menuController.buttonBuildWeb.activeSelf);
        }
    }

    [Fact]
    public void DuringTheOnboardingALockedMenuShowsTheTutorialNoticeAndAStartResumesAtTheLastTutorialDone()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            GlobalVars vars = GlobalVars.Instance;
            PopUpTutorError notice = vars.popUpTutorError;

            // During the onboarding the movie hub button only opens the notice and sets the camera
            // to menu. Tapping the notice's Holder closes it and returns the camera to learning.
            Tap(run, vars.menuController.buttonMovieHubWeb);
            Assert.True(notice.gameObject.activeSelf);
            Assert.True(notice.Holder.activeSelf);
            Assert.False(vars.popUpMovieHub.gameObject.activeSelf);
            Assert.Equal(CameraStates.menu, vars.cameraStates);
            Tap(run, notice.Holder);
            Assert.False(notice.gameObject.activeSelf);
            Assert.Equal(CameraStates.learning, vars.cameraStates);

            WalkQuest(run, Quests[0]);
            Assert.True(run.RunUntil(() => Saved(run)["tutorial"]["current"].Value == After[0].ToString()));
            // The restart happens right after the first tutorial's end is saved.
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);

            TutorialController tutorial = GameUIManager.tutorialController;
            Assert.Equal(Tutorials.BuildScriptwritersOffice, tutorial.currentTutorial);
            Assert.Equal(Quests[1], tutorial.currentTutorialQuest.name);
            // The resumed quest's first bubble is shown, and the finished quest has been dropped
            // from the list.
            Assert.True(tutorial.currentTutorialQuest.tutorialSteps[0].stepObj.activeInHierarchy);
            Assert.DoesNotContain(tutorial.tutorialQuests, t => t.name == Quests[0]);
            Assert.True(GlobalVars.Instance.menuController.buttonBuildWeb.activeSelf);
            Assert.True(GlobalVars.Instance.inventory.GetFilms().Single().released);
        }
    }

    // A returning player past the onboarding who has had the day's login reward.
    private static void StartReturning(GameRun run, Action<JSONNode> change)
    {
        // The first start gives the onboarding's free script. SaveGameInfos saves at once, and the
        // wait makes sure the server holds that script before the save is edited.
        Assert.True(run.StartAndLoad());
        // Saved with the onboarding's free script.
        NewSaveManager.SaveGameInfos();
        Assert.True(run.RunUntil(() => Saved(run)["scripts"].Count == 1));
        GameServer.Account account = run.Server.Accounts.Values.Single();
        JSONNode save = JSON.Parse(account.Save);
        // Setting the current tutorial past the onboarding makes the next start skip it.
        save["tutorial"]["current"] = new JSONData("TutorialCompleted");
        // A DailyLoginSavedDayNumber counter set to the current DailyLoginDayNumber marks the
        // day's login reward as taken.
        save["counters"].AsArray.Add(JSON.Parse("{\"key\":\"DailyLoginSavedDayNumber\",\"value\":\"" + (int)GlobalVars.Instance.DailyLoginDayNumber + "\"}"));
        // The caller's edits go in before the save is written back and the game is started again.
        change(save);
        account.Save = save.ToString();
        Assert.True(run.StartAndLoad());
        run.RunFrames(5);
    }

    [Fact]
    public void ANoticeShowsWhatHappenedUnlessNoticesAreOffAndTheBadgesCountWhatWaits()
    {
        using (var run = new GameRun())
        {
            StartReturning(run, save =>
            {
                // Quests 1 and 2 count as done, and the first staff member gets 2 free skill
                // points; the crew hub badge then reads 1.
                save["completedQuests"] = JSON.Parse("[\"1\",\"2\"]");
                save["staff"][0]["freeSkillPoints"] = new JSONData("2");
            });
            GlobalVars g = GlobalVars.Instance;
            NotificationManager badges = NotificationManager.Instance;
            InGameNotificationManager notices = UnityEngine.Object.FindObjectOfType<InGameNotificationManager>();
            Assert.True(badges.CrewHubNotification.activeSelf);
            Assert.Equal("1", badges.CrewHubNotificationText.text);
            Assert.False(badges.MovieHubNotification.activeSelf);

            // The main office's upgrade of quest 3, from its goal, ends the quest's job.
            QuestMini row = g.popUpQuestList.QuestsMiniList.Single(t => t.QuestId == 3);
            Tap(run, row.gameObject);
            // The goal's button leads to the main office upgrade, accepted by the next tap. The
            // office's check mark must then appear within the bound of 60, and it is tapped to
            // finish the job.
            Tap(run, g.popUpQuestInfo.GoalsParent.GetComponentInChildren<QuestGoal>().DoButton);
            Tap(run, GameUIManager.popUpUpgradeBuilding.acceptButton.gameObject);
            Assert.True(run.RunUntil(() => g.mainOffice.checkMark.activeInHierarchy, 60));
            Tap(run, g.mainOffice.checkMark);
            Assert.True(run.RunUntil(() => notices.textMeshes[0].gameObject.activeInHierarchy));
            Assert.Equal("Quest complete: A Bigger Office", notices.textMeshes[0].text);
            // Only the first notice line is in use.
            Assert.False(notices.textMeshes[1].gameObject.activeSelf);

            // Notices switched off in the settings: the one shown goes, and the new quests of the
            // reward are not told.
            Tap(run, g.menuController.buttonSettingMenuWeb);
            // Tapping the toggle's ElementOn switches notices off, as IsNotificationEnable
            // confirms.
            Tap(run, g.popUpSettingsMenu.NotificationToggle.ElementOn);
            Assert.False(g.IsNotificationEnable);
            Tap(run, g.popUpSettingsMenu.ExitButton);
            Assert.True(run.RunUntil(() => !notices.textMeshes[0].gameObject.activeSelf));
            Tap(run, row.gameObject);
            // OkButton takes the quest's reward, which brings new quests with ids above 3. The
            // thirty frames give any notice about them time to show.
            Tap(run, g.popUpQuestInfo.OkButton);
            Assert.True(g.popUpQuestList.QuestsMiniList.Any(t => t.QuestId > 3));
            run.RunFrames(30);
            Assert.Empty(notices.notifications);
            Assert.False(notices.textMeshes[0].gameObject.activeSelf);
        }
    }

    [Fact]
    public void ALongJobSchedulesTheWorkDoneReminderAndItsEndCancelsIt()
    {
        using (var run = new GameRun())
        {
            StartReturning(run, save => { });
            GlobalVars g = GlobalVars.Instance;
            Scenario script = g.inventory.GetScenarios().Single();
            // A 600 second shoot makes the job long enough for the work-done reminder, id 10, to
            // be scheduled.
            script.shootTimeInSeconds = 600;
            Tap(run, g.menuController.buttonMovieHubWeb);
            Tap(run, g.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.scenario == script).startCasting);
            PopUpShootNewFilmMenu menu = g.popUpShootNewFilmMenu;
            foreach (CharacterType type in new[] { CharacterType.director, CharacterType.cameraman, CharacterType.actor })
            {
                // A director, a cameraman and an actor are hired by tapping the price button of
                // the first staff member of each type.
                Tap(run, g.allStaff.First(t => t.type == type).GetComponent<FilmStaff>().icon.GetComponent<CharInfo>().buttonPrice);
            }
            // The first decoration in the scroll is added before the shoot starts.
            Tap(run, menu.DecorationsScroll.contentContainer.GetComponentsInChildren<SettingButton>()[0].transform.FindChild("addDecoration").gameObject);
            Tap(run, menu.StartButton);

            FilmMaking hangar = UnityEngine.Object.FindObjectOfType<FilmMaking>();
            Assert.True(hangar.busy);
            Notification reminder = AndroidNotifications.Scheduled.Single(t => t.Id == 10);
            Assert.InRange(reminder.Delay, 609000, 610000);
            Assert.Equal("Work is done", reminder.Title);
            Assert.Equal("Your studio has finished a job.", reminder.Body);

            // Tapping the busy hangar opens the speed-up popup. Speeding up finishes the job,
            // which must cancel reminder 10.
            Tap(run, hangar.gameObject);
            Tap(run, g.popUpSpeedUpEvents.speedUpButton);
            Assert.True(hangar.IsBusyAndJobIsFinished());
            Assert.DoesNotContain(AndroidNotifications.Scheduled, t => t.Id == 10);
        }
    }
}
