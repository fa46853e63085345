/*
 * Drives one minimap view. Each LateUpdate it follows the main camera's x position, sizes the
 * frame and background sprites from the screen width and the camera viewport, and places the info
 * object and the arrow at the frame's right edge. It hides the map while a menu, a craft popup,
 * the quest dialog or the craft tutorial step is active. It reopens the map when the camera
 * returns to normal or the minimap tutorial step starts, but only if code hid it. Tapping the
 * frame after the tutorial moves the main camera, and Update starts the minimap tutorial quest
 * once.
 */
using System.Linq;
using UnityEngine;

public class NavigationMenu : MonoBehaviour
{
	/// <summary>
	/// Set by DisableNavigation and cleared by EnableNavigation, so LateUpdate reopens only a map
	/// that code hid.
	/// </summary>
	bool _prevShowState;

	/// <summary>
	/// Unity camera
	/// </summary>
	public Camera navigationCamera;

    public GameObject frame;
    public tk2dSlicedSprite frameSprite;
    public tk2dSlicedSprite bgSprite;

    public GameObject ActionsOnMapInfo;
    public GameObject Arrow;

	public void ShowCloseMenu(bool b)
    {
        Vector3 pos = navigationCamera.transform.position;
        pos.x = GlobalVars.Instance.MainCamera.transform.position.x;
        navigationCamera.transform.position = pos;

        float scr_w = Screen.width;
        // Width example: screen width 1000, viewport width 0.2 and frame scale 2 give 1000*0.2/2*2
        // + 60 = 260; the background adds 50 instead of 60.
        frameSprite.dimensions = new Vector2(scr_w * navigationCamera.rect.width / frame.transform.localScale.x*2.0f + 60f, frameSprite.dimensions.y);						

        // The frame's right edge is its local x plus half its scaled width; the info object sits
        // 40 units in from that edge and the arrow 10.
        ActionsOnMapInfo.transform.localPosition = new Vector3(frameSprite.transform.localPosition.x + (frameSprite.dimensions.x / 2.0f * frameSprite.scale.x) - 40f, ActionsOnMapInfo.transform.localPosition.y, ActionsOnMapInfo.transform.localPosition.z);
        Arrow.transform.localPosition = new Vector3(frameSprite.transform.localPosition.x + (frameSprite.dimensions.x / 2.0f * frameSprite.scale.x) - 10f, Arrow.transform.localPosition.y, Arrow.transform.localPosition.z);
		
        bgSprite.dimensions = new Vector2(scr_w * navigationCamera.rect.width / frame.transform.localScale.x * 2.0f + 50f, bgSprite.dimensions.y);

        frame.SetActive(b);

        // Disabling first means the camera is switched off and on again even when it is already
        // enabled.
        navigationCamera.enabled = false;
        navigationCamera.enabled = b;
    }

    void LateUpdate()
	{
        Vector3 pos = navigationCamera.transform.position;
        pos.x = GlobalVars.Instance.MainCamera.transform.position.x;
        navigationCamera.transform.position = pos;

        float scr_w = Screen.width;
        frameSprite.dimensions = new Vector2(scr_w * navigationCamera.rect.width / frame.transform.localScale.x*2.0f + 60f, frameSprite.dimensions.y);


        ActionsOnMapInfo.transform.localPosition = new Vector3(frameSprite.transform.localPosition.x + (frameSprite.dimensions.x / 2.0f * frameSprite.scale.x)-40f, ActionsOnMapInfo.transform.localPosition.y, ActionsOnMapInfo.transform.localPosition.z );
        Arrow.transform.localPosition = new Vector3(frameSprite.transform.localPosition.x + (frameSprite.dimensions.x / 2.0f * frameSprite.scale.x )-10f, Arrow.transform.localPosition.y, Arrow.transform.localPosition.z );

        bgSprite.dimensions = new Vector2(scr_w * navigationCamera.rect.width / frame.transform.localScale.x*2.0f + 50f , bgSprite.dimensions.y);


		if (GlobalVars.Instance.cameraStates == CameraStates.menu && frame.activeInHierarchy)
        {
			DisableNavigation ();
        }
        if (GlobalVars.Instance.cameraStates == CameraStates.normal &&  _prevShowState)
            EnableNavigation();
		if(GlobalVars.Instance.cameraStates == CameraStates.learning && GameUIManager.tutorialController.currentTutorialQuest!=null && GameUIManager.tutorialController.currentTutorialQuest.name=="Trigger MiniMap" &&  _prevShowState)
			EnableNavigation();

		if (GlobalVars.Instance.cameraStates == CameraStates.learning && GameUIManager.tutorialController.currentTutorialQuest!=null && GameUIManager.tutorialController.currentTutorialQuest.name=="Trigger Craft" &&  frame.activeInHierarchy)
						DisableNavigation ();

        if (GlobalVars.Instance.popUpCraftDecorations.gameObject.activeInHierarchy || GlobalVars.Instance.popUpCraftDecorationsInfo.gameObject.activeInHierarchy)
        {
            if (frame.activeInHierarchy)
                DisableNavigation();
        }

        // A tap on the frame moves the main camera only once the tutorial is completed.
        if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted && Input.GetMouseButtonDown(0) && Utils.CheckTapOnLayers() == frame)
        {
            SetMainCameraPos();
        }
		
		if(GlobalVars.Instance.popUpQuestList.DialogIsShowing && frame.activeInHierarchy)
			DisableNavigation ();
    }

    void SetMainCameraPos()
    {
        // Reads the Camera on this object rather than navigationCamera, and does nothing if that
        // camera is missing or disabled.
        if (Camera.main == null || GetComponent<Camera>() == null || !GetComponent<Camera>().enabled)
            return;

        Vector3 setPos = GetComponent<Camera>().ScreenToWorldPoint(Input.mousePosition);
        Vector3 pos = Camera.main.transform.position;
        // Only x changes, and it is clamped to the camera frame so the main camera stays within
        // its limits.
        pos.x = Mathf.Clamp(setPos.x, GlobalVars.Instance.cameraFrame.xMin, GlobalVars.Instance.cameraFrame.xMax);

        Camera.main.transform.position = pos;
    }

    public void EnableNavigation()
    {
        _prevShowState = false;
        frame.SetActive(true);
        navigationCamera.enabled = true;
    }

    public void DisableNavigation()
    {
        _prevShowState = true;
        frame.SetActive(false);
        navigationCamera.enabled = false;
    }

    void Update()
    {
		// Fires at most once, when quest 3 is in the mini quest list; the flag is saved straight
		// after it is set.
		if(!GameUIManager.tutorialController.MiniMapTriggerShowed && GlobalVars.Instance.cameraStates==CameraStates.normal &&
           Camera.main!=null  && gameObject.activeInHierarchy && !GameUIManager.tutorialController.gameObject.activeInHierarchy &&
           GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
		{
			if(GlobalVars.Instance.popUpQuestList.QuestsMiniList.Any(t => t.QuestId == 3))
			{
				GameUIManager.tutorialController.StartNextQuest("Trigger MiniMap");
				GameUIManager.tutorialController.MiniMapTriggerShowed=true;
                NewSaveManager.SaveGameInfosByEvents(false);
			}
		}
    }
}
