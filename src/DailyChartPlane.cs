/*
 * One row of the daily chart. SetParams writes place, score, name and stickers, and lays out the
 * name around an optional guild badge; SetPlayerAvatar swaps in a downloaded avatar.
 * SetAsMyInfoPlane or SetAsWeeklyWinnerInfoPlane mark the row as special, after which SetParams no
 * longer restores the plain background, white name color or score position. A tap on the row,
 * reported through the "Tap on target" message while the row is enabled, plays a sound and visits
 * the stored player.
 */
using static Constants;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class DailyChartPlane : MonoBehaviour
{
    /// <summary>
    /// Set only by the SetAs...InfoPlane methods and never cleared; once true it keeps SetParams
    /// from overwriting their styling.
    /// </summary>
    private bool _specialPlane;
    private string _socNetId;

    public GameObject Background;
    public tk2dTextMesh PlayerNumber;
    public tk2dTextMesh PlayerScore;
    public tk2dTextMesh PlayerName;
    public tk2dSpriteFromTexture VkontakteAvatar;
    public tk2dSprite DefaultAvatar;
    public GameObject WeekleWinner;
    public GameObject WeeklySticker;
    public GameObject DailySticker;

    public tk2dTextMesh GuildNameText;
    public tk2dSprite GuildImage;

    public GameObject Top3Background;

    public string SocNetId
    {
        get { return this._socNetId; }
    }

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// Paired with OnEnable, so a disabled row stops receiving taps.
    /// </summary>
    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // Every listener receives every tap, so only a tap on this row's own object counts.
        if (go == base.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GameSessionController.VisitUser(this.SocNetId, GameSessionController.VisitStudioInitiativeSource.DailyChartMenu);
        }
    }

    public void SetParams(string socNetId, string playerName, int place, int score, bool weeklyWinner, bool dailyWinner, string guildName, int logoId)
    {
        PlayerNumber.text = place.ToString();
        PlayerScore.text = score.ToString();
        PlayerName.text = playerName;
        // The downloaded avatar is hidden on each refresh until SetPlayerAvatar supplies a
        // texture.
        this.VkontakteAvatar.gameObject.SetActive(false);

        // Stored for CheckTap, which visits this id.
        _socNetId = socNetId;

        if(!this._specialPlane)
        {
            this.Background.SetActive(true);
            PlayerScore.transform.localPosition = new Vector3(PlayerScore.transform.localPosition.x, 0, PlayerScore.transform.localPosition.z);
            PlayerName.color = Constants.ColorConstants.WhiteColor;
            this.WeekleWinner.SetActive(false);
        }

        WeeklySticker.SetActive(false);
        DailySticker.SetActive(false);
        // Weekly takes precedence: with both flags true only the weekly sticker shows.
        if (weeklyWinner)
        {
            WeeklySticker.SetActive(true);
        }
        else if (dailyWinner)
        {
            DailySticker.SetActive(true);
        }
        // With a guild, the name moves to y 18 to make room for the guild text and icon, e.g.
        // logoId 3 selects sprite "guild_icn3"; without one the name goes back to y 0.
        if (!string.IsNullOrEmpty(guildName))
        {
            GuildNameText.gameObject.SetActive(true);
            GuildImage.gameObject.SetActive(true);
            GuildNameText.text = guildName;
            GuildImage.SetSprite("guild_icn" + logoId);
            this.PlayerName.transform.localPosition = new Vector3(this.PlayerName.transform.localPosition.x, 18f, this.PlayerName.transform.localPosition.z);
        }
        else
        {
            GuildNameText.gameObject.SetActive(false);
            GuildImage.gameObject.SetActive(false);
            this.PlayerName.transform.localPosition = new Vector3(this.PlayerName.transform.localPosition.x, 0, this.PlayerName.transform.localPosition.z);
        }
    }

    public void SetPlayerName(string playerName)
    {
        PlayerName.text = playerName;
    }

    public void SetPlayerAvatar(Texture avatar)
    {
        // A null texture or the shared default texture leaves the default avatar in place.
        if (avatar != null && GlobalVars.Instance.DefaultUserTexture2D != avatar)
        {
            this.VkontakteAvatar.gameObject.SetActive(true);
            this.DefaultAvatar.gameObject.SetActive(false);
            this.VkontakteAvatar.texture = avatar;
            this.VkontakteAvatar.ForceBuild();
        }
    }

    public void SetAsMyInfoPlane()
    {
        this._specialPlane = true;
        this.Background.SetActive(false);
        this.PlayerName.color = ColorConstants.YellowColor;
        this.WeekleWinner.SetActive(false);
    }

    /// <summary>
    /// Unlike SetAsMyInfoPlane, this also hides the place number and shows the weekly-winner
    /// marker.
    /// </summary>
    public void SetAsWeeklyWinnerInfoPlane()
    {
        this._specialPlane = true;
        this.Background.SetActive(false);
        this.PlayerNumber.gameObject.SetActive(false);
        this.PlayerName.color = ColorConstants.YellowColor;
        this.WeekleWinner.SetActive(true);
    }

    /// <summary>
    /// Only switches the top-3 background on.
    /// </summary>
    public void SetAsTop3LeaguePlayer()
    {
        this.Top3Background.SetActive(true);
    }
}
