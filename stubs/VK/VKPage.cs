// Stand-in for the VK page that the game's web player runs in (the VK JavaScript SDK and the app's launch
// parameters): it runs the scripts that src/VK/Core/JSCore.cs builds and answers them by SendMessage to
// the object and method each names, as the page would. The viewer is the player that GAME_SOCIAL_USER_ID
// and GAME_SOCIAL_USER_NAME name, with the friends that GAME_SOCIAL_FRIENDS names; without a player the
// page has no launch parameters and VK.api answers an authorization error. VK.api knows users.get and
// friends.getAppUsers; other methods answer an error. Answers come at once; other scripts get none.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security;
using System.Text;
using UnityEngine;

namespace VK
{
    internal static class VKPage
    {
        // The page is there before any of the game's scripts runs.
#pragma warning disable CA2255
        [ModuleInitializer]
#pragma warning restore CA2255
        internal static void Open()
        {
            Application.externalScript += Run;
        }

        private static void Run(string script)
        {
            int at = script.IndexOf("unity.SendMessage(");
            if (at < 0)
            {
                return;
            }
            at += "unity.SendMessage(".Length;
            string objectName = Literal(script, ref at);
            if (script.StartsWith("unity = GetUnity();VK.init("))
            {
                // VK.init's callback: the ready message, unless the callback named is empty.
                string callback = Literal(script, ref at);
                if (callback.Length != 0)
                {
                    Send(objectName, callback, "");
                }
            }
            else if (script.Contains("location.search"))
            {
                string callback = Literal(script, ref at);
                foreach (string param in LaunchParameters())
                {
                    Send(objectName, callback, param);
                }
            }
            else if (script.StartsWith("function VKAPI("))
            {
                at = script.IndexOf("}VKAPI(") + "}VKAPI(".Length;
                string method = Literal(script, ref at);
                string parameters = Literal(script, ref at);
                string callback = Literal(script, ref at);
                Send(objectName, callback, Api(method, parameters));
            }
        }

        // The next single-quoted literal from at on, with JSCore.Quote's escapes undone; at moves past it.
        private static string Literal(string script, ref int at)
        {
            at = script.IndexOf('\'', at) + 1;
            var text = new StringBuilder();
            for (; script[at] != '\''; at++)
            {
                if (script[at] == '\\')
                {
                    at++;
                    text.Append(script[at] == 'r' ? '\r' : script[at] == 'n' ? '\n' : script[at]);
                }
                else
                {
                    text.Append(script[at]);
                }
            }
            at++;
            return text.ToString();
        }

        private static void Send(string objectName, string method, string value)
        {
            GameObject target = GameObject.Find(objectName);
            if (target == null)
            {
                Debug.Log("SendMessage: object " + objectName + " not found!");
                return;
            }
            target.SendMessage(method, value);
        }

        // The launch parameters of the app's page, "name=value" with the value URL-encoded.
        private static IEnumerable<string> LaunchParameters()
        {
            string id = ViewerId();
            if (id == null)
            {
                return new string[0];
            }
            return new[]
            {
                "api_url=" + Uri.EscapeDataString("https://api.vk.com/api.php"), "api_id=1", "viewer_id=" + Uri.EscapeDataString(id),
                "sid=" + Guid.NewGuid().ToString("N"), "secret=" + Guid.NewGuid().ToString("N"),
            };
        }

        // VK.api's answer as JSCore's toXml writes it: the response array's items as children "0", "1"...
        // when they are objects, as attributes when they are numbers; an error without nesting.
        private static string Api(string method, string parameters)
        {
            string id = ViewerId();
            if (id == null)
            {
                return "<error error_code=\"5\" error_msg=\"User authorization failed\"/>";
            }
            List<string[]> people = Friends();
            people.Insert(0, Person(id + " " + Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME").Trim()));
            switch (method)
            {
                case "users.get":
                    // The people the page knows among the ids asked for ("uids:a,b" in the ';' pairs).
                    string uids = parameters.Split(';').Where(p => p.StartsWith("uids:")).Select(p => p.Substring(5)).FirstOrDefault() ?? "";
                    string users = string.Concat(uids.Split(',').Select(uid => people.FirstOrDefault(p => p[0] == uid)).Where(p => p != null)
                        .Select((p, i) => "\r\n<" + i + " id=\"" + SecurityElement.Escape(p[0]) + "\" first_name=\"" + SecurityElement.Escape(p[1]) + "\" last_name=\"" + SecurityElement.Escape(p[2]) + "\"/>"));
                    return users == "" ? "<response/>" : "<response>" + users + "\r\n</response>";
                case "friends.getAppUsers":
                    return "<response" + string.Concat(people.Skip(1).Select((p, i) => " " + i + "=\"" + SecurityElement.Escape(p[0]) + "\"")) + "/>";
                default:
                    return "<error error_code=\"1\" error_msg=\"No network connection\"/>";
            }
        }

        // The viewer's friends that GAME_SOCIAL_FRIENDS names: "id First Last" entries split by ';'.
        private static List<string[]> Friends()
        {
            return (Environment.GetEnvironmentVariable("GAME_SOCIAL_FRIENDS") ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries)
                .Select(Person).ToList();
        }

        // Id, first name and last name from "id First Last".
        private static string[] Person(string entry)
        {
            string[] words = entry.Trim().Split(new[] { ' ' }, 3);
            return new[] { words[0], words.Length > 1 ? words[1] : "", words.Length > 2 ? words[2] : "" };
        }

        private static string ViewerId()
        {
            string id = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_ID");
            string name = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME");
            return string.IsNullOrEmpty(id) || string.IsNullOrEmpty(name) ? null : id;
        }
    }
}
