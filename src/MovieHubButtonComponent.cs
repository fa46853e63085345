using UnityEngine;

/// <summary>
/// Holds an arrow reference only; Update does nothing.
/// </summary>
internal class MovieHubButtonComponent : MonoBehaviour
{
    public GameObject Arrow;
	
    // Update is called once per frame
    void Update()
    {
    }
}
