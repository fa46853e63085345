/*
 * On Start, replaces this item's bonuses with the global params entry of the same type; the last
 * match wins, and with no match it keeps its own.
 */
using UnityEngine;

public class StaffInventoryItem : MonoBehaviour
{
  public BonusParams bonuses;

  // Use this for initialization
  void Start()
  {
    foreach (var b in GlobalVars.Instance.staffInventoryParams)
    {
      if (b.type == bonuses.type)
      {
        bonuses = b;
      }
    }
  }
}
