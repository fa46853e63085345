/*
 * Connects the game to Facebook and exposes the player's profile, friends, sharing and payments
 * through ISocialNetworkConnector. Start runs only when the settings choose Facebook; it
 * initialises the SDK, logs in with the public profile permission and loads the profile. Most
 * public calls only raise flags, and Update acts on them once the profile has loaded, clearing
 * each flag after one run. Friends go from the Graph API to avatar loading, then to the game
 * server, and the server's level answer comes back through Update. A Canvas payment starts polling
 * of the server's order list, and each returned order is granted as a bundle or as popcorn.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Facebook.Unity;
using Boomlagoon.JSON;
using System.Net.Security;

class FBCommunicatorManager : MonoBehaviour, ISocialNetworkConnector
{
    /// <summary>
    /// Friend ids copied from the whole accumulated friends list on each friends-list response;
    /// used for avatar loading and for the ids posted to the server.
    /// </summary>
    private List<string> _tempUsersIdsList = new List<string>();
    /// <summary>
    /// Friends gathered from every friends-list response, one entry per FacebookId; entries are
    /// added but never removed.
    /// </summary>
    private List<FriendInfo> _friendsInfoList = new List<FriendInfo>();

    /// <summary>
    /// Set by OrderCallback when the payment result holds a payment_id; while true, Update
    /// re-requests orders about every three seconds until the parser clears it.
    /// </summary>
    private bool _needGetOrderRequest = false;
    private float _orderRequestTime;

    /// <summary>
    /// Deferred-work flags set by the public interface methods; Update runs each action only after
    /// _userMainInfoWasLoaded is true, then clears the flag.
    /// </summary>
    private bool _needToSaveUserFbId = false;
    private bool _userMainInfoWasLoaded = false;
    private bool _checkUserSavedFbId = false;
    private bool _needToSendNewUserInfoToAnalytics = false;

    private bool _needToUpdateUserFriendsList = false;

    private Texture _avatarTexture;
    private string _playerName = "";
    private string _playerSex = "";
    private string _playerId = "";
    /// <summary>
    /// Birth year from the profile birthday, or 0 when none can be read.
    /// </summary>
    private int _playerBirthday = 0;


    /// <summary>
    /// The first flag is set once the friend ids have been posted; the second stops Update from
    /// asking the server for friend levels more than once. Neither is reset, so only the first
    /// friends update leads to a level fetch.
    /// </summary>
    private bool _sendFriendsInfoToServerDone = false;
    private bool _getFriendsInfoFromServerDone = false;

    public static FBCommunicatorManager Instance { get; private set; }

    void Start()
    {
        // For any other network the object is disabled before Instance is set, so Instance stays
        // unset.
        if (SettingsManager.Instance.SocialNetworkType != SocNetType.Facebook)
        {
            gameObject.SetActive(false);
            return;
        }
        // Instance must be assigned first because the next line reads it to register the global
        // connector.
        Instance = this;
        GlobalVars.Instance.SocialNetworkConnector = FBCommunicatorManager.Instance;
        Debug.Log("FACEBOOK");
        FB.Init(SetInit, OnHideUnity);

    }

    private void SetInit()
    {
        Debug.Log("SetInit");
        // A session that is already valid skips the login dialog.
        if (FB.IsLoggedIn)
        {
            Debug.Log("Already logged in");
            OnLoggedIn();
        }
        else
        {
            List<string> permissionsList = new List<string>();
            permissionsList.Add("public_profile");
            FB.LogInWithReadPermissions(permissionsList, LoginCallback);
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        Debug.Log("OnHideUnity");
    }

    void LoginCallback(ILoginResult result)
    {
        Debug.Log("LoginCallback=" + result.RawResult);
        // Only the SDK login state is checked; after a cancelled or failed login nothing follows,
        // the profile never loads, and every flag-gated action in Update stays pending.
        if (FB.IsLoggedIn)
        {
            OnLoggedIn();
        }
    }

    void OnLoggedIn()
    {
        Debug.Log("Logged in. ID: " + AccessToken.CurrentAccessToken.UserId);
        // The answer goes to OnGetProfile, which fills the player fields and unblocks Update.
        FB.API("/me?fields=id,first_name,last_name,birthday,gender", HttpMethod.GET, OnGetProfile);
    }

    void Update()
    {
        // Saving needs _playerId, which is known only after the profile response.
        if (_needToSaveUserFbId && _userMainInfoWasLoaded)
        {
            StartCoroutine(SaveUserFbIdToServer(_playerId));
            _needToSaveUserFbId = false;
        }

        if (_checkUserSavedFbId && _userMainInfoWasLoaded)
        {
            Debug.Log("CHECKSAVEDFBID1");
            // CheckUserSavedFbId has already cleared the data and reloaded when the stored id
            // differs, so play continues only on a match or when no id is stored.
            if (CheckUserSavedFbId(_playerId))
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
            _checkUserSavedFbId = false;
        }

        if (_needToSendNewUserInfoToAnalytics && _userMainInfoWasLoaded)
        {
            // Gender is mapped to a code: "male" gives "2", "female" gives "1", and anything else,
            // including empty, gives "0".
            AnalyticsManager.Instance.NewUser((_playerSex == "male") ? "2" : (_playerSex == "female" ? "1" : "0"),
                _playerBirthday, 0);
            _needToSendNewUserInfoToAnalytics = false;
        }

        if (_needToUpdateUserFriendsList && _userMainInfoWasLoaded)
        {
            GetFriendsInfo();
            _needToUpdateUserFriendsList = false;
        }

        // Runs once, only after some friends exist and their ids have reached the server.
        if (_friendsInfoList.Count > 0 && _sendFriendsInfoToServerDone && !_getFriendsInfoFromServerDone)
        {
            Debug.Log("GET FRIENDS INFO FROM SERVER");
            Coroutiner.StartCoroutine(GetUserFriendsInfo());
            _getFriendsInfoFromServerDone = true;
        }

        // Example: a payment at Time.time 10 gives polls just after 13, then about 16, and so on,
        // because each poll resets _orderRequestTime.
        if (_needGetOrderRequest && Time.time - _orderRequestTime > 3.0f)
        {
            Debug.Log("GETORDERSBYTIME");
            StartCoroutine(SendFacebookOrderRequestToServer(new List<int>()));
            _orderRequestTime = Time.time;
        }
    }

    /// <summary>
    /// Posts the Facebook id with device identifiers and may receive an account username and
    /// password that replace the locally stored login.
    /// </summary>
    private IEnumerator SaveUserFbIdToServer(string fbId)
    {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("userId", fbId);
        paramsDictionary.Add("networkId", "3");
        paramsDictionary.Add("deviceId", Utils.GetUserAndroidDeviceId());
        paramsDictionary.Add("googleAid", Utils.GetUserGoogleAid());

        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveUserSocNetIdRequest, true,
            (answer) => result = answer, paramsDictionary));

        // GetValue parses the answer once per key.
        string login = GetValue(result, "username");
        string password = GetValue(result, "password");

        Debug.Log("fbId=" + GameSessionController.FacebookId + " second=" + fbId);
        // When the stored id differs, the check has already cleared the data and started a reload,
        // so no credential handling follows.
        if (!CheckUserSavedFbId(fbId))
        {
        }
        else if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password))
        {
            // Different credentials switch to the server's account: local data is cleared, the new
            // login saved, and the game reloaded; matching credentials just continue.
            if (login != GameSessionController.Login || password != GameSessionController.Password)
            {
                Debug.Log("RELOADBYDATA");
                GameSessionController.ClearData();
                GameSessionController.SaveLoginAndPassword(login, password);
                SaveManagerJSON.Instance.Reload();
            }
            else
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
        }

        // Saved in every branch, so the next check compares against this id.
        GameSessionController.SaveFbId(fbId);
    }

    /// <summary>
    /// An empty stored id counts as a match. Example: stored "" with current "123" returns true;
    /// stored "456" with current "123" clears the data, reloads and returns false.
    /// </summary>
    private bool CheckUserSavedFbId(string fbId)
    {
        string playerSavedFbId = GameSessionController.FacebookId;
        Debug.Log("CHECKFBID=" + playerSavedFbId + " cur=" + fbId);
        if (!string.IsNullOrEmpty(playerSavedFbId) && playerSavedFbId != fbId)
        {
            Debug.Log("RELOADBYFBID");
            GameSessionController.ClearData();
            SaveManagerJSON.Instance.Reload();
            return false;
        }
        return true;
    }

    /// <summary>
    /// Only raises the flag; the check itself runs in Update after the profile loads.
    /// </summary>
    public void CheckUserSavedFbId()
    {
        _checkUserSavedFbId = true;
    }

    /// <summary>
    /// Only raises the flag; Update posts the id once the profile is loaded.
    /// </summary>
    public void SaveUserOkId()
    {
        _needToSaveUserFbId = true;
    }

    public void OnGetProfile(IGraphResult result)
    {
        string text = result.RawResult;
        // The parsed node is used only for logging; the fields are read through GetValue, which
        // parses the text again for each key.
        var jsonNode = SimpleJSON.JSON.Parse(text);

        Debug.Log("FBRESPONSE=" + text);

        Debug.Log(jsonNode["id"]);
        Debug.Log(jsonNode["first_name"]);
        Debug.Log(jsonNode["last_name"]);
        _playerName = GetValue(text, "first_name") + " " + GetValue(text, "last_name");
        _playerSex = GetValue(text, "gender");
        Debug.Log("GENDER=" + _playerSex);
        _playerId = GetValue(text, "id");
        string dateString = GetValue(text, "birthday");
        if (dateString == string.Empty)
        {
            _playerBirthday = 0;
        }
        else
        {
            // The year is taken by the number of '/' parts. "07/15/1990" gives 1990 from the third
            // part, "07/15" gives 0 because it has no year, and "1990" gives 1990; a part that is
            // not numeric makes Convert.ToInt32 throw.
            List < string > dateArray = dateString.Split('/').ToList();
            if (dateArray.Count() == 3)
            {
                _playerBirthday = Convert.ToInt32(dateArray[2]);
            }
            else if (dateArray.Count() == 2)
            {
                _playerBirthday = 0;
            }
            else if (dateArray.Count() == 1)
            {
                _playerBirthday = Convert.ToInt32(dateArray[0]);
            }
            else
            {
                _playerBirthday = 0;
            }
        }
        Debug.Log("_playerBirthday=" + _playerBirthday);
        // Set before the avatar arrives, so deferred actions in Update may run while
        // _avatarTexture is still null; MyPictureCallback fills it later.
        _userMainInfoWasLoaded = true;
        Utils.LoadPictureApi(Utils.GetFacebookPictureUrl("me", 50, 50), MyPictureCallback);
    }

    void MyPictureCallback(Texture texture)
    {
        _avatarTexture = texture;
    }

    //PLAYER FRIENDS LIST
    private void GetFriendsInfo()
    {
        // The answer is handled by OnGetUserFriendsList.
        FB.API("me/friends?fields=installed,id,first_name,last_name", HttpMethod.GET, OnGetUserFriendsList);
    }

    private void OnGetUserFriendsList(IGraphResult result)
    {
        string text = result.RawResult;
        Debug.Log("FRIENDS=" + text);
        var jsonNode = SimpleJSON.JSON.Parse(text);
        // Walks the data array by index and stops at the first index whose entry is null.
        int i = 0;
        SimpleJSON.JSONNode jsonFriend;
        do
        {
            jsonFriend = jsonNode["data"][i];
            // Friends already in the list, matched by id, are skipped, so repeated updates add
            // only new ones.
            if (jsonFriend != null && !_friendsInfoList.Any(t => t.FacebookId == jsonFriend["id"].Value))
            {
                _friendsInfoList.Add(new FriendInfo()
                {
                    FacebookId = jsonFriend["id"].Value,
                    Name = ((string)jsonFriend["first_name"]) + " " + ((string)jsonFriend["last_name"])
                });
            }
            i++;
        }
        while (jsonFriend != null);

        // Rebuilt from the whole accumulated list, so it holds every known friend and not only
        // those in this response.
        _tempUsersIdsList.Clear();
        _tempUsersIdsList.AddRange(_friendsInfoList.Select(t => t.FacebookId));
        //LOAD FRIENDS AVATARS
        foreach (var friendId in _tempUsersIdsList)
        {
            // Each avatar callback captures its own id, so each texture goes to the right friend.
            string id = friendId;
            Utils.LoadPictureApi(Utils.GetFacebookPictureUrl(friendId, 50, 50), (pictureTexture) =>
            {
                // A null texture is ignored, and that friend keeps no avatar.
                if (pictureTexture != null)
                {
                    SetAvatarToUserFriend(id, pictureTexture);
                }
            });
        }
        // The id post starts at once and does not wait for the avatars to load.
        Coroutiner.StartCoroutine(SendUserFriendsInfo());
    }

    private void SetAvatarToUserFriend(string userId, Texture avatar)
    {
        // First throws if the id is missing; ids come from this list, which only grows, so the
        // lookup finds them.
        _friendsInfoList.First(t => t.FacebookId == userId).Avatar = avatar;
    }

    /// <summary>
    /// Serialises the friend ids as a JSON array and posts it as "friends"; the answer is ignored,
    /// and only the completion flag matters to Update.
    /// </summary>
    private IEnumerator SendUserFriendsInfo()
    {
        Debug.Log("Send friends info");
        JSONArray friendsIdsJsonArray = new JSONArray();
        // Sends the ids of the last friends update.
        foreach (var friendId in _tempUsersIdsList)
        {
            friendsIdsJsonArray.Add(new JSONValue(friendId));
        }
        string friendsIds = friendsIdsJsonArray.ToString();
        Debug.Log("friendsIds=" + friendsIds);

        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("friends", friendsIds);
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.UpdateUserFriendsRequest, true,
            (answer) => { }, paramsDictionary));
        _sendFriendsInfoToServerDone = true;
    }

    //FB USERS INFO
    public void GetFbUsersInfo(List<string> userdIdsList, SocNetUsersInfoMode mode)
    {
        // Joins the ids with commas and skips "0": ["12","0","34"] gives "12,34". If every id is
        // "0", the request is still sent with an empty id list.
        string userIds = string.Empty;
        foreach (var id in userdIdsList)
        {
            if (id == "0")
            {
                continue;
            }
            if (userIds != string.Empty)
            {
                userIds += ",";
            }
            userIds += id;
        }
        // Each mode forwards the raw Graph answer to a different popup; any other mode sends no
        // request.
        if (mode == SocNetUsersInfoMode.Chart)
        {
            GetUserProfilesInfo(userIds, OnGetChartProfiles);
        }
        if (mode == SocNetUsersInfoMode.WeeklyWinner)
        {
            GetUserProfilesInfo(userIds, OnGetWeeklyWinnerProfile);
        }
        if (mode == SocNetUsersInfoMode.GuildMembers)
        {
            GetUserProfilesInfo(userIds, OnGetGuildMembersProfiles);
        }
    }

    private void GetUserProfilesInfo(string uids, FacebookDelegate<IGraphResult> callback)
    {
        // One Graph call fetches several profiles by id.
        FB.API("/?ids=" + uids, HttpMethod.GET, callback);
    }

    private void OnGetChartProfiles(IGraphResult result)
    {
        GlobalVars.Instance.popUpGlobalFilmsChart.OnGetChartProfiles(result.RawResult);
    }

    private void OnGetWeeklyWinnerProfile(IGraphResult result)
    {
        GlobalVars.Instance.weeklyWinnerInfoController.OnGetWeeklyWinnerProfile(result.RawResult);
    }

    private void OnGetGuildMembersProfiles(IGraphResult result)
    {
        GlobalVars.Instance.popUpGuilds.OnGetGuildMembersProfiles(result.RawResult);
    }

    //FRIENDS
    private IEnumerator GetUserFriendsInfo()
    {
        // Expects an array of objects with userId and level, and copies each level onto the
        // matching friend.
        Debug.Log("Get friends info");
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserFriendsRequest, true,
            (answer) => result = answer));
        Debug.Log("FRIENDS ANSWER WITH LEVELS=" + result);
        var node = SimpleJSON.JSON.Parse(result);
        var answerText = node;
        // An empty parse ends the coroutine early, and the achievements check is skipped.
        if (string.IsNullOrEmpty(answerText.ToString()))
        {
            yield break;
        }
        int i = 0;
        SimpleJSON.JSONNode friends;
        string friendId;
        do
        {
            friends = answerText[i];
            if (friends != null)
            {
                friendId = friends["userId"].Value;
                int friendLevel = friends["level"].AsInt;
                // First throws if the server returns a userId that is not in the local friends
                // list.
                FriendInfo friend = _friendsInfoList.First(t => t.FacebookId == friendId);
                friend.Level = friendLevel;
            }
            i++;
        }
        while (friends != null);
        // Runs after all levels are set, so achievement checks see the updated friend levels.
        AchievementsManager.Instance.CheckAchievements();
    }


    //GROUP
    public void GetIsUserInFbGroupInfo(string fbId)
    {
        // Asks for the logged-in user's likes and passes the raw answer to the free-popcorn popup.
        FB.API("/me/likes", HttpMethod.GET, OnGetIsUserInGroupInfo);
    }

    void OnGetIsUserInGroupInfo(IGraphResult result)
    {
        Debug.Log("IsUserInGroup=" + result.RawResult);
        GlobalVars.Instance.popUpFreePopcorn.OnGetIsUserInGroupInfo(result.RawResult);
    }

    //ORDERS
    public IEnumerator SendFacebookOrderRequestToServer(List<int> ordersList)
    {
        // Loads the order list from the server and grants each order through the parser.
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserOrdersRequest, true,
            (answer) => result = answer));
        ParseFacebookOrdersAnswerAndUseOrders(result);
    }

    /// <summary>
    /// Each array element is one order. Text containing "NOVICE" ends the newbie sale. Text
    /// containing "BUNDLE" grants every inner item of the pack and records the transaction as used;
    /// any other order is granted as popcorn using the first inner count.
    /// </summary>
    private void ParseFacebookOrdersAnswerAndUseOrders(string text)
    {
        Debug.Log("ParseFacebookOrdersAnswerAndUseOrders=" + text);
        var node = SimpleJSON.JSON.Parse(text);
        var answerText = node;
        if (string.IsNullOrEmpty(answerText.ToString()))
        {
            return;
        }
        int i = 0;
        SimpleJSON.JSONNode order;
        SimpleJSON.JSONNode pack;
        SimpleJSON.JSONNode packItem;
        int testsCount = 0;
        do
        {
            order = answerText[i];
            // Index into the current pack's inner array, restarted for every order.
            testsCount = 0;
            if (order != null)
            {
                if (order.ToString().Contains("NOVICE"))
                {
                    Debug.Log("STOP NOVICE ACTION");
                    GlobalVars.Instance.NewbieSaleActionTaken = true;
                }
                if (order.ToString().Contains("BUNDLE")) //pack
                {
                    pack = order["item"];
                    if (pack != null)
                    {
                        AnalyticsManager.Instance.BuyAction(pack["type"].Value, pack["price"].AsFloat,
                            SocNetType.Facebook, "USD");
                        //get all pack parts info
                        List<ItemPackInfo> packItemsList = new List<ItemPackInfo>();
                        // Collects inner items until the first null index; the index grows only
                        // when an item is found.
                        do
                        {
                            packItem = pack["inner"][testsCount];
                            if (packItem != null)
                            {
                                ItemPackInfo itemInfo = new ItemPackInfo() { ItemType = packItem["type"].Value };
                                // Decorations and premium characters read an item id and a count;
                                // movieMagic and popcorn read only a count.
                                if (itemInfo.ItemType == "decoration")
                                {
                                    itemInfo.ItemId = packItem["value"].AsInt;
                                    itemInfo.Count = packItem["count"].AsInt;
                                }
                                if (itemInfo.ItemType == "movieMagic")
                                {
                                    itemInfo.Count = packItem["count"].AsInt;
                                }
                                if (itemInfo.ItemType == "popcorn")
                                {
                                    itemInfo.Count = packItem["count"].AsInt;
                                }
                                if (itemInfo.ItemType == "characterPremium")
                                {
                                    itemInfo.ItemId = packItem["value"].AsInt;
                                    itemInfo.Count = packItem["count"].AsInt;
                                }
                                packItemsList.Add(itemInfo);
                                testsCount++;
                            }
                        }
                        while (packItem != null);
                        //execute pack action
                        for (int h = 0; h < packItemsList.Count; h++)
                        {
                            ItemPackInfo packInfo = packItemsList[h];
                            if (packInfo.ItemType == "decoration")
                            {
                                // One decoration per unit of count: a count of 2 creates two
                                // items, each with a new id from NewSaveManager.GetId and
                                // maintenance 100.
                                for (int z = 0; z < packInfo.Count; z++)
                                {
                                    DecorationsInfo decorationInfo = new DecorationsInfo
                                    {
                                        Id = NewSaveManager.GetId(),
                                        DecorationId = packInfo.ItemId,
                                        Maintenance = 100
                                    };
                                    GameObject decoration = GameObject.Instantiate(GlobalVars.Instance.decorationPrefab);
                                    decoration.GetComponent<DecorationItem>().SetParams(decorationInfo.Id,
                                        decorationInfo.DecorationId, decorationInfo.Maintenance);
                                    GlobalVars.Instance.inventory.AddItem(
                                        decoration.GetComponent<DecorationItem>(),
                                        false);
                                    // Each decoration id is recorded in usedDecorations at most
                                    // once.
                                    if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decorationInfo.DecorationId) == null)
                                    {
                                        GlobalVars.Instance.usedDecorations.Add(new UsedDecoration()
                                        {
                                            decorId = decorationInfo.DecorationId
                                        });
                                    }
                                    GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
                                }
                            }
                            if (packInfo.ItemType == "characterPremium")
                            {
                                // One premium staff member is created per entry, whatever its
                                // count.
                                StaffManagment.CreateNewPremiumStaff(packInfo.ItemId);
                            }
                            // A zero count changes nothing.
                            if (packInfo.ItemType == "popcorn" && packInfo.Count != 0)
                            {
                                Utils.ChangeStars(packInfo.Count);
                            }
                            if (packInfo.ItemType == "movieMagic" && packInfo.Count != 0)
                            {
                                Utils.ChangeMovieMagic(packInfo.Count);
                            }
                        }
                        NewSaveManager.AddUsedOrder(order["transactionId"]);
                    }
                }
                else //popcorn
                {
                    // Popcorn orders read only the first inner entry's count and are recorded
                    // together with the transaction id.
                    int popcornsCount = order["item"]["inner"][0]["count"].AsInt;
                    NewSaveManager.AddPopcorn(order["transactionId"], popcornsCount);

                    AnalyticsManager.Instance.BuyPopcorn(order["item"]["type"].Value, order["item"]["price"].AsInt,
                        SocNetType.Facebook, "USD");
                }
            }
            i++;
        }
        while (order != null);
        // Polling stops only when the answer is longer than five characters; an empty array "[]"
        // keeps it running.
        if (text.Length > 5)
        {
            _needGetOrderRequest = false;
        }
        // Saves after every parsed answer, including one whose array holds no orders.
        NewSaveManager.SaveGameInfosByEvents(false);
    }

    //INTERFACE REALISATION
    public int PlayerFriendsCount { get { return PlayerFriendsInfoList.Count; } }

    public bool WasPlayerInfoLoaded { get { return _userMainInfoWasLoaded; } }

    public Texture PlayerAvatarTexture { get { return _avatarTexture; } }

    public string PlayerId { get { return _playerId; } }

    public string PlayerName { get { return _playerName; } }

    public List<FriendInfo> PlayerFriendsInfoList { get { return _friendsInfoList; } }

    public void GetPlayersInfo(List<PlayerChartCommonInfo> playerChartInfos, SocNetUsersInfoMode mode) { }

    /// <summary>
    /// Parses the whole text on each call and returns the key's value converted to a string.
    /// </summary>
    public string GetValue(string text, string key, int valueIndex = 0, bool withZero = true)
    {
        var node = SimpleJSON.JSON.Parse(text);
        return node[key];
    }

    public IEnumerator SendOrderRequestToServer(List<int> ordersList)
    {
        // Runs the order request on this component's coroutine runner.
        yield return StartCoroutine(SendFacebookOrderRequestToServer(ordersList));
    }

    public void SendUserDataToAnalytics()
    {
        // Only raises the flag; Update sends the analytics event once the profile has loaded.
        _needToSendNewUserInfoToAnalytics = true;
    }

    public void SavePlayerId()
    {
        SaveUserOkId();
    }

    public void CheckPlayerSavedId()
    {
        CheckUserSavedFbId();
    }

    public void ShareInfoAboutFilm(string movieName, int movieRevenue, string photoUrl = "")
    {
        // Leaves fullscreen so the share dialog can be shown.
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
        Uri photoUri = new Uri("http://studio-site.example/images/fb_social_image.jpg");
        // Shares the fixed page link with a localised title and description and a fixed image; the
        // outcome is only logged.
        string description = Utils.FindTextInLocKit("facebook_link_description");
        FB.ShareLink(new Uri("https://www.facebook.com/pages/Game-Studio/YOUR_FACEBOOK_PAGE_ID"),
            Utils.FindTextInLocKit("facebook_link_name"),
            description, photoUri, ShareCallback);
    }

    /// <summary>
    /// Logs the raw result and any error; nothing else reacts to the share outcome.
    /// </summary>
    void ShareCallback(IShareResult shareResult)
    {
        Debug.Log("SHARERESULT=" + shareResult.RawResult);
        Debug.Log("SHARERESULTERROR=" + shareResult.Error);
    }

    public void ShareInfoAboutStudio()
    {
        Uri photoUri = new Uri("http://studio-site.example/images/fb_social_image.jpg");
        string description = Utils.FindTextInLocKit("facebook_social_description");
        // Same share as for a film, but with the studio description text.
        FB.ShareLink(new Uri("https://www.facebook.com/pages/Game-Studio/YOUR_FACEBOOK_PAGE_ID"),
            Utils.FindTextInLocKit("facebook_link_name"),
            description, photoUri, ShareCallback);
    }

    public bool CanShareInfo()
    {
        // Sharing is always reported as available.
        return true;
    }

    public void GetIsUserInGroupInfo(string playerId)
    {
        GetIsUserInFbGroupInfo(playerId);
    }

    public void ShowInviteBox()
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
        // Opens the invite dialog with a localised message and no recipients, filters or data.
        FB.AppRequest(Utils.FindTextInLocKit("facebook_invite_text"), null, null, null, null, string.Empty, string.Empty, null);
    }

    public void ShowOrderBox(string itemId, string name = "", float price = 0)
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
        FacebookDelegate<IPayResult> payCallback = OrderCallback;
        // Pays by item URL built from itemId, with action "purchaseitem", quantity 1 and currency
        // "RUB"; the result goes to OrderCallback.
        FB.Canvas.Pay(
                "http://game-backend.example/v3/payment/fbitem?itemId=" + itemId,
            "purchaseitem",
            1,
            null,
            null,
            null,
            null,
            "RUB",
            payCallback);
    }

    private void OrderCallback(IPayResult payResult)
    {
        Debug.Log("ORDERRESULT=" + payResult.RawResult);
        // Orders are always requested once at once. A result containing payment_id also starts
        // polling, because the server order may appear later.
        if (payResult.RawResult.Contains("payment_id"))
        {
            _needGetOrderRequest = true;
            _orderRequestTime = Time.time;
        }
        StartCoroutine(SendFacebookOrderRequestToServer(new List<int>()));
    }

    public string SocNetGroupName { get { return "YOUR_FACEBOOK_PAGE_ID"; } }

    public void SendInfoAboutFriends()
    {
        _needToUpdateUserFriendsList = true;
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
    /// This connector never reports a guest session.
    /// </summary>
    public bool IsGuest { get { return false; } }

    public void SaveSocNetIdAndReloadGame(bool createNewAccount)
    {
    }
}
