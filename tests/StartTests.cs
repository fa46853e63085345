/*
 * Checks start-up against the in-process server: a first start makes an account, session and save
 * and begins the onboarding, a second start restores the saved studio, and a replaced version list
 * halts on the update menu.
 */
using System.Linq;
using Assets.Game.scripts;
using Xunit;

/// <summary>
/// Sharing the Game collection makes xUnit run these tests one at a time with the staff tests, as
/// they share the game's static state.
/// </summary>
[Collection("Game")]
public class StartTests
{
    [Fact]
    public void FirstStartCreatesAccountSessionAndSaveAndBeginsTheOnboarding()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            run.RunFrames(5);

            Assert.Single(run.Server.Accounts);
            var account = run.Server.Accounts.Values.Single();
            Assert.Equal(account.Username, GameSessionController.Login);
            Assert.Contains(GameSessionController.SessionId, run.Server.Sessions.Keys);
            Assert.False(string.IsNullOrEmpty(account.Save));
            Assert.Equal(Tutorials.ShootFilm, GameUIManager.tutorialController.currentTutorial);
        }
    }

    [Fact]
    public void SecondStartRestoresTheSavedStudio()
    {
        using (var run = new GameRun())
        {
            Assert.True(run.StartAndLoad());
            int money = (int)GlobalVars.Instance.money + 1234;
            Utils.ChangeMoney(1234);
            GameSessionController.SetNewStudioName("Blue Lion Pictures");
            NewSaveManager.SaveGameInfos();
            // Waits until the server's save carries the new name, so the second start reads it.
            run.RunUntil(() => run.Server.Accounts.Values.Single().Save.Contains("Blue Lion Pictures"));

            Assert.True(run.StartAndLoad());

            Assert.Single(run.Server.Accounts);
            Assert.Equal(money, (int)GlobalVars.Instance.money);
            Assert.Equal("Blue Lion Pictures", GameSessionController.StudioName);
        }
    }

    [Fact]
    public void AnOutdatedAppStopsOnTheUpdateMenu()
    {
        using (var run = new GameRun())
        {
            run.Server.Versions = new System.Collections.Generic.List<string> { "9.9.9" };
            run.Start();

            Assert.True(run.RunUntil(() => GlobalVars.Instance.popUpLoadScreen.appNeedUpdateMenu.activeSelf));
            // Fifty more frames show the stop holds: nothing loads and no account is made.
            run.RunFrames(50);
            Assert.False(SaveManagerJSON.Instance.Loaded);
            Assert.Empty(run.Server.Accounts);
        }
    }
}
