/*
 * Moves a UIAnchor's offset toward one of two serialized offsets at _speed units per second.
 * UpdateState picks the target and enables the BoxCollider only in the active state, so the button
 * takes taps only while it is moved out.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(UIAnchor))]
public class ButtonMover : MonoBehaviour
{
    [SerializeField]
    private Vector2 _startOffset;

    [SerializeField]
    private Vector2 _endOffset;

    private Vector2 _targetOffset;

    [SerializeField]
    private float _speed;

    private UIAnchor _anchor;
    private bool _isActive;

    // Use this for initialization
    private void Start()
    {
        _anchor = GetComponent<UIAnchor>();
        UpdateState(false);
    }

    public void UpdateState(bool active)
    {
        _isActive = active;
        _targetOffset = _isActive ? _endOffset : _startOffset;
        GetComponent<BoxCollider>().enabled = _isActive;
    }

    // Update is called once per frame
    private void Update()
    {
        // Exact equality is reached because MoveTowards never overshoots its target.
        if (_anchor.offset == _targetOffset)
            return;

        _anchor.offset = Vector2.MoveTowards(_anchor.offset, _targetOffset, _speed * Time.deltaTime);
        _anchor.UpdateOffset();


    }
}
