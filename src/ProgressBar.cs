using UnityEngine;

/// <summary>
/// A captioned skill row of a crew card: the caption and the object that holds the whole row.
/// </summary>
public class ProgressBar : MonoBehaviour
{
    public GameObject parentObj;
    public tk2dTextMesh captionMesh;
}
