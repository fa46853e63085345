/*
 * Shows a login panel whose button starts a Facebook login through the Android communicator, on
 * mobile platforms only. When that login completes, the settings menu is notified and the callback
 * stored by ShowMenu runs.
 */
using System;
using UnityEngine;

public class LoginComponent : MonoBehaviour
{
    public GameObject LoginButton;

    private Action _onLogin;

	void OnEnable () 
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}


    void OnDisable () 
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);	
    }

    private void CheckTap(GameObject go)
    {
        if (go == LoginButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (Application.isMobilePlatform)
            {
                GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
                // Each tap keeps a single subscription, which FbLogin removes once the login completes.
                AndroidCommunicatorManager.Instance.OnFbLoggedIn -= FbLogin;
                AndroidCommunicatorManager.Instance.OnFbLoggedIn += FbLogin;
                AndroidCommunicatorManager.Instance.FbLogIn();
            }
        }
    }

    /// <summary>
    /// Unsubscribes itself first, so a later login event does not repeat this work. It then relies
    /// on ShowMenu having stored a callback before invoking it.
    /// </summary>
    private void FbLogin()
    {
        AndroidCommunicatorManager.Instance.OnFbLoggedIn -= FbLogin;
        GlobalVars.Instance.popUpSettingsMenu.FbLogin();
        _onLogin.Invoke();
    }

    public void ShowMenu(Action onLogin)
    {
        _onLogin = onLogin;
        gameObject.SetActive(true);
    }
}
