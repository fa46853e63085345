// Stand-in for the VK Unity SDK's page calls (namespace VK.JSApi): there is no page, so the boxes are only
// logged, and an order box is closed unpaid at once (the payment-cancel handlers are called).
using System;
using UnityEngine;

namespace VK.JSApi
{
    [Flags]
    public enum SBSettings
    {
        LeftMenu = 256,
    }

    public static class JSApi
    {
        public static void ShowInviteBox()
        {
            Debug.Log("VK showInviteBox");
        }

        public static void ShowSettingsBox(SBSettings settings)
        {
            Debug.Log("VK showSettingsBox " + settings + " (" + (int)settings + ")");
        }

        public static void ShowOrderBox(string itemId)
        {
            Debug.Log("VK showOrderBox item " + itemId + ": not paid");
            JSEvents.RaisePaymentCancel();
        }
    }

    public static class JSEvents
    {
        private static Action<string> _paymentCancel;
        private static Action<string> _paymentSuccess;
        private static Action<string> _paymentFail;

        public static void OnPaymentCancel(Action<string> callback)
        {
            _paymentCancel += callback;
        }

        public static void OnPaymentSuccess(Action<string> callback)
        {
            _paymentSuccess += callback;
        }

        public static void OnPaymentFail(Action<string> callback)
        {
            _paymentFail += callback;
        }

        internal static void RaisePaymentCancel()
        {
            if (_paymentCancel != null)
            {
                _paymentCancel(string.Empty);
            }
        }
    }
}
