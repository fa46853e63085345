/*
 * Shows how well a decoration suits one film genre by setting a localized fit label on the text
 * mesh, colored red for a bad fit and green for a good fit.
 */
using UnityEngine;

class DecorationGenreInfo : MonoBehaviour
{
    public FilmGenres Genre;
    public tk2dTextMesh ResultText;
    /// <summary>
    /// Expects -1, 0 or 1; any other value, such as the -5 that SetFits passes when no fit is
    /// recorded, shows the no-fit label.
    /// </summary>
    public void SetParams(int resultFit)
    {
        if (resultFit == -1)
        {
            ResultText.text = Utils.FindTextInLocKit("menu_casting_badfit");
            ResultText.color = Constants.ColorConstants.CatalogueRedColor;
        }
        else if (resultFit == 0)
        {
            ResultText.text = Utils.FindTextInLocKit("menu_casting_nutralfit");
        }
        else if (resultFit == 1)
        {
            ResultText.text = Utils.FindTextInLocKit("menu_casting_goodfit");
            ResultText.color = Constants.ColorConstants.CatalogueGreenColor;
        }
        else
        {
            ResultText.text = Utils.FindTextInLocKit("menu_casting_nofit");
        }
    }
}
