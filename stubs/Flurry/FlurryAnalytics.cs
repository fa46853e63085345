// Stand-in for the Flurry analytics plugin (Prime31.FlurryAnalytics): no network, so what is sent is logged.
using UnityEngine;

namespace Prime31
{
    public static class FlurryAnalytics
    {
        public static void setUserID(string userId)
        {
            Debug.Log("Flurry.setUserID " + userId);
        }

        public static void startSession(string apiKey, bool enableCrashReporting)
        {
            Debug.Log("Flurry.startSession " + apiKey);
        }
    }
}
