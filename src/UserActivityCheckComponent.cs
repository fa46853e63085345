/*
 * Watches the mouse position each frame and, after TimeInSeconds with no movement, calls
 * Show(false) on the global system-message popup.
 */
using UnityEngine;

internal class UserActivityCheckComponent : MonoBehaviour
{
	/// <summary>
	/// Inactivity threshold, compared against the frame time accumulated since the last mouse move.
	/// </summary>
	public float TimeInSeconds = 300f;

	private Vector3 _prevMouseCoords = Vector3.zero;

	private float _inactivityTime;

	public void Update()
	{
		if (this._prevMouseCoords != Input.mousePosition)
		{
			this._inactivityTime = 0f;
			this._prevMouseCoords = Input.mousePosition;
		}
		// Time is added even on the frame of a reset, so the counter restarts from that frame's
		// delta rather than zero.
		this._inactivityTime = this._inactivityTime + Time.deltaTime;
		// Past the threshold, the call repeats every frame until the mouse moves, since the
		// counter is not reset here.
		if (this._inactivityTime > this.TimeInSeconds)
		{
			GlobalVars.Instance.popUpSystemMessages.Show(false);
		}
	}
}
