/*
 * One row of the global chart, filled like the daily chart row but with the local player's own row
 * highlighted. SetParams writes place, score, name, stickers and guild layout, and shows
 * PlayerBackground when the row's id equals GameSessionController.VkId, otherwise Background.
 * SetAsMyInfoPlane sets _special, so later SetParams calls leave both backgrounds hidden. Taps
 * arrive through the "Tap on target" message while the row is enabled and visit the row's player
 * with the GlobalChartMenu source.
 */
using static Constants;
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
internal class GlobalChartPlane : MonoBehaviour
{
    private string _socNetId;
    /// <summary>
    /// Set only by SetAsMyInfoPlane; once true, SetParams skips the background choice.
    /// </summary>
    private bool _special;

    public GameObject Background;

    public GameObject PlayerBackground;
    public tk2dTextMesh PlayerNumber;
    public tk2dTextMesh PlayerScore;
    public tk2dTextMesh PlayerName;
    public tk2dSpriteFromTexture VkontakteAvatar;
    public tk2dSprite DefaultAvatar;
    public GameObject WeeklySticker;
    public GameObject DailySticker;

    public tk2dTextMesh GuildNameText;
    public tk2dSprite GuildImage;

    public string SocNetId
    {
        get { return _socNetId; }
    }

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // All listeners get each tap, so only a tap on this row's own object counts.
        if (go == base.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GameSessionController.VisitUser(this.SocNetId, GameSessionController.VisitStudioInitiativeSource.GlobalChartMenu);
        }
    }

    public void SetParams(string socNetId, string playerName, int place, int score, bool weeklyWinner, bool dailyWinner, string guildName, int logoId)
    {
        this.PlayerNumber.text = place.ToString();
        this.PlayerScore.text = score.ToString();
        this.PlayerName.text = playerName;
        // Hidden until SetPlayerAvatar supplies a texture.
        this.VkontakteAvatar.gameObject.SetActive(false);

        this._socNetId = socNetId;

        if(!this._special)
        {
            // The row whose id matches the current player gets the player background; every other
            // row gets the plain one.
            if (this._socNetId == GameSessionController.VkId)
            {
                this.PlayerBackground.SetActive(true);
                this.Background.SetActive(false);
            }
            else
            {
                this.PlayerBackground.SetActive(false);
                this.Background.SetActive(true);
            }
        }

        this.WeeklySticker.SetActive(false);
        this.DailySticker.SetActive(false);
        // Weekly beats daily when both flags are set.
        if (weeklyWinner)
        {
            this.WeeklySticker.SetActive(true);
        }
        else if (dailyWinner)
        {
            this.DailySticker.SetActive(true);
        }
        // A guild raises the name to y 18 and shows the guild text and the sprite "guild_icn" plus
        // logoId; no guild puts the name back at y 0.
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
        // A null texture or the shared default texture keeps the default avatar.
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
        this._special = true;
        this.Background.SetActive(false);
        this.PlayerBackground.SetActive(false);
        // SetParams here never resets the name color, so the yellow stays for later calls.
        this.PlayerName.color = ColorConstants.YellowColor;
    }
}
