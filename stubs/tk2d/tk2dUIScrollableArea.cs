// Stand-in for 2D Toolkit's tk2dUIScrollableArea: a scrolling list. It keeps the content and
// visible lengths, the scroll position as a value from 0 to 1, and the object that holds the content.
using UnityEngine;

public class tk2dUIScrollableArea : MonoBehaviour
{
    public GameObject contentContainer;

    private float contentLength;
    private float visibleAreaLength;
    private float percent;

    public float ContentLength
    {
        get { return contentLength; }
        set { contentLength = value; }
    }

    public float VisibleAreaLength
    {
        get { return visibleAreaLength; }
        set { visibleAreaLength = value; }
    }

    public float Value
    {
        get { return percent; }
        set { percent = Mathf.Clamp01(value); }
    }
}
