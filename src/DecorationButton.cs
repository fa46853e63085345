/*
 * Fills one decoration slot's button. InitDefault shows the empty state for a decoration type, and
 * SetActiveDecoration shows a chosen decoration's name, revenue boost and genre sprite. Both take
 * their text from the localisation kit and pick the sprite through the same Utils lookup.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DecorationButton : MonoBehaviour
{
    public tk2dSprite DecorationSprite;
    public tk2dTextMesh DecorationNameText;
    public tk2dTextMesh BoostText;

    /// <summary>
    /// For an empty slot the name line is hidden, and the sprite is the genre-None variant of the
    /// given type.
    /// </summary>
    public void InitDefault(StudioDecorationType decorationType)
    {
        DecorationNameText.gameObject.SetActive(false);
        BoostText.text = Utils.FindTextInLocKit("decor_boost_none");
        DecorationSprite.SetSprite(Utils.GetSpriteNameForStudioDecoration(FilmGenres.None, decorationType));
    }

    public void SetActiveDecoration(StudioDecorationBalance studioDecoration)
    {
        DecorationNameText.gameObject.SetActive(true);
        DecorationNameText.text = Utils.FindTextInLocKit("decor_" + studioDecoration.Id);
        BoostText.text = Utils.FindTextInLocKit("decor_boost_revenue");
        // Fills the two placeholders of the localised template. The boost is stored as a fraction
        // and shown as a percentage, so 0.25 becomes 25.
        BoostText.text = BoostText.text.Replace("%boostAmount%", (studioDecoration.RevenueBoost.GetDecryptedValue()*100).ToString()).Replace("%genre%",GenreText(studioDecoration.Genre));
        DecorationSprite.SetSprite(Utils.GetSpriteNameForStudioDecoration(studioDecoration.Genre, studioDecoration.Type));
    }

    /// <summary>
    /// Maps a genre to its localised name. Any genre not listed, None included, falls to the sci-fi
    /// text.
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
                return Utils.FindTextInLocKit("global_genres_scifi");
        }
    }
}
