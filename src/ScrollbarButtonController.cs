/*
 * Lets the player drag a scrollbar thumb and use the mouse wheel. A press that lands on the button
 * starts a drag. While the button is held, the thumb follows the cursor, clamped along the bar,
 * and the area value comes from the thumb's local position over the bar length. With no button
 * held, the wheel scrolls the area when a ray from the GUI camera hits the area's collider.
 * Releasing the button ends the drag.
 */
using UnityEngine;

public class ScrollbarButtonController : MonoBehaviour
{
    public tk2dUIScrollableArea scrollableArea;
    public tk2dUIScrollbar scrollBar;
    public GameObject button;
    public float wheelSpeed = 1;
    public bool isVertical;
    private bool drag;


    private void Update ()
    {
        // Any missing reference turns the whole component off, logging a message each frame.
        if (scrollableArea == null || scrollBar == null || button == null)
	    {
	        Debug.Log("Scrollbar button controller is not active!");
	        return;
	    }

        if (Input.GetMouseButtonDown(0) && Utils.CheckTapOnLayers() == button)
        {
            drag = true;
        }

	    if (Input.GetMouseButton(0))
	    {
	        if (drag)
	        {
	            var pos = GlobalVars.Instance.SwipeCamera.ScreenToWorldPoint(Input.mousePosition);
	            pos.z = button.transform.position.z;

	            if (!isVertical)
	            {
	                // The bar extends from this object's position by its length times the y offset
	                // factor, so the thumb cannot leave the track.
	                pos.x = Mathf.Clamp(pos.x, gameObject.transform.position.x, gameObject.transform.position.x + scrollBar.scrollBarLength * GlobalVars.Instance.offsetFactors.y);
                    pos.y = gameObject.transform.position.y;
	                // The value is read from the thumb's local position before the new position is
	                // set further down, so it reflects the previous frame. Example: local x 150 on
	                // a bar of length 300 gives 0.5.
	                scrollableArea.Value = button.transform.localPosition.x / scrollBar.scrollBarLength;
	            }
	            else
	            {
                    pos.y = Mathf.Clamp(pos.y, gameObject.transform.position.y - scrollBar.scrollBarLength*GlobalVars.Instance.offsetFactors.y, gameObject.transform.position.y);
                    pos.x = gameObject.transform.position.x;
	                // A vertical bar extends downward, so the local y is negated; a thumb at local
	                // y -150 on a bar of length 300 gives 0.5.
	                scrollableArea.Value = -button.transform.localPosition.y/scrollBar.scrollBarLength;
	            }

	            button.transform.position = pos;
	        }
	    }
	    else
	    {
	        RaycastHit hit;
            var ray = GlobalVars.Instance.GUICamera.ScreenPointToRay(Input.mousePosition);
            var distance = 16384;

            if (Physics.Raycast(ray, out hit, distance, 1000) &&
	            hit.collider.gameObject == scrollableArea.gameObject)
	        {
                if (!isVertical)
                {
	                scrollableArea.Value = Mathf.Clamp(scrollableArea.Value + Input.GetAxis("Mouse ScrollWheel") * wheelSpeed, 0, 1);
                }
                else
                {
                    // The wheel sign is reversed for vertical bars, and both directions are
                    // clamped to the range 0 to 1.
                    scrollableArea.Value = Mathf.Clamp(scrollableArea.Value - Input.GetAxis("Mouse ScrollWheel") * wheelSpeed, 0, 1);
                }
		        
	        }
	    }

	    // This runs after the drag step, so the release frame does not move the thumb.
	    if (Input.GetMouseButtonUp(0))
	    {
	        drag = false;
	    }
	}
}
