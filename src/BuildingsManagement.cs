/*
 * Declares empty Start and Update methods, so the component does nothing each frame.
 */
using UnityEngine;

public class BuildingsManagement : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
}
