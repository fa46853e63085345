/*
 * On key release of Escape, opens the exit prompt once the tutorial is completed and no menu is
 * listed as open; otherwise it calls that prompt's CloseMenu.
 */
using System.Linq;
using UnityEngine;

public class ExitGameButtonComponent : MonoBehaviour
{
	void Update ()
	{
		if (Input.GetKeyUp (KeyCode.Escape))
		{
			if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
			{
				if (!GlobalVars.Instance.CurrentMenusList.Any())
				{
					GlobalVars.Instance.popUpExitGame.ShowMenu();
				}
			}
			else
			{
				GlobalVars.Instance.popUpExitGame.CloseMenu();
			}
			
		}
	}
}
