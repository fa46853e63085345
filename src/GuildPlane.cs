/*
 * Shows one guild in a list with its rank number, name, logo and points, and calls the callback
 * given in SetParams with the guild id when the row is tapped.
 */
using System;
using static Constants;
using UnityEngine;

class GuildPlane : MonoBehaviour
{
  private int _guildId;
  /// <summary>
  /// Supplied by the list owner; FindGuildComponent passes its ShowGuildInfo.
  /// </summary>
  private Action<int> _openGuildInfo;

  public tk2dTextMesh GuildNumber;
  public tk2dTextMesh GuildName;
  public tk2dSprite GuildAvatar;
  public tk2dTextMesh GuildScore;
  public GameObject Background;

  public void SetParams(int guildNumber, int id, string guildName, int logoId, int points, Action<int> openGuildInfo)
  {
    GuildNumber.text = guildNumber.ToString();
    GuildName.text = guildName;
    // The sprite name is built from the logo id: logoId 3 gives "guild_icn3".
    GuildAvatar.SetSprite("guild_icn" + logoId);
    GuildScore.text = points.ToString();
    _guildId = id;
    _openGuildInfo = openGuildInfo;
  }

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
    if(go == gameObject)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      _openGuildInfo(_guildId);
    }
  }

  public void SetAsMyInfoPlane()
  {
    // Hides the row's background image; the other fields stay as SetParams set them.
    Background.SetActive(false);
  }
}
