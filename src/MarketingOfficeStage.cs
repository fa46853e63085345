using System.Linq;
using UnityEngine;

/// <summary>
/// The main office at one building level: a tap opens the main office menu (upgrade, studio
/// decorations, released films); a long tap starts moving the building.
/// </summary>
public class MarketingOfficeStage : MonoBehaviour
{
    private GameObject _newBuildingRibbon;

    public int officeLvl;
    public PopUpMainOffice popUpMainOffice;

    void Awake()
    {
        // FindChild searches only direct children; without a child named "NewRibbon" it returns
        // null and reading .gameObject throws here.
        _newBuildingRibbon = transform.FindChild("NewRibbon").gameObject;
    }

    void OnEnable()
    {
        // Each AddListener has a matching RemoveListener in OnDisable with the same event name and
        // signature, so a disabled stage reacts to no taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
        Messenger<GameObject>.AddListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.AddListener("Long tap on target part", CheckLongTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        Messenger<GameObject>.RemoveListener("Long tap on target", CheckLongTap);
        Messenger<GameObject, int>.RemoveListener("Long tap on target part", CheckLongTap);
    }

    private bool IsInputBlocked()
    {
        // Taps are ignored while the place-building panel is shown, while the camera is in
        // building-replace mode, or while any construct is in the replace state.
        return GlobalVars.Instance.popUpShop.placeBuilding.activeSelf || GlobalVars.Instance.cameraStates == CameraStates.replaceBuilding ||
               GlobalVars.Instance.allConstructs.Any(c => c.state == Construct.States.replace);
    }

    private void CheckTap(GameObject go)
    {
        // Every enabled stage hears every tap broadcast, so the target check keeps only taps on
        // this object.
        if (IsInputBlocked() || go != gameObject)
        {
            return;
        }

        HideNewRibbon();
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        popUpMainOffice.ShowMenu(this);
    }

    private void CheckLongTap(GameObject go)
    {
        if (IsInputBlocked() || go != gameObject)
        {
            return;
        }

        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        Construct building = transform.parent.GetComponent<Construct>();
        // A building already being moved is not moved again, and its ribbon stays as it is.
        if (!building.IsReplaceState())
        {
            building.ChangePlace();
            HideNewRibbon();
        }
    }

    /// <summary>
    /// The part long tap plays no sound and leaves the ribbon shown.
    /// </summary>
    private void CheckLongTap(GameObject go, int partNumber)
    {
        if (IsInputBlocked() || go != gameObject)
        {
            return;
        }

        Construct building = transform.parent.GetComponent<Construct>();
        if (!building.IsReplaceState())
        {
            building.MoveBuildingArrow.StartMovingAnimation(partNumber);
        }
    }

    private void HideNewRibbon()
    {
        _newBuildingRibbon.SetActive(false);
    }
}
