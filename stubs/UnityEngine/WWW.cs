// Stand-in for the Unity engine's WWW (UnityEngine): a real HTTP request (GET, or POST when there is a
// body) run with HttpClient; a coroutine that yields it waits until it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        private static readonly HttpClient Client = new HttpClient();

        private readonly CancellationTokenSource _cancel = new CancellationTokenSource();
        private volatile bool _done;
        private byte[] _bytes;
        private string _error;
        private bool _assetBundleMade;
        private AssetBundle _assetBundle;

        public string url { get; private set; }

        public WWW(string url)
        {
            this.url = url;
            Start(HttpMethod.Get, null, null, null);
        }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            Start(HttpMethod.Post, form.data, form.headers, null);
        }

        public WWW(string url, byte[] postData)
            : this(url, postData, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            Start(postData == null ? HttpMethod.Get : HttpMethod.Post, postData, headers, null);
        }

        private WWW()
        {
        }

        // The bundle version is the cache key: a url and version fetched before is not downloaded again.
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            var www = new WWW();
            www.url = url;
            byte[] cached = Caching.Get(url, version);
            if (cached != null)
            {
                www._bytes = cached;
                www._done = true;
            }
            else
            {
                www.Start(HttpMethod.Get, null, null, data => Caching.Put(url, version, data));
            }
            return www;
        }

        public override bool keepWaiting
        {
            get { return !_done; }
        }

        public bool isDone
        {
            get { return _done; }
        }

        // Null while running and on success; the HTTP status or the failure's message otherwise.
        public string error
        {
            get { return _done ? _error : null; }
        }

        public byte[] bytes
        {
            get { return _done && _bytes != null ? _bytes : new byte[0]; }
        }

        public string text
        {
            get
            {
                string s = Encoding.UTF8.GetString(bytes);
                return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
            }
        }

        // A new texture each time; sized from the PNG or JPEG, or 8x8 when the data is no image.
        public Texture2D texture
        {
            get
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(bytes))
                {
                    tex = new Texture2D(8, 8);
                }
                return tex;
            }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (!_done)
                {
                    return null;
                }
                if (!_assetBundleMade)
                {
                    _assetBundleMade = true;
                    _assetBundle = _error == null ? AssetBundle.LoadFromMemory(_bytes) : null;
                }
                return _assetBundle;
            }
        }

        private void Start(HttpMethod method, byte[] body, Dictionary<string, string> headers, Action<byte[]> onSuccess)
        {
            string target = url;
            CancellationToken token = _cancel.Token;
            Task.Run(async () =>
            {
                try
                {
                    using (var request = new HttpRequestMessage(method, target))
                    {
                        string contentType = "application/x-www-form-urlencoded";
                        if (headers != null)
                        {
                            foreach (KeyValuePair<string, string> h in headers)
                            {
                                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                                {
                                    contentType = h.Value;
                                }
                                else
                                {
                                    request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                                }
                            }
                        }
                        if (body != null)
                        {
                            request.Content = new ByteArrayContent(body);
                            request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                        }
                        using (HttpResponseMessage response = await Client.SendAsync(request, token))
                        {
                            byte[] data = await response.Content.ReadAsByteArrayAsync(token);
                            _bytes = data;
                            if (response.IsSuccessStatusCode)
                            {
                                if (onSuccess != null)
                                {
                                    onSuccess(data);
                                }
                            }
                            else
                            {
                                _error = (int)response.StatusCode + " " + response.ReasonPhrase;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    _error = e.Message;
                }
                _done = true;
            });
        }

        // Stops a request still running; it then ends with an error.
        public void Dispose()
        {
            if (!_done)
            {
                _cancel.Cancel();
            }
        }
    }
}
