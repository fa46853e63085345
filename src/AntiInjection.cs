/*
 * Starts injection detection when the component starts, and shows the speed-hack popup menu when
 * an injection is detected.
 */
using CodeStage.AntiCheat.Detectors;
using UnityEngine;

internal class AntiInjection : MonoBehaviour
{
	void Start()
	{
		InjectionDetector.StartDetection(OnInjectionDetected);
	}

	void OnInjectionDetected()
	{
		GlobalVars.Instance.popUpAntiSpeedHack.ShowMenu();
	}
}
