/*
 * Turns the mesh on or off every frame to match isChecked.
 */
using UnityEngine;

public class PageControl : MonoBehaviour
{
	public GameObject parent;
	
	public bool isChecked = false;
	
	public MeshRenderer mesh;
	
	void Start ()
	{
		
	}

	void Update ()
	{
		if (isChecked)
		{
			mesh.enabled = true;
		}
		else
		{
			mesh.enabled = false;
		}
	}
}
