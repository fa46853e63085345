/*
 * Measures how long the app was paused. Pausing stores the current time. On resume, a pause over
 * two minutes reloads the game after 0.5 s, while a shorter one broadcasts its whole seconds so
 * timers can advance.
 */
using System;
using UnityEngine;

internal class ReloadManager : MonoBehaviour
{
    public static ReloadManager Instance { get; private set; }
    private int _secondsDuringPause = 0;
    private DateTime _pauseDatetime = DateTime.MinValue;

    private void Awake()
    {
        Instance = this;
    }

    public void OnApplicationPause(bool paused)
    {
        // Pauses before the save has loaded are not recorded, and a resume without a stored pause
        // time is ignored.
        if (!SaveManagerJSON.Instance.Loaded)
            return;

        Debug.Log("OnApplicationPause=" + paused);

        if (!paused)
        {
            if (_pauseDatetime == DateTime.MinValue)
            {
                return;
            }

            var pauseSeconds = (DateTime.Now - _pauseDatetime).TotalSeconds;
            Debug.Log("pauseSeconds=" + pauseSeconds);
            // A negative span is clamped to 0; it then neither reloads nor broadcasts.
            if (pauseSeconds < 0)
            {
                pauseSeconds = 0;
            }
            else if (pauseSeconds > 2 * 60)
            {
                NewSaveManager.GameDataWasLoaded = false;
                Coroutiner.StartCoroutine(Utils.ReloadWithDelay(0.5f));
            }
            else
            {
                _secondsDuringPause = (int)pauseSeconds;
				Messenger<int>.Broadcast("Update Timer By Pause Time", _secondsDuringPause);
            }
        }
        else
        {
            _pauseDatetime = DateTime.Now;
            Debug.Log("PAUSED");
        }
    }
}
