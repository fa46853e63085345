/*
 * Each frame, chooses whether the main GUI and main camera are shown, depending on the open popups
 * and the camera state. Any of the four popups or the map hides both. The menu and
 * replace-building states hide only the GUI, and the normal and learning states show both. Any
 * other state leaves them as they were.
 */
using UnityEngine;

public class GUISwitcher : MonoBehaviour
{
    public GameObject mainGUI;
    public Camera mainCamera;

    void Update()
    {
        if (GlobalVars.Instance.popUpCraftDecorations.gameObject.activeSelf ||
            GlobalVars.Instance.popUpCraftDecorationsInfo.gameObject.activeSelf ||
            GlobalVars.Instance.popUpMovieHub.gameObject.activeSelf ||
            GlobalVars.Instance.MapMenu.gameObject.activeSelf)
        {
            mainGUI.SetActive(false);
            mainCamera.enabled = false;
        }
		else if (GlobalVars.Instance.cameraStates == CameraStates.menu ||
		    GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding)
		{
			mainGUI.SetActive(false);
			mainCamera.enabled = true;
		}
		else if (GlobalVars.Instance.cameraStates == CameraStates.normal ||
            GlobalVars.Instance.cameraStates == CameraStates.learning)
		{
			mainGUI.SetActive(true);
			mainCamera.enabled = true;
		}
    }
}
