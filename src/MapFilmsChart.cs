/*
 * Lists the player's map films and ten rival films in one column ranked by box office. ShowMenu
 * and AddFilmWithAnimation both call BuildRows, which destroys every row, rebuilds the rival films
 * through GetRivalFilms and lays out a new row for each film. AddFilmWithAnimation works only
 * while the chart is open. It then slides the new film's row from the bottom slot to its rank with
 * the MoveUp coroutine. The close button hides the chart through the shared tap message.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The map's box office chart: the player's released films together with the rival studios' films
/// for the current main office level, highest box office first. A newly released film climbs to
/// its place while its box office counts up.
/// </summary>
public class MapFilmsChart : MonoBehaviour
{
    public GameObject CloseButton;
    public GameObject ChartItemPrefab;
    public Transform ItemsParent;
    public tk2dUIScrollableArea ScrollArea;

    /// <summary>
    /// Row i sits at y = -100 * i, so the fourth row (i = 3) is at -300; the scroll length uses the
    /// same step.
    /// </summary>
    private const int RowHeight = 100;
    /// <summary>
    /// Hidden rival film objects from the last rebuild, kept so the next rebuild can destroy them
    /// first.
    /// </summary>
    private readonly List<FilmItem> _rivalFilms = new List<FilmItem>();

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        if (go == CloseButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            gameObject.SetActive(false);
        }
    }

    public void ShowMenu()
    {
        Messenger<string>.Broadcast("Make a noise", "acceptButton");
        gameObject.SetActive(true);
        BuildRows();
    }

    /// <summary>
    /// Shows a film just released (already among the map's films) moving up from the bottom of an
    /// open chart to its place; a closed chart shows it at its place next time.
    /// </summary>
    public void AddFilmWithAnimation(FilmItem film)
    {
        if (!gameObject.activeInHierarchy)
        {
            return;
        }

        List<MapChartItem> rows = BuildRows();
        // BuildRows has already put the film's row at its final rank, so that position becomes the
        // animation's end.
        MapChartItem row = rows.FirstOrDefault(t => t.film == film);
        if (row != null)
        {
            StartCoroutine(MoveUp(row, rows.Count - 1));
        }
    }

    private IEnumerator MoveUp(MapChartItem row, int fromIndex)
    {
        Vector3 end = row.transform.localPosition;
        // The row starts in the last slot: with 12 rows, at y = -1100.
        Vector3 start = new Vector3(end.x, -RowHeight * fromIndex, end.z);
        int boxOffice = row.film.budgetToTake;
        float t = 0f;
        row.isMoving = true;
        while (t < 1f)
        {
            t += Time.deltaTime;
            row.transform.localPosition = Vector3.Lerp(start, end, t);
            // The count grows with t: a box office of 5000 shows 2000 at t = 0.4.
            row.boxOfficeCount = (int)(boxOffice * Mathf.Clamp01(t));
            row.boxOffice.text = row.boxOfficeCount.ToString();
            yield return null;
        }
        // The last frame can take t past 1, so the final position and full count are set exactly
        // here.
        row.transform.localPosition = end;
        row.boxOfficeCount = boxOffice;
        row.boxOffice.text = boxOffice.ToString();
        row.isMoving = false;
    }

    private List<MapChartItem> BuildRows()
    {
        var oldRows = new List<Transform>();
        for (int i = 0; i < ItemsParent.childCount; i++)
        {
            oldRows.Add(ItemsParent.GetChild(i));
        }
        oldRows.ForEach(t => Destroy(t.gameObject));

        var films = new List<FilmItem>(GlobalVars.Instance.MapMenu.Films);
        films.AddRange(GetRivalFilms());
        // OrderByDescending is stable, so on equal box office the player's films stay ahead of
        // rival films.
        films = films.OrderByDescending(t => (int)t.budgetToTake).ToList();

        var rows = new List<MapChartItem>();
        for (int i = 0; i < films.Count; i++)
        {
            GameObject rowObject = Instantiate(ChartItemPrefab);
            rowObject.SetActive(true);
            rowObject.transform.parent = ItemsParent;
            rowObject.transform.localPosition = new Vector3(0, -RowHeight * i, -1);
            rowObject.transform.localScale = Vector3.one;
            MapChartItem row = rowObject.GetComponent<MapChartItem>();
            // Ranks start at 1, one more than the row index.
            row.SetParamsForFilm(films[i], i + 1, GameSessionController.StudioName);
            rows.Add(row);
        }

        // Five rows give 400. Zero or one row gives 1.
        ScrollArea.ContentLength = films.Count > 1 ? (films.Count - 1) * RowHeight : 1;
        return rows;
    }

    /// <summary>
    /// The ten rival films of the balance row for the main office level, made anew each time.
    /// </summary>
    private List<FilmItem> GetRivalFilms()
    {
        _rivalFilms.ForEach(t => Destroy(t.gameObject));
        _rivalFilms.Clear();

        RivalStudiosBalanceParams row = GlobalVars.Instance.rivalStudiosBalanceParams.FirstOrDefault(t => t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
        if (row == null)
        {
            // With no balance row for the level, the list is empty and the chart shows only the
            // player's films.
            return _rivalFilms;
        }

        int[,] films =
        {
            { row.Movie1StudioId, row.Movie1Revenue }, { row.Movie2StudioId, row.Movie2Revenue },
            { row.Movie3StudioId, row.Movie3Revenue }, { row.Movie4StudioId, row.Movie4Revenue },
            { row.Movie5StudioId, row.Movie5Revenue }, { row.Movie6StudioId, row.Movie6Revenue },
            { row.Movie7StudioId, row.Movie7Revenue }, { row.Movie8StudioId, row.Movie8Revenue },
            { row.Movie9StudioId, row.Movie9Revenue }, { row.Movie10StudioId, row.Movie10Revenue }
        };
        for (int i = 0; i < films.GetLength(0); i++)
        {
            var film = new GameObject(Utils.GetRandomScriptName()).AddComponent<FilmItem>();
            film.transform.parent = transform;
            // Rival films are inactive children of the chart and only carry a studio and a box
            // office for the rows.
            film.gameObject.SetActive(false);
            film.StudioId = (StudioNumber)films[i, 0];
            film.budgetToTake = films[i, 1];
            _rivalFilms.Add(film);
        }
        // The same list object is returned each time. BuildRows copies its items with AddRange
        // before the next call clears it.
        return _rivalFilms;
    }
}
