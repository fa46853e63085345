/*
 * Enables or disables the sibling TapOnElement every frame, depending on whether any staff
 * member's type matches this object's name, compared case-insensitively.
 */
using System;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof (TapOnElement))]
public class CrewMenuInactiveProfessionChecker : MonoBehaviour
{
    private TapOnElement _tapOnElement;

    void Start()
    {
        _tapOnElement = gameObject.GetComponent<TapOnElement>();
    }

    void Update()
    {
        var count = GlobalVars.Instance.allStaff.Count(t => string.Equals(t.type.ToString(), name.ToString(), StringComparison.CurrentCultureIgnoreCase));
        _tapOnElement.SetActiveTo(count > 0);
    }
}
