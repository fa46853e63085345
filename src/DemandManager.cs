/*
 * Tracks audience demand per film genre in GlobalVars.demandsDictionary, clamped to 50–100 when a
 * film releases or demand is boosted. It also counts releases per genre. GetDemandValue reports a
 * fixed 200 for genres other than None and Drama until five films in that genre are recorded.
 * Releasing a film lowers demand for its genres and raises it for all others. The coefficient
 * getters divide demand by 100 for use elsewhere.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

internal class DemandManager : MonoBehaviour
{
    private const int FilmsCountForStartDemand = 5;
    private const int StartDemand = 200;

    public void Awake()
    {
        // Other classes reach the manager through this static Instance, which stays null until
        // Awake runs.
        Instance = this;
        List<FilmGenres> genres = (Enum.GetValues(typeof(FilmGenres)) as IEnumerable<FilmGenres>).ToList();
        // Every genre except None gets a starting demand of 100. Values already loaded are kept.
        genres.Remove(FilmGenres.None);
        foreach (FilmGenres genre in genres)
        {
            if (!GlobalVars.Instance.demandsDictionary.ContainsKey(genre))
            {
                GlobalVars.Instance.demandsDictionary.Add(genre, 100);
            }
        }
    }

    public void ChangeDemandValues(FilmGenres genre, List<FilmGenres> multigenres)
    {
        // First throws if no balance entry matches the current main office level.
        DemandBalanceParams demandParams = GlobalVars.Instance.demandBalanceParams.First(t => t.MainOfficeLevel == GlobalVars.Instance.MainOfficeLevel);
        int upCoef = demandParams.UpCoef;
        int downCoef = demandParams.DownCoef;
        // Keys are copied to a list because values are written while iterating.
        foreach (FilmGenres filmGenre in GlobalVars.Instance.demandsDictionary.Keys.ToList())
        {
            if (filmGenre == genre && multigenres.Count == 0)
            {
                if (GlobalVars.Instance.demandsDictionary[filmGenre] > 50)
                {
                    Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_movie_demand").Replace("%genrename%", Utils.FindTextInLocKit("global_genres_" + genre.ToString().ToLower())));
                }
                // Release counts are updated only after this loop, so the count before this film
                // decides the case. While GetDemandValue still returns 200 for the genre, the
                // stored value isn't lowered.
                if (GetDemandValue(filmGenre) != StartDemand)
                {
                    GlobalVars.Instance.demandsDictionary[filmGenre] -= downCoef;
                }
            }
            else if (multigenres.Contains(filmGenre))
            {
                if (GlobalVars.Instance.demandsDictionary[multigenres.Find(t => t == filmGenre)] > 50)
                {
                    Messenger<string>.Broadcast("Send notification", Utils.FindTextInLocKit("notif_movie_demand").Replace("%genrename%", Utils.FindTextInLocKit("global_genres_" + filmGenre.ToString().ToLower())));
                }
                if (GetDemandValue(filmGenre) != StartDemand)
                {
                    // Each genre of a multigenre film loses half the coefficient, rounded down by
                    // integer division: 15 gives 7.
                    GlobalVars.Instance.demandsDictionary[filmGenre] -= downCoef / 2;
                }
            }
            else
            {
                // Genres not in this film gain upCoef. A single-genre value set to 60 with
                // downCoef 20 falls to 40 and is raised back to 50 by the clamp below.
                GlobalVars.Instance.demandsDictionary[filmGenre] += upCoef;
            }
            if (GlobalVars.Instance.demandsDictionary[filmGenre] < 50)
            {
                GlobalVars.Instance.demandsDictionary[filmGenre] = 50;
            }
            if (GlobalVars.Instance.demandsDictionary[filmGenre] > 100)
            {
                GlobalVars.Instance.demandsDictionary[filmGenre] = 100;
            }
        }
        // A multigenre release counts once for each listed genre and not for the genre argument.
        if (multigenres.Count > 0)
        {
            for (int i = 0; i < multigenres.Count; i++)
            {
                if (GlobalVars.Instance.ReleasedFilmsInGenresDictionary.ContainsKey(multigenres[i]))
                {
                    GlobalVars.Instance.ReleasedFilmsInGenresDictionary[multigenres[i]]++;
                }
                else
                {
                    GlobalVars.Instance.ReleasedFilmsInGenresDictionary.Add(multigenres[i], 1);
                }
            }
        }
        else if (GlobalVars.Instance.ReleasedFilmsInGenresDictionary.ContainsKey(genre))
        {
            GlobalVars.Instance.ReleasedFilmsInGenresDictionary[genre]++;
        }
        else
        {
            GlobalVars.Instance.ReleasedFilmsInGenresDictionary.Add(genre, 1);
        }
    }

    public float GetDemandCoef(FilmGenres genre, List<FilmGenres> multigenres)
    {
        if (multigenres.Count == 0)
        {
            return GetDemandValue(genre) / 100f;
        }
        // Averages only the first two multigenres, so the list needs at least two entries. Demands
        // of 200 and 80 give (2.0 + 0.8) / 2 = 1.4.
        return (GetDemandValue(multigenres[0]) / 100f + GetDemandValue(multigenres[1]) / 100f) / 2f;
    }

    public int GetDemandValue(FilmGenres genre)
    {
        if (GlobalVars.Instance.ReleasedFilmsInGenresDictionary.ContainsKey(genre))
        {
            // The 200 override only applies below FilmsCountForStartDemand releases. None and
            // Drama always return their stored value.
            if (GlobalVars.Instance.ReleasedFilmsInGenresDictionary[genre] < FilmsCountForStartDemand && genre != FilmGenres.None && genre != FilmGenres.Drama)
            {
                return StartDemand;
            }
            return GlobalVars.Instance.demandsDictionary[genre];
        }
        if (genre == FilmGenres.None || genre == FilmGenres.Drama)
        {
            return GlobalVars.Instance.demandsDictionary[genre];
        }
        return StartDemand;
    }

    public int GetDemandValueForMultigenres(List<FilmGenres> multigenres)
    {
        // Integer average of the first two genres: 200 and 75 give 137.
        return (GetDemandValue(multigenres[0]) + GetDemandValue(multigenres[1])) / 2;
    }

    public void IncreaseDemand(FilmGenres filmGenre)
    {
        // Adds the balance boost, capped at 100. The multigenre overload adds half of it, rounded
        // down, to each of the first two genres.
        GlobalVars.Instance.demandsDictionary[filmGenre] += GlobalVars.Instance.globalVarsBalanceParams.DemandBoostCoeff;
        if (GlobalVars.Instance.demandsDictionary[filmGenre] > 100)
        {
            GlobalVars.Instance.demandsDictionary[filmGenre] = 100;
        }
    }

    public void IncreaseDemand(List<FilmGenres> multigenres)
    {
        GlobalVars.Instance.demandsDictionary[multigenres[0]] += GlobalVars.Instance.globalVarsBalanceParams.DemandBoostCoeff / 2;
        if (GlobalVars.Instance.demandsDictionary[multigenres[0]] > 100)
        {
            GlobalVars.Instance.demandsDictionary[multigenres[0]] = 100;
        }
        GlobalVars.Instance.demandsDictionary[multigenres[1]] += GlobalVars.Instance.globalVarsBalanceParams.DemandBoostCoeff / 2;
        if (GlobalVars.Instance.demandsDictionary[multigenres[1]] > 100)
        {
            GlobalVars.Instance.demandsDictionary[multigenres[1]] = 100;
        }
    }

    public static DemandManager Instance { get; private set; }
}
