// Stand-in for Anti-Cheat Toolkit's InjectionDetector (CodeStage.AntiCheat.Detectors): once a second it looks for
// assemblies loaded since detection started that come neither from the runtime's frameworks nor the game's own folder
// (nor are generated in memory by the runtime), and calls back once when it finds one.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class InjectionDetector : MonoBehaviour
    {
        private const float CheckInterval = 1f;

        private static InjectionDetector _instance;

        private Action _callback;
        private readonly HashSet<Assembly> _known = new HashSet<Assembly>();
        private float _nextCheck;

        public static void StartDetection(Action callback)
        {
            StopDetection();
            var holder = new GameObject("InjectionDetector");
            DontDestroyOnLoad(holder);
            _instance = holder.AddComponent<InjectionDetector>();
            _instance._callback = callback;
            _instance._known.UnionWith(AppDomain.CurrentDomain.GetAssemblies());
            _instance._nextCheck = Time.realtimeSinceStartup + CheckInterval;
        }

        public static void StopDetection()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
            }
            _instance = null;
        }

        private void Update()
        {
            if (_instance != this || Time.realtimeSinceStartup < _nextCheck)
            {
                return;
            }
            _nextCheck = Time.realtimeSinceStartup + CheckInterval;
            foreach (Assembly assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (_known.Add(assembly) && !IsAllowed(assembly))
                {
                    Action callback = _callback;
                    StopDetection();
                    if (callback != null)
                    {
                        callback();
                    }
                    return;
                }
            }
        }

        /// <summary>Generated in memory, or read from under the runtime's shared frameworks or the game's own folder.</summary>
        private static bool IsAllowed(Assembly assembly)
        {
            if (assembly.IsDynamic)
            {
                return true;
            }
            string location = assembly.Location;
            if (string.IsNullOrEmpty(location))
            {
                return false;
            }
            location = Path.GetFullPath(location);
            string sharedFrameworks = Path.GetFullPath(Path.Combine(RuntimeEnvironment.GetRuntimeDirectory(), "..", ".."));
            return location.StartsWith(sharedFrameworks, StringComparison.Ordinal)
                || location.StartsWith(Path.GetFullPath(AppContext.BaseDirectory), StringComparison.Ordinal);
        }
    }
}
