/*
 * Sets up one genre button in the new-script popup: a demand label colored by level, and either
 * the selectable button or a locked panel naming the office level needed. The popup then flips the
 * button between its plain and selected looks while a genre pair is being built.
 */
using UnityEngine;

public class WriteNewScriptGenresInfo : MonoBehaviour
{
    public FilmGenres Genre;
    public tk2dTextMesh DemandText;
    public tk2dTextMesh SelectedButtonDemandText;
    public tk2dTextMesh ClosedGenreText;
    public GameObject GenreButton;
    public GameObject GenreSelectedButton;
    public GameObject GenreClosed;

    public void UpdateInfo(ScriptersOfficeStage office)
    {
        GenreButton.SetActive(false);
        GenreSelectedButton.SetActive(false);
        GenreClosed.SetActive(false);

        int demand = DemandManager.Instance.GetDemandValue(Genre);
        DemandText.text = Utils.FindTextInLocKit("menu_screen_demand") + " " + demand + "%";
        // Demand of 100 or more shows green, 80 to 99 white, 60 to 79 yellow, and anything lower
        // red; for example, 85 shows white.
        if (demand >= 100)
        {
            DemandText.color = Constants.ColorConstants.DemandGreenColor;
        }
        else if (demand >= 80)
        {
            DemandText.color = Constants.ColorConstants.WhiteColor;
        }
        else if (demand >= 60)
        {
            DemandText.color = Constants.ColorConstants.DemandYellowColor;
        }
        else
        {
            DemandText.color = Constants.ColorConstants.DemandRedColor;
        }

        SelectedButtonDemandText.text = DemandText.text;

        if (Utils.CheckIsFilmGenreAvailableAtOffice(Genre, office))
        {
            GenreButton.SetActive(true);
        }
        else
        {
            GenreClosed.SetActive(true);
            // The required level is the genre's position in the full list plus one, so the third
            // genre shows level 3.
            ClosedGenreText.text = Utils.FindTextInLocKit("menu_screen_lockedgenre") + " ^6" + Utils.FindTextInLocKit("menu_store_scenariooffice") + "^0 " + Utils.FindTextInLocKit("menu_contract_lvl") + " " + (Utils.GetAllGenres().IndexOf(Genre) + 1);
        }
    }

    public void SwitchToMultigenreMode()
    {
        GenreButton.SetActive(false);
        GenreSelectedButton.SetActive(true);
    }

    public void SwitchToOneGenreMode()
    {
        GenreButton.SetActive(true);
        GenreSelectedButton.SetActive(false);
    }
}
