/*
 * Shows one decoration offered in the vanity lottery: its sprite, a two-line title of type and
 * name, the revenue boost text, and either a pick button or a red line. SetStudionDecoration keeps
 * the balance entry, so a later tap on the pick button can tell which decoration was chosen.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class VanityCard : MonoBehaviour
{
    /// <summary>
    /// Horizontal spacing between neighbouring cards, used when the lottery lays them out.
    /// </summary>
    public const float VanityCardOffset = 350f;
    public tk2dSprite DecorationSprite;
    public tk2dTextMesh TitleText;
    public tk2dTextMesh ContentText;
    public GameObject PickButton;
    public GameObject RedLine;
    public StudioDecorationBalance StudioDecoration;

    public void SetStudionDecoration(StudioDecorationBalance studioDecoration)
    {
        StudioDecoration = studioDecoration;
        // An Id of -1 marks a card with no decoration. It gets no title and the no-boost text, and
        // it can always be picked.
        if (studioDecoration.Id == -1)
        {
            TitleText.gameObject.SetActive(false);
            ContentText.text = Utils.FindTextInLocKit("decor_boost_none");
            DecorationSprite.SetSprite(Utils.GetSpriteNameForStudioDecoration(studioDecoration.Genre, studioDecoration.Type));
            PickButton.SetActive(true);
            RedLine.SetActive(false);
            return;
        }
        // The card can be picked when its decoration is already opened or is part of the current
        // offer. Otherwise the pick button is hidden and the red line is shown.
        if (GlobalVars.Instance.OpenedStudioDecorations.Contains(studioDecoration.Id) || GlobalVars.Instance.VanityStudioDecorationIds.Contains(studioDecoration.Id))
        {
            PickButton.SetActive(true);
            RedLine.SetActive(false);
        }
        else
        {
            PickButton.SetActive(false);
            RedLine.SetActive(true);
        }
        string format = "{0}\r\n{1}";
        // The title is the type label above the decoration name, each looked up by its key.
        TitleText.text = string.Format(format, Utils.FindTextInLocKit(GetDecorationTypeText(studioDecoration.Type)), Utils.FindTextInLocKit("decor_" + studioDecoration.Id));
        ContentText.text = Utils.FindTextInLocKit("decor_boost_revenue");
        // The boost is stored as a fraction and shown times 100, so 0.25 shows as 25.
        ContentText.text = ContentText.text.Replace("%boostAmount%", (studioDecoration.RevenueBoost.GetDecryptedValue()*100).ToString()).Replace("%genre%", GenreText(studioDecoration.Genre));
        DecorationSprite.SetSprite(Utils.GetSpriteNameForStudioDecoration(studioDecoration.Genre, studioDecoration.Type));
    }

    /// <summary>
    /// Returns a localisation key, not text. A type not listed gives an empty key.
    /// </summary>
    private string GetDecorationTypeText(StudioDecorationType studioDecorationType)
    {
        switch (studioDecorationType)
        {
            case StudioDecorationType.Background:
                return "decor_type_background";
            case StudioDecorationType.Fence:
                return "decor_type_fence";
            case StudioDecorationType.Ground:
                return "decor_type_ground";
            case StudioDecorationType.Sky:
                return "decor_type_sky";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Unlike the switch in DecorationButton, an unlisted genre yields an empty string here.
    /// </summary>
    private string GenreText(FilmGenres genre)
    {
        switch (genre)
        {
            case FilmGenres.Comedy:
                return Utils.FindTextInLocKit("global_genres_comedy");
            case FilmGenres.Action:
                return Utils.FindTextInLocKit("global_genres_action");
            case FilmGenres.Drama:
                return Utils.FindTextInLocKit("global_genres_drama");
            case FilmGenres.Horror:
                return Utils.FindTextInLocKit("global_genres_horror");
            case FilmGenres.Romance:
                return Utils.FindTextInLocKit("global_genres_romance");
            case FilmGenres.Scifi:
                return Utils.FindTextInLocKit("global_genres_scifi");
            default:
                return string.Empty;
        }
    }
}
