/*
 * Fills one shared info card for either a VFX item or a marketing card, chosen by which method is
 * called with the item id. Each method shows its own sub-panel and hides the other, looks up the
 * item's balance entry in GlobalVars by Id, and writes the effect line, name and description from
 * the localisation kit into the same text meshes.
 */
using UnityEngine;

public class MovieHubFilmInfoCard : MonoBehaviour
{
    public GameObject vfxCard;
    public GameObject marketingCard;
    public tk2dTextMesh cardName;
    public tk2dSprite marketingCardIcon;
    public tk2dSprite vfxCardIcon;
    public ProgressBarStars progressBarStars;
    public tk2dTextMesh effectMesh;
    public tk2dTextMesh descriptionMesh;

    public tk2dSprite marketingRibbon;
    

    public void SetParamsForVfxCard(int id)
    {
        gameObject.SetActive(true);
        vfxCard.SetActive(true);
        marketingCard.SetActive(false);
        string vfxName = "vfx_";
        // Ids 1 to 9 map to three groups of three; for example id 5 gives "vfx_2_2". Ids outside
        // that range leave the name as "vfx_".
        if (id > 0 && id < 4)
        {
            vfxName += "1_" + id;
        }
        else if (id > 3 && id < 7)
        {
            vfxName += "2_" + (id - 3);
        }
        else if (id > 6 && id < 10)
        {
            vfxName += "3_" + (id - 6);
        }
        vfxCardIcon.SetSprite(vfxName);

        VfxBalanceParams currenParams = GlobalVars.Instance.vfxBalanceParams.Find(t => t.Id == id);
        // The build level needed to open the card is cast to int before being shown as stars.
        progressBarStars.SetStars((int)currenParams.BuildLevelToOpenCard, false);
        // The effect line lists the money and movie-magic bonuses that are above zero; if neither
        // is, effectMesh keeps whatever the previously shown card wrote.
        if (currenParams.RevDoll > 0 && currenParams.RevMovieMagic > 0)
        {
            effectMesh.text = "+" + currenParams.RevDoll + "%" + Utils.FindTextInLocKit("menu_vfx_effect_money") +
                              "\n+" + currenParams.RevMovieMagic + "%" + Utils.FindTextInLocKit("menu_vfx_effect_mm");
        }
        else if (currenParams.RevDoll > 0)
        {
            effectMesh.text = "+" + currenParams.RevDoll + "%" + Utils.FindTextInLocKit("menu_vfx_effect_money");
        }
        else if (currenParams.RevMovieMagic > 0)
        {
            effectMesh.text = "+" + currenParams.RevMovieMagic + "%" + Utils.FindTextInLocKit("menu_vfx_effect_mm");
        }

        cardName.text = Utils.FindTextInLocKit("menu_vfx_id" + id);
        descriptionMesh.text = Utils.FindTextInLocKit("menu_vfx_id" + id + "_description");

    }

    public void SetParamsForMarketingCard(int id)
    {
        gameObject.SetActive(true);
        vfxCard.SetActive(false);
        marketingCard.SetActive(true);
        // The sprite name comes from ResourceInfoDefiner with the id prefixed; for example, id 2
        // looks up "2_marketingCard".
        string marketingCardName = ResourceInfoDefiner.GetResourceName(id + "_marketingCard");
        marketingCardIcon.SetSprite(marketingCardName);

        MarketingCardsBalanceParams currenParams = GlobalVars.Instance.marketingCardsBalanceParams.Find(t => t.Id == id);
        // Same effect text as the VFX card but with a space after each percent sign, and likewise
        // unchanged when no bonus is positive.
        if (currenParams.RevDoll > 0 && currenParams.RevMovieMagic > 0)
        {
            effectMesh.text = "+" + currenParams.RevDoll + "% " + Utils.FindTextInLocKit("menu_vfx_effect_money") +
                              "\n+" + currenParams.RevMovieMagic + "% " + Utils.FindTextInLocKit("menu_vfx_effect_mm");
        }
        else if (currenParams.RevDoll > 0)
        {
            effectMesh.text = "+" + currenParams.RevDoll + "% " + Utils.FindTextInLocKit("menu_vfx_effect_money");
        }
        else if (currenParams.RevMovieMagic > 0)
        {
            effectMesh.text = "+" + currenParams.RevMovieMagic + "% " + Utils.FindTextInLocKit("menu_vfx_effect_mm");
        }

        marketingRibbon.SetSprite(ResourceInfoDefiner.GetResourceName(id + "_marketingRibbon"));

        cardName.text = Utils.FindTextInLocKit("menu_card_m_id" + id + "_name");
        descriptionMesh.text = Utils.FindTextInLocKit("menu_card_m_id" + id + "_description");
    }
}
