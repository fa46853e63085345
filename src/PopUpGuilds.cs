/*
 * Runs the guild and friends popup. On enable it sends guests to a login prompt; otherwise it asks
 * the server for the player's guild. Once the answer arrives, it sets _hasGuild and _guildId,
 * shows either the my-guild or the create-guild button, and may open a first panel. CheckTap
 * routes tab buttons to child components, and each opening path calls DisableAllComponents first
 * so the opened panel ends up as the one left active. _needToShowFirstMenu stays true until the
 * first guild answer is processed; while it is true, the top tab only triggers that request. The
 * OnGetGuildMembersProfiles overloads turn social network profile data into names and avatars
 * passed to InfoAboutGuildComponent.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpGuilds : PopUpBase
{

    /// <summary>
    /// True until SendGetInfoAboutMyGuildRequestToServer finishes once; OnEnable and the top tab
    /// use it to decide whether guild info must be fetched first.
    /// </summary>
    private bool _needToShowFirstMenu = true;
    /// <summary>
    /// Set by ShowMenu and reset right after use; when true, the first guild request runs with an
    /// empty callback, so no panel opens automatically.
    /// </summary>
    private bool _firstOpenFromChart = false;

    /// <summary>
    /// Both fields are filled from the server answer; _guildId is 0 whenever the player has no
    /// guild.
    /// </summary>
    private bool _hasGuild = false;
    private int _guildId = 0;

    public GameObject ExitButton;

    public TapOnElement GuildsTopButton;
    public TapOnElement GuildsShowMyGuildButton;
    public TapOnElement GuildsCreateNewGuildButton;

    public TapOnElement FriendsButton;

    public GameObject GooglePlayLoginButton;

    public CreateNewGuildComponent CreateNewGuildComponent;
    public FindGuildComponent FindGuildComponent;
    public InfoAboutGuildComponent InfoAboutGuildComponent;
    public UpdateGuildComponent UpdateGuildComponent;

    public FriendsComponent FriendsComponent;
    public LoginComponent LoginComponent;

    public GameObject HolderGuestLogin;

	public GameObject WaitingSpiper;

    public GameObject HolderSmthWrong;

    public void ShowMenu(bool firstOpenFromChart = false)
    {
        base.ShowMenu();
        _firstOpenFromChart = firstOpenFromChart;
        // The social tutorial trigger fires once: the flag is set and saved right after the quest
        // starts, so later openings skip this block.
        if (!GameUIManager.tutorialController.SocialTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Social");
            GameUIManager.tutorialController.SocialTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Guests never reach the server request and see only the guest login holder.
        if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
        {
            DisableAllComponents();
            HolderGuestLogin.SetActive(true);
            return;
        }
        if (_needToShowFirstMenu)
        {
            if (_firstOpenFromChart)
                Coroutiner.StartCoroutine(SendGetInfoAboutMyGuildRequestToServer(() =>
                {
                }));
            else
                Coroutiner.StartCoroutine(SendGetInfoAboutMyGuildRequestToServer(ShowFirstMenu));
        }
        else
        {
            // After the first load, each re-enable refreshes guild state in the background without
            // opening a panel.
            CheckGuild();
        }
        _firstOpenFromChart = false;
        // HasGuild still holds the value from before this request here, because the coroutine
        // suspends at its request before it updates _hasGuild.
        if (!HasGuild() && !GuildsShowMyGuildButton.gameObject.activeInHierarchy)
        {
            ShowCreateGuildButton();
        }
    }

    protected override void CheckTap(GameObject go)
    {
	    // Tapping the exit button or the popup's own background closes it; the checks below still
	    // run for the same object.
	    if (go == ExitButton || go == this.gameObject)
	    {
		    Messenger<string>.Broadcast("Make a noise", "acceptButton");
		    CloseMenu();
	    }

		// Once the first answer is in, the three guild tabs open their panels; the top tab shows
		// the guest prompt instead for guests.
		if (!_needToShowFirstMenu)
		{
			if (go == GuildsTopButton.gameObject)
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				DisableAllComponents();
				GuildsTopButton.ChangeActive(false);
				if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
				{
					HolderGuestLogin.SetActive(true);
				}
				else
				{
					FindGuildComponent.ShowMenu();
				}
			}

			if (go == GuildsShowMyGuildButton.gameObject)
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				if (_hasGuild)
					ShowInfoAboutGuildMenu(_guildId);
			}

			if (go == GuildsCreateNewGuildButton.gameObject)
			{
				Messenger<string>.Broadcast("Make a noise", "acceptButton");
				ShowCreateGuildMenu();
			}
		}
		else
        {
            // Before the first guild answer, the top tab is the only guild tab that responds, and
            // it starts the initial request instead of opening the list.
            if (go == GuildsTopButton.gameObject)
            {
                if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
                {
                    DisableAllComponents();
                    GuildsTopButton.ChangeActive(false);
                    HolderGuestLogin.SetActive(true);
                    return;
                }
                // Opened from the chart, the request only refreshes buttons and leaves the panels
                // as they are.
                if (_firstOpenFromChart)
                    Coroutiner.StartCoroutine(SendGetInfoAboutMyGuildRequestToServer(() =>
                    {
                    }));
                else
                    Coroutiner.StartCoroutine(SendGetInfoAboutMyGuildRequestToServer(ShowFirstMenu));
                _firstOpenFromChart = false;
                if (!HasGuild() && !GuildsShowMyGuildButton.gameObject.activeInHierarchy)
                {
                    ShowCreateGuildButton();
                }
                GuildsTopButton.ChangeActive(false);
            }
        }

        if (go == FriendsButton.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            DisableAllComponents();
            FriendsButton.ChangeActive(false);
            // Players whose connector cannot share info get LoginComponent, with OnFbLogin passed
            // as the callback that opens the friends panel.
            if (GlobalVars.Instance.SocialNetworkConnector.CanShareInfo())
            {
                FriendsComponent.ShowMenu();
            }
            else
            {
                LoginComponent.ShowMenu(OnFbLogin);
            }
        }

        if (go == HolderSmthWrong)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            HolderSmthWrong.SetActive(false);
        }

        if (go == GooglePlayLoginButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
            GlobalVars.Instance.SocialNetworkConnector.SaveSocNetIdAndReloadGame(false);
        }
    }

    /// <summary>
    /// Shows the spinner, waits for the guild GET request, then updates guild state and buttons
    /// before running action. Example: an answer containing "guildId":7 sets _hasGuild, sets
    /// _guildId to 7, broadcasts "joinGuild" and shows the my-guild button; an empty answer gives
    /// _guildId 0 and the create button.
    /// </summary>
    private IEnumerator SendGetInfoAboutMyGuildRequestToServer(System.Action action)
    {
        WaitingSpiper.SetActive(true);
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadInfoAboutMyGuildRequest, true, (string answer) =>
        {
            result = answer;
        }));
        WaitingSpiper.SetActive(false);
        var node = SimpleJSON.JSON.Parse(result);
        // Membership is a substring test on the raw text, not a lookup on the parsed node.
        _hasGuild = result.Contains("guildId");
        if (_hasGuild)
        {
            _guildId = node["guildId"].AsInt;
            Messenger.Broadcast("joinGuild");
        }
        else
        {
            _guildId = 0;
        }
        if (_hasGuild)
            ShowMyGuildButton();
        else
            ShowCreateGuildButton();
        // action runs while _needToShowFirstMenu is still true; the flag is cleared only
        // afterwards.
        action();
        _needToShowFirstMenu = false;
    }

    /// <summary>
    /// Members land on their guild's info panel; everyone else lands on the guild list.
    /// </summary>
    private void ShowFirstMenu()
    {
        if (_hasGuild)
        {
            GlobalVars.Instance.popUpGuilds.ShowMyGuildButton();
            ShowInfoAboutGuildMenu(_guildId);
        }
        else
        {
            GlobalVars.Instance.popUpGuilds.ShowCreateGuildButton();
            ShowGuildsMenu();
        }
    }

    /// <summary>
    /// Hides every child panel, the spinner and the guest prompt, and calls ChangeActive(true) on
    /// all four tabs. Callers then call ChangeActive(false) on the tab they open.
    /// </summary>
    private void DisableAllComponents()
    {
        CreateNewGuildComponent.gameObject.SetActive(false);
        FindGuildComponent.gameObject.SetActive(false);
        InfoAboutGuildComponent.gameObject.SetActive(false);
        UpdateGuildComponent.gameObject.SetActive(false);
        FriendsComponent.gameObject.SetActive(false);

        LoginComponent.gameObject.SetActive(false);

        WaitingSpiper.SetActive(false);
        HolderGuestLogin.SetActive(false);

        GuildsTopButton.ChangeActive(true);
        GuildsShowMyGuildButton.ChangeActive(true);
        GuildsCreateNewGuildButton.ChangeActive(true);

        FriendsButton.ChangeActive(true);
    }

    /// <summary>
    /// Like the other Show*Menu methods, this clears everything first, then marks its own tab and
    /// opens one component.
    /// </summary>
    public void ShowInfoAboutGuildMenu(int guildId)
    {
        DisableAllComponents();
        GuildsShowMyGuildButton.ChangeActive(false);
        InfoAboutGuildComponent.ShowMenu(guildId);
    }

    public void ShowEditGuildMenu(int guildId)
    {
        DisableAllComponents();
        UpdateGuildComponent.ShowMenu(guildId);
    }

    public void ShowGuildsMenu()
    {
        DisableAllComponents();
        GuildsTopButton.ChangeActive(false);
        FindGuildComponent.ShowMenu();
    }

    public void ShowCreateGuildMenu()
    {
        DisableAllComponents();
        CreateNewGuildComponent.ShowMenu();
    }

    public void ShowMyGuildButton()
    {
        HideShowAndCreateGuildButton();
        GuildsShowMyGuildButton.gameObject.SetActive(true);
    }

    public void ShowCreateGuildButton()
    {
        HideShowAndCreateGuildButton();
        // The create button appears only once a building of type guildOffice exists among
        // allConstructs; otherwise both guild buttons stay hidden.
        if (GlobalVars.Instance.allConstructs.Any(t => t.type == BuildingType.guildOffice))
            GuildsCreateNewGuildButton.gameObject.SetActive(true);
    }

    public void HideShowAndCreateGuildButton()
    {
        GuildsShowMyGuildButton.gameObject.SetActive(false);
        GuildsCreateNewGuildButton.gameObject.SetActive(false);
    }

    /// <summary>
    /// Parses a profile response in the format of the configured social network and passes each
    /// member's name and avatar on by id.
    /// </summary>
    public void OnGetGuildMembersProfiles(string response)
    {
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Vk)
        {
            int i = 0;
            string firstName;
            // VK: indexes are read until "first_name" comes back empty, so the final pass finds
            // nothing and ends the loop.
            do
            {
                firstName = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "first_name", i);

                if (!string.IsNullOrEmpty(firstName))
                {
                    firstName = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "first_name", i) + " " + GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "last_name", i);
                    string id = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "id", i);
                    string photoPath = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "photo_50", i);
                    // Avatars whose path contains ".gif" are not loaded, but the name is still
                    // set.
                    if (!photoPath.Contains(".gif"))
                        Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, id, SetAvatarToSocNetUser));
                    SetPlayerNameToSocNetUser(id, firstName);
                }

                i++;
            } while (!string.IsNullOrEmpty(firstName));
        }
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Odnoklassniki)
        {
            var node = SimpleJSON.JSON.Parse(response);
            UnityEngine.Debug.Log("OnGetChartProfiles=" + response);
            SimpleJSON.JSONNode childNode;
            int i = 0;
            do
            {
                // The loop stops at the first index for which node[i] compares equal to null.
                childNode = node[i];
                if (childNode != null)
                {
                    string username = (string)childNode["first_name"] + " " + (string)childNode["last_name"];
                    string id = childNode["uid"].Value;
                    // Odnoklassniki reads the avatar from "pic_1", while MailRu below reads it
                    // from "pic_50".
                    string photoPath = childNode["pic_1"].Value;
                    if (!photoPath.Contains(".gif"))
                        Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, id, SetAvatarToSocNetUser));
                    SetPlayerNameToSocNetUser(id, username);
                }

                i++;
            } while (childNode != null);
        }
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.MailRu)
        {
            var node = SimpleJSON.JSON.Parse(response);
            UnityEngine.Debug.Log("OnGetChartProfiles=" + response);
            SimpleJSON.JSONNode childNode;
            int i = 0;
            do
            {
                childNode = node[i];
                if (childNode != null)
                {
                    string username = (string)childNode["first_name"] + " " + (string)childNode["last_name"];
                    string id = childNode["uid"].Value;
                    string photoPath = childNode["pic_50"].Value;
                    if (!photoPath.Contains(".gif"))
                        Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, id, SetAvatarToSocNetUser));
                    SetPlayerNameToSocNetUser(id, username);
                }

                i++;
            } while (childNode != null);
        }
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Facebook)
        {
            var node = SimpleJSON.JSON.Parse(response);
            UnityEngine.Debug.Log("OnGetChartProfiles=" + response);
            // Facebook: names are set while ids are collected, then a 50x50 picture is requested
            // per id, and null textures are ignored.
            var facebookIds = new List<string>();

            SimpleJSON.JSONNode childNode;
            int i = 0;
            do
            {
                childNode = node[i];
                if (childNode != null)
                {
                    string username = (string)childNode["first_name"] + " " + (string)childNode["last_name"];
                    string id = childNode["id"].Value;
                    facebookIds.Add(id);
                    SetPlayerNameToSocNetUser(id, username);
                }

                i++;
            } while (childNode != null);

            foreach (var id in facebookIds)
            {
                string url = Utils.GetFacebookPictureUrl(id, 50, 50);
                Utils.LoadPictureApi(url, pictureTexture =>
                {
                    if (pictureTexture != null)
                        SetAvatarToSocNetUser(id, pictureTexture);
                });
            }
        }
    }

    /// <summary>
    /// Google Play overload: ignored when either argument is null or the network type is not
    /// Android; the name comes from player.StudioName keyed by playerId.
    /// </summary>
    public void OnGetGuildMembersProfiles(Prime31.GPGPlayerInfo playerInfo, PlayerChartCommonInfo player)
    {
        if (playerInfo == null || player == null)
            return;
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android)
        {
            SetPlayerNameToSocNetUser(playerInfo.playerId, player.StudioName);
            Utils.LoadUserAvatar(playerInfo, player.FacebookId, (photoPath, userId) =>
            {
                Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, userId, SetAvatarToSocNetUser));
            });
        }
    }

    void SetAvatarToSocNetUser(string userId, UnityEngine.Texture avatar)
    {
        InfoAboutGuildComponent.SetAvatarToSocNetUser(userId, avatar);
    }

    void SetPlayerNameToSocNetUser(string userId, string playerName)
    {
        InfoAboutGuildComponent.SetPlayerNameToSocNetUser(userId, playerName);
    }

    public bool HasGuild()
    {
        return _hasGuild;
    }

    public void CheckGuild()
    {
        // The chat guild info is cleared immediately, before the new answer arrives.
        Coroutiner.StartCoroutine(SendGetInfoAboutMyGuildRequestToServer(() => {}));
        ChatManager.Instance.ClearInfoAboutGuild();
    }

    public void ShowError()
    {
        HolderSmthWrong.SetActive(true);
    }

    /// <summary>
    /// Callback after a successful login from the friends tab: reopens the friends panel with all
    /// other panels hidden.
    /// </summary>
    void OnFbLogin()
    {
        DisableAllComponents();
        FriendsComponent.ShowMenu();
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
