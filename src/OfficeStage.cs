using UnityEngine;

/// <summary>
/// Holds only a stage number and building type, set in the inspector.
/// </summary>
public class OfficeStage : MonoBehaviour
{
    public int stage;
    public BuildingType type;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
