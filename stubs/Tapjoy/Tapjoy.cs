// Stand-in for the Tapjoy SDK (TapjoyUnity.Tapjoy): no network, so Connect fails at once; the user values
// and purchases sent are logged.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public static class Tapjoy
    {
        public static Action OnConnectSuccess;
        public static Action OnConnectFailure;
        public static Action OnOffersResponse;
        public static Action<string> OnOffersResponseFailure;

        public static bool IsConnected { get; private set; }

        /// <summary>
        /// Calls OnConnectFailure synchronously inside this call and IsConnected stays false,
        /// whereas the SDK connects over the network and reports later.
        /// </summary>
        public static void Connect()
        {
            Debug.Log("Tapjoy.Connect: no network");
            if (OnConnectFailure != null)
            {
                OnConnectFailure();
            }
        }

        public static void SetUserID(string userId)
        {
            Debug.Log("Tapjoy.SetUserID " + userId);
        }

        public static void SetUserLevel(int userLevel)
        {
            Debug.Log("Tapjoy.SetUserLevel " + userLevel);
        }

        public static void SetUserCohortVariable(int variableIndex, string value)
        {
            Debug.Log("Tapjoy.SetUserCohortVariable " + variableIndex + " " + value);
        }

        public static void TrackPurchase(string productId, string currencyCode, double productPrice, string campaignId)
        {
            Debug.Log("Tapjoy.TrackPurchase " + productId + " " + productPrice + " " + currencyCode);
        }
    }
}
