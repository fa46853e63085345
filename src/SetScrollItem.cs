/*
 * Tracks which item lies closest to this object. The choice is updated every frame while the left
 * mouse button is held, and again after ResetPositions lays the items out at fixed local x
 * offsets.
 */
using UnityEngine;

public class SetScrollItem : MonoBehaviour
{
    public GameObject[] items;
    public GameObject currObject;
    private float pos;

    public void ResetPositions()
    {
        // ResetPositions needs at least five items. It puts items[3] at the centre, with two on
        // each side 190 and 380 units out.
        items[0].transform.localPosition = new Vector3(190f, 0, 0);
        items[1].transform.localPosition = new Vector3(-190f, 0, 0);
        items[2].transform.localPosition = new Vector3(-380f, 0, 0);
        items[3].transform.localPosition = new Vector3(0, 0, 0);
        items[4].transform.localPosition = new Vector3(380f, 0, 0);
        SetCurrItem();
    }

	
	void Update () 
	{
	    if (Input.GetMouseButton(0))
	    {
	        SetCurrItem();
	    }
	}

    private void SetCurrItem()
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (currObject == null)
            {
                currObject = items[i];
                continue;
            }

            // currObject carries over between calls, so each item is compared with the previous
            // pick. A tie keeps the existing pick, and an empty array leaves currObject unchanged.
            if (Vector3.Distance(transform.position, items[i].transform.position) < Vector3.Distance(transform.position, currObject.transform.position))
            {
                currObject = items[i];
            }
        }
    }
}
