using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// The mobile build's social network connector: the player signs in with Google Play (a guest
/// otherwise), whose id is bound to the game account; friends come from the Facebook login that the
/// settings, login and free-popcorn screens start.
/// </summary>
public class AndroidCommunicatorManager : MonoBehaviour, ISocialNetworkConnector
{
    // The network id the server knows Google Play by.
    private const string NetworkId = "10";

    private readonly List<FriendInfo> _friendsInfoList = new List<FriendInfo>();
    private string _playerId = string.Empty;
    private string _playerName = string.Empty;
    private bool _needToSavePlayerId;
    private bool _needToCheckPlayerSavedId;
    private bool _reloadAfterSave;

    public static AndroidCommunicatorManager Instance { get; private set; }

    public event Action OnFbLoggedIn;

    public bool GetFullFriendsInfoFromServerDone { get; private set; }

    private void Awake()
    {
        Instance = this;
    }

    private void Start()
    {
        // Used only when the settings choose Android; otherwise the object turns itself off.
        if (SettingsManager.Instance.SocialNetworkType != SocNetType.Android)
        {
            gameObject.SetActive(false);
            return;
        }
        GlobalVars.Instance.SocialNetworkConnector = this;
        RefreshPlayer();
        WasPlayerInfoLoaded = true;
    }

    // The player signed in to Google Play, if any.
    private void RefreshPlayer()
    {
        Prime31.GPGPlayerInfo player = Prime31.PlayGameServices.getLocalPlayerInfo();
        _playerId = player != null ? player.playerId : string.Empty;
        _playerName = player != null ? player.name : string.Empty;
    }

    private void Update()
    {
        // The start-up asks for the id check before this connector's Start may have run.
        if (!WasPlayerInfoLoaded)
        {
            return;
        }
        if (_needToSavePlayerId)
        {
            _needToSavePlayerId = false;
            if (IsGuest)
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
            else
            {
                Coroutiner.StartCoroutine(SavePlayerIdToServer());
            }
        }
        if (_needToCheckPlayerSavedId)
        {
            _needToCheckPlayerSavedId = false;
            if (CheckPlayerSavedId(_playerId))
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
        }
    }

    private IEnumerator SavePlayerIdToServer()
    {
        var paramsDictionary = new Dictionary<string, string>
        {
            { "userId", _playerId },
            { "networkId", NetworkId },
            { "deviceId", Utils.GetUserAndroidDeviceId() },
            { "googleAid", Utils.GetUserGoogleAid() }
        };
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveUserSocNetIdRequest, true, answer => result = answer, paramsDictionary));
        string login = GetValue(result, "username");
        string password = GetValue(result, "password");
        // As the other connectors: another account's credentials replace the device's and the game
        // reloads into it; an answer without credentials stops here.
        if (CheckPlayerSavedId(_playerId) && !string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password))
        {
            if (login != GameSessionController.Login || password != GameSessionController.Password)
            {
                GameSessionController.ClearData();
                GameSessionController.SaveLoginAndPassword(login, password);
                SaveManagerJSON.Instance.Reload();
            }
            else if (_reloadAfterSave)
            {
                Utils.ReloadGame();
            }
            else
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
        }
        _reloadAfterSave = false;
        GameSessionController.SaveAndroidId(_playerId);
    }

    // A different Google Play id saved on the device clears the local data and reloads.
    private bool CheckPlayerSavedId(string playerId)
    {
        string savedId = GameSessionController.AndroidId;
        if (!string.IsNullOrEmpty(savedId) && savedId != playerId)
        {
            GameSessionController.ClearData();
            SaveManagerJSON.Instance.Reload();
            return false;
        }
        return true;
    }

    public void FbLogIn()
    {
        FB.LogInWithReadPermissions(new List<string> { "public_profile", "user_friends" }, result =>
        {
            if (FB.IsLoggedIn && OnFbLoggedIn != null)
            {
                OnFbLoggedIn();
            }
        });
    }

    public bool FbIsLoggedIn()
    {
        return FB.IsLoggedIn;
    }

    private void OnGetUserFriendsList(IGraphResult result)
    {
        var node = SimpleJSON.JSON.Parse(result.RawResult);
        _friendsInfoList.Clear();
        foreach (SimpleJSON.JSONNode friend in node["data"].AsArray)
        {
            _friendsInfoList.Add(new FriendInfo { FacebookId = friend["id"].Value, Name = friend["first_name"].Value + " " + friend["last_name"].Value });
        }
        Coroutiner.StartCoroutine(SendAndLoadFriendsInfo());
    }

    // Tells the server the friends' ids, then reads back the levels of those who play.
    private IEnumerator SendAndLoadFriendsInfo()
    {
        var ids = new Boomlagoon.JSON.JSONArray();
        foreach (FriendInfo friend in _friendsInfoList)
        {
            ids.Add(new Boomlagoon.JSON.JSONValue(friend.FacebookId));
        }
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.UpdateUserFriendsRequest, true, answer => { },
            new Dictionary<string, string> { { "friends", ids.ToString() } }));
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserFriendsRequest, true, answer => result = answer));
        var node = SimpleJSON.JSON.Parse(result);
        if (node != null)
        {
            foreach (SimpleJSON.JSONNode friend in node.AsArray)
            {
                FriendInfo info = _friendsInfoList.FirstOrDefault(t => t.FacebookId == friend["userId"].Value);
                if (info != null)
                {
                    info.Level = friend["level"].AsInt;
                }
            }
        }
        GetFullFriendsInfoFromServerDone = true;
    }

    //INTERFACE REALISATION
    public int PlayerFriendsCount { get { return _friendsInfoList.Count; } }

    public bool WasPlayerInfoLoaded { get; private set; }

    public Texture PlayerAvatarTexture { get { return null; } }

    public string PlayerName { get { return _playerName; } }

    public string PlayerId { get { return _playerId; } }

    public List<FriendInfo> PlayerFriendsInfoList { get { return _friendsInfoList; } }

    public bool IsGuest { get { return string.IsNullOrEmpty(_playerId); } }

    public string SocNetGroupName { get { return "YOUR_FACEBOOK_PAGE_ID"; } }

    /// <summary>
    /// Google Play knows the players by their ids; each is handed to the screen that asked.
    /// </summary>
    public void GetPlayersInfo(List<PlayerChartCommonInfo> playerChartInfos, SocNetUsersInfoMode mode)
    {
        var players = playerChartInfos.ToDictionary(p => new Prime31.GPGPlayerInfo { playerId = p.PlayerId }, p => p);
        switch (mode)
        {
            case SocNetUsersInfoMode.Chart:
                GlobalVars.Instance.popUpGlobalFilmsChart.OnGetChartProfiles(players);
                break;
            case SocNetUsersInfoMode.WeeklyWinner:
                foreach (var player in players)
                {
                    GlobalVars.Instance.weeklyWinnerInfoController.OnGetWeeklyWinnerProfile(player.Key, player.Value);
                }
                break;
            case SocNetUsersInfoMode.GuildMembers:
                foreach (var player in players)
                {
                    GlobalVars.Instance.popUpGuilds.OnGetGuildMembersProfiles(player.Key, player.Value);
                }
                break;
        }
    }

    public string GetValue(string text, string key, int valueIndex = 0, bool withZero = true)
    {
        return SimpleJSON.JSON.Parse(text)[key];
    }

    // Google Play billing answers unpaid: there are no orders to take.
    public IEnumerator SendOrderRequestToServer(List<int> ordersList)
    {
        yield break;
    }

    public void SendUserDataToAnalytics()
    {
        AnalyticsManager.Instance.NewUser("0", 0, 0);
    }

    public void SavePlayerId()
    {
        _needToSavePlayerId = true;
    }

    public void CheckPlayerSavedId()
    {
        _needToCheckPlayerSavedId = true;
    }

    public void ShareInfoAboutFilm(string movieName, int movieRevenue, string photoUrl = "")
    {
        FB.ShareLink(new Uri(string.IsNullOrEmpty(photoUrl) ? "https://www.facebook.com/pages/Game-Studio/YOUR_FACEBOOK_PAGE_ID" : photoUrl),
            Utils.FindTextInLocKit("facebook_link_name"), Utils.FindTextInLocKit("facebook_link_description"));
    }

    public void ShareInfoAboutStudio()
    {
        FB.ShareLink(new Uri("https://www.facebook.com/pages/Game-Studio/YOUR_FACEBOOK_PAGE_ID"),
            Utils.FindTextInLocKit("facebook_link_name"), Utils.FindTextInLocKit("facebook_social_description"));
    }

    // Sharing and the friends list go through the Facebook login.
    public bool CanShareInfo()
    {
        return FB.IsLoggedIn;
    }

    public void GetIsUserInGroupInfo(string playerId)
    {
        FB.API("/me/likes", HttpMethod.GET, result => GlobalVars.Instance.popUpFreePopcorn.OnGetIsUserInGroupInfo(result.RawResult));
    }

    public void ShowInviteBox()
    {
        FB.AppRequest(Utils.FindTextInLocKit("facebook_invite_text"));
    }

    public void ShowOrderBox(string itemId, string name = "", float price = 0)
    {
        Debug.Log("Google Play order " + itemId + ": not paid");
    }

    public void SendInfoAboutFriends()
    {
        if (FB.IsLoggedIn)
        {
            FB.API("me/friends?fields=installed,id,first_name,last_name", HttpMethod.GET, OnGetUserFriendsList);
        }
    }

    public void SendStatisticsToSocNet(string statisticsName, int statisticsValue)
    {
    }

    public void SendInfoAboutAchievement(AchievementType achievement, int level)
    {
    }

    public void SendInfoAboutPoints(string leaderboardName, int points)
    {
    }

    /// <summary>
    /// Signs in with Google Play, binds its id to the account (or takes the account it is bound to)
    /// and reloads the game; with createNewAccount a new account is made for it.
    /// </summary>
    public void SaveSocNetIdAndReloadGame(bool createNewAccount)
    {
        Prime31.PlayGameServices.authenticate();
        RefreshPlayer();
        if (createNewAccount || IsGuest)
        {
            if (createNewAccount)
            {
                GameSessionController.ClearData();
            }
            Utils.ReloadGame();
            return;
        }
        _reloadAfterSave = true;
        Coroutiner.StartCoroutine(SavePlayerIdToServer());
    }
}
