using UnityEngine;

/// <summary>
/// Told that the craft inventory is full when a part arrives. The part waits in
/// GlobalVars.partToRearrange; OK opens the craft menu with the part in its rearrange slot, so
/// room can be made for it there.
/// </summary>
public class PopUpRearrange : PopUpBase
{
    public tk2dTextMesh PartNameText;
    public GameObject OkButton;
    public GameObject ExitButton;

    public void ShowMenu(CraftDecorationPart part)
    {
        GlobalVars.Instance.partToRearrange = part;
        // The part is not in the grid yet; it stays hidden until the craft menu shows it.
        part.gameObject.SetActive(false);
        if (part.typePart != PartType.general)
        {
            PartNameText.text = Utils.FindDecorPartNameInLocKit("d" + part.decor_id + "_" + ((int)part.typePart + 1));
        }
        else
        {
            PartNameText.text = Utils.FindTextInDecorationsLocKit("gp" + ((int)part.rarity + 1));
        }
        ShowMenu();
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == OkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            CraftDialog craft = GlobalVars.Instance.popUpCraftDecorations;
            craft.ShowMenu(GlobalVars.Instance.partToRearrange, craft.grid.pageIndex);
        }
        else if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
    }
}
