// Stand-in for Anti-Cheat Toolkit's SpeedHackDetector (CodeStage.AntiCheat.Detectors): once a second of real time
// (Stopwatch) it compares how far the engine clock (Time.realtimeSinceStartup) moved, and calls back once when it ran clearly faster.
using System;
using System.Diagnostics;
using UnityEngine;

namespace CodeStage.AntiCheat.Detectors
{
    public class SpeedHackDetector : MonoBehaviour
    {
        private const double CheckInterval = 1.0;
        private const double MaxGameToRealRatio = 1.5;

        private static SpeedHackDetector _instance;

        private Action _callback;
        private readonly Stopwatch _realClock = new Stopwatch();
        private float _gameTimeAtStart;

        public static void StartDetection(Action callback)
        {
            StopDetection();
            var holder = new GameObject("SpeedHackDetector");
            DontDestroyOnLoad(holder);
            _instance = holder.AddComponent<SpeedHackDetector>();
            _instance._callback = callback;
            _instance.Restart();
        }

        public static void StopDetection()
        {
            if (_instance != null)
            {
                Destroy(_instance.gameObject);
            }
            _instance = null;
        }

        private void Restart()
        {
            _gameTimeAtStart = Time.realtimeSinceStartup;
            _realClock.Restart();
        }

        private void Update()
        {
            if (_instance != this)
            {
                return;
            }
            double real = _realClock.Elapsed.TotalSeconds;
            if (real < CheckInterval)
            {
                return;
            }
            double game = Time.realtimeSinceStartup - _gameTimeAtStart;
            // This stub calls back on the first fast interval, while Anti-Cheat Toolkit's detector
            // first allows a number of false positives (maxFalsePositives).
            if (game > real * MaxGameToRealRatio)
            {
                Action callback = _callback;
                StopDetection();
                if (callback != null)
                {
                    callback();
                }
                return;
            }
            Restart();
        }
    }
}
