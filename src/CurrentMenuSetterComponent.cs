/*
 * Keeps GlobalVars.CurrentMenusList in step with the menu objects that are enabled. OnDisableOn
 * lets other code keep an object listed through one disable, and each enable resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class CurrentMenuSetterComponent : MonoBehaviour
{
    public bool OnDisableOn = true;

    public void OnEnable()
    {
        OnDisableOn = true;
        if (!GlobalVars.Instance.CurrentMenusList.Contains(gameObject))
        {
            GlobalVars.Instance.CurrentMenusList.Add(gameObject);
        }
    }

    public void OnDisable()
    {
        if (OnDisableOn && GlobalVars.Instance.CurrentMenusList.Contains(gameObject))
        {
            GlobalVars.Instance.CurrentMenusList.Remove(gameObject);
        }
    }
}
