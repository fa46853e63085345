/*
 * Fills one row of a films chart with a rank number, film name, box office figure, and an owner
 * label with an avatar. The film's StudioId picks a sprite name and a pair of colors, and any
 * value outside the four listed studios falls to the default sprite and colors. When player info
 * has loaded, such a row shows the loaded avatar texture if there is one, or the "vk" sprite if
 * not, and labels the owner with the studio name from GameSessionController. Otherwise the row
 * uses the studio sprite and a localized studio name, or the passed player name for
 * StudioNumber.none.
 */
using UnityEngine;

public class MapChartItem : MonoBehaviour
{
    public FilmItem film;
    public tk2dTextMesh itemNumber;
    public tk2dSprite avatar;
    public tk2dSpriteFromTexture vkontakteAvatar;
    public tk2dTextMesh filmName;
    public tk2dTextMesh playerName;
    public tk2dTextMesh boxOffice;
    public bool isMoving;
    public int boxOfficeCount;

    public void SetParamsForFilm(FilmItem f, int itemN, string playerN)
    {
        film = f;
        itemNumber.text = itemN.ToString();
        var a = string.Empty;
        Color32 usualA, usualB;
        switch (f.StudioId)
        {
            case StudioNumber.sp:
                a = "logo1";
                usualA = new Color32(218, 181, 57, 255);
                usualB = new Color32(166, 154, 193, 255);
                break;
            case StudioNumber.sony:
                a = "logo3";
                usualA = new Color32(218, 181, 57, 255);
                usualB = new Color32(166, 154, 193, 255);
                break;
            case StudioNumber.ha:
                a = "logo4";
                usualA = new Color32(218, 181, 57, 255);
                usualB = new Color32(166, 154, 193, 255);
                break;
            case StudioNumber.wd:
                a = "logo2";
                usualA = new Color32(218, 181, 57, 255);
                usualB = new Color32(166, 154, 193, 255);
                break;
            default:
                a = "jordan";
                usualA = new Color32(131, 187, 45, 255);
                usualB = new Color32(242, 234, 216, 255);
                break;
        }
        // usualB colors the number and usualA colors the owner label. The four studios share one
        // color pair and the default branch uses another.
        itemNumber.color = usualB;
        if (a == "jordan" && GlobalVars.Instance.SocialNetworkConnector.WasPlayerInfoLoaded)
        {
            if (GlobalVars.Instance.SocialNetworkConnector.PlayerAvatarTexture != null)
            {
                avatar.gameObject.SetActive(false);
                vkontakteAvatar.gameObject.SetActive(true);
                vkontakteAvatar.texture = GlobalVars.Instance.SocialNetworkConnector.PlayerAvatarTexture;
                vkontakteAvatar.ForceBuild();
            }
            else
            {
                vkontakteAvatar.gameObject.SetActive(false);
                avatar.gameObject.SetActive(true);
                a = "vk";
                avatar.SetSprite(a);
                playerName.text = playerN;
            }
            playerName.text = GameSessionController.StudioName;
        }
        else
        {
            vkontakteAvatar.gameObject.SetActive(false);
            avatar.gameObject.SetActive(true);
            avatar.SetSprite(a);
            if (f.StudioId != StudioNumber.none)
            {
                // The localization key is "studio" plus the enum member name, so each StudioNumber
                // member needs a matching entry; for example, StudioNumber.sony gives
                // "studiosony".
                playerName.text = Utils.FindTextInLocKit("studio" + f.StudioId);
            }
            else
            {
                playerName.text = playerN;
            }
        }
        filmName.text = film.name;
        playerName.color = usualA;
        boxOffice.text = film.budgetToTake.ToString();
    }
}
