/*
 * Shows the anti-cheat popup, blocks all input, hides the tutorial and marks the player as a
 * cheater. It saves once on the first detection and then stops saving.
 */
using UnityEngine;

public class PopUpAntiSpeedHack : MonoBehaviour 
{
    public void ShowMenu() 
    {
        gameObject.SetActive(true);
		GlobalVars.Instance.BlockInput = true;
		GlobalVars.Instance.BlockAllInput = true;
        GameUIManager.tutorialController.gameObject.SetActive(false);
        var isCheaterPrevState = GlobalVars.Instance.IsCheater;
        GlobalVars.Instance.IsCheater = true;
	    // Saves only when the flag was not already set, so repeated detections do not save again.
	    if (!isCheaterPrevState)
	    {
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        NewSaveManager.StopSave();
    }
}
