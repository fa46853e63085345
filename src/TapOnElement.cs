using UnityEngine;

/// <summary>
/// A tappable button's state. Active means it can be tapped (its collider is on and the active view
/// shows); tapped marks the button as pressed, e.g. the open tab of a window.
/// </summary>
public class TapOnElement : MonoBehaviour
{
    public GameObject activeView;
    public GameObject inactiveView;
    public GameObject tappedView;

    private bool _isActive = true;

    public void SetActiveTo(bool active)
    {
        _isActive = active;
        GetComponent<BoxCollider>().enabled = active;
        activeView.SetActive(active);
        inactiveView.SetActive(!active);
    }

    /// <summary>
    /// For tab buttons: true when the tab can be opened, false on the tab that is open now.
    /// </summary>
    public void ChangeActive(bool active)
    {
        SetActiveTo(active);
    }

    public bool GetActiveState()
    {
        return _isActive;
    }

    public void SetTappedTo(bool tapped)
    {
        tappedView.SetActive(tapped);
    }
}
