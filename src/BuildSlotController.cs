/*
 * Shows the green marker while the slot is clear and the red one while a collider tagged building,
 * other than the grandparent's own collider, overlaps it. OnTriggerStay sets red again after
 * another overlapping building leaves.
 */
using UnityEngine;

public class BuildSlotController : MonoBehaviour 
{
	public MeshRenderer red;
	public MeshRenderer green;

	private Collider parentColl;
	
	#region mono
	void Awake () 
	{
		// The grandparent's collider belongs to the building being placed, so it is excluded from
		// the overlap checks.
		parentColl = transform.parent.parent.GetComponent<Collider>();

		green = transform.FindChild("green").GetComponent<MeshRenderer>();
		red = transform.FindChild("red").GetComponent<MeshRenderer>();
		
		red.enabled = false;
	}

	void OnEnable()
	{
		green.enabled = true;
		red.enabled = false;
	}

	void OnTriggerEnter(Collider coll)
	{
		if(coll.tag == "building" && coll != parentColl)
		{
			green.enabled = false;
			red.enabled = true;
		}
	}
	
	void OnTriggerStay(Collider coll)
	{
		if(coll.tag == "building" && coll != parentColl)
		{
			green.enabled = false;
			red.enabled = true;
		}
	}
	
	void OnTriggerExit(Collider coll)
	{
		if(coll.tag == "building" && coll != parentColl)
		{
			green.enabled = true;
			red.enabled = false;
		}
	}

	#endregion mono
}
