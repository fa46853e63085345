/*
 * Toggles a group of sliding buttons from one tap target. A tap on _button calls UpdateState on
 * every ButtonMover in both arrays, sending them to their end offsets when opening and back when
 * closing. Every frame it also shows the red circle informer when any listed informer is active in
 * the hierarchy.
 */
using UnityEngine;

public class PupUpButton : MonoBehaviour
{
    [SerializeField]
    private GameObject _button;

    [SerializeField]
    private ButtonMover[] _upButtons;

    [SerializeField]
    private ButtonMover[] _leftButtons;

    [SerializeField]
    private GameObject _redCircleInformer;

    [SerializeField]
    private GameObject[] _redCircleInformers;

    private bool _isOpened;

    protected virtual void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    protected virtual void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    protected virtual void CheckTap(GameObject go)
    {
        if (go == _button)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            if (_isOpened)
            {
                HideButtons();
            }
            else
            {
                ShowButtons();
            }
        }
    }

    /// <summary>
    /// The loop returns on the first active informer, after hiding the indicator for each inactive
    /// one before it. If all are inactive, the indicator stays hidden, and an empty array leaves it
    /// unchanged.
    /// </summary>
    private void Update()
    {
        foreach (var t in _redCircleInformers)
        {
            if (t.gameObject.activeInHierarchy)
            {
                _redCircleInformer.SetActive(true);
                return;
            }
            _redCircleInformer.SetActive(false);
        }
    }

    public void ShowButtons()
    {
        foreach (var t in _leftButtons)
        {
            t.UpdateState(true);
        }

        foreach (var t in _upButtons)
        {
            t.UpdateState(true);
        }

        _isOpened = true;
    }

    public void HideButtons()
    {
        foreach (var t in _leftButtons)
        {
            t.UpdateState(false);
        }

        foreach (var t in _upButtons)
        {
            t.UpdateState(false);
        }

        _isOpened = false;
    }
}
