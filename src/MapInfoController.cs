/*
 * Publishes the latest started instance as a static singleton so other code can show its help
 * arrow.
 */
using UnityEngine;

public class MapInfoController : MonoBehaviour
{
    public static MapInfoController Instance { get; private set; }

    public ArrowJumping Arrow;

    void Start()
    {
        Instance = this;
    }

    public void ShowArrow()
    {
        Utils.ShowHelpArrow(Arrow, true);
    }
}
