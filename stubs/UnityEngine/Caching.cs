// Stand-in for the Unity engine's Caching (UnityEngine): the cache of bundles downloaded by
// WWW.LoadFromCacheOrDownload, kept in memory for the life of the process.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Caching
    {
        private static readonly Dictionary<string, byte[]> Bundles = new Dictionary<string, byte[]>();

        public static bool CleanCache()
        {
            lock (Bundles)
            {
                Bundles.Clear();
            }
            return true;
        }

        internal static byte[] Get(string url, int version)
        {
            lock (Bundles)
            {
                byte[] data;
                return Bundles.TryGetValue(version + " " + url, out data) ? data : null;
            }
        }

        internal static void Put(string url, int version, byte[] data)
        {
            lock (Bundles)
            {
                Bundles[version + " " + url] = data;
            }
        }
    }
}
