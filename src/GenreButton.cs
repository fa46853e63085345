/*
 * Drives one genre button. SetAvailability gives it either an unlocked look, with the genre name
 * and demand percentage, or a locked look that names the required office and level. The demand
 * value comes from DemandManager and is colored by thresholds. Every refresh clears the highlight
 * that Select and Deselect toggle.
 */
using UnityEngine;

public class GenreButton : MonoBehaviour
{
    public FilmGenres genre;
    private GetTextFromFile textControl;
    public tk2dSprite icon;
    public MeshRenderer selected;
    public tk2dTextMesh demandValueText;
    public tk2dTextMesh officeNeedsText;
    public tk2dTextMesh genreText;
    /// <summary>
    /// Level shown in the locked message; in this file it is only displayed, never compared.
    /// </summary>
    public int lvlToOpen;
    
    void Start()
    {
        textControl = GetComponentInChildren<GetTextFromFile>();
    }
    
    public void SetAvailability(bool b)
    {
        if (b)
        {
            // Start may not have run yet when this is called, so the child text component is
            // looked up again here.
            if (textControl == null)
            {
                textControl = GetComponentInChildren<GetTextFromFile>();
            }

            textControl.enabled = true;

            icon.color = (Color)Constants.ColorConstants.ButtonEnoughValueColor;

            GetComponent<Collider>().enabled = true;

            officeNeedsText.gameObject.SetActive(false);
            genreText.gameObject.SetActive(true);
            demandValueText.gameObject.SetActive(true);
        }
        else
        {
            genreText.gameObject.SetActive(false);
            officeNeedsText.gameObject.SetActive(true); 
            demandValueText.gameObject.SetActive(false);
            
            officeNeedsText.text = Utils.FindTextInLocKit("menu_screen_lockedgenre") + "\n" + "^6" + Utils.FindTextInLocKit("menu_store_scenariooffice") + "^0" +
                                    "\n" + Utils.FindTextInLocKit("menu_contract_lvl") + " " + lvlToOpen;
            icon.color = Color.black;
            // Turning the collider off stops raycasts from hitting the locked button.
            GetComponent<Collider>().enabled = false;
        }

        // Demand text is filled in both branches, even though it is hidden while locked.
        int demValue = DemandManager.Instance.GetDemandValue(genre);

        demandValueText.text = demValue + "%";

        // Example: 75 fails the 80 check and passes the 60 check, so it is yellow; 59 falls
        // through to red.
        if (demValue >= 80)
        {
            demandValueText.color = (Color)Constants.ColorConstants.DemandGreenColor;
        }
        else if (demValue >= 60)
        {
            demandValueText.color = (Color)Constants.ColorConstants.DemandYellowColor;
        }
        else
        {
            demandValueText.color = (Color)Constants.ColorConstants.DemandRedColor;
        }

        Deselect();
    }

    public void Select()
    {
        selected.enabled = true;
    }

    public void Deselect()
    {
        selected.enabled = false;
    }
}
