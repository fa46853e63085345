/*
 * Holds one touch's phase, finger id, positions and timing, copied from a Unity Touch or given as
 * explicit values. Private setters keep every value fixed after construction.
 */
using UnityEngine;

public struct tk2dUITouch
{
	public tk2dUITouch (TouchPhase _phase, int _fingerId, Vector2 _position, Vector2 _deltaPosition, float _deltaTime)
	{
		phase = _phase;
		fingerId = _fingerId;
		position = _position;
		deltaPosition = _deltaPosition;
		deltaTime = _deltaTime;
	}
	
	public tk2dUITouch (Touch touch)
	{
		phase = touch.phase;
		fingerId = touch.fingerId;
		position = touch.position;
		deltaPosition = touch.deltaPosition;
		deltaTime = touch.deltaTime;
	}

	public const int MOUSE_POINTER_FINGER_ID = 9999;

	public TouchPhase	phase		{ get; private set; }	
	public int 			fingerId	{ get; private set; }	
	public Vector2 		position	{ get; private set; }	
	public Vector2 		deltaPosition { get; private set; }	
 	public float 		deltaTime	{ get; private set; }
	
	public override string ToString ()
	{
		// Joins the fields with commas, for example "Began,0,(10.0, 20.0),(0.0, 0.0),0", where
		// each vector itself contains a comma.
		return phase.ToString() + "," + fingerId + "," + position + "," + deltaPosition + "," + deltaTime;
	}
}
