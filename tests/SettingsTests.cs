/*
 * Checks settings-menu and app-level behaviour through tapped buttons and engine hooks. It covers
 * a music toggle that is kept in PlayerPrefs across a start, a one-time studio rename, the back
 * key's exit with a save, the lock-out after the game clock jumps, pause handling, the inactivity
 * message, release metrics and error logs, the debug account reset and the intro slides. Saved
 * parses the single account's stored save as JSON so tests can read values such as studio money.
 * OpenedUrls records the URLs logged while an action runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Game.scripts;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Settings, renaming, rating, exit, the intro, the tutorial, notices, the anti-cheat lock-out, the
// reload after a pause, analytics and the account reset.
[Collection("Game")]
public class SettingsTests
{
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    // The links the game opened, read from the engine's log.
    private static List<string> OpenedUrls(Action act)
    {
        var urls = new List<string>();
        // A URL counts only if the game logs it with this exact prefix; the prefix is stripped
        // from what is kept.
        Application.LogCallback log = (text, stack, type) =>
        {
            if (text.StartsWith("Application.OpenURL: "))
            {
                urls.Add(text.Substring("Application.OpenURL: ".Length));
            }
        };
        Application.logMessageReceived += log;
        try
        {
            act();
        }
        finally
        {
            // The handler is removed even if the action throws, so later tests don't collect into
            // this list.
            Application.logMessageReceived -= log;
        }
        return urls;
    }

    [Fact]
    public void TheSettingsMenuTurnsTheMusicOffAndKeepsItAcrossAStart()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);
            int musicChanges = 0;
            // The count proves the music-state change was broadcast, not only stored.
            Callback counter = () => musicChanges++;
            Messenger.AddListener("ChangeMusicState", counter);
            PopUpSettingsMenu menu = GlobalVars.Instance.popUpSettingsMenu;
            try
            {
                Tap(GlobalVars.Instance.menuController.buttonSettingMenuWeb);
                run.RunFrames(2);
                Assert.True(menu.gameObject.activeSelf);
                Assert.True(GlobalVars.Instance.IsMusicEnable);

                Tap(menu.MusicOnButton);
                run.RunFrames(2);
            }
            finally
            {
                // The listener is removed in finally so it doesn't outlive the test.
                Messenger.RemoveListener("ChangeMusicState", counter);
            }
            Assert.False(GlobalVars.Instance.IsMusicEnable);
            // A value of 0 under playerMusicState records the music as off.
            Assert.Equal(0, PlayerPrefs.GetInt("playerMusicState"));
            Assert.Equal(Utils.FindTextInLocKit("settings_off"), menu.MusicText.text);
            Assert.True(musicChanges > 0);

            Assert.Equal(new List<string> { "https://www.facebook.com/examplegamepage" }, OpenedUrls(() => Tap(menu.CommunityButton)));
            Tap(menu.ExitButton);
            run.RunFrames(2);
            Assert.False(menu.gameObject.activeSelf);

            Assert.True(run.StartAndLoad());
            Tap(GlobalVars.Instance.menuController.buttonSettingMenuWeb);
            run.RunFrames(2);
            // After the restart the toggle reads the kept off state.
            Assert.False(GlobalVars.Instance.popUpSettingsMenu.MusicToggle.IsOn);
        }
    }

    [Fact]
    public void RenamingTheStudioKeepsTheNameAndASecondRenameIsRefused()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            PopUpSettingsMenu menu = GlobalVars.Instance.popUpSettingsMenu;
            PopUpStudioRename rename = GlobalVars.Instance.popUpStudioRename;
            Tap(GlobalVars.Instance.menuController.buttonSettingMenuWeb);
            run.RunFrames(2);
            Tap(menu.RenameStudioButton);
            run.RunFrames(2);
            Assert.True(rename.gameObject.activeSelf);

            rename.NameTextInput.Text = "Grey Owl Films";
            Tap(rename.OkButton);
            // The pop-up closes only after the rename has gone through.
            Assert.True(run.RunUntil(() => !rename.gameObject.activeSelf));
            Assert.Equal("Grey Owl Films", GameSessionController.StudioName);
            Assert.True(GlobalVars.Instance.StudioNameWasChangedSecondTime);
            Assert.True(run.RunUntil(() => run.Server.Accounts.Values.Single().Save.Contains("Grey Owl Films")));

            menu.ShowMenu();
            // With its collider disabled the button refuses the second rename, as the tap below
            // shows.
            Assert.False(menu.RenameStudioButton.GetComponent<BoxCollider>().enabled);
            Tap(menu.RenameStudioButton);
            run.RunFrames(2);
            Assert.False(rename.gameObject.activeSelf);
        }
    }

    private static JSONNode Saved(GameRun run)
    {
        return JSON.Parse(run.Server.Accounts.Values.Single().Save);
    }

    [Fact]
    public void TheBackKeyAsksToExitAndAcceptSavesAndSendsTheAppBack()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            GlobalVars.Instance.money += 500;
            int money = (int)GlobalVars.Instance.money;
            // Releasing Escape is what triggers the back-key prompt.
            Input.ReleaseKey(KeyCode.Escape);
            run.RunFrames(2);
            PopUpExitGame exit = GlobalVars.Instance.popUpExitGame;
            Assert.True(exit.gameObject.activeSelf);

            // The accept button is a non-public field, so it is read by reflection to tap it.
            Tap((GameObject)typeof(PopUpExitGame).GetField("AcceptButton", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(exit));
            Assert.False(exit.gameObject.activeSelf);
            // Accepting saves first; the stored money matches the value with the 500 added.
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["money"].AsInt == money));
        }
    }

    [Fact]
    public void AGameClockRunningAheadLocksTheCheaterOutAndStopsSaving()
    {
        using (var run = new GameRun())
        {
            run.StartReturning();
            // A 10-second clock jump must be caught within 5 frames.
            Time.RunAhead(10);
            Assert.True(run.RunUntil(() => GlobalVars.Instance.popUpAntiSpeedHack.gameObject.activeSelf, 5));
            Assert.True(GlobalVars.Instance.BlockAllInput);
            // The cheater flag is stored as a key/value pair in the save's flags array.
            Assert.True(run.RunUntil(() => Saved(run)["flags"].AsArray.Any(t => t["key"].Value == "IsCheater" && t["value"].Value == "true"), 10));

            Utils.ChangeMoney(1000);
            NewSaveManager.SaveGameInfos();
            run.RunFrames(20);
            // After the lock-out, the new money never reaches the stored save.
            Assert.NotEqual((int)GlobalVars.Instance.money, Saved(run)["studio"]["money"].AsInt);
        }
    }

    [Fact]
    public void AShortPauseShiftsTheTimersAndALongOneReloadsTheGame()
    {
        using (var run = new GameRun())
        {
            // An office under construction with 1000 seconds left is added to the save before
            // loading.
            run.StartReturning(save => save["buildings"].AsArray.Add(JSON.Parse("{\"id\":\"20\",\"type\":\"scriptWrittersOffice\",\"level\":\"0\",\"x\":\"-700\",\"y\":\"0\",\"z\":\"0\",\"underConstruction\":\"true\",\"timeToBuild\":\"1000\",\"fullTimeToBuild\":\"1000\",\"trailerSlots\":\"1\"}")));
            Construct office = UnityEngine.Object.FindObjectsOfType<Construct>().Single(t => t.state == Construct.States.underConstruction);
            EngineLoop.ApplicationPause(true);
            // A real pause of about 2.1 seconds.
            System.Threading.Thread.Sleep(2100);
            float before = office.timeToBuild;
            EngineLoop.ApplicationPause(false);
            // On resume the build timer drops by the paused seconds; the check rounds to one
            // decimal place.
            Assert.Equal(before - 2, (float)office.timeToBuild, 1);

            GameServer.Account account = run.Server.Accounts.Values.Single();
            Assert.True(run.RunUntil(() => Saved(run)["studio"]["money"].AsInt == (int)GlobalVars.Instance.money));
            JSONNode save = Saved(run);
            // The stored money is changed on the server only, so the value 4321 can come only from
            // a reload.
            save["studio"]["money"] = new JSONData("4321");
            account.Save = save.ToString();
            EngineLoop.ApplicationPause(true);
            // Setting the private pause time three minutes back makes the resume count as a long
            // pause.
            typeof(ReloadManager).GetField("_pauseDatetime", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .SetValue(ReloadManager.Instance, DateTime.Now.AddMinutes(-3));
            EngineLoop.ApplicationPause(false);
            Assert.True(run.RunUntil(() => (int)GlobalVars.Instance.money == 4321));
        }
    }

    [Fact]
    public void FiveMinutesWithoutInputShowTheInactivityMessage()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            UserActivityCheckComponent check = UnityEngine.Object.FindObjectOfType<UserActivityCheckComponent>();
            // The inactivity limit drops to one second so the message comes within the frames
            // below.
            check.TimeInSeconds = 1f;
            // The click restarts the inactivity count.
            Input.PressMouse(new Vector3(10, 10, 0));
            Input.ReleaseMouse();
            run.RunFrames(40);
            // Forty frames are not yet enough; the message appears within the next twenty.
            Assert.False(GlobalVars.Instance.popUpSystemMessages.gameObject.activeSelf);
            run.RunFrames(20);
            Assert.True(GlobalVars.Instance.popUpSystemMessages.gameObject.activeSelf);
            Assert.True(GlobalVars.Instance.popUpSystemMessages.inactivityMessage.activeSelf);
        }
    }

    [Fact]
    public void AReleaseBuildSendsItsMetricsAndPostsTheLogOnAnError()
    {
        using (var run = new GameRun())
        {
            // The release setting must be made before the game starts.
            run.Start(() => SettingsManager.Instance.IsDevServer = false);
            Assert.True(run.RunUntil(() => SaveManagerJSON.Instance.Loaded));
            GameServer.Account account = run.Server.Accounts.Values.Single();
            Assert.True(run.RunUntil(() => account.Metrics.Any(m => m.Contains("StartPlayerSession"))));

            // An error log entry is posted to the account's logs.
            Debug.LogError("the film reel jammed");
            Assert.True(run.RunUntil(() => account.Logs.Any(l => l.Contains("the film reel jammed"))));
        }
    }

    [Fact]
    public void TheDebugResetDeletesTheAccountAndQuits()
    {
        using (var run = new GameRun())
        {
            // The reset button is shown only with this setting made before the start.
            run.Start(() => SettingsManager.Instance.ShowRecreatePlayerDataButton = true);
            Assert.True(run.RunUntil(() => SaveManagerJSON.Instance.Loaded));
            run.RunFrames(5);
            Assert.True(GlobalVars.Instance.menuController.restoreButton.activeSelf);
            Assert.Empty(run.Server.Accounts.Values.Single().Metrics);
            bool quit = false;
            Action onQuit = () => quit = true;
            Application.quitting += onQuit;
            try
            {
                MenuController menu = GlobalVars.Instance.menuController;
                Tap(menu.restoreButton);
                run.RunFrames(2);
                Tap(menu.acceptRestoreButton);
                // The local account key is gone at once, before the quit.
                Assert.False(PlayerPrefs.HasKey("player_account"));
                Assert.True(run.RunUntil(() => quit));
            }
            finally
            {
                Application.quitting -= onQuit;
            }
            // The account is also deleted on the server.
            Assert.Empty(run.Server.Accounts);
        }
    }

    [Fact]
    public void TheIntroSlidesAdvanceByTapsAndAreSkippedOnceFinished()
    {
        using (var run = new GameRun())
        {
            // A fresh scene set-up with no intro preference shows the intro.
            Player.GameScene.SetUp(run.Server.BaseUrl, run.DataPath);
            run.RunFrames(1);
            PopUpIntro intro = UnityEngine.Object.FindObjectOfType<PopUpIntro>();
            Assert.True(intro.Menu.activeSelf);
            Assert.Equal(new[] { true, false, false }, intro.IntroList.Select(t => t.activeSelf));

            Tap(intro.gameObject);
            Tap(intro.gameObject);
            // Two taps move from the first slide to the third.
            Assert.Equal(new[] { false, false, true }, intro.IntroList.Select(t => t.activeSelf));
            Tap(intro.gameObject);
            Assert.False(intro.gameObject.activeSelf);
            Assert.Equal(CameraStates.normal, GlobalVars.Instance.cameraStates);

            // The introFinished preference makes the next start skip the intro.
            PlayerPrefs.SetInt("introFinished", 1);
            Assert.True(run.StartAndLoad());
            Assert.False(UnityEngine.Object.FindObjectOfType<PopUpIntro>().Menu.activeSelf);
        }
    }
}
