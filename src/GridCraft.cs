/*
 * Tracks which cells of paged 10-by-6 craft grids are occupied and converts between cells and
 * positions. Each Grid page holds a boolean occupancy map and the objects placed on it, and
 * pageIndex selects the page most methods work on. Adding an object places it at 50 units per
 * cell, records it on the current page and marks every cell its Size covers; removal clears those
 * cells again using the object's stored CellPos. GetFreePlace moves pageIndex while it searches,
 * and ChangePage shows only the current page's objects.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Grid
{
    /// <summary>
    /// Objects placed on this page; AddObject checks the lists of all pages so that an object is
    /// never added twice.
    /// </summary>
    public List<GridObject> objects = new List<GridObject>();
    /// <summary>
    /// Occupancy indexed [x, y], true where some object covers the cell.
    /// </summary>
    public bool[,] map = new bool[10,6];
    public Vector2 size = new Vector2(10, 6);
}

public class GridCraft : MonoBehaviour 
{
    public GameObject[] Shapes;
    public GameObject[] Slots;

    public List<Grid> gridPages;
    public Transform GridPos;
    public int pageIndex;

    /// <summary>
    /// Bounds of the scan in GetFreePlace; CheckPlace checks separately against each page's own
    /// size.
    /// </summary>
    Vector2 size = new Vector2(10, 6);

    void Start ()
    {
    
    }

    void Update (){}

    /// <summary>
    /// Clears the occupancy of the current page only and leaves its objects list untouched.
    /// </summary>
    void ClearMap()
    {
        for (int i = 0; i < gridPages[pageIndex].size.x; i++)
        {
            for (int j = 0; j < gridPages[pageIndex].size.y; j++)
            {
                gridPages[pageIndex].map[i, j] = false;
            }
        }
    }

    /// <summary>
    /// Local offset of a cell, with x to the right and y downward; for example cell (2, 3) gives
    /// (100, -150, 0).
    /// </summary>
    public Vector3 CellToWorld(Vector2 cell)
    {
        float x = cell.x * 50;
        float y = cell.y * -50;
        return new Vector3(x, y);
    }

    /// <summary>
    /// Inverse of CellToWorld for world positions. The offset from GridPos is divided by the cell
    /// size scaled by screen height over base height, then rounded half away from zero; at scale 1,
    /// 75 units to the right gives 1.5, which rounds to column 2.
    /// </summary>
    public Vector2 WorldToCell(Vector3 world)
    {
        float _shapeScale = (float)Screen.height / Utils.GetBaseHeight();
        float x = (float)System.Math.Round((world.x - GridPos.position.x) / (50 * _shapeScale), System.MidpointRounding.AwayFromZero); 
        float y = -(float)System.Math.Round(((world.y - GridPos.position.y) / (50 * _shapeScale)), System.MidpointRounding.AwayFromZero);
        return new Vector2(x, y);
    }

    /// <summary>
    /// Negative origins are ignored. CellPos is stored before marking so that Take can later clear
    /// the same cells, and covered cells past the page edge are skipped.
    /// </summary>
    public void Put(GridObject obj, Vector2 place)
    {
        if (place.x < 0 || place.y < 0) return;
        obj.CellPos.x = place.x;
        obj.CellPos.y = place.y;
        int xx = 0;
        int yy = 0;
        for (int i = 0; i < obj.Size.x; i++)
        {
            for (int j = 0; j < obj.Size.y; j++)
            {
                xx = (int)place.x + i;
                yy = (int)place.y + j;
                if (xx >= 0 && xx < gridPages[pageIndex].size.x && yy >= 0 && yy < gridPages[pageIndex].size.y)
                {
                    gridPages[pageIndex].map[xx, yy] = true;
                }
            }
        }
    }

    /// <summary>
    /// Reverse of Put on an explicit page, which may differ from pageIndex, using the object's
    /// stored CellPos.
    /// </summary>
    public void Take(GridObject obj, int gridPage)
    {
        Debug.Log(obj.CellPos.x + " " + obj.CellPos.y);
        if (obj.CellPos.x < 0 || obj.CellPos.y < 0) return;
        int xx, yy;
        for (int i = 0; i < obj.Size.x; i++)
        {
            for (int j = 0; j < obj.Size.y; j++)
            {
                xx = (int)obj.CellPos.x + i;
                yy = (int)obj.CellPos.y + j;
                if (xx >= 0 && xx < gridPages[gridPage].size.x && yy >= 0 && yy < gridPages[gridPage].size.y)
                {
                    gridPages[gridPage].map[xx, yy] = false;
                }
            }
        }
    }

	/// <summary>
	/// Returns false and leaves the object unplaced when no page has room. GetFreePlace moves
	/// pageIndex, so comparing the page before and after hides an object placed on a page other
	/// than the one displayed; pageIndex then stays on that page.
	/// </summary>
	public bool AddObjectToFirstFreePlace( GridObject obj, bool withMove = false )
	{
		int oldPageIndex = pageIndex;
		Vector2 pos = GetFreePlace( obj );
		if( pos.x > -1 )
		{
			AddObject( obj, pos, withMove );
			if( oldPageIndex != pageIndex )
			{
				obj.gameObject.SetActive( false );
			}
			return true;
		}
		return false;
	}


    /// <summary>
    /// Scans the pages in order, and within each page row by row from the top and left to right,
    /// returning the first origin that fits. pageIndex is set to each page as it is scanned, so it
    /// ends on the page where a place was found, or on the last page when the result is (-1, -1).
    /// </summary>
    public Vector2 GetFreePlace( GridObject obj )
	{
		for( int num = 0 ; num < gridPages.Count ; num++ )
		{
			pageIndex = num;
		    for (int cy = 0; cy < size.y; cy++)
		    {
		        for (int cx = 0; cx < size.x; cx++)
		        {
		            Vector2 place = new Vector2(cx, cy);
		            if (CheckPlace(obj, place))
		            {
		                return place;
		            }
		        }
		    }
		}

	    print("HAVE NO PLACE");
	    return new Vector2(-1,-1);
	}

    /// <summary>
    /// True only when every cell of the object's Size starting at place lies inside the current
    /// page and is free; for example a 2×2 object at (9, 0) on a 10-wide page fails because column
    /// 10 is outside.
    /// </summary>
    public bool CheckPlace(GridObject obj, Vector2 place)
    {
        if (obj == null) return false;
        if (place.x < 0 || place.x >= gridPages[pageIndex].size.x)
        {
            return false;
        }
		if( place.y < 0 || place.y >= gridPages[pageIndex].size.y )
        {
            return false;
        }
        for (int i = 0; i < obj.Size.x; i++)
        {
            for (int j = 0; j < obj.Size.y; j++)
            {
                var xx = (int)place.x + i;
                var yy = (int)place.y + j;
                if (xx >= 0 && xx < gridPages[pageIndex].size.x && yy >= 0 && yy < gridPages[pageIndex].size.y)
                {
                    if (gridPages[pageIndex].map[xx, yy])
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// The object moves at once to z -50, or through Move with the PlaceGrid label when withMove is
    /// set. Only an object not listed on any page is added to the current page and marked in the
    /// map; an object already listed keeps its old marked cells, yet its CellPos is still
    /// overwritten below.
    /// </summary>
    public void AddObject(GridObject obj, Vector2 place, bool withMove = false)
    {
        if (obj == null) return;
        Vector2 realPos = CellToWorld(place);
        if (!withMove)
        {
            obj.transform.localPosition = new Vector3(realPos.x, realPos.y, -50);
        }
        else
        {
            obj.Move(new Vector2(realPos.x, realPos.y), GridObject.PlaceGrid);
        }

        var cont = false;
        for (var i = 0; i < gridPages.Count; i++)
        {
            // Find returns null when the object is absent, which tests as false here.
            if (gridPages[i].objects.Find(t => t == obj))
            {
                cont = true;
                break;
            }
        }
        if (!cont)
        {
			gridPages[pageIndex].objects.Add( obj );
			Put( obj, place );
            obj.CellPos.x = place.x;
            obj.CellPos.y = place.y;
        }
        obj.CellPos.x = place.x;
        obj.CellPos.y = place.y;
    }

    /// <summary>
    /// Removes the object from each page that lists it and clears its cells on that page; the break
    /// is needed because the list was just changed.
    /// </summary>
    public void RemoveObject(GridObject obj)
    {
        if (obj == null) return;
        for (var page = 0; page < gridPages.Count; page++)
        {
            for (int i = 0; i < gridPages[page].objects.Count; i++)
            {
                if (gridPages[page].objects[i] == obj)
                {
                    gridPages[page].objects.Remove(obj);
                    Take(obj, page);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Resets every page's map and objects list and returns to page 0; the objects themselves are
    /// not destroyed.
    /// </summary>
    public void ClearGrid()
    {
        for (var i = 0; i < gridPages.Count; i++)
        {
            for (int j = 0; j < gridPages[i].size.x; j++)
            {
                for (int k = 0; k < gridPages[i].size.y; k++)
                {
                    gridPages[i].map[j, k] = false;
                }
            }
            gridPages[i].objects.Clear();
        }
        pageIndex = 0;
    }

    /// <summary>
    /// A negative ind steps back one page and any other value steps forward. Going back from the
    /// first page does nothing, and going forward from the last page shows the buy-page button
    /// instead. After a move, each object is active only if it belongs to the new page.
    /// </summary>
    public void ChangePage(int ind)
    {
        if (ind < 0)
        {
            if (pageIndex - 1 >= 0)
            {
                pageIndex -= 1;
            }
            else
            {
                return;
            }
        }
        else
        {
            if (pageIndex + 1 < gridPages.Count)
            {
                pageIndex += 1;
            }
            else
            {
                GlobalVars.Instance.popUpCraftDecorations.buyPageButton.SetActive(true);
                return;
            }
        }
        for (int i = 0; i < gridPages.Count; i++)
        {
            for (int j = 0; j < gridPages[i].objects.Count; j++)
            {
                gridPages[i].objects[j].gameObject.SetActive(i == pageIndex);
            }
        }
    }
}
