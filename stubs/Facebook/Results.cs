// Stand-in for the Facebook SDK's result objects (Facebook.Unity): results built from a dictionary, with the
// raw result its JSON text. The interfaces are src/Facebook/Unity/IResult.cs, plus IPayResult here.
using System.Collections.Generic;
using System.Text.Encodings.Web;
using System.Text.Json;
using UnityEngine;

namespace Facebook.Unity
{
    public interface IPayResult : IResult
    {
    }

    internal class Result : IResult
    {
        private static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public Result(IDictionary<string, object> resultDictionary, string error, bool cancelled)
        {
            ResultDictionary = resultDictionary;
            RawResult = JsonSerializer.Serialize(resultDictionary, JsonOptions);
            Error = error;
            Cancelled = cancelled;
        }

        public string Error { get; private set; }

        public IDictionary<string, object> ResultDictionary { get; private set; }

        public string RawResult { get; private set; }

        public bool Cancelled { get; private set; }

        public static IDictionary<string, object> CancelledDictionary()
        {
            return new Dictionary<string, object> { { "cancelled", true } };
        }

        public static IDictionary<string, object> ErrorDictionary(string message)
        {
            return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "message", message } } } };
        }
    }

    internal class LoginResult : Result, ILoginResult
    {
        public LoginResult(IDictionary<string, object> resultDictionary, string error, bool cancelled, AccessToken accessToken)
            : base(resultDictionary, error, cancelled)
        {
            AccessToken = accessToken;
        }

        public AccessToken AccessToken { get; private set; }
    }

    internal class GraphResult : Result, IGraphResult
    {
        public GraphResult(IDictionary<string, object> resultDictionary, string error, bool cancelled)
            : base(resultDictionary, error, cancelled)
        {
        }

        /// <summary>
        /// ResultList and Texture are always null in this stub, whereas the SDK fills them from a
        /// Graph response holding a list or an image.
        /// </summary>
        public IList<object> ResultList
        {
            get { return null; }
        }

        public Texture2D Texture
        {
            get { return null; }
        }
    }

    internal class ShareResult : Result, IShareResult
    {
        public ShareResult(IDictionary<string, object> resultDictionary, string error, bool cancelled)
            : base(resultDictionary, error, cancelled)
        {
        }

        public string PostId
        {
            get { return null; }
        }
    }

    internal class AppRequestResult : Result, IAppRequestResult
    {
        public AppRequestResult(IDictionary<string, object> resultDictionary, string error, bool cancelled)
            : base(resultDictionary, error, cancelled)
        {
        }

        /// <summary>
        /// RequestID is null and To is empty in every result here, unlike the SDK, which fills them
        /// from a sent request.
        /// </summary>
        public string RequestID
        {
            get { return null; }
        }

        public IEnumerable<string> To
        {
            get { return new string[0]; }
        }
    }

    internal class PayResult : Result, IPayResult
    {
        public PayResult(IDictionary<string, object> resultDictionary, string error, bool cancelled)
            : base(resultDictionary, error, cancelled)
        {
        }
    }
}
