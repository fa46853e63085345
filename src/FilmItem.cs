using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A shot film in the inventory: its qualities, revenue and its modifiers from marketing, VFX and
/// decorations, the crew who made it, and after release the revenue split that pays out over time.
/// The object's name is the film title; icon is its row in the film lists.
/// </summary>
public class FilmItem : MonoBehaviour
{
    public ObscuredInt id;
    public FilmGenres genre;
    public List<FilmGenres> multigenres = new List<FilmGenres>();
    public FilmOrCharacterTier FilmTier;
    public StudioNumber StudioId = StudioNumber.none;

    public ObscuredInt story;
    public ObscuredInt acting;
    public ObscuredInt direction;
    public ObscuredInt cinematography;
    public ObscuredInt actorsCount;
    public string actorName;
    public string directorName;
    /// <summary>Ids of the cast: actors, director and cameraman.</summary>
    public List<int> CharactersIdsList = new List<int>();
    /// <summary>Ids of the screenwriters and VFX staff.</summary>
    public List<int> ExtraCharactersIdsList = new List<int>();
    /// <summary>Decoration ids of the scenes.</summary>
    public List<int> scenesToCast = new List<int>();

    public ObscuredInt budget;
    public ObscuredInt budgetToTake;
    public ObscuredInt budgetToTakeOnlyFromCrew;
    public ObscuredFloat budgetTaken;
    public ObscuredInt movieMagicToTake;
    public ObscuredFloat budgetToTakeModificator = 1f;
    public ObscuredFloat budgetToTakeDecorationsModificator = 1f;
    public ObscuredFloat budgetToTakePrCardsModificator;
    public ObscuredFloat budgetToTakeVfxCardsModificator;
    public ObscuredFloat movieMagicToTakeModificator = 1f;
    public ObscuredInt famePointsBonus;
    public ObscuredInt famePointsBonusInPercents;
    public int stinkyRating;

    public ObscuredInt scriptingDurationTimeInSeconds;
    public ObscuredInt filmingDurationTimeInSeconds;

    public bool busy;
    public bool released;
    public bool doneMarketing;
    public bool doneVFX;
    public bool goodVfx;
    public ObscuredBool cinemaMiniGameDone;
    public List<int> usedMarketingCardsList = new List<int>();
    public List<int> usedVfxCardsList = new List<int>();
    /// <summary>The post-production office working on the film, or null.</summary>
    public PostProdOfficeStage vfxOffice;

    public ObscuredInt SplitRevenue;
    public ObscuredInt SplitRevenueTimeInSeconds;
    public ObscuredFloat splitRevenueTimeInSecondsRemaining;

    public GameObject icon;
    /// <summary>"filmInfo": the tappable part of the row; its ParentInfo leads back to this film.</summary>
    public GameObject filmInfo;
    public tk2dTextMesh nameMesh;
    public tk2dTextMesh genreMesh;

    /// <summary>The genre's name, as the "global_genres_" texts are keyed.</summary>
    public string GetGenres()
    {
        return genre.ToString();
    }

    /// <summary>
    /// Starts the revenue split of the film's tier: MaxProfitInPercents of the revenue, paid over
    /// MaxTimeInSec.
    /// </summary>
    public void SetStartSplitRevenueParams()
    {
        RevenueSplitBalanceParams row = GlobalVars.Instance.revenueSplitBalanceParams.First(t => t.FilmTier == FilmTier);
        SplitRevenue = budgetToTake * row.MaxProfitInPercents / 100;
        SplitRevenueTimeInSeconds = row.MaxTimeInSec;
        splitRevenueTimeInSecondsRemaining = row.MaxTimeInSec;
    }

    /// <summary>Redraws the film's row for a list.</summary>
    public void RefreshInfo()
    {
        filmInfo.name = "filmInfo";
        filmInfo.transform.parent = icon.transform;
        filmInfo.GetComponent<ParentInfo>().parent = transform;
        nameMesh.text = name;
        genreMesh.text = multigenres.Count > 0
            ? string.Join(" / ", multigenres.Select(t => Utils.FindTextInLocKit("global_genres_" + t.ToString().ToLower())).ToArray())
            : Utils.FindTextInLocKit("global_genres_" + genre.ToString().ToLower());
    }

    /// <summary>Takes the row back from a list and hides it.</summary>
    public void TakeCharInfoBack()
    {
        icon.transform.parent = transform;
        icon.SetActive(false);
    }
}
