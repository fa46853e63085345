/*
 * Exit confirmation for Android: accepting saves game info and moves the app's task to the
 * background through the Unity player's current activity. Cancel or a tap on the backdrop goes to
 * base.CloseMenu and skips both steps.
 */
using UnityEngine;

public class PopUpExitGame : PopUpBase {
	[SerializeField]
	private GameObject AcceptButton;
	[SerializeField]
	private GameObject CancelButton;

	protected override void CheckTap( GameObject go ) {
		if ( go == AcceptButton ) {
			CloseMenu();	
		}
		else if ( go == CancelButton || go == gameObject ) {
			base.CloseMenu();
		}
	}

	public override void CloseMenu() {
		base.CloseMenu();
		NewSaveManager.SaveGameInfosByEvents(false);

		AndroidJavaClass activity = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject _activity = activity.GetStatic<AndroidJavaObject>("currentActivity");
		_activity.Call<bool>("moveTaskToBack", true);
	}
}
