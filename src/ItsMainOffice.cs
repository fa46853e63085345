/*
 * Registers this object's Construct component as GlobalVars' main office on Awake.
 */
using UnityEngine;

public class ItsMainOffice : MonoBehaviour {
    void Awake()
    {
        GlobalVars.Instance.mainOffice = GetComponent<Construct>();
    }
}
