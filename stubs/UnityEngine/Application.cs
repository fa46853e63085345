// Stand-in for the Unity engine's Application (UnityEngine): says a desktop player (not web, not
// mobile, not the editor); the player or a test may set otherwise.
using System;
using System.IO;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        // Raised by Quit, for whoever runs the frame loop.
        public static event Action quitting;

        // Raised by ExternalEval with the script, for the stand-in of the page that a web player runs in.
        public static event Action<string> externalScript;

        public static bool isEditor { get; set; }
        public static bool isWebPlayer { get; set; }
        public static bool isMobilePlatform { get; set; }
        public static RuntimePlatform platform { get; set; } = DesktopPlatform();

        private static string _persistentDataPath;

        public static string persistentDataPath
        {
            get
            {
                if (_persistentDataPath == null)
                {
                    _persistentDataPath = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn", "persistent");
                }
                return _persistentDataPath;
            }
            set { _persistentDataPath = value; }
        }

        private static RuntimePlatform DesktopPlatform()
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return RuntimePlatform.WindowsPlayer;
            }
            if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
            {
                return RuntimePlatform.OSXPlayer;
            }
            return RuntimePlatform.LinuxPlayer;
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        public static void Quit()
        {
            Debug.Log("Application.Quit");
            if (quitting != null)
            {
                quitting();
            }
        }

        // No scene files exist; the request is only logged.
        public static void LoadLevel(string name)
        {
            Debug.Log("Application.LoadLevel: " + name);
        }

        // Only a web player has a browser page to run script in.
        public static void ExternalEval(string script)
        {
            if (isWebPlayer && externalScript != null)
            {
                externalScript(script);
            }
        }

        // A new run of the player starts with no log listeners.
        internal static void ForgetLogListeners()
        {
            logMessageReceived = null;
        }

        internal static bool HasLogListeners
        {
            get { return logMessageReceived != null; }
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }
    }
}
