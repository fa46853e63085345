/*
 * Returns a scrollable area to its start whenever this object is enabled. While the camera is in
 * the tutorial state, the area is frozen at 0 unless the tutorial controller lists it as
 * available, and it is re-enabled once that state ends.
 */
using UnityEngine;

public class ResetScrollOnShow : MonoBehaviour
{
    private tk2dUIScrollableArea scroll;

    private void OnEnable()
    {
        Reset();
    }

    private void Update()
    {
        if (scroll != null && GlobalVars.Instance.cameraStates == CameraStates.learning)
        {
            if (!GameUIManager.tutorialController.GetAvailableScrollAreaList().Contains(scroll))
            {
                scroll.enabled = false;
                scroll.Value = 0;
            }
        }
        else if (scroll != null && GlobalVars.Instance.cameraStates != CameraStates.learning && !scroll.enabled)
        {
            scroll.enabled = true;
        }
    }

    public void Reset()
    {
        if (scroll == null)
        {
            // The component is looked up lazily because Reset runs from OnEnable, possibly before
            // any other setup.
            scroll = GetComponent<tk2dUIScrollableArea>();
        }
        scroll.enabled = true;
        scroll.Value = 0;
    }
}
