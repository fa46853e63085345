// Stand-in for the VK Unity SDK's API calls (namespace VK.VKApi): no network, so every call is logged and
// answered at once with an error, in the XML form the page bridge (src/VK/Core/JSCore.cs) would send.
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
            VKCall.Answer("users.get", "uids:" + uids + ";fields:" + fields + ";name_case:" + nameCase, callback);
        }
    }

    public static class VKFriends
    {
        public static void GetAppUsers(Action<string> callback)
        {
            VKCall.Answer("friends.getAppUsers", "", callback);
        }
    }

    public static class VKWall
    {
        public static void Post(string message, string attachments, Action<string> callback)
        {
            VKCall.Answer("wall.post", "message:" + message + ";attachments:" + attachments, callback);
        }

        public static void IsGroupMember(string groupId, string userId, Action<string> callback)
        {
            VKCall.Answer("groups.isMember", "gid:" + groupId + ";uid:" + userId, callback);
        }
    }

    internal static class VKCall
    {
        public static void Answer(string method, string parameters, Action<string> callback)
        {
            Debug.Log("VK.api " + method + " " + parameters);
            if (callback != null)
            {
                callback("<error error_code=\"1\" error_msg=\"No network connection\" method=\"" + method + "\"/>");
            }
        }
    }
}
