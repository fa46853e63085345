using UnityEngine;

/// <summary>
/// Keeps a UI object at an offset from the place it was anchored at (its position when it woke).
/// </summary>
public class UIAnchor : MonoBehaviour
{
    public Vector2 offset;

    private Vector3 _anchorPosition;

    private void Awake()
    {
        Vector3 position = transform.localPosition;
        _anchorPosition = new Vector3(position.x - offset.x, position.y - offset.y, position.z);
    }

    public void UpdateOffset()
    {
        transform.localPosition = new Vector3(_anchorPosition.x + offset.x, _anchorPosition.y + offset.y, _anchorPosition.z);
    }
}
