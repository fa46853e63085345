using UnityEngine;

/// <summary>
/// One slot of a crew member's inventory (StaffInventory.items): the bonus item in it, if any, whether
/// the slot is open, and the icons of a locked and of an empty slot, shown by StaffInventory.
/// </summary>
public class StaffInventoryItemParams : MonoBehaviour
{
    public StaffInventoryItem item;
    public bool isSlotOpen;
    public Renderer lockedSlotIcon;
    public Renderer emptySlotIcon;
}
