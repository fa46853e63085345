// Stand-in for the game's own server: starts GameServer.Server on 127.0.0.1.
// Usage: dotnet run --project stubs/GameServer -- [--port N] [--data DIR]
using System;
using System.IO;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = 8080;
            string data = Path.Combine(AppContext.BaseDirectory, "data");
            for (int i = 0; i + 1 < args.Length; i += 2)
            {
                if (args[i] == "--port") port = int.Parse(args[i + 1]);
                if (args[i] == "--data") data = args[i + 1];
            }
            using (var server = new Server(data))
            {
                server.Start(port);
                Console.WriteLine("Game server stand-in on " + server.BaseUrl + ", data from " + data);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
