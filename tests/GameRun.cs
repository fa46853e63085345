using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using GameServer;
using SimpleJSON;
using UnityEngine;
using Xunit;

// Starts the game as the player does, against the server stand-in on a free loopback port, and runs
// its frames. The engine stand-in is one per process, so every test that runs the game is in the
// "Game" collection and they run one at a time.
public sealed class GameRun : IDisposable
{
    public readonly Server Server;
    public readonly string DataPath;

    public GameRun()
    {
        Server = new Server(Path.Combine(AppContext.BaseDirectory, "data"));
        Server.Start(0);
        DataPath = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
    }

    // Sets up the scene (then calls beforeFirstFrame) and, as a player does, taps through the intro's
    // slides on the first frame.
    public void Start(Action beforeFirstFrame = null)
    {
        Player.GameScene.SetUp(Server.BaseUrl, DataPath);
        beforeFirstFrame?.Invoke();
        EngineLoop.Frame();
        PopUpIntro intro = UnityEngine.Object.FindObjectOfType<PopUpIntro>();
        while (intro.gameObject.activeSelf && intro.Menu.activeSelf)
        {
            Messenger<GameObject>.Broadcast("Tap on target", intro.gameObject);
        }
    }

    // Runs frames until done() holds or the time runs out; the server answers in real time.
    public bool RunUntil(Func<bool> done, double seconds = 30)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < seconds)
        {
            EngineLoop.Frame();
            Thread.Sleep(1);
        }
        return done();
    }

    public void RunFrames(int count)
    {
        for (int i = 0; i < count; i++)
        {
            EngineLoop.Frame();
        }
    }

    public bool StartAndLoad(Action beforeFirstFrame = null)
    {
        Start(beforeFirstFrame);
        return RunUntil(() => SaveManagerJSON.Instance != null && SaveManagerJSON.Instance.Loaded);
    }

    // A returning player past the first tutorial who has had the day's login reward: the first start
    // makes the account, the second start loads its save, changed as given.
    public void StartReturning(Action<JSONNode> change = null, Action beforeFirstFrame = null)
    {
        Assert.True(StartAndLoad(beforeFirstFrame));
        Account account = Server.Accounts.Values.Single();
        JSONNode save = JSON.Parse(account.Save);
        save["tutorial"]["current"] = new JSONData("TutorialCompleted");
        save["counters"].AsArray.Add(JSON.Parse("{\"key\":\"DailyLoginSavedDayNumber\",\"value\":\"" + (int)GlobalVars.Instance.DailyLoginDayNumber + "\"}"));
        change?.Invoke(save);
        account.Save = save.ToString();
        Assert.True(StartAndLoad(beforeFirstFrame));
        RunFrames(5);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        Server.Dispose();
        Directory.Delete(DataPath, true);
    }
}
