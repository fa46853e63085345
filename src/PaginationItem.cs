/*
 * Holds a sprite and scroll area reference; Update does nothing.
 */
using UnityEngine;

public class PaginationItem : MonoBehaviour
{
	public tk2dSprite sprite;
	
	public tk2dUIScrollableArea targetScrollArea;
	
	private float value;

	void Update ()
	{
	}
}
