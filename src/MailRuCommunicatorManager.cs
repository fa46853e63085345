/*
 * Connects the game to the Mail.Ru platform through MRUController. On Start it registers itself as
 * the global connector, but only when settings select MailRu, and initializes the API; when the
 * API is ready it loads the player's name, gender, id, birth year and avatar. Requests from the
 * rest of the game (save id, check id, analytics, friends update) mostly just set flags, and
 * Update runs each one once the profile has loaded. Friend ids go from the platform to the game
 * server, and friend levels come back into the shared friend list. Purchases are applied by
 * fetching orders from the game server and granting their contents.
 */
#define LOG

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Boomlagoon.JSON;
using SimpleJSON;
using UnityEngine;

/// <summary>
/// Other game code reaches this class through the ISocialNetworkConnector members in the last
/// region.
/// </summary>
class MailRuCommunicatorManager : MonoBehaviour, ISocialNetworkConnector
{
    /// <summary>
    /// Set only in Start and only when the configured network is MailRu, so it stays null
    /// otherwise.
    /// </summary>
    public static MailRuCommunicatorManager Instance { get; private set; }

    /// <summary>
    /// Pending-work flags, set by the public request methods and consumed by Update; each waits for
    /// _userMainInfoWasLoaded, which only OnGetProfile sets.
    /// </summary>
    bool _needToSaveUserMailRuId;
    bool _userMainInfoWasLoaded;
    bool _checkUserSavedMailRuId;

    bool _needToSendNewUserInfoToAnalytics;
    bool _needToUpdateUserFriendsList;

    /// <summary>
    /// Snapshot of friend ids taken at the end of OnGetUserFriendsList and posted to the server by
    /// SendUserFriendsInfo.
    /// </summary>
    readonly List<string> _tempUsersIdsList = new List<string>();

    /// <summary>
    /// Holds one entry per platform uid, stored in FacebookId; friends loading, avatar download,
    /// level fill and PlayerFriendsInfoList all share this list.
    /// </summary>
    readonly List<FriendInfo> _friendsInfoList = new List<FriendInfo>();

    Texture _avatarTexture;
    string _playerName;
    string _playerSex;
    string _playerId;
    /// <summary>
    /// Holds the birth year only, or 0 when the birthday is missing or not in three dot-separated
    /// parts.
    /// </summary>
    int _playerBirthday;

    /// <summary>
    /// The first flag is set once friend ids have been posted; Update then starts the level fetch
    /// and sets the second so it runs only once.
    /// </summary>
    bool _sendFriendsInfoToServerDone;
    bool _getFriendsInfoFromServerDone;

    void Start()
    {
        // Returning early leaves Instance and the global connector untouched when another network
        // is configured.
        if (SettingsManager.Instance.SocialNetworkType != SocNetType.MailRu)
            return;

        Instance = this;
        GlobalVars.Instance.SocialNetworkConnector = Instance;

        Debug.Log("MAILRU");

        // The ready handler is attached before initialization, so profile loading starts from
        // OnInit.
        MRUController.instance.onApiReady += OnInit;
        MRUController.instance.initializeMailRuApi(SettingsManager.Instance.PrivateKey);
    }

    void OnInit(object o)
    {
        GetUserProfileInfo();
    }

    void GetUserProfileInfo()
    {
        // The API returns an object, so it is serialized back to JSON text for OnGetProfile to
        // parse.
        MRUController.instance.callMailruByCallback("mailru.common.users.getInfo", (infoObj, infoCallback) =>
        {
            Debug2.LogDebug("user info  ==== \n" + Json.Serialize(infoObj));
            OnGetProfile(Json.Serialize(infoObj));
        });
    }

    public void OnGetProfile(string response)
    {
        JSONNode jResponse = JSON.Parse(response);
        // The response is an array; only its first element, the current user, is kept and
        // re-serialized so GetValue can look up keys in it.
        jResponse = jResponse[0];
        response = jResponse.ToString();
        Debug.Log("MAILRURESPONSE=" + response);

        Debug.Log(jResponse["uid"]);
        Debug.Log(jResponse["first_name"]);
        Debug.Log(jResponse["last_name"]);

        string photoPath = GetValue(response, "pic_50");
        Debug.Log("PHOTOPATH=" + photoPath);
        _playerName = GetValue(response, "first_name") + " " + GetValue(response, "last_name");
        string gender = GetValue(response, "sex");
        // Any sex value other than "0", including a missing one, maps to "female".
        _playerSex = gender == "0" ? "male" : "female";
        Debug.Log("GENDER=" + _playerSex);
        _playerId = GetValue(response, "uid");
        // A birthday such as "15.04.1990" splits into three parts and yields 1990; a null birthday
        // becomes an empty string, one part, and yields 0.
        List<string> playerBirthday = (GetValue(response, "birthday") ?? string.Empty).Split('.').ToList();
        if (playerBirthday.Count() == 3)
            _playerBirthday = Convert.ToInt32(playerBirthday[2]);
        else
            _playerBirthday = 0;
        Debug.Log("_playerBirthday=" + _playerBirthday);

        // Setting this releases every flag-driven action waiting in Update.
        _userMainInfoWasLoaded = true;

        // GIF avatars are not downloaded, so _avatarTexture stays null for them.
        if (!photoPath.Contains(".gif"))
            StartCoroutine(LoadUserImage(photoPath));
    }

    /// <summary>
    /// Downloads the player's avatar into _avatarTexture; the error is checked right after the
    /// request is created, then the coroutine yields until the download completes.
    /// </summary>
    IEnumerator LoadUserImage(string url)
    {
        WWW request = new WWW(url);
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log(request.error);
            yield break;
        }
        while (!request.isDone)
            yield return request;
        _avatarTexture = request.texture;
    }

    /// <summary>
    /// Each block runs once per flag set and only after the profile has loaded; each flag is
    /// cleared after its action starts, so it does not repeat every frame.
    /// </summary>
    void Update()
    {
        if (_needToSaveUserMailRuId && _userMainInfoWasLoaded)
        {
            StartCoroutine(SaveUserMailRuIdToServer(_playerId));
            _needToSaveUserMailRuId = false;
        }

        if (_checkUserSavedMailRuId && _userMainInfoWasLoaded)
        {
            Debug.Log("CHECKSAVEDMAILRUID1");
            // When the saved id differs, the check itself clears data and reloads, and
            // ContinueToPlay is skipped.
            if (CheckUserSavedMailRuId(_playerId))
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
            _checkUserSavedMailRuId = false;
        }

        if (_needToSendNewUserInfoToAnalytics && _userMainInfoWasLoaded)
        {
            // Analytics gender codes: male is "2", female is "1", anything else "0"; the zero
            // passed last is a fixed value.
            AnalyticsManager.Instance.NewUser(_playerSex == "male" ? "2" : (_playerSex == "female" ? "1" : "0"), _playerBirthday, 0);
            _needToSendNewUserInfoToAnalytics = false;
        }

        if (_needToUpdateUserFriendsList && _userMainInfoWasLoaded)
        {
            GetFriendsInfo();
            _needToUpdateUserFriendsList = false;
        }

        // The level fetch needs a non-empty friend list and a finished id upload;
        // _getFriendsInfoFromServerDone is never cleared in this class, so the fetch happens once
        // per instance.
        if (_friendsInfoList.Count > 0 && _sendFriendsInfoToServerDone && !_getFriendsInfoFromServerDone)
        {
            Debug.Log("GET FRIENDS INFO FROM SERVER");
            Coroutiner.StartCoroutine(GetUserFriendsInfo());
            _getFriendsInfoFromServerDone = true;
        }
    }



    public void SaveUserMailRuId()
    {
        _needToSaveUserMailRuId = true;
    }

    public void CheckUserSavedMailRuId()
    {
        _checkUserSavedMailRuId = true;
    }

    /// <summary>
    /// Posts the platform id with network code "5" and device identifiers, and reads back a
    /// username and password. If the saved id matches and both credentials arrived, differing
    /// credentials replace the session's and reload the save, while equal ones continue play.
    /// </summary>
    IEnumerator SaveUserMailRuIdToServer(string mailRuId)
    {
        var paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("userId", mailRuId);
        paramsDictionary.Add("networkId", "5");
        paramsDictionary.Add("deviceId", Utils.GetUserAndroidDeviceId());
        paramsDictionary.Add("googleAid", Utils.GetUserGoogleAid());

        Debug.Log("PLAYERID=" + mailRuId);

        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveUserSocNetIdRequest, true, answer => result = answer, paramsDictionary));
        string login = GetValue(result, "username");
        string password = GetValue(result, "password");

        Debug.Log("mailRuId=" + GameSessionController.MailRuId + " second=" + mailRuId);

        // CheckUserSavedMailRuId can itself clear data and reload; it then returns false and this
        // branch is skipped.
        if (CheckUserSavedMailRuId(mailRuId) && !string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password))
        {
            if (login != GameSessionController.Login || password != GameSessionController.Password)
            {
                Debug.Log("RELOADBYDATA");
                GameSessionController.ClearData();
                GameSessionController.SaveLoginAndPassword(login, password);
                SaveManagerJSON.Instance.Reload();
            }
            else
                SaveManagerJSON.Instance.ContinueToPlay();
        }
        // Runs in every case, even after a reload or when the server sent no credentials.
        GameSessionController.SaveMailRuId(mailRuId);
    }

    /// <summary>
    /// Returns true when no id is saved yet or the saved id equals the current one. For saved "123"
    /// and current "456" it clears session data, reloads and returns false, so callers act only on
    /// true.
    /// </summary>
    bool CheckUserSavedMailRuId(string mailRuId)
    {
        string savedMailRuId = GameSessionController.MailRuId;

        Debug.Log("CHECKMAILRUID=" + savedMailRuId + " cur=" + mailRuId);

        if (!string.IsNullOrEmpty(savedMailRuId) && savedMailRuId != mailRuId)
        {
            Debug.Log("RELOADBYMAILRUID");
            GameSessionController.ClearData();
            SaveManagerJSON.Instance.Reload();
            return false;
        }
        return true;
    }

    #region GetFriendsInfo

    /// <summary>
    /// Calls getAppUsers with the single argument "true"; the result goes to OnGetUserFriendsList.
    /// </summary>
    void GetFriendsInfo()
    {
        var friendsList = new List<object>();
        friendsList.Add("true");

        MRUController.instance.callMailruByCallbackAndParams("mailru.common.friends.getAppUsers", (infoObj, infoCallback) =>
        {
            Debug2.LogDebug("user info  ==== \n" + Json.Serialize(infoObj));
            OnGetUserFriendsList(Json.Serialize(infoObj));
        },
            new object[] { friendsList });
    }

    void OnGetUserFriendsList(string result)
    {
        var response = result;

        Debug.Log("FRIENDS=" + response);

        JSONNode jResponse = JSON.Parse(response);

        // Reads array elements by index until the indexer yields a node that compares equal to
        // null, which also ends the loop on an empty response.
        int i = 0;
        JSONNode friendJsonNode;
        do
        {
            friendJsonNode = jResponse[i];

            if (friendJsonNode != null)
            {
                var friend = new FriendInfo
                {
                    FacebookId = friendJsonNode["uid"].Value,
                    Name = (string)friendJsonNode["first_name"] + " " + (string)friendJsonNode["last_name"]
                };

                // Skips uids already present, so repeated calls do not grow the list.
                if (!_friendsInfoList.Any(t => t.FacebookId == friend.FacebookId))
                {
                    _friendsInfoList.Add(friend);
                }

                string photoPath = friendJsonNode["pic_50"].Value;
                // The avatar is requested even for a duplicate uid; it is stored on the existing
                // entry with that id.
                if (!photoPath.Contains(".gif"))
                    StartCoroutine(LoadUserImage(photoPath, friend.FacebookId));
            }
            i++;

        } while (friendJsonNode != null);

        // Takes ids of all known friends, including those from earlier calls, not just this
        // response.
        _tempUsersIdsList.Clear();
        _tempUsersIdsList.AddRange(_friendsInfoList.Select(t => t.FacebookId));

        Coroutiner.StartCoroutine(SendUserFriendsInfo());
    }

    /// <summary>
    /// Same download as the player overload, but the texture is stored on the friend entry with
    /// userId.
    /// </summary>
    IEnumerator LoadUserImage(string url, string userId)
    {
        WWW request = new WWW(url);
        if (!string.IsNullOrEmpty(request.error))
        {
            Debug.Log(request.error);
            yield break;
        }
        while (!request.isDone)
            yield return request;

        SetAvatarToUserFriend(userId, request.texture);
    }

    void SetAvatarToUserFriend(string userId, Texture avatar)
    {
        // A matching entry exists because downloads start only for uids that are already in the
        // list or were just added.
        _friendsInfoList.First(t => t.FacebookId == userId).Avatar = avatar;
    }

    /// <summary>
    /// Serializes the snapshot as a JSON array of strings, for example ["11","22"], and posts it as
    /// "friends"; the reply is ignored. Setting the done flag afterwards lets Update start
    /// GetUserFriendsInfo.
    /// </summary>
    IEnumerator SendUserFriendsInfo()
    {
        Debug.Log("Send friends info");
        var jsonArray = new Boomlagoon.JSON.JSONArray();
        foreach (string friendId in _tempUsersIdsList)
            jsonArray.Add(new JSONValue(friendId));

        string friendsIds = jsonArray.ToString();

        Debug.Log("friendsIds=" + friendsIds);

        var paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("friends", friendsIds);

        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.UpdateUserFriendsRequest, true, answer => { }, paramsDictionary));

        _sendFriendsInfoToServerDone = true;
    }

    /// <summary>
    /// Fetches friend levels from the game server, writes each entry's level onto the friend with
    /// the same userId, then re-runs the achievement check.
    /// </summary>
    IEnumerator GetUserFriendsInfo()
    {
        Debug.Log("Get friends info");

        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserFriendsRequest, true, answer => result = answer));

        JSONNode jResponse = JSON.Parse(result);

        var answerText = jResponse;
        // An empty reply ends the coroutine before the achievement check.
        if (string.IsNullOrEmpty(answerText.ToString()))
            yield break;

        int i = 0;
        JSONNode friends;
        do
        {
            friends = answerText[i];
            if (friends != null)
            {
                var friendId = friends["userId"].Value;
                var friendLevel = friends["level"].AsInt;
                var friend = _friendsInfoList.First(t => t.FacebookId == friendId);
                friend.Level = friendLevel;
            }
            i++;
        } while (friends != null);

        AchievementsManager.Instance.CheckAchievements();
    }

    #endregion

    #region Share

    /// <summary>
    /// Replaces the %movieName% and %movieRevenue% placeholders in the localized body and posts it
    /// with the localized header to the stream; the completion callback does nothing.
    /// </summary>
    void ShareInfoAboutMailRuFilm(string movieName, int movieRevenue)
    {
        var description = Utils.FindTextInLocKit("mm_viral_releasemovie_body");
        description = description.Replace("%movieName%", movieName);
        description = description.Replace("%movieRevenue%", movieRevenue.ToString());
        var caption = Utils.FindTextInLocKit("mm_viral_releasemovie_header");

        var paramsDictionary = new Dictionary<string, object>();
        paramsDictionary.Add("title", caption);
        paramsDictionary.Add("text", description);
        paramsDictionary.Add("img_url", "http://images.example/community/studio/share/h-2.jpg");

        MRUController.instance.callMailruByObjectMailruListenerAndCallback("mailru.common.stream.post", paramsDictionary, "mailru.common.events.streamPublish", (o,
        callback) =>
        {

        });
    }

    /// <summary>
    /// Posts the localized studio share texts to the stream with a fixed image; the completion
    /// callback does nothing.
    /// </summary>
    void ShareInfoAboutMailRuStudio()
    {
        var description = Utils.FindTextInLocKit("action_mm_social_share_text");
        var caption = Utils.FindTextInLocKit("action_mm_social_share_header");

        var paramsDictionary = new Dictionary<string, object>();
        paramsDictionary.Add("title", description);
        paramsDictionary.Add("text", caption);
        paramsDictionary.Add("img_url", "http://images.example/community/studio/share/h-1.jpg");

        MRUController.instance.callMailruByObjectMailruListenerAndCallback("mailru.common.stream.post", paramsDictionary, "mailru.common.events.streamPublish", (o,
        callback) =>
        {

        });
    }

    #endregion

    #region FreePopcorn
    /// <summary>
    /// Queries users.getInfo with the fixed id in the list and passes the serialized result to the
    /// free popcorn popup, which decides membership.
    /// </summary>
    public void GetIsUserInMailRuGroupInfo(string mailRuId)
    {
        var friendsList = new List<object>();
        friendsList.Add("8662028345363904234"); // id группы Киноимперия 

        MRUController.instance.callMailruByCallbackAndParams("mailru.common.users.getInfo", (infoObj, infoCallback) =>
         {
             Debug2.LogDebug("user111 info  ==== \n" + Json.Serialize(infoObj));
             OnGetUserInGroupInfo(Json.Serialize(infoObj));
         },
            new object[] { friendsList });
    }

    void OnGetUserInGroupInfo(string response)
    {
        GlobalVars.Instance.popUpFreePopcorn.OnGetIsUserInGroupInfo(response);
    }

    #endregion

    #region OrderBox

    /// <summary>
    /// Opens the payment dialog with the item id, name and price. When the incoming-payment event
    /// arrives, its payload is not read; the full order list is fetched from the game server, and
    /// the permanent callback is then released.
    /// </summary>
    public void ShowMailRuOrderBox(string itemId, string name = "", int price = 0)
    {
        var paramsDictionary = new Dictionary<string, object>();
        paramsDictionary.Add("service_id", itemId);
        paramsDictionary.Add("service_name", name);
        paramsDictionary.Add("mailiki_price", price);
        MRUController.instance.callMailruByObjectMailruListenerAndCallback("mailru.app.payments.showDialog", paramsDictionary, "mailru.app.events.incomingPayment", (infoObj, callback) =>
        {
            StartCoroutine(SendMailRuOrderRequestToServer(new List<int>()));
            CallbackPool.instance.releasePermanentCallback(callback);
        });
    }

    /// <summary>
    /// Waits for the server's order list, then applies it through
    /// ParseMailRuOrdersAnswerAndUseOrders.
    /// </summary>
    public IEnumerator SendMailRuOrderRequestToServer(List<int> ordersList)
    {
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserOrdersRequest, true, answer => result = answer));
        ParseMailRuOrdersAnswerAndUseOrders(result);
    }

    /// <summary>
    /// Walks the orders by index until a null node. A NOVICE marker anywhere in an order marks the
    /// newbie sale as taken. BUNDLE orders are expanded into item pieces and granted, and every
    /// other order is treated as a popcorn purchase. The game is saved once at the end.
    /// </summary>
    void ParseMailRuOrdersAnswerAndUseOrders(string text)
    {
        Debug.Log("ParseMailRuOrdersAnswerAndUseOrders=" + text);

        JSONNode jResponse = JSON.Parse(text);

        var answerText = jResponse;
        if (string.IsNullOrEmpty(answerText.ToString()))
            return;

        int ki = 0;
        JSONNode orderNode;
        int ik = 0;
        do
        {
            orderNode = answerText[ki];
            ik = 0;
            if (orderNode != null)
            {
                // Matches against the whole order's JSON text, so the marker can come from any
                // field.
                if (orderNode.ToString().Contains("NOVICE"))
                {
                    Debug.Log("STOP NOVICE ACTION");
                    GlobalVars.Instance.NewbieSaleActionTaken = true;
                }

                if (orderNode.ToString().Contains("BUNDLE"))
                {
                    JSONNode item = orderNode["item"];
                    if (item != null)
                    {
                        AnalyticsManager.Instance.BuyAction(item["type"].Value, item["price"].AsFloat, SocNetType.MailRu);

                        List<ItemPackInfo> itemsInPack = new List<ItemPackInfo>();
                        // ik advances only when a piece exists, and the loop condition re-checks
                        // that same index, so the loop ends at the first missing piece.
                        do
                        {
                            JSONNode piece = item["inner"][ik];
                            if (piece != null)
                            {
                                ItemPackInfo information = new ItemPackInfo();
                                information.ItemType = piece["type"].Value;
                                // Decoration and characterPremium pieces carry an item id and a
                                // count; popcorn and movieMagic carry only a count; other types
                                // are kept with default values.
                                if (information.ItemType == "decoration")
                                {
                                    information.ItemId = piece["value"].AsInt;
                                    information.Count = piece["count"].AsInt;
                                }
                                if (information.ItemType == "movieMagic")
                                    information.Count = piece["count"].AsInt;
                                if (information.ItemType == "popcorn")
                                    information.Count = piece["count"].AsInt;
                                if (information.ItemType == "characterPremium")
                                {
                                    information.ItemId = piece["value"].AsInt;
                                    information.Count = piece["count"].AsInt;
                                }
                                itemsInPack.Add(information);
                                ik++;
                            }
                        } while (item["inner"][ik] != null);

                        for (int i = 0; i < itemsInPack.Count; i++)
                        {
                            ItemPackInfo currentItemPack = itemsInPack[i];

                            if (currentItemPack.ItemType == "decoration")
                            {
                                // Each copy becomes a separate inventory item with a fresh id and
                                // maintenance 100; the decoration id enters usedDecorations once,
                                // and the reward popup is set for every copy.
                                for (int imp = 0; imp < currentItemPack.Count; imp++)
                                {
                                    var decorationInfo = new DecorationsInfo();
                                    decorationInfo.Id = NewSaveManager.GetId();
                                    decorationInfo.DecorationId = currentItemPack.ItemId;
                                    decorationInfo.Maintenance = 100;

                                    var itemObject = Instantiate(GlobalVars.Instance.decorationPrefab) as GameObject;
                                    itemObject.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
                                    GlobalVars.Instance.inventory.AddItem(itemObject.GetComponent<DecorationItem>());
                                    if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decorationInfo.DecorationId) == null)
                                    {
                                        GlobalVars.Instance.usedDecorations.Add(new UsedDecoration
                                        {
                                            decorId = decorationInfo.DecorationId
                                        });
                                    }
                                    GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
                                }
                            }
                            if (currentItemPack.ItemType == "characterPremium")
                                StaffManagment.CreateNewPremiumStaff(currentItemPack.ItemId);
                            // Zero counts are skipped so no currency change is made.
                            if (currentItemPack.ItemType == "popcorn" && currentItemPack.Count != 0)
                                Utils.ChangeStars(currentItemPack.Count);
                            if (currentItemPack.ItemType == "movieMagic" && currentItemPack.Count != 0)
                                Utils.ChangeMovieMagic(currentItemPack.Count);
                        }

                        // The transaction is recorded only for bundles that had an item node.
                        NewSaveManager.AddUsedOrder(orderNode["transaction_id"]);
                    }
                }
                else
                {
                    // For example, an order whose item.inner[0].count is 50 adds 50 popcorn under
                    // its transaction_id.
                    int starsAmount = orderNode["item"]["inner"][0]["count"].AsInt;
                    NewSaveManager.AddPopcorn(orderNode["transaction_id"], starsAmount);

                    AnalyticsManager.Instance.BuyPopcorn(orderNode["item"]["type"].Value, orderNode["item"]["price"].AsInt, SocNetType.MailRu);
                }
            }

            ki++;
        } while (orderNode != null);

        // Runs even when the reply held no orders.
        NewSaveManager.SaveGameInfosByEvents();
    }

    #endregion

    #region InfoAboutUsers

    /// <summary>
    /// Joins the player ids with commas and skips "0"; ids "0", "11", "22" give "11,22". The mode
    /// picks which popup receives the profiles, and any other mode sends no request.
    /// </summary>
    public void GetMailRuUsersInfo(List<PlayerChartCommonInfo> userChartInfos, SocNetUsersInfoMode mode)
    {
        string mailRuUids = string.Empty;

        foreach (var userInfo in userChartInfos)
        {
            if (userInfo.PlayerId == "0")
                continue;
            if (mailRuUids != string.Empty)
                mailRuUids += ",";
            mailRuUids += userInfo.PlayerId;
        }

        if (mode == SocNetUsersInfoMode.Chart)
            GetUserProfilesInfo(mailRuUids, OnGetChartProfiles);
        if (mode == SocNetUsersInfoMode.WeeklyWinner)
            GetUserProfilesInfo(mailRuUids, OnGetWeeklyWinnerProfile);
        if (mode == SocNetUsersInfoMode.GuildMembers)
            GetUserProfilesInfo(mailRuUids, OnGetGuildMembersProfiles);
    }

    /// <summary>
    /// The whole comma-separated string is passed as one parameter, and the serialized reply goes
    /// to the given callback.
    /// </summary>
    void GetUserProfilesInfo(string uids, Action<string> callback)
    {
        Debug.Log("PROFILEREQUEST=" + uids);

        var friendsList = new List<object>();
        friendsList.Add(uids);

        MRUController.instance.callMailruByCallbackAndParams("mailru.common.users.getInfo", (infoObj, infoCallback) =>
        {
            Debug2.LogDebug("user info  ==== \n" + Json.Serialize(infoObj));
            callback(Json.Serialize(infoObj));
        },
            new object[] { friendsList });
    }

    /// <summary>
    /// These handlers only forward the raw JSON reply to the matching popup or controller.
    /// </summary>
    void OnGetChartProfiles(string response)
    {
        GlobalVars.Instance.popUpGlobalFilmsChart.OnGetChartProfiles(response);
    }

    void OnGetWeeklyWinnerProfile(string response)
    {
        GlobalVars.Instance.weeklyWinnerInfoController.OnGetWeeklyWinnerProfile(response);
    }

    void OnGetGuildMembersProfiles(string response)
    {
        GlobalVars.Instance.popUpGuilds.OnGetGuildMembersProfiles(response);
    }
    #endregion

    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    #region ISocialNetworkConnector

    /// <summary>
    /// Counts the shared friend list, so it is 0 until the friends reply has been processed.
    /// </summary>
    public int PlayerFriendsCount
    {
        get { return PlayerFriendsInfoList.Count; }
    }

    public bool WasPlayerInfoLoaded
    {
        get { return _userMainInfoWasLoaded; }
    }

    public Texture PlayerAvatarTexture
    {
        get { return _avatarTexture; }
    }

    public string PlayerId
    {
        get { return _playerId; }
    }

    public string PlayerName
    {
        get { return _playerName; }
    }

    public List<FriendInfo> PlayerFriendsInfoList
    {
        get { return _friendsInfoList; }
    }

    public void GetPlayersInfo(List<PlayerChartCommonInfo> playerChartInfos, SocNetUsersInfoMode mode)
    {
        GetMailRuUsersInfo(playerChartInfos, mode);
    }

    /// <summary>
    /// Parses the text on each call and returns the value under the top-level key as a string.
    /// </summary>
    public string GetValue(string text, string key, int valueIndex = 0, bool withZero = true)
    {
        JSONNode jResponse = JSON.Parse(text);
        var str = (string)(jResponse[key]);
        return str;
    }

    /// <summary>
    /// Delegates to the Mail.Ru order reconciliation and waits for it to finish.
    /// </summary>
    public IEnumerator SendOrderRequestToServer(List<int> ordersList)
    {
        yield return StartCoroutine(SendMailRuOrderRequestToServer(ordersList));
    }

    /// <summary>
    /// Only sets a flag; Update sends the analytics event after the profile has loaded.
    /// </summary>
    public void SendUserDataToAnalytics()
    {
        _needToSendNewUserInfoToAnalytics = true;
    }

    public void SavePlayerId()
    {
        SaveUserMailRuId();
    }

    public void CheckPlayerSavedId()
    {
        CheckUserSavedMailRuId();
    }

    #region Share

    /// <summary>
    /// Fullscreen is left before every platform dialog here, in the studio share, the invite box
    /// and the order box.
    /// </summary>
    public void ShareInfoAboutFilm(string movieName, int movieRevenue, string photoUrl)
    {
        if (Screen.fullScreen)
            Screen.fullScreen = false;
        ShareInfoAboutMailRuFilm(movieName, movieRevenue);
    }

    public void ShareInfoAboutStudio()
    {
        if (Screen.fullScreen)
            Screen.fullScreen = false;
        ShareInfoAboutMailRuStudio();
    }

    /// <summary>
    /// Always true for this network.
    /// </summary>
    public bool CanShareInfo()
    {
        return true;
    }

    public void GetIsUserInGroupInfo(string playerId)
    {
        GetIsUserInMailRuGroupInfo(playerId);
    }
    #endregion

    public void ShowInviteBox()
    {
        if (Screen.fullScreen)
            Screen.fullScreen = false;
        MRUController.instance.callMailruByParams("mailru.app.friends.invite");
    }
    public void ShowOrderBox(string itemId, string name = "", float price = 0)
    {
        if (Screen.fullScreen)
            Screen.fullScreen = false;
        // The price is truncated toward zero, so 9.99 becomes 9.
        ShowMailRuOrderBox(itemId, name, (int)price);
    }

    public string SocNetGroupName
    {
        get { return "http://community.example/studio"; }
    }

    /// <summary>
    /// Only sets a flag; Update fetches the friend list once the profile has loaded.
    /// </summary>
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
    /// Always false for this network.
    /// </summary>
    public bool IsGuest
    {
        get { return false; }
    }

    public void SaveSocNetIdAndReloadGame(bool createNewAccount)
    {
        return;
    }

    #endregion
}
