// The start: sets up the game's scene and runs the frame loop, with the log on the console.
// Usage: dotnet run --project player -- [--server URL] [--data DIR]; GAME_SERVER_URL also names the server.
using System;
using System.IO;
using UnityEngine;

namespace Player
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8080/";
            string data = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "FilmStudio");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--server") server = args[i + 1];
                if (args[i] == "--data") data = args[i + 1];
            }
            Directory.CreateDirectory(data);
            bool quit = false;
            Application.quitting += () => quit = true;
            GameScene.SetUp(server, data);
            while (!quit)
            {
                EngineLoop.Frame();
                System.Threading.Thread.Sleep(20);
            }
        }
    }
}
