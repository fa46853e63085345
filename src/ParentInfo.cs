/*
 * Stores a parent Transform for other code; no per-frame behaviour.
 */
using UnityEngine;

public class ParentInfo : MonoBehaviour {

    public Transform parent;

    void Start ()
    {

    }

    void Update ()
    {

    }
}
