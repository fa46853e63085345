/*
 * Scales and moves the object relative to its local position and scale at Awake, using the ratio
 * of the screen size to Utils' base size. A camera on the object gets an orthographic size of half
 * the screen height. _currScreen starts at zero, so the first Update always resizes.
 */
using UnityEngine;

public class OffsetElement : MonoBehaviour
{
    private Vector2 _currScreen;
    private Vector3 _basePos;
    private Vector3 _baseScale;

    private void Resize()
    {
        var t = transform;

        float width = Screen.width;
        float height = Screen.height;

        if (GetComponent<Camera>() != null)
        {
            GetComponent<Camera>().orthographicSize = height/2;
        }

        var aspect = width/height;

        width /= Utils.GetBaseWidth();
        height /= Utils.GetBaseHeight();

        // The aspect ratio becomes an extra horizontal factor added to the width ratio. For
        // example, 1920x1080 gives 1.777, which falls under 1.8 and adds 0.036.
        if (aspect <= 1.35f)
        {
            aspect = 0f;
        }
        else if (aspect <= 1.55f)
        {
            aspect = 0.0091f;
        }
        else if (aspect <= 1.63f)
        {
            aspect = 0f;
        }
        else if (aspect <= 1.7f)
        {
            aspect = 0f;
        }
        else if (aspect < 1.8f)
        {
            aspect = 0.036f;
        }
        else
        {
            aspect = 0f;
        }

        t.localPosition = new Vector3(_basePos.x * (width + aspect), _basePos.y * height, _basePos.z);
        // Both x and y scale use the height ratio to keep proportions; z keeps its current value.
        t.localScale = new Vector3(_baseScale.x * (height), _baseScale.y * (height), t.localScale.z);
    }

    private void Awake()
    {
        _basePos = transform.localPosition;
        _baseScale = transform.localScale;
    }

    private void Update()
    {
        ResizeIfNeed();
    }

    public void ResizeIfNeed()
    {
        if (_currScreen.x != Screen.width || _currScreen.y != Screen.height)
        {
            Resize();
            _currScreen = new Vector2(Screen.width, Screen.height);
        }
    }
}
