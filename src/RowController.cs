/*
 * Shows a random subset of a row's viewer components, keeps the shown ones in a list, and forwards
 * a display mode only to those; HideViewers hides the whole row and empties that list.
 */
using System.Collections.Generic;
using UnityEngine;

public class RowController : MonoBehaviour
{
    public List<ViewerComponent> ViewersList;

    private List<ViewerComponent> _activeViewers = new List<ViewerComponent>();

    public List<ViewerComponent> ActiveViewers
    {
        get { return _activeViewers; }
    }

    public void HideViewers()
    {
        foreach (var viewer in ViewersList)
        {
            viewer.HideViewer();
        }

        _activeViewers.Clear();
    }

    public void ShowRandomViewers(int count)
    {
        // Draws without replacement: each pick removes its index, so no viewer is shown twice, and
        // a count larger than the row stops once every index is used.
        var viewersIndex = new List<int>();

        for (var i = 0; i < ViewersList.Count; i++)
        {
            viewersIndex.Add(i);
        }

        for (var i = 0; i < count && viewersIndex.Count > 0; i++)
        {
            var randomInt = Helper.Random.Next(0, viewersIndex.Count);
            var viewerIndex = viewersIndex[randomInt];
            ViewersList[viewerIndex].ShowRandomViewer();
            _activeViewers.Add(ViewersList[viewerIndex]);

            viewersIndex.RemoveAt(randomInt);
        }
    }

    public void SetParams(CinemaViewerMode mode)
    {
        foreach (var viewer in _activeViewers)
        {
            viewer.SetParams(mode);
        }
    }
}
