/*
 * Fills a billboard with content from a recently released film. ShowBillboard picks, at random,
 * one of the five most recent released films (or fewer if there are fewer), then picks one of that
 * film's scene decorations at random. It sets the decoration sprite and the film name, then places
 * shuffled costumes for that decoration under each costume parent. InstantiateCostume looks
 * through every costume set for a costume with the given name and places a clone under the parent.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Billboard : MonoBehaviour
{
    public tk2dSprite DecorationSprite;
    public tk2dTextMesh FilmNameText;
    public List<GameObject> CostumesParentsList;

    public void ShowBillboard()
    {
        gameObject.SetActive(true);

        var filmsToShow = new List<FilmItem>();
        var readyDistrFilms = Utils.GetReleasedFilms();

        // With no released films the billboard stays active, but its sprite, text and costumes
        // keep whatever they showed before.
        if (!readyDistrFilms.Any())
        {
            return;
        }

        if (readyDistrFilms.Count > 5)
        {
            // Walks backwards over the last five entries; for example, with 8 films it takes
            // indices 7, 6, 5, 4 and 3.
            for (int i = readyDistrFilms.Count - 1; i >= readyDistrFilms.Count - 5; i--)
            {
                filmsToShow.Add(readyDistrFilms[i]);
            }
        }
        else
        {
            filmsToShow.AddRange(readyDistrFilms);
        }

        var filmToShow = filmsToShow[Helper.Random.Next(0, filmsToShow.Count)];
        var decorationId = filmToShow.scenesToCast[Helper.Random.Next(0, filmToShow.scenesToCast.Count)];

        DecorationSprite.SetSprite(Utils.GetDecorationSpriteCode(decorationId));
        FilmNameText.text = filmToShow.name;

        // Expects a costume entry for every decoration id, since First throws
        // InvalidOperationException when none matches.
        var costumesForFilm = GlobalVars.Instance.costumes.First(t => t.decor_id == decorationId);

        var allCostumes = costumesForFilm.male.ToList();

        allCostumes.AddRange(costumesForFilm.female);

        Utils.Shuffle(allCostumes);
        for (int i = 0; i < CostumesParentsList.Count; i++)
        {
            Utils.ClearChilds(CostumesParentsList[i].transform);
        }

        // Gives the i-th shuffled costume to the i-th parent, which needs at least as many male
        // plus female costumes as there are parents.
        for (int i = 0; i < CostumesParentsList.Count; i++)
        {
            InstantiateCostume(CostumesParentsList[i], allCostumes[i].name);
        }
    }

    private void InstantiateCostume(GameObject parent, string costumeName)
    {
        GameObject sprite = null;

        foreach (var costume in GlobalVars.Instance.costumes)
        {
            var allCostumes = costume.male.ToList();

            allCostumes.AddRange(costume.female);

            foreach (var costum in allCostumes)
            {
                if (costum.name == costumeName)
                {
                    sprite = Instantiate(costum);
                    sprite.name = costum.name;
                    // This break leaves only the inner loop; the null check below then stops the
                    // outer loop at the first match.
                    break;
                }
            }

            if (sprite != null)
            {
                break;
            }
        }

        sprite.SetActive(true);

        sprite.transform.parent = parent.transform;
        sprite.transform.localPosition = new Vector3(0, 0, -10);
        sprite.transform.localScale = new Vector3(1, 1, 1);
        // Puts the clone on the same layer as its new parent.
        sprite.layer = sprite.transform.parent.gameObject.layer;
    }
}
