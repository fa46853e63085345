/*
 * Static slots that hold shared references to the upgrade popup, tutorial controller, tutorial
 * shadow and the two tutorial cameras. Each field stays null until something assigns it.
 */
using UnityEngine;

public static class GameUIManager
{
    public static PopUpUpgradeBuilding popUpUpgradeBuilding;
    public static TutorialController tutorialController;
    public static GameObject tutorialShadow;
    public static Camera worldTutorCamera;
    public static Camera guiTutorCamera;
}
