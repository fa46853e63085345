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
        // Orders paid by a test's own call that the orders request hasn't handed to the game yet.
        public readonly List<string> PaidOrders = new List<string>();
        // When the popcorn subscription paid for runs out.
        public DateTime SubscriptionEnd;
        // The social network id bound by /network/register, and the network ids of the player's friends.
        public string NetworkId;
        public List<string> Friends = new List<string>();
        // What the game sent to /metrics/send (its form, as a query string) and the logs it uploaded.
        public readonly List<string> Metrics = new List<string>();
        public readonly List<string> Logs = new List<string>();
    }

    public sealed class Guild
    {
        public int Id;
        public string Title;
        public string Description;
        public int LogoId;
        public int Type;
        public int Points;
        // Accounts by name: the creator first, then the members; and the players asking to join.
        public readonly List<string> Members = new List<string>();
        public readonly List<string> Invites = new List<string>();
    }

    public sealed class ChatMessage
    {
        public int Id;
        public string UserId;
        public string Sender;
        public string Text;
        public int GuildId;
    }

    public sealed class News
    {
        public int Id;
        public string Title;
        public string Body;
        public string ActionType;
        public string ActionValue;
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
        public int Id;
        public string Title;
        public string Body;
        public string Inner;
        public DateTime Day;
        public bool Accepted;
    }

    public sealed class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataDir;
        private readonly object _lock = new object();

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();
        public readonly List<ChartEntry> Chart = new List<ChartEntry>();
        public readonly List<Guild> Guilds = new List<Guild>();
        public readonly List<ChatMessage> ChatMessages = new List<ChatMessage>();
        public readonly List<News> News = new List<News>();
        // Gift codes and the items (a JSON array of packs with "inner" items) each gives; activations by id.
        public readonly Dictionary<string, string> GiftCodes = new Dictionary<string, string>();
        public readonly Dictionary<string, string> Activations = new Dictionary<string, string>();
        public string MessageOfTheDay = string.Empty;
        // Paths that answer a server error, as when that service is down.
        public readonly HashSet<string> Failing = new HashSet<string>();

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

        // Marks an order of the item (from the price list or a promo) paid by the account; the payment
        // service's own stand-in never pays.
        public void PayOrder(string username, string itemId)
        {
            lock (_lock)
            {
                var offers = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, "promos.json"))).AsArray().ToList();
                offers.Add(new System.Text.Json.Nodes.JsonObject { ["items"] = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, "prices.json"))) });
                var offer = offers.First(p => p["items"].AsArray().Any(t => t["itemId"].ToString() == itemId));
                var order = new System.Text.Json.Nodes.JsonObject
                {
                    ["transactionId"] = Guid.NewGuid().ToString("N"),
                    ["item"] = offer["items"].AsArray().First(t => t["itemId"].ToString() == itemId).DeepClone()
                };
                Accounts[username].PaidOrders.Add(order.ToJsonString());
                if (offer["days"] != null)
                {
                    Accounts[username].SubscriptionEnd = DateTime.UtcNow.AddDays((int)offer["days"]);
                }
            }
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
                // The days in a row before today: 0 on a first day or after a break (the game adds 1).
                int daysInARow = 0;
                while (account.LoginDays.Contains(today.AddDays(-daysInARow - 1)))
                {
                    daysInARow++;
                }
                return Json(new
                {
                    id,
                    studioName = account.StudioName,
                    endOfDay = (int)(today.AddDays(1) - DateTime.UtcNow).TotalSeconds,
                    endOfSubscription = (int)Math.Max(0, (account.SubscriptionEnd - DateTime.UtcNow).TotalSeconds),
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
            if (Failing.Contains(path))
            {
                status = 503;
                return Json(new { error = "unavailable" });
            }
            byte[] social = Social(path, request.HttpMethod, query, form, player);
            if (social != null)
            {
                return social;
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
                    Account owner = FindUser(query["userId"]) ?? player;
                    return Encoding.UTF8.GetBytes(owner.Save ?? "{}");
                case "/metrics/send":
                    player.Metrics.Add(form.ToString());
                    return Json(new { result = "ok" });
                case "/state/logSave":
                    using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
                    {
                        player.Logs.Add(reader.ReadToEnd());
                    }
                    return Json(new { result = "ok" });
                case "/account/delete":
                    Accounts.Remove(player.Username);
                    return Json(new { result = "ok" });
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
                case "/chart/global":
                    // All results so far: the player's row, the friends' rows and every player's, each with its place.
                    var global = Standing(DateTime.MinValue, DateTime.MaxValue, null);
                    return Json(new
                    {
                        player = global.Where(r => r.Key == player).Select(r => Ranked(global, r)),
                        friends = global.Where(r => player.Friends.Select(FindUser).Contains(r.Key)).Select(r => Ranked(global, r)),
                        top = global.Select(r => Ranked(global, r))
                    });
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
                    player.Bonuses.Add(new Bonus { Id = player.Bonuses.Count + 1, Title = form["title"], Body = form["body"], Inner = form["inner"], Day = DateTime.UtcNow.Date });
                    return Json(new { result = "ok" });
                case "/screenshot/save":
                    player.Screenshots.Add(form["data"]);
                    return Json(new { result = new { fileUrl = BaseUrl + "screenshots/" + player.Username + "/" + (player.Screenshots.Count - 1) + ".png" } });
                case "/prices/list":
                    return File.ReadAllBytes(Path.Combine(_dataDir, "prices.json"));
                case "/subscription/get":
                    var subscription = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(Path.Combine(_dataDir, "promos.json"))).AsArray().First(p => p["promoId"].ToString() == query["promoId"]);
                    return Json(new { result = new { promoId = query["promoId"], days = (int)subscription["days"] }, description = (string)subscription["items"][0]["title"] });
                case "/network/getOrdersList":
                    string orders = "[" + string.Join(",", player.PaidOrders) + "]";
                    player.PaidOrders.Clear();
                    return Encoding.UTF8.GetBytes(orders);
                case "/promo/list":
                    return File.ReadAllBytes(Path.Combine(_dataDir, "promos.json"));
            }
            status = 404;
            return Json(new { error = "unknown request " + path });
        }

        // The social requests: network sign-in and friends, guilds, chat, news, gifts and gift codes.
        private byte[] Social(string path, string method, NameValueCollection query, NameValueCollection form, Account player)
        {
            Guild guild = Guilds.FirstOrDefault(g => g.Id.ToString() == (form["guildId"] ?? query["guildId"]));
            Account user = FindUser(form["userId"]);
            switch (path)
            {
                case "/network/register":
                    // A network id is bound to the first account it signs in with; a guest ("0") binds nothing.
                    string networkUser = form["userId"];
                    if (string.IsNullOrEmpty(networkUser) || networkUser == "0")
                    {
                        return Json(new { result = "ok" });
                    }
                    Account bound = Accounts.Values.FirstOrDefault(a => a.NetworkId == networkUser);
                    if (bound == null)
                    {
                        player.NetworkId = networkUser;
                        bound = player;
                    }
                    return Json(new { username = bound.Username, password = bound.Password });
                case "/network/setFriends":
                    player.Friends = JsonSerializer.Deserialize<List<string>>(form["friends"] ?? "[]");
                    return Json(new { result = "ok" });
                case "/network/getFriends":
                    return Json(player.Friends.Select(FindUser).Where(a => a != null && a.NetworkId != null)
                        .Select(a => new { userId = a.NetworkId, level = StudioLevel(a) }));
                case "/guild":
                    if (method == "POST")
                    {
                        guild = new Guild { Id = Guilds.Count == 0 ? 1 : Guilds.Max(g => g.Id) + 1 };
                        guild.Members.Add(player.Username);
                        Guilds.Add(guild);
                        EditGuild(guild, form);
                        return Json(new { guildId = guild.Id });
                    }
                    if (guild == null)
                    {
                        return Json(new { error = "no guild" });
                    }
                    return Json(new
                    {
                        guildId = guild.Id,
                        title = guild.Title,
                        description = guild.Description,
                        points = guild.Points,
                        type = guild.Type,
                        logoId = guild.LogoId,
                        members = guild.Members.Select((name, i) => Member(Accounts[name], i == 0 ? "creator" : "member")),
                        invites = guild.Invites.Select(name => Member(Accounts[name], "approval"))
                    });
                case "/guild/list":
                    return Json(Guilds.Select(g => new { guildId = g.Id, title = g.Title, points = g.Points, logoId = g.LogoId }));
                case "/guild/my":
                    Guild mine = Guilds.FirstOrDefault(g => g.Members.Contains(player.Username));
                    return mine == null ? Json(new { }) : Json(new { guildId = mine.Id, title = mine.Title });
                case "/guild/checkTitle":
                    string title = (query["title"] ?? string.Empty).Trim();
                    return Json(new { error_code = title.Length == 0 ? 7 : Guilds.Any(g => string.Equals(g.Title, title, StringComparison.OrdinalIgnoreCase)) ? 4 : 0 });
                case "/guild/update":
                    EditGuild(guild, form);
                    return Json(new { result = "ok" });
                case "/guild/delete":
                    Guilds.Remove(guild);
                    return Json(new { result = "ok" });
                case "/guild/join":
                    // An open guild takes the player in; one that approves gets a request; a closed one neither.
                    if (guild.Type == 1)
                    {
                        guild.Members.Add(player.Username);
                    }
                    else if (guild.Type == 2 && !guild.Invites.Contains(player.Username))
                    {
                        guild.Invites.Add(player.Username);
                    }
                    return Json(new { result = "ok" });
                case "/guild/leave":
                    guild.Members.Remove(player.Username);
                    return Json(new { result = "ok" });
                case "/guild/kick":
                    guild.Members.Remove(user.Username);
                    return Json(new { result = "ok" });
                case "/guild/invite/add":
                    guild.Invites.Remove(user.Username);
                    guild.Members.Add(user.Username);
                    return Json(new { result = "ok" });
                case "/guild/invite/reject":
                    guild.Invites.Remove(user.Username);
                    return Json(new { result = "ok" });
                case "/chat/messageOfTheDay":
                    return Json(new { message = MessageOfTheDay });
                case "/chat/send":
                    ChatMessages.Add(new ChatMessage { Id = ChatMessages.Count + 1, UserId = UserId(player), Sender = form["sender"], Text = form["text"], GuildId = int.Parse(form["guildId"] ?? "0") });
                    return Json(new { result = "ok" });
                case "/chat/get":
                    // The messages after the one a player has, of the global chat and of the player's guild.
                    int after = int.Parse(query["after"] ?? "0");
                    int guildId = int.Parse(query["guildId"] ?? "0");
                    return Json(new { result = ChatMessages.Where(m => m.Id > after && (m.GuildId == 0 || m.GuildId == guildId))
                        .Select(m => new { id = m.Id, userId = m.UserId, sender = m.Sender, text = m.Text, guildId = m.GuildId }) });
                case "/news/get":
                    return Json(new { result = News.Select(n => new { id = n.Id, title = n.Title, body = n.Body, actionType = n.ActionType, actionValue = n.ActionValue }) });
                case "/bonus/get":
                    return Json(new { result = player.Bonuses.Where(b => !b.Accepted)
                        .Select(b => new { id = b.Id, title = b.Title, body = b.Body, inner = JsonDocument.Parse(b.Inner ?? "[]").RootElement }) });
                case "/bonus/accept":
                    List<int> accepted = JsonSerializer.Deserialize<List<int>>(form["list"] ?? "[]");
                    player.Bonuses.Where(b => accepted.Contains(b.Id)).ToList().ForEach(b => b.Accepted = true);
                    return Json(new { result = "ok" });
                case "/promocode/activate":
                    string code = form["code"] ?? string.Empty;
                    if (!GiftCodes.ContainsKey(code))
                    {
                        return Json(new { error = "wrong code" });
                    }
                    if (Activations.Values.Contains(player.Username + " " + code))
                    {
                        return Json(new { result = 0 });
                    }
                    string activationId = (Activations.Count + 1).ToString();
                    Activations[activationId] = player.Username + " " + code;
                    return Activation(activationId);
                case "/promocode/activationInfo":
                    string activation = query["activationId"] ?? string.Empty;
                    return Activations.ContainsKey(activation) ? Activation(activation) : Json(new { error = "unknown activation" });
            }
            return null;
        }

        private byte[] Activation(string activationId)
        {
            string code = Activations[activationId].Substring(Activations[activationId].IndexOf(' ') + 1);
            return Json(new { result = 1, activationId, items = JsonDocument.Parse(GiftCodes[code]).RootElement });
        }

        private static void EditGuild(Guild guild, NameValueCollection form)
        {
            guild.Title = form["title"] ?? guild.Title;
            guild.Description = form["description"] ?? guild.Description;
            guild.LogoId = int.Parse(form["logoId"] ?? guild.LogoId.ToString());
            guild.Type = int.Parse(form["type"] ?? guild.Type.ToString());
        }

        private static object Member(Account account, string type)
        {
            return new { userId = UserId(account), type, points = 0, facebookId = account.NetworkId, studioName = account.StudioName };
        }

        // A player is known to others by the network id bound to the account, else by the account's name.
        private static string UserId(Account account)
        {
            return account.NetworkId ?? account.Username;
        }

        private Account FindUser(string userId)
        {
            return userId == null ? null : Accounts.Values.FirstOrDefault(a => a.Username == userId || a.NetworkId == userId);
        }

        private static int StudioLevel(Account account)
        {
            if (string.IsNullOrEmpty(account.Save))
            {
                return 0;
            }
            using (JsonDocument save = JsonDocument.Parse(account.Save))
            {
                JsonElement studio, level;
                return save.RootElement.TryGetProperty("studio", out studio) && studio.TryGetProperty("level", out level) ? int.Parse(level.ToString()) : 0;
            }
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

        // A chart row; a player is known in the charts (and visited) by the id others know the player by.
        private static object Row(Account account, int points)
        {
            return new { userId = UserId(account), points, title = (string)null, logoId = (string)null, facebookId = (string)null, studioName = account.StudioName };
        }

        private static object Ranked(List<KeyValuePair<Account, int>> standing, KeyValuePair<Account, int> row)
        {
            return new { position = standing.IndexOf(row) + 1, userId = UserId(row.Key), points = row.Value, title = (string)null, logoId = (string)null, facebookId = (string)null, studioName = row.Key.StudioName };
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
