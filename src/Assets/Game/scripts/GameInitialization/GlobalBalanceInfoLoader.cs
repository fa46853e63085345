/*
 * Loads the global balance data for a given version from a server asset bundle and passes its text
 * to the balance parser. A caller uses LoadGlobalBalanceVersion on the shared Instance, which
 * clears BalanceLoaded and starts the coroutine. The coroutine sets BalanceLoaded back to true
 * only after the text has been parsed and the bundle unloaded.
 */
using UnityEngine;

namespace Assets.Game.scripts.GameInitialization
{
    using System.Collections;

    class GlobalBalanceInfoLoader
    {
        /// <summary>
        /// Formatted with the bundle version, so version 3 yields .../v3/..., and then prefixed
        /// with the short server URL.
        /// </summary>
        private const string BundleUrlTemplate = "/assets/balance/v{0}/globalbalanceassetbundle";
        private const string BalanceFilename = "GlobalBalance.txt";

        public static GlobalBalanceInfoLoader Instance { get; private set; }

        public bool BalanceLoaded { get; private set; }

        /// <summary>
        /// Static, so every load started through the singleton shares it; set while a download is
        /// in flight and cleared after either outcome.
        /// </summary>
        private static bool isAssetLoading = false;

        static GlobalBalanceInfoLoader()
        {
            Instance = new GlobalBalanceInfoLoader();
        }

        private GlobalBalanceInfoLoader()
        {
            BalanceLoaded = false;
        }

        public void LoadGlobalBalanceVersion(int bundleVersion)
        {
            BalanceLoaded = false;
            Coroutiner.StartCoroutine(LoadBalanceFromBundle(bundleVersion));
        }

        private IEnumerator LoadBalanceFromBundle(int bundleVersion)
        {
            if (isAssetLoading)
                yield return null;
            isAssetLoading = true;
            string bundleUrl = string.Format(BundleUrlTemplate, bundleVersion);
            bundleUrl = SettingsManager.Instance.ShortServerUrl + bundleUrl;
            // The version is also the cache version, so the same number reuses the cached bundle
            // and a new number downloads it again.
            using (WWW www = WWW.LoadFromCacheOrDownload(bundleUrl, bundleVersion))
            {
                yield return www;
                string error = www.error;
                if (!string.IsNullOrEmpty(error))
                {
                    Debug.Log("LoadLocalizationsFromBundle error: " + error);
                    // BalanceLoaded stays false on this path, so anything polling it keeps
                    // waiting.
                    GlobalVars.Instance.popUpSystemMessages.Show(true);
                }
                else
                {
                    var assetBundle = www.assetBundle;

                    var balanceTextAsset = Utils.GetTextAssetByName(assetBundle, BalanceFilename);

                    LoadBalanceJSON.LoadBalance(balanceTextAsset.text);
               
                    // Unloading with true also releases the loaded text asset, so the text must
                    // already be parsed before this call.
                    assetBundle.Unload(true);

                    BalanceLoaded = true;
                }
                isAssetLoading = false;
            }
        }
    }
}
