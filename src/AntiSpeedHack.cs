/*
 * Runs speed-hack detection for as long as the component exists: Start begins detection with a
 * callback that shows the popup menu, and OnDestroy stops it.
 */
using CodeStage.AntiCheat.Detectors;
using System;
using UnityEngine;

internal class AntiSpeedHack : MonoBehaviour
{
    public void Start()
    {
        try
        {
            SpeedHackDetector.StartDetection(OnSpeedHackDetected);
        }

        catch (NullReferenceException e)
        {
            Debug.LogError(e.StackTrace);
            // Rethrows after logging the stack trace, so the exception still reaches the caller.
            throw;
        }
    }

    void OnSpeedHackDetected()
    {
        GlobalVars.Instance.popUpAntiSpeedHack.ShowMenu();
    }

    public void OnDestroy()
    {
        SpeedHackDetector.StopDetection();
    }
}
