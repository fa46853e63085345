// Stand-in for 2D Toolkit's tk2dUIProgressBar: keeps its fill as a value from 0 to 1.
using UnityEngine;

public class tk2dUIProgressBar : MonoBehaviour
{
    private float percent;

    public float Value
    {
        get { return percent; }
        set { percent = Mathf.Clamp01(value); }
    }
}
