using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Casting for a hangar starts here: the finished scripts waiting to be shot, one plane each
/// showing the title; tapping one opens the shoot-film menu for the hangar with that script.
/// </summary>
public class PopUpCastingMenu : PopUpBase
{
    public GameObject ExitButton;
    public GameObject ScriptPlanePrefab;
    public Transform ScriptPlanesParent;
    public tk2dUIScrollableArea ScriptsScrollArea;
    public GameObject NoScriptsInfo;

    private const float PlaneHeight = 120f;

    private FilmMaking _hangar;
    private readonly Dictionary<GameObject, Scenario> _planes = new Dictionary<GameObject, Scenario>();

    /// <summary>
    /// script, when given, goes straight to the shoot-film menu; show opens this menu with the list.
    /// </summary>
    public void SetParams(FilmMaking hangar, Scenario script, bool show)
    {
        _hangar = hangar;
        if (script != null)
        {
            StartCasting(script);
            return;
        }
        if (show)
        {
            ShowMenu();
            FillScripts();
        }
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (_planes.ContainsKey(go))
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            StartCasting(_planes[go]);
        }
    }

    private void StartCasting(Scenario script)
    {
        CloseMenu();
        GlobalVars.Instance.popUpShootNewFilmMenu.ShowMenu(_hangar, script);
    }

    private void FillScripts()
    {
        foreach (GameObject plane in _planes.Keys)
        {
            Destroy(plane);
        }
        _planes.Clear();

        List<Scenario> scripts = GlobalVars.Instance.inventory.GetScenarios().Where(s => s.hangar == null).ToList();
        foreach (Scenario script in scripts)
        {
            GameObject plane = Instantiate(ScriptPlanePrefab);
            plane.transform.parent = ScriptPlanesParent;
            plane.transform.localScale = Vector3.one;
            plane.transform.localPosition = new Vector3(0f, -PlaneHeight * _planes.Count, -1f);
            plane.SetActive(true);
            plane.GetComponent<tk2dTextMesh>().text = Utils.RemoveSpecialCharacters(script.name);
            _planes.Add(plane, script);
        }
        NoScriptsInfo.SetActive(scripts.Count == 0);
        ScriptsScrollArea.ContentLength = PlaneHeight * scripts.Count;
    }
}
