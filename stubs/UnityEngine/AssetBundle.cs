// Stand-in for the Unity engine's AssetBundle (UnityEngine): here a bundle is a zip archive of text
// files, each loaded as a TextAsset by its file name without extension (or its full path).
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> _files = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, string> _names = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private AssetBundle()
        {
        }

        // Null, with an error logged, when the bytes are not a zip archive.
        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var bundle = new AssetBundle();
            try
            {
                // Reads a zip archive, not Unity's bundle format; each file is stored under its
                // path and its bare name, so a later file with the same bare name wins.
                using (var zip = new ZipArchive(new MemoryStream(binary ?? new byte[0]), ZipArchiveMode.Read))
                {
                    foreach (ZipArchiveEntry entry in zip.Entries)
                    {
                        if (entry.FullName.EndsWith("/"))
                        {
                            continue;
                        }
                        var content = new MemoryStream();
                        using (Stream s = entry.Open())
                        {
                            s.CopyTo(content);
                        }
                        string path = entry.FullName.Replace('\\', '/');
                        string name = Path.GetFileNameWithoutExtension(path);
                        bundle._files[path] = content.ToArray();
                        bundle._names[path] = name;
                        bundle._files[name] = content.ToArray();
                        bundle._names[name] = name;
                    }
                }
            }
            catch (InvalidDataException e)
            {
                Debug.LogError("The asset bundle can't be loaded: " + e.Message);
                return null;
            }
            return bundle;
        }

        public Object LoadAsset(string name)
        {
            return LoadAsset(name, typeof(Object));
        }

        public Object LoadAsset(string name, Type type)
        {
            byte[] content;
            // Only text assets exist here, so asking for any type a TextAsset can't be assigned to
            // gives null.
            if (name == null || !_files.TryGetValue(name, out content) || !type.IsAssignableFrom(typeof(TextAsset)))
            {
                return null;
            }
            var asset = new TextAsset(content);
            asset.name = _names[name];
            return asset;
        }

        public T LoadAsset<T>(string name) where T : Object
        {
            return (T)LoadAsset(name, typeof(T));
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            _files.Clear();
            _names.Clear();
        }
    }
}
