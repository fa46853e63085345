// Stand-in for the Mail.Ru games SDK bridge (MRUController): no portal page and no network. Signed in only
// as the player that GAME_SOCIAL_USER_ID and GAME_SOCIAL_USER_NAME name; dialogs and payments fail.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public delegate void MailruCallback(object result, MailruCallback callback);

public class MRUController
{
    public static readonly MRUController instance = new MRUController();

    public event Action<object> onApiReady;

    /// <summary>
    /// The API is ready only for a signed-in player; signed out, onApiReady is not raised.
    /// </summary>
    public void initializeMailRuApi(string privateKey)
    {
        string id = PlayerId();
        if (id == null)
        {
            Debug.Log("Mail.Ru API: not signed in");
            return;
        }
        Debug.Log("Mail.Ru API ready for " + id);
        if (onApiReady != null)
        {
            onApiReady(new Dictionary<string, object> { { "uid", id } });
        }
    }

    public void callMailruByParams(string method)
    {
        Debug.Log("Mail.Ru " + method);
    }

    public void callMailruByCallback(string method, MailruCallback callback)
    {
        callMailruByCallbackAndParams(method, callback, new object[0]);
    }

    public void callMailruByCallbackAndParams(string method, MailruCallback callback, object[] parameters)
    {
        Debug.Log("Mail.Ru " + method + " " + Json.Serialize(parameters));
        callback(Answer(method, parameters), callback);
    }

    /// <summary>
    /// The listener waits for the event that ends the dialog; it is kept in CallbackPool until the caller
    /// releases it, and is called at once with a failure status.
    /// </summary>
    public void callMailruByObjectMailruListenerAndCallback(string method, Dictionary<string, object> parameters, string eventName, MailruCallback callback)
    {
        Debug.Log("Mail.Ru " + method + " " + Json.Serialize(parameters) + ": " + eventName + " failed");
        CallbackPool.instance.addPermanentCallback(callback);
        callback(new Dictionary<string, object> { { "status", "failure" } }, callback);
    }

    private static object Answer(string method, object[] parameters)
    {
        string id = PlayerId();
        if (id == null)
        {
            return Error("Not signed in");
        }
        switch (method)
        {
            case "mailru.common.users.getInfo":
                // Only the player's own profile is known: asked with no ids, or among the ids asked for.
                List<string> ids = parameters.OfType<IEnumerable<object>>().SelectMany(list => list)
                    .SelectMany(value => value.ToString().Split(',')).ToList();
                List<object> profiles = new List<object>();
                if (ids.Count == 0 || ids.Contains(id))
                {
                    profiles.Add(PlayerProfile(id));
                }
                return profiles;
            case "mailru.common.friends.getAppUsers":
                return new List<object>();
            default:
                return Error("No network connection");
        }
    }

    private static Dictionary<string, object> PlayerProfile(string id)
    {
        string name = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME").Trim();
        int space = name.IndexOf(' ');
        return new Dictionary<string, object>
        {
            { "uid", id },
            { "first_name", space < 0 ? name : name.Substring(0, space) },
            { "last_name", space < 0 ? "" : name.Substring(space + 1) },
        };
    }

    private static Dictionary<string, object> Error(string message)
    {
        return new Dictionary<string, object> { { "error", new Dictionary<string, object> { { "error_msg", message } } } };
    }

    private static string PlayerId()
    {
        string id = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_ID");
        string name = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME");
        return string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name) ? null : id;
    }
}
