// Stand-in for the Leanplum SDK (LeanplumSDK.Leanplum): no server, so the variables keep their defaults;
// Start and ForceContentUpdate report at once, events are logged.
using System;
using UnityEngine;

namespace LeanplumSDK
{
    public static class Leanplum
    {
        public static event Action VariablesChanged;

        public static void Start()
        {
            Debug.Log("Leanplum.Start");
            Action handler = VariablesChanged;
            if (handler != null)
            {
                handler();
            }
        }

        public static void ForceContentUpdate(Action callback)
        {
            Debug.Log("Leanplum.ForceContentUpdate");
            if (callback != null)
            {
                callback();
            }
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("Leanplum.SetUserId " + userId);
        }

        public static void Track(string eventName, double value = 0)
        {
            Debug.Log("Leanplum.Track " + eventName + " " + value);
        }
    }
}
