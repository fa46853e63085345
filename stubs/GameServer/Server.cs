// Stand-in for the game's own server: answers the game's requests (Constants.RequestsParts and the asset
// bundle URLs) in the formats their callers parse, keeps accounts, sessions and saves in memory, and
// serves the data bundles built from data/. It does no game rule of its own.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using System.Web;

namespace GameServer
{
    public sealed class Account
    {
        public string Username;
        public string Password;
        public string StudioName = string.Empty;
        public string Save;
        public readonly List<DateTime> LoginDays = new List<DateTime>();
        public readonly Dictionary<string, int> Resources = new Dictionary<string, int>();
        // The player's league in the daily charts, and the bonuses the game added for the player.
        public int League = 1;
        public readonly List<Bonus> Bonuses = new List<Bonus>();
        // Screenshots the game uploaded (base64 PNG); the answer names each by an address of its own.
        public readonly List<string> Screenshots = new List<string>();
    }

    // A film result the game posted to the charts (its day is the UTC date it came).
    public sealed class ChartEntry
    {
        public string Username;
        public int Points;
        public int Sum;
        public string MovieName;
        public DateTime Day;
    }

    public sealed class Bonus
    {
        public string Title;
        public string Body;
        public string Inner;
        public DateTime Day;
    }

    public sealed class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataDir;
        private readonly object _lock = new object();

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        public readonly List<ChartEntry> Chart = new List<ChartEntry>();

        // The app versions that the version check lists; data/versions.json unless set.
        public List<string> Versions;

        public string BaseUrl { get; private set; }

        public Server(string dataDir)
        {
            _dataDir = dataDir;
            Versions = JsonSerializer.Deserialize<List<string>>(File.ReadAllText(Path.Combine(dataDir, "versions.json")));
        }

        // Port 0 takes a free loopback port.
        public void Start(int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            BaseUrl = "http://127.0.0.1:" + port + "/";
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            _listener.BeginGetContext(OnContext, null);
        }

        public void Dispose()
        {
            if (_listener.IsListening)
            {
                _listener.Stop();
            }
            _listener.Close();
        }

        private void OnContext(IAsyncResult ar)
        {
            HttpListenerContext context;
            try
            {
                context = _listener.EndGetContext(ar);
                _listener.BeginGetContext(OnContext, null);
            }
            catch (Exception)
            {
                return;
            }
            int status = 200;
            byte[] body;
            try
            {
                lock (_lock)
                {
                    body = Handle(context.Request, ref status);
                }
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(e.Message);
            }
            Console.WriteLine("[server] " + context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " -> " + status);
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private byte[] Handle(HttpListenerRequest request, ref int status)
        {
            // The game joins its base address, the API version and the path, so the path may hold "//".
            string path = Regex.Replace(request.Url.AbsolutePath, "/+", "/");
            path = Regex.Replace(path, "^/v\\d+/", "/");
            NameValueCollection query = HttpUtility.ParseQueryString(request.Url.Query);
            NameValueCollection form = ReadForm(request);

            Match bundle = Regex.Match(path, "^/assets/(\\w+)/v\\d+/");
            if (bundle.Success)
            {
                return Bundle(bundle.Groups[1].Value);
            }
            if (path == "/network/getVersion")
            {
                return Json(new { result = new { versions = Versions } });
            }
            if (path == "/account/create")
            {
                var account = new Account { Username = "player" + (Accounts.Count + 1), Password = Guid.NewGuid().ToString("N") };
                Accounts[account.Username] = account;
                return Json(new { username = account.Username, password = account.Password });
            }
            if (path == "/session/create")
            {
                Account account;
                if (form["username"] == null || !Accounts.TryGetValue(form["username"], out account))
                {
                    status = 403;
                    return Json(new { error = "unknown account" });
                }
                string id = Guid.NewGuid().ToString("N");
                Sessions[id] = account.Username;
                DateTime today = DateTime.UtcNow.Date;
                if (!account.LoginDays.Contains(today))
                {
                    account.LoginDays.Add(today);
                }
                int daysInARow = 0;
                while (account.LoginDays.Contains(today.AddDays(-daysInARow)))
                {
                    daysInARow++;
                }
                return Json(new
                {
                    id,
                    studioName = account.StudioName,
                    endOfDay = (int)(today.AddDays(1) - DateTime.UtcNow).TotalSeconds,
                    endOfSubscription = 0,
                    hash = Guid.NewGuid().ToString("N"),
                    daysInARow
                });
            }

            Account player = SessionAccount(query["session"]);
            if (player == null)
            {
                status = 401;
                return Json(new { error = "no session" });
            }
            switch (path)
            {
                case "/state":
                    if (request.HttpMethod == "POST")
                    {
                        player.Save = form["data"];
                        return Json(new { result = "ok" });
                    }
                    // A visit loads the save of the player it names.
                    Account owner = query["userId"] != null && Accounts.ContainsKey(query["userId"]) ? Accounts[query["userId"]] : player;
                    return Encoding.UTF8.GetBytes(owner.Save ?? "{}");
                case "/account/setstudioname":
                    player.StudioName = form["studioName"] ?? player.StudioName;
                    return Json(new { result = "ok" });
                case "/resources/migrate":
                    player.Resources[form["resource"]] = int.Parse(form["count"]);
                    return Json(new { result = "ok" });
                case "/chart/add":
                    Chart.Add(new ChartEntry { Username = player.Username, Points = int.Parse(form["points"]), Sum = (int)float.Parse(form["sum"], System.Globalization.CultureInfo.InvariantCulture), MovieName = form["movieName"], Day = DateTime.UtcNow.Date });
                    return Json(new { result = "ok" });
                case "/chart/league":
                    return Json(Standing(Today, Today.AddDays(1), player.League).Select(r => Row(r.Key, r.Value)));
                case "/chart/league/userPosition":
                    return Json(Position(Standing(Today, Today.AddDays(1), player.League), player));
                case "/chart/currentWeek":
                    return Json(Standing(WeekStart, WeekStart.AddDays(7), null).Select(r => Row(r.Key, r.Value)));
                case "/chart/currentWeek/userPosition":
                    return Json(Position(Standing(WeekStart, WeekStart.AddDays(7), null), player));
                case "/chart/daily":
                    // Yesterday's winner of each league.
                    return Json(Standing(Today.AddDays(-1), Today, null).GroupBy(r => r.Key.League).Select(g => Row(g.First().Key, g.First().Value)));
                case "/chart/weekly":
                    return Json(Standing(WeekStart.AddDays(-7), WeekStart, null).Take(1).Select(r => Row(r.Key, r.Value)));
                case "/league/my":
                    return Json(new
                    {
                        leagueLevel = player.League,
                        endOfPeriod = (int)(Today.AddDays(1) - DateTime.UtcNow).TotalSeconds,
                        endOfPeriodWeekly = (int)(WeekStart.AddDays(7) - DateTime.UtcNow).TotalSeconds
                    });
                case "/leagueAward":
                    // The player's place in yesterday's chart of the league; given once a bonus came after that day.
                    var yesterday = Standing(Today.AddDays(-1), Today, player.League);
                    return Json(new
                    {
                        hasAward = player.Bonuses.Any(b => b.Day >= Today) ? 1 : 0,
                        position = yesterday.FindIndex(r => r.Key == player) + 1,
                        previousLeagueLevel = player.League
                    });
                case "/bonus/add":
                    player.Bonuses.Add(new Bonus { Title = form["title"], Body = form["body"], Inner = form["inner"], Day = DateTime.UtcNow.Date });
                    return Json(new { result = "ok" });
                case "/screenshot/save":
                    player.Screenshots.Add(form["data"]);
                    return Json(new { result = new { fileUrl = BaseUrl + "screenshots/" + player.Username + "/" + (player.Screenshots.Count - 1) + ".png" } });
                case "/guild/list":
                    return Json(new object[0]);
                case "/guild/my":
                    return Json(new { });
                case "/prices/list":
                    return File.ReadAllBytes(Path.Combine(_dataDir, "prices.json"));
                case "/promo/list":
                    return File.ReadAllBytes(Path.Combine(_dataDir, "promos.json"));
            }
            status = 404;
            return Json(new { error = "unknown request " + path });
        }

        private static DateTime Today
        {
            get { return DateTime.UtcNow.Date; }
        }

        // Weeks begin on Monday.
        private static DateTime WeekStart
        {
            get { return Today.AddDays(-(((int)Today.DayOfWeek + 6) % 7)); }
        }

        // The players (of a league, or all) with chart results in [from, to), the sum of their points, most first.
        private List<KeyValuePair<Account, int>> Standing(DateTime from, DateTime to, int? league)
        {
            return Chart.Where(e => e.Day >= from && e.Day < to && Accounts.ContainsKey(e.Username))
                .GroupBy(e => Accounts[e.Username])
                .Where(g => league == null || g.Key.League == league)
                .Select(g => new KeyValuePair<Account, int>(g.Key, g.Sum(e => e.Points)))
                .OrderByDescending(r => r.Value)
                .ToList();
        }

        // A chart row; a player is known in the charts (and visited) by the account's name.
        private static object Row(Account account, int points)
        {
            return new { userId = account.Username, points, title = (string)null, logoId = (string)null, facebookId = (string)null, studioName = account.StudioName };
        }

        private static object Position(List<KeyValuePair<Account, int>> standing, Account player)
        {
            int index = standing.FindIndex(r => r.Key == player);
            return new
            {
                position = index + 1,
                points = index < 0 ? 0 : standing[index].Value,
                title = (string)null,
                logoId = (string)null,
                facebookId = (string)null,
                studioName = player.StudioName
            };
        }

        private Account SessionAccount(string session)
        {
            string username;
            Account account;
            if (session != null && Sessions.TryGetValue(session, out username) && Accounts.TryGetValue(username, out account))
            {
                return account;
            }
            return null;
        }

        private static NameValueCollection ReadForm(HttpListenerRequest request)
        {
            if (!request.HasEntityBody || request.ContentType == null || !request.ContentType.StartsWith("application/x-www-form-urlencoded"))
            {
                return new NameValueCollection();
            }
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                return HttpUtility.ParseQueryString(reader.ReadToEnd());
            }
        }

        // A bundle is a zip archive of the text files in data/<kind>/.
        private byte[] Bundle(string kind)
        {
            using (var stream = new MemoryStream())
            {
                using (var zip = new ZipArchive(stream, ZipArchiveMode.Create))
                {
                    foreach (string file in Directory.GetFiles(Path.Combine(_dataDir, kind)))
                    {
                        zip.CreateEntryFromFile(file, Path.GetFileName(file));
                    }
                }
                return stream.ToArray();
            }
        }

        private static byte[] Json(object value)
        {
            return JsonSerializer.SerializeToUtf8Bytes(value);
        }
    }
}
