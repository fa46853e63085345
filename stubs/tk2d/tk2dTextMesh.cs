// Stand-in for 2D Toolkit's tk2dTextMesh: a text label. It keeps its text, colour, scale, anchor,
// character limit and font; nothing is drawn.
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
    private string _text = "";
    private Color _color = Color.white;
    private Vector3 _scale = Vector3.one;
    private TextAnchor _anchor = TextAnchor.LowerLeft;
    private int _maxChars = 16;
    private tk2dFontData _font;

    // The whole text as set; maxChars only limits what would be drawn.
    public string text
    {
        get { return _text; }
        set { _text = value; }
    }

    public Color color
    {
        get { return _color; }
        set { _color = value; }
    }

    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    public TextAnchor anchor
    {
        get { return _anchor; }
        set { _anchor = value; }
    }

    public int maxChars
    {
        get { return _maxChars; }
        set { _maxChars = value; }
    }

    public tk2dFontData font
    {
        get { return _font; }
        set { _font = value; }
    }
}
