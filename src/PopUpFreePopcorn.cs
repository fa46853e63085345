/*
 * Runs a free-popcorn popup with three one-time tasks whose done flags live in GlobalVars and are
 * saved after each change. Tapping a task button marks it done at once, saves, and calls
 * CheckView. CheckView swaps the button for its done marker and enables the reward button only
 * when all three flags are set. The first task can also be completed from outside: CheckView asks
 * the social connector for group membership, and OnGetIsUserInGroupInfo checks the reply for the
 * current network type. Taking the reward adds 50 stars and records it in FreePopcornRewardTaken;
 * the task flags stay set.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;

public class PopUpFreePopcorn : PopUpBase {
	public GameObject ExitButton;

	public GameObject GetPopcornButton;

	public GameObject FirstJobButton;
	public GameObject SecondJobButton;
	public GameObject ThirdJobButton;

	public GameObject FirstJobDone;
	public GameObject SecondJobDone;
	public GameObject ThirdJobDone;

	protected override void CheckTap(GameObject go) {
		if (go == ExitButton || go == gameObject) {
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			CloseMenu();
		}
		else if (go == GetPopcornButton) {
			CloseMenu();
			Utils.ChangeStars(50);
			GlobalVars.Instance.FreePopcornRewardTaken = true;
			NewSaveManager.SaveGameInfosByEvents();
		}
		else if (go == FirstJobButton) {
			if (Application.isMobilePlatform) {
				GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
				// The handler is attached before the login starts so its result reaches FbLogin.
				// FbLogin detaches itself again after one call.
				AndroidCommunicatorManager.Instance.OnFbLoggedIn += FbLogin;
				AndroidCommunicatorManager.Instance.FbLogIn();
			}
			// The task counts as done whether or not the login succeeds. On non-mobile platforms
			// no login is attempted at all.
			GlobalVars.Instance.FreePopcornFirstJobDone = true;
			NewSaveManager.SaveGameInfosByEvents();
			CheckView();
		}
		else if (go == SecondJobButton) {
			// Fullscreen is left before switching away. The page itself only opens for the Android
			// network type, yet the task is marked done for every type.
			if (Screen.fullScreen)
				Screen.fullScreen = false;
			GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
			if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android)
				Application.OpenURL("https://www.facebook.com/examplegamepage");
			GlobalVars.Instance.FreePopcornSecondJobDone = true;
			NewSaveManager.SaveGameInfosByEvents();
			CheckView();
		}
		else if (go == ThirdJobButton) {
			GlobalVars.Instance.SocialNetworkConnector.ShareInfoAboutStudio();
			GlobalVars.Instance.FreePopcornThirdJobDone = true;
			NewSaveManager.SaveGameInfosByEvents();
			CheckView();
		}
	}

	/// <summary>
	/// One-shot handler: removes itself from OnFbLoggedIn, then forwards to the settings menu's
	/// login handling.
	/// </summary>
	private void FbLogin() {
		AndroidCommunicatorManager.Instance.OnFbLoggedIn -= FbLogin;
		GlobalVars.Instance.popUpSettingsMenu.FbLogin();
	}

	public override void ShowMenu() {
		base.ShowMenu();
		CheckView();
	}

	/// <summary>
	/// Recomputes the whole view from the three flags, so it can be called after any change.
	/// Example: first and third done, second not; the reward stays inactive, only SecondJobButton
	/// is visible, and FirstJobDone and ThirdJobDone are shown.
	/// </summary>
	private void CheckView(){
		if (GlobalVars.Instance.FreePopcornFirstJobDone && GlobalVars.Instance.FreePopcornSecondJobDone && GlobalVars.Instance.FreePopcornThirdJobDone)
			GetPopcornButton.GetComponent<TapOnElement>().SetActiveTo(true);
		else
			GetPopcornButton.GetComponent<TapOnElement>().SetActiveTo(false);
		
		FirstJobButton.SetActive(!GlobalVars.Instance.FreePopcornFirstJobDone);
		SecondJobButton.SetActive(!GlobalVars.Instance.FreePopcornSecondJobDone);
		ThirdJobButton.SetActive(!GlobalVars.Instance.FreePopcornThirdJobDone);

		FirstJobDone.SetActive(GlobalVars.Instance.FreePopcornFirstJobDone);
		SecondJobDone.SetActive(GlobalVars.Instance.FreePopcornSecondJobDone);
		ThirdJobDone.SetActive(GlobalVars.Instance.FreePopcornThirdJobDone);

		// While the first task is open, non-Android types request membership info, answered in
		// OnGetIsUserInGroupInfo. Android checks the login state directly. A logged-in result sets
		// the flag and calls CheckView again, which then skips this block, so the recursion goes
		// only one level deep.
		if (!GlobalVars.Instance.FreePopcornFirstJobDone) {
			if (SettingsManager.Instance.SocialNetworkType != SocNetType.Android)
				GlobalVars.Instance.SocialNetworkConnector.GetIsUserInGroupInfo(GlobalVars.Instance.SocialNetworkConnector.PlayerId);
			if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android && AndroidCommunicatorManager.Instance.FbIsLoggedIn()) {
				Debug.Log("ALREADYLOGININ");
				GlobalVars.Instance.FreePopcornFirstJobDone = true;
				NewSaveManager.SaveGameInfosByEvents();
				CheckView();
			}
		}
	}

	/// <summary>
	/// Each network type has its own check, and a match sets the first task done, saves and
	/// refreshes. Vk needs a member value of 1. Odnoklassniki needs the player id plus ACTIVE,
	/// ADMIN or MODERATOR in the text. MailRu reads subscribe from the first element of the parsed
	/// reply. Facebook and Android look for the group name in the raw text.
	/// </summary>
	public void OnGetIsUserInGroupInfo(string response) {
        Debug.Log("RESPONSEISINGROUP = " + response);
	    if (SettingsManager.Instance.SocialNetworkType == SocNetType.Vk && Convert.ToInt32(GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "member")) == 1) {
			GlobalVars.Instance.FreePopcornFirstJobDone = true;
		    NewSaveManager.SaveGameInfosByEvents();
		    CheckView();
	    }
	    if (SettingsManager.Instance.SocialNetworkType == SocNetType.Odnoklassniki && response.Contains(GlobalVars.Instance.SocialNetworkConnector.PlayerId)) {
	        if (response.Contains("ACTIVE") || response.Contains("ADMIN") || response.Contains("MODERATOR")) {
				GlobalVars.Instance.FreePopcornFirstJobDone = true;
                NewSaveManager.SaveGameInfosByEvents();
                CheckView();
	        }
	    }

        if (SettingsManager.Instance.SocialNetworkType == SocNetType.MailRu) {
            JSONNode node = JSON.Parse(response);
            if (node[0]["subscribe"].Value == "1") {
                GlobalVars.Instance.FreePopcornFirstJobDone = true;
                NewSaveManager.SaveGameInfosByEvents();
                CheckView();
            }
        }

        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Facebook && response.Contains(GlobalVars.Instance.SocialNetworkConnector.SocNetGroupName)) {
            GlobalVars.Instance.FreePopcornFirstJobDone = true;
            NewSaveManager.SaveGameInfosByEvents();
            CheckView();
        }

        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android && response.Contains(GlobalVars.Instance.SocialNetworkConnector.SocNetGroupName)) {
            GlobalVars.Instance.FreePopcornFirstJobDone = true;
            NewSaveManager.SaveGameInfosByEvents();
            CheckView();
        }
	}
}
