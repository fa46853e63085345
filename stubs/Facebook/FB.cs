// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): no network. Signed in only as the player
// that GAME_SOCIAL_USER_ID and GAME_SOCIAL_USER_NAME name (with the friends GAME_SOCIAL_FRIENDS names);
// dialogs answer cancelled, payments unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// This stub runs onInitComplete before Init returns, where the SDK finishes initialization
        /// asynchronously; it never calls onHideUnity and ignores authResponse.
        /// </summary>
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            Debug.Log("FB.Init");
            IsInitialized = true;
            AccessToken.CurrentAccessToken = PlayerToken();
            if (onInitComplete != null)
            {
                onInitComplete();
            }
        }

        /// <summary>
        /// No login dialog is shown, and the permissions are only logged. The login succeeds only
        /// when GAME_SOCIAL_USER_ID and GAME_SOCIAL_USER_NAME are both non-empty; otherwise the
        /// callback gets a cancelled result with no error.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            Debug.Log("FB.LogInWithReadPermissions: " + (permissions == null ? "" : string.Join(",", permissions)));
            AccessToken.CurrentAccessToken = PlayerToken();
            LoginResult result;
            if (IsLoggedIn)
            {
                result = new LoginResult(new Dictionary<string, object> { { "user_id", AccessToken.CurrentAccessToken.UserId } }, null, false, AccessToken.CurrentAccessToken);
            }
            else
            {
                result = new LoginResult(Result.CancelledDictionary(), null, true, null);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void LogOut()
        {
            Debug.Log("FB.LogOut");
            AccessToken.CurrentAccessToken = null;
        }

        /// <summary>
        /// Only the signed-in player's own profile ("me") is known; every other query fails as it would
        /// without a network.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            Debug.Log("FB.API " + method + " " + query);
            GraphResult result;
            // The method and formData are ignored, and anything after '?' is dropped, such as a
            // fields list. So "me" always gives id, first_name and last_name, whereas the Graph
            // API answers with the fields asked for.
            string path = query.Split('?')[0].Trim('/');
            if (IsLoggedIn && path == "me")
            {
                string name = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME").Trim();
                int space = name.IndexOf(' ');
                result = new GraphResult(new Dictionary<string, object>
                {
                    { "id", AccessToken.CurrentAccessToken.UserId },
                    { "first_name", space < 0 ? name : name.Substring(0, space) },
                    { "last_name", space < 0 ? "" : name.Substring(space + 1) },
                }, null, false);
            }
            else if (IsLoggedIn && path == "me/friends")
            {
                // The player's friends that GAME_SOCIAL_FRIENDS names: "id First Last" entries split by ';'.
                var friends = new List<object>();
                // Every friend is marked installed.
                foreach (string entry in (Environment.GetEnvironmentVariable("GAME_SOCIAL_FRIENDS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
                {
                    string[] words = entry.Trim().Split(new[] { ' ' }, 3);
                    friends.Add(new Dictionary<string, object>
                    {
                        { "id", words[0] },
                        { "first_name", words.Length > 1 ? words[1] : "" },
                        { "last_name", words.Length > 2 ? words[2] : "" },
                        { "installed", true },
                    });
                }
                result = new GraphResult(new Dictionary<string, object> { { "data", friends } }, null, false);
            }
            else
            {
                string error = IsLoggedIn ? "No network connection" : "Not logged in";
                result = new GraphResult(Result.ErrorDictionary(error), error, false);
            }
            if (callback != null)
            {
                callback(result);
            }
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            Debug.Log("FB.ShareLink " + contentURL + " \"" + contentTitle + "\" \"" + contentDescription + "\" " + photoURL);
            if (callback != null)
            {
                callback(new ShareResult(Result.CancelledDictionary(), null, true));
            }
        }

        public static void AppRequest(string message, IEnumerable<string> to = null, IEnumerable<object> filters = null, IEnumerable<string> excludeIds = null,
            int? maxRecipients = null, string data = "", string title = "", FacebookDelegate<IAppRequestResult> callback = null)
        {
            Debug.Log("FB.AppRequest \"" + message + "\"");
            if (callback != null)
            {
                callback(new AppRequestResult(Result.CancelledDictionary(), null, true));
            }
        }

        /// <summary>
        /// The event is only written to Unity's log, where the SDK would send it to Facebook's app
        /// events.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogAppEvent " + logEvent + (valueToSum.HasValue ? " " + valueToSum.Value : ""));
        }

        /// <summary>
        /// The purchase is only written to Unity's log, where the SDK would report it to Facebook.
        /// </summary>
        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("FB.LogPurchase " + logPurchase + " " + currency);
        }

        private static AccessToken PlayerToken()
        {
            string id = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_ID");
            string name = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME");
            if (string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name))
            {
                return null;
            }
            return new AccessToken(id);
        }

        public static class Canvas
        {
            /// <summary>
            /// No payment is ever made: the callback gets a cancelled result without a payment_id.
            /// </summary>
            public static void Pay(string product, string action = "purchaseitem", int quantity = 1, int? quantityMin = null, int? quantityMax = null,
                string requestId = null, string pricepointId = null, string testCurrency = null, FacebookDelegate<IPayResult> callback = null)
            {
                Debug.Log("FB.Canvas.Pay " + product + " " + action + " x" + quantity + " " + testCurrency + ": not paid");
                if (callback != null)
                {
                    callback(new PayResult(Result.CancelledDictionary(), null, true));
                }
            }
        }
    }
}
