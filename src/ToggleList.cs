using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A row of toggles of which one is on, e.g. the page markers under a paged list.
/// </summary>
public class ToggleList : MonoBehaviour
{
    public List<Toggle> toggles = new List<Toggle>();

    public void EnableToggle(int index)
    {
        for (int i = 0; i < toggles.Count; i++)
        {
            if (i == index)
            {
                toggles[i].EnableToggle();
            }
            else
            {
                toggles[i].DisableToggle();
            }
        }
    }
}
