// Stand-in for the Tapjoy SDK's placements (TapjoyUnity.TJPlacement): no network, so every content request
// fails at once (OnRequestFailure) and no content is ever available.
using System;
using UnityEngine;

namespace TapjoyUnity
{
    public class TJPlacement
    {
        public static Action<TJPlacement> OnRequestSuccess;
        public static Action<TJPlacement, string> OnRequestFailure;
        public static Action<TJPlacement> OnContentReady;
        public static Action<TJPlacement> OnContentShow;
        public static Action<TJPlacement> OnContentDismiss;

        private readonly string _name;

        private TJPlacement(string name)
        {
            _name = name;
        }

        public static TJPlacement CreatePlacement(string placementName)
        {
            return new TJPlacement(placementName);
        }

        public string GetName()
        {
            return _name;
        }

        public bool IsContentAvailable()
        {
            return false;
        }

        /// <summary>
        /// Reports failure synchronously inside this call, so OnRequestSuccess and OnContentReady
        /// never fire; the SDK answers only after a network request.
        /// </summary>
        public void RequestContent()
        {
            Debug.Log("Tapjoy placement " + _name + ": request failed, no network");
            if (OnRequestFailure != null)
            {
                OnRequestFailure(this, "No network connection");
            }
        }

        public void ShowContent()
        {
            Debug.Log("Tapjoy placement " + _name + ": no content to show");
        }

        public override string ToString()
        {
            return _name;
        }
    }
}
