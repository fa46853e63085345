using UnityEngine;

/// <summary>
/// Class that is used to enable a tutorial-in-game task (i.e. a dialogue bubble and so on)
/// for specific gameobjects and when specific game conditions are themselves enabled.
/// It is generally attached to tutorial's object markers (when activated, the marker sends
/// a signal that contains its game object and the marker object itself)
/// </summary>

public class TutorialArrow : MonoBehaviour 
{
	public Tutorials stepToActivate;					//The tutorial step that turns on the task linked to it
	public GameObject objectToTap;						//Gameobject that is being ordered to be tapped
														//This variable will be filled in by the tutorial manager when everything else is ready
	void OnEnable()
	{
		Messenger<GameObject>.AddListener("Tap on target", CheckTap);
	}
	
	void OnDisable()
	{
		// Must match the AddListener in OnEnable so a disabled arrow ignores taps.
		Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
	}

	/// <summary>
	/// If the gameobject received from the broadcaster is the one that's marked by
	/// the tutorial to be tapped, destroy the tutorial task since it's now accomplished
	/// (this includes the tutorial's arrows)
	/// </summary>
	void CheckTap(GameObject g)
	{
		// No target is assigned until the tutorial manager fills it in, so every tap is ignored
		// until then.
		if(objectToTap == null)
		{
			return;
		}

		// Usual case: the right object is tapped during this arrow's step, with the tutorial
		// dialog closed.
		if(g == objectToTap &&
		   GameUIManager.tutorialController.currentTutorial == stepToActivate && 
		   !GameUIManager.tutorialController.gameObject.activeSelf)
		{
			// Destroy takes effect at frame end, so deactivating also hides the arrow at once.
			GameObject.Destroy(gameObject);
			gameObject.SetActive(false);
		}
		else if(g == objectToTap &&
		        GameUIManager.tutorialController.currentTutorial == stepToActivate && 
		        GameUIManager.tutorialController.currentTutorial == Tutorials.Craft)
		{
			// During the Craft step the tap counts even while the tutorial dialog is still
			// showing.
			GameObject.Destroy(gameObject);
			gameObject.SetActive(false);
		}
	} //CheckTap
}
