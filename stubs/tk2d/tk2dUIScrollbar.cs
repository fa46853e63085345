// Stand-in for 2D Toolkit's tk2dUIScrollbar: keeps the length of its track.
using UnityEngine;

public class tk2dUIScrollbar : MonoBehaviour
{
    public float scrollBarLength;
}
