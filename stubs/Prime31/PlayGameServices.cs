// Stand-in for the Google Play Games plugin (Prime31.PlayGameServices): no network. Signed in only as the
// player that GAME_SOCIAL_USER_ID and GAME_SOCIAL_USER_NAME name, until signed out.
using System;
using UnityEngine;

namespace Prime31
{
    public static class PlayGameServices
    {
        private static bool _signedOut;

        public static bool isSignedIn()
        {
            return !_signedOut && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_ID"))
                && !string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME"));
        }

        public static void authenticate()
        {
            Debug.Log("PlayGameServices.authenticate");
            _signedOut = false;
        }

        public static void signOut()
        {
            Debug.Log("PlayGameServices.signOut");
            _signedOut = true;
        }

        // The signed-in player, or null.
        public static GPGPlayerInfo getLocalPlayerInfo()
        {
            if (!isSignedIn())
            {
                return null;
            }
            return new GPGPlayerInfo { playerId = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_ID"), name = Environment.GetEnvironmentVariable("GAME_SOCIAL_USER_NAME") };
        }
    }
}
