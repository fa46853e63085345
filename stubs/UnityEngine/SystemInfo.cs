// Stand-in for the Unity engine's SystemInfo (UnityEngine): facts about this machine.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class SystemInfo
    {
        private static string _deviceUniqueIdentifier;

        // The same for every run on this machine: a hash of the OS machine id, or of the machine and
        // user names where there is none.
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (_deviceUniqueIdentifier == null)
                {
                    string source = Environment.MachineName + "/" + Environment.UserName;
                    foreach (string file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                    {
                        if (File.Exists(file))
                        {
                            source = File.ReadAllText(file).Trim();
                            break;
                        }
                    }
                    byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(source));
                    _deviceUniqueIdentifier = Convert.ToHexString(hash).ToLowerInvariant();
                }
                return _deviceUniqueIdentifier;
            }
        }

        public static string deviceModel
        {
            get { return RuntimeInformation.OSArchitecture + " " + Environment.MachineName; }
        }

        public static string operatingSystem
        {
            get { return RuntimeInformation.OSDescription; }
        }
    }
}
