using System;
using UnityEngine;

/// <summary>
/// An on/off switch made of two objects: ElementOn shows while it is on, ElementOff while it is
/// off. The owner handles taps on them and calls SetState; OnToggle reports each state set.
/// </summary>
public class ToggleButton : MonoBehaviour
{
    public GameObject ElementOn;
    public GameObject ElementOff;

    public event Action<bool> OnToggle;

    private bool _isOn;

    public bool IsOn
    {
        get { return _isOn; }
    }

    public bool GetState()
    {
        return _isOn;
    }

    public void SetState(bool isOn)
    {
        _isOn = isOn;
        ElementOn.SetActive(isOn);
        ElementOff.SetActive(!isOn);
        if (OnToggle != null)
        {
            OnToggle(isOn);
        }
    }
}
