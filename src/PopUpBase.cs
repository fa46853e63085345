/*
 * Base popup that switches the camera to menu state while shown and back to normal when closed. It
 * closes on Escape only after the tutorial is complete. It listens for taps only while enabled and
 * forwards them to CheckTap, an empty hook that subclasses override.
 */
using UnityEngine;

[RequireComponent(typeof(CurrentMenuSetterComponent))]
public class PopUpBase : MonoBehaviour
{
    public virtual void ShowMenu()
    {
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        gameObject.SetActive(true);
    }

    public virtual void CloseMenu()
    {
        GlobalVars.Instance.cameraStates = CameraStates.normal;
        gameObject.SetActive(false);
    }

    protected virtual void Update()
    {
        if (Input.GetKeyUp(KeyCode.Escape) &&
            GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
        {
            CloseMenu();
        }
    }

    protected virtual void OnEnable()
    {
        Messenger<GameObject>.AddListener(EventNames.TapOnTarget, CheckTap);
    }

    protected virtual void OnDisable()
    {
        Messenger<GameObject>.RemoveListener(EventNames.TapOnTarget, CheckTap);
    }


    protected virtual void CheckTap(GameObject go)
    {
        
    }
}
