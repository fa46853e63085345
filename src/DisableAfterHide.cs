/*
 * Switches off the object's Renderer whenever this component is disabled.
 */
using UnityEngine;

public class DisableAfterHide : MonoBehaviour
{
    void OnDisable()
    {
        gameObject.GetComponent<Renderer>().enabled = false;
    }
}
