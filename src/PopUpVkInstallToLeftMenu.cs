/*
 * Pop-up that offers the VK left-menu settings box. Accept closes the pop-up, requests that box
 * and leaves fullscreen, while cancel only closes it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopUpVkInstallToLeftMenu : PopUpBase
{
    public GameObject  AcceptButton;
    public GameObject  CancelButton;
    
    protected override void CheckTap(GameObject go)
    {
        if (go == AcceptButton)
        {
            CloseMenu();
            VK.JSApi.JSApi.ShowSettingsBox(VK.JSApi.SBSettings.LeftMenu);
            // Fullscreen is switched off only when it is currently on.
            if (Screen.fullScreen)
            {
                Screen.fullScreen = false;
            }
        }
        else if (go == CancelButton)
        {
            CloseMenu();

        }
    }
    public override void ShowMenu()
    {
        // The camera goes into its menu state before the pop-up is activated.
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);

    }

}
