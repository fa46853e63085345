// Stand-in for the VK Unity SDK's API calls (namespace VK.VKApi): every call is logged and asked of the page
// through src/VK/Core/JSCore.cs, whose answer (XML) the page sends to VKRequests.OnApiAnswer on the
// communicator's object. Outside a web player there is no page, and no answer.
using System;
using UnityEngine;

namespace VK.VKApi
{
    [Flags]
    public enum UsrFields
    {
        uid = 1,
        sex = 2,
        bdate = 4,
        photo_50 = 8,
    }

    public enum NameCase
    {
        nom_Default,
    }

    public static class VKUsers
    {
        public static void GetProfiles(string uids, UsrFields fields, NameCase nameCase, Action<string> callback)
        {
            VKCall.Send("users.get", "uids:" + uids + ";fields:" + fields + ";name_case:" + nameCase, callback);
        }
    }

    public static class VKFriends
    {
        public static void GetAppUsers(Action<string> callback)
        {
            VKCall.Send("friends.getAppUsers", "", callback);
        }
    }

    public static class VKWall
    {
        public static void Post(string message, string attachments, Action<string> callback)
        {
            VKCall.Send("wall.post", "message:" + message + ";attachments:" + attachments, callback);
        }

        public static void IsGroupMember(string groupId, string userId, Action<string> callback)
        {
            VKCall.Send("groups.isMember", "gid:" + groupId + ";uid:" + userId, callback);
        }
    }

    internal static class VKCall
    {
        // The callback of the call being asked: the page answers before JSCore.Api returns.
        private static Action<string> _callback;

        public static void Send(string method, string parameters, Action<string> callback)
        {
            Debug.Log("VK.api " + method + " " + parameters);
            _callback = callback;
            VK.Core.JSCore.Api(method, parameters, "OnApiAnswer");
            _callback = null;
        }

        internal static void Receive(string response)
        {
            Action<string> callback = _callback;
            _callback = null;
            if (callback != null)
            {
                callback(response);
            }
        }
    }
}
