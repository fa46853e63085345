/*
 * Popup panel that, while enabled, handles "Tap on target" messages: a tap on the exit button or
 * the panel itself plays a sound, hides the panel and restores the normal camera state, and a tap
 * on the invite button opens the invite box.
 */
using UnityEngine;

public class PopUpFriendsList : MonoBehaviour {

	public GameObject ExitButton;
	public GameObject InviteFriendsButton;

	public GameObject FriendPrefab;
	public GameObject NoFriendsText;
	public GameObject FriendsParent;
	public GameObject FriendsListParent;

	public tk2dUIScrollableArea Scroll; 

	void OnEnable () {
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	
	/// <summary>
	/// Removes the listener added in OnEnable, so a hidden panel stops reacting to taps.
	/// </summary>
	void OnDisable () {
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

	void CheckTap (GameObject go) {
		if (go == ExitButton || go == gameObject) {
			Messenger<string>.Broadcast ("Make a noise", "acceptButton");
			gameObject.SetActive (false);
			GlobalVars.Instance.cameraStates = CameraStates.normal;
		} else if (go == InviteFriendsButton) {
			Messenger<string>.Broadcast ("Make a noise", "acceptButton");
			GlobalVars.Instance.SocialNetworkConnector.ShowInviteBox ();
		}
	}

	public void ShowMenu () {

	}
}
