// Stand-in for 2D Toolkit's tk2dUITextInput: a text field. It keeps its text (shown by its label), its
// placeholder text and whether it has the keyboard focus.
using UnityEngine;

public class tk2dUITextInput : MonoBehaviour
{
    public string emptyDisplayText = "";
    public tk2dTextMesh inputLabel;

    private string text = "";
    private bool isFocus;

    public string Text
    {
        get { return text; }
        set
        {
            text = value;
            if (inputLabel != null)
            {
                inputLabel.text = value;
            }
        }
    }

    public bool IsFocus
    {
        get { return isFocus; }
    }

    public void SetFocus(bool focus = true)
    {
        isFocus = focus;
    }
}
