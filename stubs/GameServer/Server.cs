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
    }

    public sealed class Server : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();
        private readonly string _dataDir;
        private readonly object _lock = new object();

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        public readonly Dictionary<string, string> Sessions = new Dictionary<string, string>();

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
                    return Encoding.UTF8.GetBytes(player.Save ?? "{}");
                case "/account/setstudioname":
                    player.StudioName = form["studioName"] ?? player.StudioName;
                    return Json(new { result = "ok" });
                case "/resources/migrate":
                    player.Resources[form["resource"]] = int.Parse(form["count"]);
                    return Json(new { result = "ok" });
                case "/prices/list":
                    return File.ReadAllBytes(Path.Combine(_dataDir, "prices.json"));
                case "/promo/list":
                    return File.ReadAllBytes(Path.Combine(_dataDir, "promos.json"));
            }
            status = 404;
            return Json(new { error = "unknown request " + path });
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
