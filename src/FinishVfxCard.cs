/*
 * Fills a result card for an applied VFX card with its name, image and star level, plus one or two
 * bonus lines whose percentages are halved when the card was not at full effect.
 */
using System.Linq;
using UnityEngine;

internal class FinishVfxCard : MonoBehaviour
{
    public tk2dTextMesh CardNameText;
    public tk2dSprite VfxImage;
    public ProgressBarStars VfxStarsSpriteList;
    public tk2dTextMesh MovieRevenueText;
    public tk2dTextMesh MovieMagicText;

    public void SetParams(int cardId, bool fullEffect)
    {
        var balanceParams = GlobalVars.Instance.vfxBalanceParams.First(t => t.Id == cardId);

        CardNameText.text = Utils.FindTextInLocKit("menu_vfx_id" + cardId);
        VfxImage.SetSprite("vfx_" + cardId);

        // Both lines start hidden; only bonuses above zero are shown below.
        MovieRevenueText.gameObject.SetActive(false);
        MovieMagicText.gameObject.SetActive(false);

        // The localised templates are loaded now and the loaders disabled before "#" is replaced
        // in the text.
        MovieRevenueText.GetComponent<GetTextFromFile>().UpdateText();
        MovieRevenueText.GetComponent<GetTextFromFile>().enabled = false;
        MovieMagicText.GetComponent<GetTextFromFile>().UpdateText();
        MovieMagicText.GetComponent<GetTextFromFile>().enabled = false;


        // E.g. RevDoll 20 without full effect is shown as 10.
        var factor = balanceParams.RevDoll;
        if (!fullEffect)
        {
            factor = factor / 2;
        }

        var factor2 = balanceParams.RevMovieMagic;
        if (!fullEffect)
        {
            factor2 = factor2 / 2;
        }


        // With both bonuses both lines keep their places; with only one, that line is moved to y =
        // 0.
        if (balanceParams.RevDoll > 0 && balanceParams.RevMovieMagic > 0)
        {
            MovieRevenueText.gameObject.SetActive(true);
            MovieMagicText.gameObject.SetActive(true);
            MovieRevenueText.text = MovieRevenueText.text.Replace("#", factor.ToString());
            MovieMagicText.text = MovieMagicText.text.Replace("#", factor2.ToString());
        }
        else if (balanceParams.RevDoll > 0)
        {
            MovieRevenueText.gameObject.SetActive(true);
            MovieRevenueText.text = MovieRevenueText.text.Replace("#", factor.ToString());
            MovieRevenueText.transform.localPosition = new Vector3(MovieRevenueText.transform.localPosition.x, 0, MovieRevenueText.transform.localPosition.z);
        }
        else if (balanceParams.RevMovieMagic > 0)
        {
            MovieMagicText.gameObject.SetActive(true);
            MovieMagicText.text = MovieMagicText.text.Replace("#", factor2.ToString());
            MovieMagicText.transform.localPosition = new Vector3(MovieMagicText.transform.localPosition.x, 0, MovieMagicText.transform.localPosition.z);
        }

        // Stars show the balance MinLvl value.
        VfxStarsSpriteList.SetStars(balanceParams.MinLvl, false);
    }
}
