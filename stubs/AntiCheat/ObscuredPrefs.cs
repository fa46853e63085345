// Stand-in for Anti-Cheat Toolkit's ObscuredPrefs (CodeStage.AntiCheat.Storage): strings kept in UnityEngine.PlayerPrefs
// under a key of their own (so the plain PlayerPrefs key of the same name is a different entry), the value base64-coded.
using System;
using System.Text;
using UnityEngine;

namespace CodeStage.AntiCheat.Storage
{
    public static class ObscuredPrefs
    {
        private const string KeyPrefix = "obscured.";

        public static void SetString(string key, string value)
        {
            PlayerPrefs.SetString(KeyPrefix + key, Convert.ToBase64String(Encoding.UTF8.GetBytes(value ?? "")));
        }

        /// <summary>"" when the key is not stored.</summary>
        public static string GetString(string key)
        {
            string stored = PlayerPrefs.GetString(KeyPrefix + key, "");
            return Encoding.UTF8.GetString(Convert.FromBase64String(stored));
        }

        public static void DeleteKey(string key)
        {
            PlayerPrefs.DeleteKey(KeyPrefix + key);
        }
    }
}
