/*
 * A social network connector contract. It exposes the loaded player profile (id, name, avatar,
 * friends, guest state), loads info for groups of players, and sends shares, invites, orders,
 * statistics, achievements and points. It also saves and checks the player id, and can reload the
 * game under a network id.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface ISocialNetworkConnector
{
    int PlayerFriendsCount { get; }
    bool WasPlayerInfoLoaded { get; }
    Texture PlayerAvatarTexture { get; }
    /// <summary>
    /// Obsolete makes the compiler warn at each use of PlayerName and points callers to the studio
    /// name component.
    /// </summary>
    [System.Obsolete("Use GlobalVars.Instance.playerChartPositionComponent.StudioName instead")]
    string PlayerName { get; }
    string PlayerId { get; }
    List<FriendInfo> PlayerFriendsInfoList { get; }

    /// <summary>
    /// The mode picks which group of players to load info for: friends, chart, weekly winner or
    /// guild members.
    /// </summary>
    void GetPlayersInfo(List<PlayerChartCommonInfo> playerChartInfos, SocNetUsersInfoMode mode);

    /// <summary>
    /// With no extra arguments, valueIndex is 0 and withZero is true.
    /// </summary>
    string GetValue(string text, string key, int valueIndex = 0, bool withZero = true);
    /// <summary>
    /// Returns an IEnumerator, so it runs as a coroutine, for example through StartCoroutine.
    /// </summary>
    IEnumerator SendOrderRequestToServer(List<int> ordersList);
    void SendUserDataToAnalytics();
    void SavePlayerId();

    void CheckPlayerSavedId();

    void ShareInfoAboutFilm(string movieName, int movieRevenue, string photoUrl = "");
    void ShareInfoAboutStudio();
    bool CanShareInfo();
    void GetIsUserInGroupInfo(string playerId);
    void ShowInviteBox();
    /// <summary>
    /// The name and price are optional and default to an empty string and 0.
    /// </summary>
    void ShowOrderBox(string itemId, string name = "", float price = 0);
    string SocNetGroupName { get; }
    void SendInfoAboutFriends();
    void SendStatisticsToSocNet(string statisticsName, int statisticsValue);
    void SendInfoAboutAchievement(AchievementType achievement, int level);
    void SendInfoAboutPoints(string leaderboardName, int points);
    bool IsGuest { get; }
    void SaveSocNetIdAndReloadGame(bool createNewAccount);
}
