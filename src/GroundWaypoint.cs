/*
 * Builds, for one waypoint, the list of other waypoints within 65 units by scanning the shared
 * global waypoint list. Only LookForClosestWaypoints does this, and it replaces any earlier list.
 */
using UnityEngine;

public class GroundWaypoint : MonoBehaviour {

    // Используется в методах MoveCars
	public GroundWaypoint[] closestWaypoints;

    private void Awake()
    {
    }

	// Используется в методе MoveCars
	public void LookForClosestWaypoints()
    {
        int i = 0;
        // The array starts at 8 slots and doubles when full, so unused slots stay null. For
        // example, 9 neighbours give a length of 16 with 7 null entries.
        closestWaypoints = new GroundWaypoint[8];

        foreach (GroundWaypoint groundWaypint in GlobalVars.Instance.allGroundWaypoints)
        {
	        if (groundWaypint == null) continue;

            // The distance check is inclusive, and the waypoint itself is left out.
            if (Vector3.Distance(groundWaypint.transform.position, transform.position) <= 65 && groundWaypint != this)
            {
                if (i == closestWaypoints.Length)
                    System.Array.Resize(ref closestWaypoints, closestWaypoints.Length * 2);
                closestWaypoints[i] = groundWaypint;
                i++;
            }
        }
                
    }

    void Update ()
    {

    }
}
