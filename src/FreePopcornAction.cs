/*
 * Each frame, shows or hides the free-popcorn button by platform and by whether the reward is
 * taken, and opens the free-popcorn menu when a "Tap on target" message names this object.
 */
using UnityEngine;

public class FreePopcornAction : MonoBehaviour 
{
	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void OnEnable() 
	{
		// The listener exists only while enabled, so taps go unheard while hidden.
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	
	public void OnDisable() 
	{
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}
	private void CheckTap(GameObject go)
	{
		if (go==this.gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			GlobalVars.Instance.popUpFreePopcorn.ShowMenu();
		}
	}

	public void Update()
	{
		if(SettingsManager.Instance.SocialNetworkType == SocNetType.Kongregate && !GlobalVars.Instance.FreePopcornRewardTaken)
		{
			GlobalVars.Instance.FreePopcornRewardTaken = true;
		}
		if(SettingsManager.Instance.SocialNetworkType == SocNetType.Android && !GlobalVars.Instance.FreePopcornRewardTaken)
		{
			gameObject.SetActive(true);
		}
		// This runs after the Android check, so a taken reward still ends the frame hidden; on
		// Kongregate the flag set above hides it here.
		if(GlobalVars.Instance.FreePopcornRewardTaken)
		{
			gameObject.SetActive(false);
		}
	}
}
