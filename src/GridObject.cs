/*
 * Describes one item on the craft grid: its size in cells, its cell origin, and a label naming
 * where it sits (none, grid, slot or result slot).
 */
using UnityEngine;

public class GridObject : MonoBehaviour
{
    public static string PlaceNone = "None";
    public static string PlaceGrid = "Grid";
    public static string PlaceSlot = "Slot";
    public static string PlaceResultSlot = "ResultSlot";

    public Vector2 Size = new Vector2(1, 1);
    public Vector2 CellPos = new Vector2(0, 0);
    public string Place = PlaceNone;

    private bool moving = false;
    private CraftDialog craft;
    private GridCraft grid;

    /// <summary>
    /// The sum of width and height, floored; for example Size (2, 1) gives 3.
    /// </summary>
    public int GetSortOrder()
    {
        return Mathf.FloorToInt(Size.x + Size.y);
    }

    void Update()
    {
        
    }

    public bool IsMoving()
    {
        return moving;
    }

    /// <summary>
    /// Stores only the location label and sets the moving flag; calls made while moving are
    /// ignored, and move_target is not stored.
    /// </summary>
    public void Move(Vector2 move_target, string move_location)
    {
        if (IsMoving()) return;
        Place = move_location;
        moving = true;
    }
}
