/*
 * Copies the references assigned in the inspector onto GameUIManager when this object wakes.
 */
using UnityEngine;

public class GameUIManagerEditor : MonoBehaviour
{
	public PopUpUpgradeBuilding popUpUpgradeBuilding;
    public TutorialController tutorialController;
    public GameObject tutorialShadow;
    public Camera worldTutorCamera;
    public Camera guiTutorCamera;

	/// <summary>
	/// Code that reads these members of GameUIManager before this Awake runs finds them unset.
	/// </summary>
	private void Awake()
	{
		GameUIManager.popUpUpgradeBuilding = popUpUpgradeBuilding;
        GameUIManager.tutorialController = tutorialController;
        GameUIManager.tutorialShadow = tutorialShadow;
        GameUIManager.worldTutorCamera = worldTutorCamera;
        GameUIManager.guiTutorCamera = guiTutorCamera;
	}
}
