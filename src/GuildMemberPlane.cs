/*
 * Represents one player row in a guild's member list, showing score, name and avatar, plus kick or
 * approve/cancel buttons depending on the row type and whether the creator is viewing. Each button
 * hides itself on tap, posts the action with the stored guild and user ids, and then reopens the
 * guild info menu through the guilds popup. Tapping the row itself visits that player. SetParams
 * supplies the ids the requests use, so it must run before any tap.
 */
using System.Collections;
using static Constants;
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(BoxCollider))]
class GuildMemberPlane : MonoBehaviour
{
  /// <summary>
  /// Copied from isForCreator; the approve and cancel buttons appear only when it is true.
  /// </summary>
  private bool _showForCreator;
  private string _playerId;
  private int _guildId;
  /// <summary>
  /// Row type string; "approval" and "member" are the values this class checks.
  /// </summary>
  private string _type;

  public tk2dTextMesh PlayerScore;
  public tk2dTextMesh PlayerName;
  public tk2dSpriteFromTexture SocNetAvatar;
  public tk2dSprite DefaultAvatar;

  public GameObject KickButton;
  public GameObject CancelInviteButton;
  public GameObject ApproveInviteButton;

  public string PlayerId { get { return _playerId; } }

  private void OnEnable()
  {
    Messenger<GameObject>.AddListener(Constants.Keys.TapOnTargetKey, CheckTap);
  }
  private void OnDisable()
  {
    Messenger<GameObject>.RemoveListener(Constants.Keys.TapOnTargetKey, CheckTap);
  }

  private void CheckTap(GameObject go)
  {
    if (go == KickButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      // Hiding the button at once stops a second kick request before the menu reloads.
      KickButton.SetActive(false);
      Coroutiner.StartCoroutine(SendKickRequestToServer());
    }

    else if (go == ApproveInviteButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      ApproveInviteButton.SetActive(false);
      CancelInviteButton.SetActive(false);
      Coroutiner.StartCoroutine(SendApproveRequestToServer());
    }
    else if (go == CancelInviteButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      ApproveInviteButton.SetActive(false);
      CancelInviteButton.SetActive(false);
      Coroutiner.StartCoroutine(SendCancelInviteRequestToServer());
    }

    else if (go == gameObject)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      GameSessionController.VisitUser(PlayerId, GameSessionController.VisitStudioInitiativeSource.GuildMenu);
    }
  }

  private IEnumerator SendKickRequestToServer()
  {
    var paramsDictionary = new Dictionary<string, string>();
    paramsDictionary.Add("guildId", _guildId.ToString());
    paramsDictionary.Add("userId", _playerId.ToString());
    // The reply is ignored; the menu is reopened whatever the outcome.
    yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.KickFromGuildRequest, true, (answer) =>
    {
    }, paramsDictionary));

    GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(_guildId);

  }
  private IEnumerator SendApproveRequestToServer()
  {
    var paramsDictionary = new Dictionary<string, string>();
    paramsDictionary.Add("guildId", _guildId.ToString());
    paramsDictionary.Add("userId", _playerId.ToString());
    yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.ApproveInviteToGuildRequest, true, (answer) =>
    {
    }, paramsDictionary));

    GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(_guildId);

  }
  private IEnumerator SendCancelInviteRequestToServer()
  {
    var paramsDictionary = new Dictionary<string, string>();
    paramsDictionary.Add("guildId", _guildId.ToString());
    paramsDictionary.Add("userId", _playerId);
    yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.CancelInviteToGuildRequest, true, (answer) =>
    {
    }, paramsDictionary));

    GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(_guildId);

  }

  /// <summary>
  /// Every call starts from defaults: all buttons hidden and the default avatar shown.
  /// </summary>
  public void SetParams(string id, int guildId, string type, int points, bool isForCreator)
  {
    _playerId = id;
    _type = type;
    _guildId = guildId;
    CancelInviteButton.SetActive(false);
    ApproveInviteButton.SetActive(false);
    PlayerScore.text = points.ToString();
    SocNetAvatar.gameObject.SetActive(false);
    DefaultAvatar.gameObject.SetActive(true);
    KickButton.SetActive(false);

    _showForCreator = isForCreator;
    // Approve and cancel appear only for pending rows viewed by the creator.
    if (_type == "approval" && _showForCreator)
    {
      CancelInviteButton.SetActive(true);
      ApproveInviteButton.SetActive(true);
    }
  }
  public void SetPlayerName(string playerName)
  {
    PlayerName.text = playerName;
  }
  public void SetPlayerAvatar(Texture avatarTexture)
  {
    // A texture named defaultUserTexture is skipped, so the default sprite stays visible.
    if (avatarTexture.name == "defaultUserTexture")
    {
      return;
    }
    SocNetAvatar.gameObject.SetActive(true);
    DefaultAvatar.gameObject.SetActive(false);
    SocNetAvatar.texture = avatarTexture;
    // Rebuilds the sprite so the new texture is shown.
    SocNetAvatar.ForceBuild();
  }

  public void ChangeKickButtonState(bool show)
  {
    // Only "member" rows can show a kick button; for other types the call does nothing.
    if (_type == "member")
    {
      KickButton.SetActive(show);
    }
  }
}
