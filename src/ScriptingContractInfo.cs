/*
 * Fills a contract summary: the localized genre name, the one genre image whose list position
 * matches the genre's position in the full genre list, and the star bar.
 */
using UnityEngine;

public class ScriptingContractInfo : MonoBehaviour
{
    public tk2dTextMesh GenreNameText;
    public System.Collections.Generic.List<GameObject> GenreImagesList;
    public ProgressBarStars SkillsProgressBar;

    public void SetParams(FilmGenres contractGenre, int stars)
    {
        GenreNameText.text = Utils.FindTextInLocKit("global_genres_"+contractGenre.ToString().ToLower());
        foreach (var genreImage in GenreImagesList)
        {
            genreImage.SetActive(Utils.GetAllGenres().IndexOf(contractGenre) == GenreImagesList.IndexOf(genreImage));
        }
        SkillsProgressBar.SetStars(stars, false);
    }
}
