using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The movie hub: one MovieHubPlane per production, in order the scripts being written (each busy
/// scriptwriters office), the scripts waiting or being shot, the films, and a plane to start a new
/// script. The planes handle their own buttons; the hub holds the windows they open.
/// </summary>
public class PopUpMovieHub : PopUpBase
{
    public GameObject ExitButton;
    public MovieHubPlane PlanePrefab;
    public Transform PlanesParent;
    public tk2dUIScrollableArea PlanesScrollArea;
    public PopUpSelectBuilding SelectBuilding;
    public PopUpDeleteScript popUpDeleteScript;
    public PopUpMovieHubFilmInfo popUpMovieHubFilmInfo;
    public GameObject NoVfxBuildingsInfo;
    public GameObject ErrorPlane;
    public tk2dTextMesh ErrorText;

    private const float PlaneWidth = 300f;

    private readonly List<MovieHubPlane> _planes = new List<MovieHubPlane>();

    public override void ShowMenu()
    {
        ShowMenu(null, false);
    }

    /// <summary>
    /// With releaseFilm the given film is released at once (through the cinema mini-game when it
    /// has not been played), and the hub closes after the release result.
    /// </summary>
    public void ShowMenu(FilmItem film, bool releaseFilm)
    {
        base.ShowMenu();
        // The new productions are seen: the hub button's counter goes.
        NotificationManager.Instance.ClearMovieHubValue();
        NoVfxBuildingsInfo.SetActive(false);
        ErrorPlane.SetActive(false);
        RefreshActivePlanes();

        if (film != null && releaseFilm)
        {
            MovieHubPlane plane = _planes.FirstOrDefault(p => p.filmItem == film);
            if (plane != null)
            {
                if ((bool)film.cinemaMiniGameDone)
                {
                    plane.Release(true);
                }
                else
                {
                    GlobalVars.Instance.popUpMiniGameCinema.ShowMenu(film, plane.Release, true);
                }
            }
        }
    }

    /// <summary>Builds the planes again from the offices and the inventory.</summary>
    public void RefreshActivePlanes()
    {
        foreach (MovieHubPlane plane in _planes)
        {
            Destroy(plane.gameObject);
        }
        _planes.Clear();

        foreach (Construct construct in GlobalVars.Instance.allConstructs.Where(c => c.type == BuildingType.scriptWrittersOffice))
        {
            ScriptersOfficeStage office = construct.GetComponentInChildren<ScriptersOfficeStage>();
            if (office != null && office.isStageBusy)
            {
                AddPlane().SetScriptingStart(office);
            }
        }
        foreach (Scenario scenario in GlobalVars.Instance.inventory.GetScenarios().ToList())
        {
            AddPlane().SetScript(scenario);
        }
        foreach (FilmItem film in GlobalVars.Instance.inventory.GetFilms().ToList())
        {
            AddPlane().SetFilm(film);
        }
        AddPlane().SetScriptingStart(null);

        PlanesScrollArea.ContentLength = PlaneWidth * _planes.Count;
    }

    public void ShowNoVfxBuildingsInfo()
    {
        NoVfxBuildingsInfo.SetActive(true);
    }

    public void ActivateErrorPlane(string text)
    {
        ErrorText.text = text;
        ErrorPlane.SetActive(true);
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == NoVfxBuildingsInfo || go == ErrorPlane)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            go.SetActive(false);
        }
    }

    private MovieHubPlane AddPlane()
    {
        MovieHubPlane plane = Instantiate(PlanePrefab);
        plane.transform.parent = PlanesParent;
        plane.transform.localScale = Vector3.one;
        plane.transform.localPosition = new Vector3(PlaneWidth * _planes.Count, 0f, -1f);
        plane.selectBuilding = SelectBuilding;
        plane.gameObject.SetActive(true);
        _planes.Add(plane);
        return plane;
    }
}
