// Stand-in for the Google Play Games plugin (Prime31.PlayGameServices): never signed in.
using UnityEngine;

namespace Prime31
{
    public static class PlayGameServices
    {
        public static bool isSignedIn()
        {
            return false;
        }

        public static void signOut()
        {
            Debug.Log("PlayGameServices.signOut");
        }
    }
}
