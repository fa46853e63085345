/*
 * Counts down the timed bonus items in a staff member's slots each frame. While an item's timer
 * runs, it asks the sibling FilmStaff to recompute bonuses, and it destroys the item when time is
 * up. It also shows the locked or empty icon for each slot.
 */
using System.Collections.Generic;
using UnityEngine;

public class StaffInventory : MonoBehaviour
{
  public List<StaffInventoryItemParams> items;

  FilmStaff filmStaff;

  void Awake()
  {
    filmStaff = GetComponent<FilmStaff>();
  }

  void Start()
  {

  }

  // Update is called once per frame
  void Update()
  {
    foreach (var it in items)
    {
      if (it.item != null && it.isSlotOpen)
      {
        // A positive useTime counts down by frame time, and -1 marks an item that never expires.
        // Any other value at or below zero removes the item on this frame, after the bonuses are
        // recomputed.
        if (it.item.bonuses.useTime > 0f)
        {
          it.item.bonuses.useTime -= Time.deltaTime;
          filmStaff.ChangeBonuses();
        }
        else if (it.item.bonuses.useTime == -1f)
        {
        }
        else if (it.item.bonuses.useTime <= 0f)
        {
          filmStaff.ChangeBonuses();
          Destroy(it.item.gameObject);
          it.item = null;
        }
        it.lockedSlotIcon.enabled = false;
        it.emptySlotIcon.enabled = false;
      }
      else if (!it.isSlotOpen)
      {
        it.lockedSlotIcon.enabled = true;
        it.emptySlotIcon.enabled = false;
      }
      else if (it.item == null)
      {
        it.lockedSlotIcon.enabled = false;
        it.emptySlotIcon.enabled = true;
      }
    }
  }
}
