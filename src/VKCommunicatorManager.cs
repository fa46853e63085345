/*
 * Connects the game to VK inside the web player. It reads launch parameters from the page, sets up
 * the VK request component, loads the player's profile and avatar, keeps a list of friends with
 * their levels, grants purchased items and posts to the wall. Most public methods only raise a
 * boolean flag. Update acts on each flag once the player's profile has loaded, then clears it. VK
 * profile and friend replies are read by hand-written string scanning, while game-server replies
 * about orders and friend levels are parsed with SimpleJSON. The friends flow runs in a fixed
 * order across callbacks: app users, server upload, VK profiles, then levels from the server.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Boomlagoon.JSON;
using VK;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// Start fetches VKRequests with GetComponent, so the attribute keeps that component on the same
/// game object.
/// </summary>
[RequireComponent (typeof(VKRequests))]
public class VKCommunicatorManager : MonoBehaviour, ISocialNetworkConnector
{
	/// <summary>
	/// Set only in Start, and only when the VK network is selected, so it stays null on other
	/// networks.
	/// </summary>
	public static VKCommunicatorManager Instance { get; private set; }

    /// <summary>
    /// Raised by OnGetParams once VK has been initialised with a viewer id. Update consumes it
    /// exactly once to start the profile request and register the payment handlers.
    /// </summary>
    private bool _canGetUserInfo = false;
    /// <summary>
    /// Gate for every deferred action in Update. Set at the end of OnGetProfile, after name, sex,
    /// id and birth year are filled.
    /// </summary>
    private bool _userMainInfoWasLoaded;
    /// <summary>
    /// These three flags are requests from outside (analytics, saving the VK id, checking the saved
    /// id). Each is acted on and cleared by the first Update after the profile is loaded.
    /// </summary>
    private bool _needToSendNewUserInfoToAnalytics;
    private bool _needToSaveUserVkId;
    /// <summary>
    /// Set by SendInfoAboutFriends. It starts the friends pipeline from Update once the profile is
    /// loaded.
    /// </summary>
    private bool _needToUpdateUserFriendsList;
    private bool _checkUserSavedVkId;
    /// <summary>
    /// Set after OnGetFriendsProfiles has filled the friends list. Together with the next flag, it
    /// makes Update fetch friend levels from the server only once.
    /// </summary>
    private bool _sendFriendsInfoToServerDone;
    private bool _getFriendsInfoFromServerDone;
    private Texture _avatarTexture;
    private string _playerName;
    private string _playerSex;
    private string _playerId;
    /// <summary>
    /// Holds only the birth year, or 0 when VK gives no date or gives it without a year.
    /// </summary>
    private int _playerBirthday;
    /// <summary>
    /// Friend ids from the last app-users reply, which SendUserFriendsInfo reads after the callback
    /// returns.
    /// </summary>
    private List<string> _tempUsersIdsList = new List<string>();
    /// <summary>
    /// Entries are keyed by the FacebookId field, which here holds VK ids. Levels and avatars are
    /// later written into the existing entries.
    /// </summary>
    private List<FriendInfo> _friendsInfoList = new List<FriendInfo>();

    /// <summary>
    /// Launch parameters gathered one at a time by OnGetParams as key to value.
    /// </summary>
    public Dictionary<string, string> Params;
    private VKRequests VKReq;
    public string GameServerURL;
    /// <summary>
    /// Used in place of the VK viewer id when running in the editor.
    /// </summary>
    public string EditorTestViewerId = string.Empty;

    /// <summary>
    /// When another network is selected, the object is switched off before any registration, so no
    /// VK handlers or listeners exist.
    /// </summary>
    void Start ()
	{
        if (SettingsManager.Instance.SocialNetworkType != SocNetType.Vk)
        {
            gameObject.SetActive(false);
            return;
        }

		Instance = this;
		GlobalVars.Instance.SocialNetworkConnector = Instance;
		Params = new Dictionary<string, string> ();
		VKReq = GetComponent<VKRequests> ();
		VKReq.OnError += OnErrorCallback;
		// The callback names passed to JSCore below, "InitSuccess" here and "OnGetParams" later,
		// are methods of this class. The game object name is set before Init is called.
		VK.Core.JSCore.GameObjName = gameObject.name;

		if (Application.isWebPlayer)
			VK.Core.JSCore.Init ("InitSuccess");
        else if (Application.isEditor)
            VKReq.Viewer_id = EditorTestViewerId;

	    // Listens for building upgrades so that reaching a given research lab level can show the
	    // VK install prompt.
	    Messenger<Construct>.AddListener("buildingUpgrade", OnUpgradeBuilding);
	}

    void OnUpgradeBuilding(Construct construct)
    {
        // Only the research lab's upgrade to level 1 triggers the prompt. Other buildings and
        // levels are ignored.
        if (construct.type == BuildingType.researchLab && (int)construct.buildingLvl == 1)
        {
            GlobalVars.Instance.popUpVkInstallToLeftMenu.ShowMenu();
        }
    }
	
	public void InitSuccess (string ParamData)
	{
		// Asks the page for launch parameters. Each one arrives in its own OnGetParams call.
		VK.Core.JSCore.GetParams ("OnGetParams");
	}
	
	/// <summary>
	/// Each call carries one "key=value" pair. For example, "viewer_id=123" splits into "viewer_id"
	/// and "123".
	/// </summary>
	public void OnGetParams (string ParamData)
	{
		string[] param = ParamData.Split (new char[]{'='});
		Params.Add (param [0], param [1]);
        Debug.Log("OnGetParams " + param[0]);

		// VKReq.Init waits until all five required keys have arrived, whatever order they come in.
		if (Params.ContainsKey ("api_url") && Params.ContainsKey ("api_id") && Params.ContainsKey ("viewer_id") && Params.ContainsKey ("secret") && Params.ContainsKey ("sid")) {

			VKReq.Init (Params ["api_url"], 
                Params ["api_id"], 
                Params ["viewer_id"], 
                RequestFormat.JSON, 
                Params ["secret"], 
                string.Empty, 
                Params ["sid"]);

            // A non-empty viewer id is what allows the profile to be loaded. Without it, Update
            // never starts the chain.
            if (!string.IsNullOrEmpty(Params["viewer_id"]))
            {
                _canGetUserInfo = true;
            }
		}
	}
	
	public void OnErrorCallback (string ParamData)
	{
		Debug.LogError (ParamData);
	}
	
	/// <summary>
	/// Runs every frame as a dispatcher. Each block fires at most once per request, because it
	/// clears its own flag or raises its done flag in the same pass.
	/// </summary>
	public void Update ()
    {
        if (_canGetUserInfo)
        {
            // The payment handlers are registered here, in the same one-time block as the profile
            // request, so they are attached once.
            StartCoroutine(GetUserProfileInfo());
            VK.JSApi.JSEvents.OnPaymentCancel(OnOrderCancel);
            VK.JSApi.JSEvents.OnPaymentSuccess(OnOrderSuccess);
            VK.JSApi.JSEvents.OnPaymentFail(OnOrderFail);
            _canGetUserInfo = false;
        }

        // Analytics gets sex and birth year, so the call waits until OnGetProfile has filled them.
        if (_needToSendNewUserInfoToAnalytics && _userMainInfoWasLoaded)
        {
            AnalyticsManager.Instance.NewUser(_playerSex, _playerBirthday, 0);
            _needToSendNewUserInfoToAnalytics = false;
        }

        if (_needToSaveUserVkId && _userMainInfoWasLoaded)
        {
            StartCoroutine(SaveUserVkIdToServer(_playerId));
            _needToSaveUserVkId = false;
        }

        // If the saved id matches, or none is saved, play continues. If it differs,
        // CheckUserSavedVkId clears data and reloads, and continuation is skipped.
        if (_checkUserSavedVkId && _userMainInfoWasLoaded)
        {
            Debug.Log("CHECKSAVEDVKID1");
            if (CheckUserSavedVkId(_playerId))
            {
                SaveManagerJSON.Instance.ContinueToPlay();
            }
            _checkUserSavedVkId = false;
        }

        if (_needToUpdateUserFriendsList && _userMainInfoWasLoaded)
        {
            VK.VKApi.VKFriends.GetAppUsers(OnGetUserFriendsList);
            _needToUpdateUserFriendsList = false;
        }

        // Runs after OnGetFriendsProfiles has built a non-empty list. The done flag is raised
        // right away, so the level request starts only once even though the coroutine finishes
        // later.
        if (_friendsInfoList.Count > 0 && _sendFriendsInfoToServerDone && !_getFriendsInfoFromServerDone)
        {
            Debug.Log("GET FRIENDS INFO FROM SERVER");
            Coroutiner.StartCoroutine(GetUserFriendsInfo());
            _getFriendsInfoFromServerDone = true;
        }
    }

    /// <summary>
    /// The fixed two-second wait comes before the viewer id is read from Params. The comment below
    /// gives its purpose.
    /// </summary>
    IEnumerator GetUserProfileInfo()
    {
        //for waiting js parameters were obtaining
        yield return new WaitForSeconds(2);

        VK.VKApi.VKUsers.GetProfiles(Params["viewer_id"], 
            VK.VKApi.UsrFields.sex | VK.VKApi.UsrFields.bdate | VK.VKApi.UsrFields.photo_50,
            VK.VKApi.NameCase.nom_Default, OnGetProfile);
    }

    /// <summary>
    /// Reads entry 0 of the profile reply with GetValue. A missing field gives an empty string, so
    /// a missing last name leaves a trailing space in the name.
    /// </summary>
    public void OnGetProfile(string response)
    {
        string playerImageUrl = GetValue(response, "photo_50", 0, true);
        _playerName = GetValue(response, "first_name", 0, true) + " " + GetValue(response, "last_name", 0, true);
        _playerSex = GetValue(response, "sex", 0, true);
        _playerId = GetValue(response, "id", 0, true);
        string birthdayString = GetValue(response, "bdate", 0, true);
        // The year is taken from the third dot-separated part. "12.5.1990" gives 1990, while
        // "12.5" (no year) gives 0.
        if (birthdayString == string.Empty)
        {
            _playerBirthday = 0;
        }
        else
        {
            string[] birthdayParams = birthdayString.Split('.');
            if (birthdayParams.Count() == 3)
            {
                _playerBirthday = Convert.ToInt32(birthdayParams[2]);
            }
            else
            {
                _playerBirthday = 0;
            }
        }

        _userMainInfoWasLoaded = true;

        // Avatar URLs containing ".gif" are not loaded, which leaves _avatarTexture null.
        if (!playerImageUrl.Contains(".gif"))
        {
            StartCoroutine(LoadUserImage(playerImageUrl));
        }
    }

    /// <summary>
    /// Reads one quoted value from a reply made of markers like "&lt;0 ... &gt;". With withZero, it
    /// first cuts the text from "&lt;" plus valueIndex up to the next '&gt;'. It then finds key,
    /// skips the key plus two characters, and collects characters until the next double quote.
    /// Example: for `&lt;0 first_name="Ivan"&gt;`, key "first_name" skips past `="` and gives
    /// "Ivan". It returns an empty string when either the marker or the key is missing.
    /// </summary>
    public string GetValue(string text, string key, int valueIndex = 0, bool withZero = true)
    {
        string temp = string.Empty;
        if (withZero)
        {
            int firstIndex = text.IndexOf("<" + valueIndex);
            if (firstIndex == -1)
            {
                return string.Empty;
            }
            for (int i = firstIndex; i < text.Length; i++)
            {
                temp += text[i];
                if (text[i] == '>')
                {
                    break;
                }
            }
        }
        else
        {
            temp = text;
        }

        string result = string.Empty;

        if (temp.IndexOf(key) < 0)
        {
            return string.Empty;
        }

        // The +2 assumes the key is followed by exactly two characters, such as `="`, before the
        // value starts.
        int beginIndex = temp.IndexOf(key) + key.Length + 2;

        for (int i = beginIndex; i < temp.Length; i++)
        {
            if (temp[i] == '"')
            {
                break;
            }
            result += temp[i];
        }

        return result;
    }

    /// <summary>
    /// Reads a quoted JSON string value by position. It skips the key plus three characters. For
    /// `"username":"bob"`, IndexOf lands on the u, and skipping 8 + 3 passes `":"`, so "bob" is
    /// collected up to the closing quote. It returns an empty string when the key is absent.
    /// </summary>
    private string GetStringValue(string text, string key)
    {
        if (text.IndexOf(key) < 0)
        {
            return string.Empty;
        }

        string result = string.Empty;

        int beginIndex = text.IndexOf(key) + key.Length + 3;

        for (int i = beginIndex; i < text.Length; i++)
        {
            if (text[i] == '"')
            {
                break;
            }

            result += text[i];
        }

        return result;
    }

    /// <summary>
    /// Downloads the player's avatar. The error is checked once, right after the request is
    /// created, and the texture is read only after the request finishes.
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
        {
            yield return request;
        }

        _avatarTexture = request.texture;
    }

    /// <summary>
    /// The next three methods only raise flags. The real work runs later in Update, once the
    /// profile is loaded.
    /// </summary>
    public void SendUserDataToAnalytics()
    {
        _needToSendNewUserInfoToAnalytics = true;
    }

    public void SaveUserVkId()
    {
        _needToSaveUserVkId = true;
    }

    public void CheckUserSavedVkId()
    {
        _checkUserSavedVkId = true;
    }

    private void OnOrderCancel(string result)
    {

    }

    /// <summary>
    /// VK reports one order id as a string. It is converted to an int and wrapped in a one-item
    /// list.
    /// </summary>
    private void OnOrderSuccess(string orderId)
    {
        List<int> ordersList = new List<int>();
        ordersList.Add(Convert.ToInt32(orderId));
        StartCoroutine(SendOrderRequestToServer(ordersList));
    }

    /// <summary>
    /// Sends the load-orders GET request to the game server, waits for the answer, and hands the
    /// raw reply to ParseVkOrdersAnswerAndUseOrders.
    /// </summary>
    public IEnumerator SendOrderRequestToServer(List<int> ordersList)
    {
        Boomlagoon.JSON.JSONArray array = new Boomlagoon.JSON.JSONArray();
        foreach (int orderNumber in ordersList)
        {
            array.Add(new JSONValue(orderNumber));
        }
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserOrdersRequest, true,
            (string answer) => { result = answer; }));

        ParseVkOrdersAnswerAndUseOrders(result);
    }

    private void OnOrderFail(string errorCode)
    {

    }

    #region NewVkOrders
    /// <summary>
    /// Walks the order array from index 0 until the indexer returns a node equal to null, so an
    /// empty array processes nothing. A "NOVICE" mark anywhere in an order stops the newbie sale.
    /// "BUNDLE" orders grant each inner item and are recorded as used. Other orders add the first
    /// inner item's count as popcorn. Saving happens once after all orders.
    /// </summary>
    public void ParseVkOrdersAnswerAndUseOrders(string text)
    {
        Debug.Log("ParseVkOrdersAnswerAndUseOrders=" + text);
        var answer = SimpleJSON.JSON.Parse(text);
        var answerText = answer;
        // An empty parse result ends the method before anything is granted or saved.
        if (string.IsNullOrEmpty(answerText.ToString()))
        {
            return;
        }

        int vkOrderIndex = 0;
        SimpleJSON.JSONNode vkOrder;
        SimpleJSON.JSONNode ordersBundle;
        SimpleJSON.JSONNode vkOrderItem;
        int notnullOrderedItems;

        do
        {
            vkOrder = answerText[vkOrderIndex];
            notnullOrderedItems = 0;
            if (vkOrder != null)
            {
                if (vkOrder.ToString().Contains("NOVICE"))
                {
                    Debug.Log("STOP NOVICE ACTION");
                    GlobalVars.Instance.NewbieSaleActionTaken = true;
                }

                if (vkOrder.ToString().Contains("BUNDLE"))
                {
                    ordersBundle = vkOrder["item"];
                    if (ordersBundle != null)
                    {
                        AnalyticsManager.Instance.BuyAction(ordersBundle["type"].Value, ordersBundle["price"].AsInt,
                            SocNetType.Vk, "USD");

                        List<ItemPackInfo> itemPackInfoList = new List<ItemPackInfo>();
                        // Collects inner items until the indexer yields a null node.
                        // notnullOrderedItems is both the count so far and the next index.
                        do
                        {
                            vkOrderItem = ordersBundle["inner"][notnullOrderedItems];
                            if (vkOrderItem != null)
                            {
                                ItemPackInfo itemPackInfo = new ItemPackInfo();
                                itemPackInfo.ItemType = vkOrderItem["type"].Value;
                                // The fields read depend on type. Decorations and premium
                                // characters carry an id and a count, popcorn and movie magic only
                                // a count, and other types are kept with just their type.
                                if (itemPackInfo.ItemType == "decoration")
                                {
                                    itemPackInfo.ItemId = vkOrderItem["value"].AsInt;
                                    itemPackInfo.Count = vkOrderItem["count"].AsInt;
                                }

                                if (itemPackInfo.ItemType == "movieMagic")
                                {
                                    itemPackInfo.Count = vkOrderItem["count"].AsInt;
                                }

                                if (itemPackInfo.ItemType == "popcorn")
                                {
                                    itemPackInfo.Count = vkOrderItem["count"].AsInt;
                                }

                                if (itemPackInfo.ItemType == "characterPremium")
                                {
                                    itemPackInfo.ItemId = vkOrderItem["value"].AsInt;
                                    itemPackInfo.Count = vkOrderItem["count"].AsInt;
                                }

                                itemPackInfoList.Add(itemPackInfo);
                                notnullOrderedItems++;
                            }
                        } while (vkOrderItem != null);

                        for (int i = 0; i < itemPackInfoList.Count; i++)
                        {
                            ItemPackInfo item = itemPackInfoList[i];

                            if (item.ItemType == "decoration")
                            {
                                // One inventory object is created per unit of Count, each with a
                                // fresh id and maintenance 100. A count of 3 adds three
                                // decorations.
                                for (int j = 0; j < item.Count; j++)
                                {
                                    DecorationsInfo decorationInfo = new DecorationsInfo();
                                    decorationInfo.Id = NewSaveManager.GetId();
                                    decorationInfo.DecorationId = item.ItemId;
                                    decorationInfo.Maintenance = 100;

                                    var itemForInventory = Instantiate(GlobalVars.Instance.decorationPrefab);
                                    itemForInventory.GetComponent<DecorationItem>().SetParams(decorationInfo.Id,
                                        decorationInfo.DecorationId,
                                        decorationInfo.Maintenance);

                                    GlobalVars.Instance.inventory.AddItem(itemForInventory.GetComponent<DecorationItem>(), false);


                                    // Adds the decoration id to usedDecorations only when it is
                                    // not already listed, so buying the same decoration twice
                                    // gives one entry.
                                    if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decorationInfo.DecorationId) == null)
                                    {
                                        GlobalVars.Instance.usedDecorations.Add(new UsedDecoration() { decorId = decorationInfo.DecorationId });
                                    }

                                    GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
                                }
                            }

                            if (item.ItemType == "characterPremium")
                            {
                                // A premium character is created once, whatever count the item
                                // carried.
                                StaffManagment.CreateNewPremiumStaff(item.ItemId);
                            }

                            if (item.ItemType == "popcorn")
                            {
                                if (item.Count != 0)
                                {
                                    Utils.ChangeStars(item.Count);
                                }
                            }

                            if (item.ItemType == "movieMagic")
                            {
                                if (item.Count != 0)
                                {
                                    Utils.ChangeMovieMagic(item.Count);
                                }
                            }
                        }

                        // The order is recorded only after every inner item has been granted.
                        NewSaveManager.AddUsedOrder(vkOrder["orderId"]);
                    }
                }
                else
                {
                    // Non-bundle orders take the count from the first inner item only and record
                    // the order together with that popcorn amount.
                    int newPopcornCount = vkOrder["item"]["inner"][0]["count"].AsInt;
                    NewSaveManager.AddPopcorn(vkOrder["orderId"], newPopcornCount);
                    AnalyticsManager.Instance.BuyPopcorn(vkOrder["item"]["type"].Value, vkOrder["item"]["price"].AsInt,
                        SocNetType.Vk, "USD");
                }
            }
            vkOrderIndex++;
        } while (vkOrder != null);

        NewSaveManager.SaveGameInfosByEvents(false);
    }
    #endregion

    /// <summary>
    /// Returns true when no id is saved or the saved id equals vkId. On a mismatch, it clears the
    /// session, starts a reload and returns false.
    /// </summary>
    private bool CheckUserSavedVkId(string vkId)
    {
        string savedVkId = GameSessionController.VkId;
        Debug.Log("CHECKVKID=" + savedVkId + " cur=" + vkId);
        if (!string.IsNullOrEmpty(savedVkId) && savedVkId != vkId)
        {
            Debug.Log("RELOADBYVKID");
            GameSessionController.ClearData();
            SaveManagerJSON.Instance.Reload();
            return false;
        }

        return true;
    }

    /// <summary>
    /// Posts the VK id with network "1", the device ids and the Google ad id. It then compares the
    /// returned credentials with the session. A mismatching saved id has already reloaded inside
    /// CheckUserSavedVkId. New credentials replace the old ones and reload, and equal ones continue
    /// play. Empty credentials do neither. The id is saved to the session in every case.
    /// </summary>
    IEnumerator SaveUserVkIdToServer(string vkId)
    {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("userId", vkId);
        paramsDictionary.Add("networkId", "1");
        paramsDictionary.Add("deviceId", Utils.GetUserAndroidDeviceId());
        paramsDictionary.Add("googleAid", Utils.GetUserGoogleAid());

        string result = string.Empty;

        yield return Coroutiner.StartCoroutine(
            Utils.SendPostRequest(Constants.RequestsParts.SaveUserSocNetIdRequest, true,
            (string answer) => { result = answer; },
            paramsDictionary));

        string login = GetStringValue(result, "username");
        string password = GetStringValue(result, "password");

        Debug.Log("vkId=" + GameSessionController.VkId + " second=" + vkId);
        // Run only for its side effect of clearing and reloading on an id mismatch, which is why
        // the branch is empty.
        if (!CheckUserSavedVkId(vkId))
        {
        }
        else if (!string.IsNullOrEmpty(login) && !string.IsNullOrEmpty(password))
        {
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

        GameSessionController.SaveVkId(vkId);
    }

    /// <summary>
    /// The temporary id list is cleared before refilling, so each reply replaces the previous ids
    /// instead of adding to them.
    /// </summary>
    private void OnGetUserFriendsList(string result)
    {
        Debug.Log("FRIENDS=" + result);
        _tempUsersIdsList.Clear();
        _tempUsersIdsList.AddRange(GetUserVkFriendsIds(result));
        Coroutiner.StartCoroutine(SendUserFriendsInfo());
    }

    /// <summary>
    /// Uploads the friend ids as a JSON array of strings. The server answer is ignored. After the
    /// upload finishes, it asks VK for those friends' profiles.
    /// </summary>
    private IEnumerator SendUserFriendsInfo()
    {
        Debug.Log("Send friends info");
        Boomlagoon.JSON.JSONArray array = new Boomlagoon.JSON.JSONArray();
        foreach (string friendId in _tempUsersIdsList)
        {
            array.Add(new JSONValue(friendId));
        }

        string friendsIds = array.ToString();
        Debug.Log("friendsIds=" + friendsIds);

        var paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("friends", friendsIds);

        yield return Coroutiner.StartCoroutine(
            Utils.SendPostRequest(Constants.RequestsParts.UpdateUserFriendsRequest, true, (string answer) => { },
                paramsDictionary));

        GetVkUsersInfo(_tempUsersIdsList, SocNetUsersInfoMode.Friends);
    }

    /// <summary>
    /// Fetches friend levels from the server and copies each level onto the matching entry in
    /// _friendsInfoList. The array is read until a null node, then achievements are rechecked with
    /// the new levels.
    /// </summary>
    private IEnumerator GetUserFriendsInfo()
    {
        string result = string.Empty;

        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadUserFriendsRequest, true,
            (string answer) => { result = answer; }));

        var answer = SimpleJSON.JSON.Parse(result);
        var answerText = answer;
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
                Debug.Log("FRIENDS=" + friendId);
                FriendInfo friend = _friendsInfoList.First(t => t.FacebookId == friendId);
                friend.Level = friendLevel;
            }

            i++;
        } while (friends != null);

        AchievementsManager.Instance.CheckAchievements();
    }

    /// <summary>
    /// Friend avatar variant. The finished texture is given to the friend whose id matches userId.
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
        {
            yield return request;
        }

        SetAvatarToUserFriend(userId, request.texture);
    }

    private void SetAvatarToUserFriend(string userId, Texture avatar)
    {
        FriendInfo friend = _friendsInfoList.First(t => t.FacebookId == userId);
        friend.Avatar = avatar;
    }

    /// <summary>
    /// Collects every substring found between a pair of double quotes. The flag flips on each
    /// quote: the opening quote is skipped, and the closing one stores the value. `["12","34"]`
    /// gives "12" and "34", and unquoted numbers give nothing.
    /// </summary>
    private List<string> GetUserVkFriendsIds(string result)
    {
        List<string> stringList = new List<string>();
        bool canAddValue = false;
        string tempValue = string.Empty;
        for (int i = 0; i < result.Length; i++)
        {
            if (result[i] == '\"')
            {
                canAddValue = !canAddValue;
                if (canAddValue)
                {
                    continue;
                }
                else
                {
                    stringList.Add(tempValue);
                    tempValue = string.Empty;
                }
            }
            if (canAddValue)
            {
                tempValue += result[i];
            }
        }

        return stringList.ToList();
    }

    /// <summary>
    /// Joins the ids with commas and drops "0" entries. ["12","0","34"] becomes "12,34". The mode
    /// only chooses which callback gets the profiles. A mode not listed below sends no request.
    /// </summary>
    public void GetVkUsersInfo(List<string> userdIdsList, SocNetUsersInfoMode mode)
    {
        string vkIds = string.Empty;
        foreach (string vkId in userdIdsList)
        {
            if (vkId == "0")
            {
                continue;
            }
            if (vkIds != string.Empty)
            {
                vkIds += ",";
            }

            vkIds += vkId;
		}

        if (mode == SocNetUsersInfoMode.Friends)
        {
            VK.VKApi.VKUsers.GetProfiles(vkIds, VK.VKApi.UsrFields.uid | VK.VKApi.UsrFields.photo_50, VK.VKApi.NameCase.nom_Default, OnGetFriendsProfiles);
        }

        if (mode == SocNetUsersInfoMode.Chart)
        {
            VK.VKApi.VKUsers.GetProfiles(vkIds, VK.VKApi.UsrFields.uid | VK.VKApi.UsrFields.photo_50, VK.VKApi.NameCase.nom_Default, OnGetChartProfiles);
        }

        if (mode == SocNetUsersInfoMode.WeeklyWinner)
        {
            VK.VKApi.VKUsers.GetProfiles(vkIds, VK.VKApi.UsrFields.uid | VK.VKApi.UsrFields.photo_50, VK.VKApi.NameCase.nom_Default, OnGetWeeklyWinnerProfile);
        }

        if (mode == SocNetUsersInfoMode.GuildMembers)
        {
            VK.VKApi.VKUsers.GetProfiles(vkIds, VK.VKApi.UsrFields.uid | VK.VKApi.UsrFields.photo_50, VK.VKApi.NameCase.nom_Default, OnGetGuildMembersProfiles);
        }
    }

    /// <summary>
    /// Reads entries by index starting at 0 and stops at the first index with no first_name. A
    /// friend id already in the list is not added again, but its avatar is still requested. Raising
    /// the done flag lets Update fetch levels.
    /// </summary>
    private void OnGetFriendsProfiles(string response)
    {
        int index = 0;
        Debug.Log("OnGetFriendsProfiles=" + response);
        string tempValue;
        do
        {
            tempValue = GetValue(response, "first_name", index, true);
            if (!string.IsNullOrEmpty(tempValue))
            {
                FriendInfo friendInfo = new FriendInfo();
                friendInfo.FacebookId = GetValue(response, "id", index, true);
                friendInfo.Name = GetValue(response, "first_name", index, true) + " " + GetValue(response, "last_name", index, true);
                if (!_friendsInfoList.Any(t => t.FacebookId == friendInfo.FacebookId))
                {
                    _friendsInfoList.Add(friendInfo);
                }
                string playerImageUrl = GetValue(response, "photo_50", index, true);
                if (!playerImageUrl.Contains(".gif"))
                {
                    StartCoroutine(LoadUserImage(playerImageUrl, friendInfo.FacebookId));
                }
            }

            index++;
        } while (!string.IsNullOrEmpty(tempValue));

        Debug.Log("OnGetFriendsProfiles=" + _friendsInfoList.Count);
        _sendFriendsInfoToServerDone = true;
    }

    private void OnGetChartProfiles(string response)
    {
        GlobalVars.Instance.popUpGlobalFilmsChart.OnGetChartProfiles(response);
    }

    private void OnGetWeeklyWinnerProfile(string response)
    {
        GlobalVars.Instance.weeklyWinnerInfoController.OnGetWeeklyWinnerProfile(response);
    }

    private void OnGetGuildMembersProfiles(string response)
    {
        GlobalVars.Instance.popUpGuilds.OnGetGuildMembersProfiles(response);
    }

    /// <summary>
    /// Full screen is left first, before the wall post. The localized text has its %movieName% and
    /// %movieRevenue% placeholders replaced before posting with a fixed attachment.
    /// </summary>
    public void ShareInfoAboutFilm(string movieName, int movieRevenue, string photoUrl)
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
		string message = Utils.FindTextInLocKit("vk_viral_releasemovie");
	    message = message.Replace("%movieName%", movieName);
	    message = message.Replace("%movieRevenue%", movieRevenue.ToString());

		VK.VKApi.VKWall.Post(message, "photo-80924866_353148221", OnWallPost);
    }

    public void ShareInfoAboutStudio()
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }

        var message = Utils.FindTextInLocKit("action_vk_social_share_text");
        VK.VKApi.VKWall.Post(message, "photo-80924866_356344224", OnWallPost);

    }

    /// <summary>
    /// Sharing is always reported as possible on this network.
    /// </summary>
    public bool CanShareInfo()
	{
        return true;
	}

    /// <summary>
    /// Every wall post reply is counted in analytics, whatever the response contains.
    /// </summary>
    private void OnWallPost(string response)
    {
        Debug.Log("Response on post = " + response);
        AnalyticsManager.Instance.ShareVkInfo();
    }

	public void GetIsUserInGroupInfo (string vkId)
	{
		VK.VKApi.VKWall.IsGroupMember ("kinoimp", vkId, OnGetIsUserInGroupInfo);
	}

	void OnGetIsUserInGroupInfo(string response)
	{
		GlobalVars.Instance.popUpFreePopcorn.OnGetIsUserInGroupInfo(response);
	}

    /// <summary>
    /// Stops this object's coroutines on quit. Coroutines started through Coroutiner are not
    /// covered here.
    /// </summary>
    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }

    #region ISocialNetworkConnector

    /// <summary>
    /// Grows as friend profiles arrive. It reads 0 until OnGetFriendsProfiles has run.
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

    /// <summary>
    /// The live list is returned, not a copy, so callers see later level and avatar updates.
    /// </summary>
    public List<FriendInfo> PlayerFriendsInfoList
    {
        get
        {
            return _friendsInfoList;
        }
    }

    /// <summary>
    /// Only the player ids are passed on. The mode decides which chart, winner or guild view
    /// receives the profiles.
    /// </summary>
    public void GetPlayersInfo(List<PlayerChartCommonInfo> playerChartInfos, SocNetUsersInfoMode mode)
    {
        GetVkUsersInfo(playerChartInfos.Select(i => i.PlayerId).ToList(), mode);
    }

    public void SavePlayerId()
    {
        SaveUserVkId();
    }

    public void CheckPlayerSavedId()
    {
        CheckUserSavedVkId();
    }

    public void ShowInviteBox()
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
        VK.JSApi.JSApi.ShowInviteBox();
    }

    /// <summary>
    /// Only itemId reaches VK. The name and price arguments are not used here.
    /// </summary>
    public void ShowOrderBox(string itemId, string name = "", float price = 0)
    {
        if (Screen.fullScreen)
        {
            Screen.fullScreen = false;
        }
        VK.JSApi.JSApi.ShowOrderBox(itemId);
    }

    public string SocNetGroupName
    {
        get { return "https://vk.com/kinoimp"; }
    }

    /// <summary>
    /// Like the other request methods, this only raises a flag that Update acts on once the profile
    /// is loaded.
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
    /// VK players are never treated as guests.
    /// </summary>
    public bool IsGuest
    {
        get { return false; }
    }

    public void SaveSocNetIdAndReloadGame (bool createNewAccount)
	{
	}
    #endregion
}
