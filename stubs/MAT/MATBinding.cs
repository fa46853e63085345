// Stand-in for the MobileAppTracking SDK (MATSDK.MATBinding): no network, so what is measured is logged.
using UnityEngine;

namespace MATSDK
{
    public static class MATBinding
    {
        /// <summary>
        /// The conversion key is ignored here, unlike the real SDK, which starts its tracker with
        /// both keys.
        /// </summary>
        public static void Init(string advertiserId, string conversionKey)
        {
            Debug.Log("MAT.Init " + advertiserId);
        }

        public static void SetUserId(string userId)
        {
            Debug.Log("MAT.SetUserId " + userId);
        }

        public static void SetSiteId(string siteId)
        {
            Debug.Log("MAT.SetSiteId " + siteId);
        }

        public static void SetPackageName(string packageName)
        {
            Debug.Log("MAT.SetPackageName " + packageName);
        }

        public static void MeasureSession()
        {
            Debug.Log("MAT.MeasureSession");
        }

        public static void MeasureEvent(MATEvent matEvent)
        {
            Debug.Log("MAT.MeasureEvent " + matEvent.name
                + (matEvent.revenue.HasValue ? " " + matEvent.revenue.Value + " " + matEvent.currencyCode : ""));
        }
    }
}
