using UnityEngine;

/// <summary>
/// The notice that a crew member went up a level; other menus hide it when they open. It closes on
/// its OK button.
/// </summary>
public class PopUpStaffLevelUp : PopUpBase
{
    public GameObject OkButton;

    protected override void CheckTap(GameObject go)
    {
        if (go == OkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }
}
