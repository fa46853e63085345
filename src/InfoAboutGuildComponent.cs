/*
 * Shows one guild's details in a popup. ShowMenu activates the panel, hides every action button,
 * blanks the texts and starts LoadData. LoadData waits for the guild request, builds the member
 * rows, picks the buttons and then fills names and avatars one member per frame.
 * SendGetInfoAboutGuildRequestToServer fills _guildMembersInfoList, which CreateGuildMembersPlanes
 * and ChooseView both read; it holds members first, then invites tagged "approval". Taps arrive
 * through the "Tap on target" messenger while the panel is enabled: join and leave post to the
 * server, and kick toggles a flag pushed to every member row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InfoAboutGuildComponent : MonoBehaviour
{
    public GameObject JoinGuildButton;
    public GameObject LeaveGuildButton;
    public GameObject KickFromGuildButton;

    public tk2dTextMesh GuildNameText;
    public tk2dTextMesh GuildDescriptionText;
    public tk2dTextMesh GuildScoreText;
    public List<GameObject> GuildImagesList;

    public tk2dUIScrollableArea GuildMembersScrollArea;
    public Transform GuildMembersItemsScrollParent;

    public GameObject GuildMembersPlanePrefab;
    public GameObject GuildDividerPrefab;
    public GameObject EditGuildButton;

    /// <summary>
    /// Confirmed members come first, then invites typed "approval", after the viewer-dependent
    /// filtering in SendGetInfoAboutGuildRequestToServer.
    /// </summary>
    private readonly List<GuildMemberInfo> _guildMembersInfoList = new List<GuildMemberInfo>();
    /// <summary>
    /// Holds every instantiated divider and member row, so a reload can destroy them and the name
    /// and avatar setters can search them by player id.
    /// </summary>
    private readonly List<GameObject> _guildMembersItemsScrollElements = new List<GameObject>();
    /// <summary>
    /// Set only by ShowMenu, and only while the panel is inactive.
    /// </summary>
    private int _guildId;
    private int _guildType;
    private bool _kickState;
    /// <summary>
    /// Counted before invites are appended, so only confirmed members count toward the limit of 50
    /// checked in ChooseView.
    /// </summary>
    private int _membersCount;
    private MemberInGuildState MemberInGuildState = MemberInGuildState.Default;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    /// <summary>
    /// Unsubscribing here keeps a hidden panel from reacting to taps, and resetting the kick flag
    /// means the panel reopens with kick mode off.
    /// </summary>
    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
        _kickState = false;
        SetCurrentKickState();
    }

    /// <summary>
    /// Receives every broadcast tap and matches it against each button; a non-button object falls
    /// through all four checks.
    /// </summary>
    private void CheckTap(GameObject go)
    {
        if (go == JoinGuildButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Coroutiner.StartCoroutine(SendJoinGuildRequestToServer(_guildId));
        }
        if (go == EditGuildButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.popUpGuilds.ShowEditGuildMenu(_guildId);
        }
        if (go == LeaveGuildButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Coroutiner.StartCoroutine(SendLeaveGuildRequestToServer(_guildId));
        }
        if (go == KickFromGuildButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Each tap on the kick button flips the mode and pushes the new state to all existing
            // rows.
            _kickState = !_kickState;
            SetCurrentKickState();
        }
    }

    /// <summary>
    /// Calls made while the panel is already active are ignored, so showing another guild requires
    /// hiding this one first. The buttons stay hidden until ChooseView runs after the data arrives.
    /// </summary>
    public void ShowMenu(int guildId)
    {
        if (!gameObject.activeInHierarchy)
        {
            _guildId = guildId;
            gameObject.SetActive(true);
            EditGuildButton.SetActive(false);
            JoinGuildButton.SetActive(false);
            LeaveGuildButton.SetActive(false);
            KickFromGuildButton.SetActive(false);
            ClearState();
            Coroutiner.StartCoroutine(LoadData(guildId));
        }
    }

    private void ClearState()
    {
        GuildNameText.text = string.Empty;
        GuildDescriptionText.text = string.Empty;;
        GuildScoreText.text = "0";
    }

    /// <summary>
    /// The order matters. Rows must exist before names and avatars are pushed, because the setters
    /// search _guildMembersItemsScrollElements and silently skip players with no row.
    /// </summary>
    IEnumerator LoadData(int guildId)
    {
        //for WAITERSPIPER
        GlobalVars.Instance.popUpGuilds.WaitingSpiper.SetActive(true);

        yield return SendGetInfoAboutGuildRequestToServer(guildId);
        CreateGuildMembersPlanes(_guildMembersInfoList);
        ChooseView(_guildMembersInfoList);
        for (int i = 0; i < _guildMembersInfoList.Count; i++)
        {
            GuildMemberInfo player = _guildMembersInfoList[i];
            SetPlayerNameToSocNetUser(player.PlayerId, player.StudioName);


            // A cached texture is applied right away. Otherwise the avatar is fetched
            // asynchronously and SetAvatarToSocNetUser runs later, once the image arrives.
            if (GlobalVars.Instance.UsersTextures.ContainsKey(player.PlayerId))
            {
                SetAvatarToSocNetUser(player.PlayerId, GlobalVars.Instance.UsersTextures[player.PlayerId]);
            }
            else
            {
                Utils.LoadUserAvatar(player.PlayerId, player.FacebookId, (photoPath, userId) => Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, userId, SetAvatarToSocNetUser)));
            }
                // Spreads row filling over frames, one member per frame.
                yield return 0;

                 

        }

        // The indicator turns off once every member has been processed, while avatar downloads may
        // still be in flight.
        GlobalVars.Instance.popUpGuilds.WaitingSpiper.SetActive(false);
    }

    /// <summary>
    /// Walks the scroll parent's children rather than the tracked list. Dividers have no
    /// GuildMemberPlane and are skipped.
    /// </summary>
    private void SetCurrentKickState()
    {
        for (int i = 0; i < GuildMembersItemsScrollParent.transform.childCount; i++)
        {
            Transform currentElement = GuildMembersItemsScrollParent.transform.GetChild(i);
            if (currentElement.GetComponent<GuildMemberPlane>() != null)
            {
                currentElement.GetComponent<GuildMemberPlane>().ChangeKickButtonState(_kickState);
            }

        }
    }

    IEnumerator SendGetInfoAboutGuildRequestToServer(int guildId)
    {
        string result = string.Empty;
        // The answer is captured by the callback and parsed only after the request coroutine has
        // finished.
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.GetInfoAboutGuildRequest, true, answer => result = answer, "&guildId=" + guildId));
        JSONNode rootNode = JSON.Parse(result);
        GuildNameText.text = rootNode["title"];
        GuildDescriptionText.text = rootNode["description"].Value;
        GuildScoreText.text = rootNode["points"];
        _guildType = rootNode["type"].AsInt;
        // guildType 1-open, 2- in app, 3-closed 
        for (int i = 0; i < GuildImagesList.Count; i++)
        {
            var currentImage = GuildImagesList[i];
            // logoId is 1-based. For example, logoId 2 activates only GuildImagesList[1], and a
            // value outside 1..Count leaves every image hidden.
            currentImage.SetActive(i + 1 == rootNode["logoId"].AsInt);
        }

        _guildMembersInfoList.Clear();
        int membersIndex = 0;
        // Walks the members array by increasing index until the node at the next index compares
        // equal to null.
        for (JSONNode elementInfo = rootNode["members"][membersIndex]; elementInfo != null; elementInfo = rootNode["members"][++membersIndex])
        {
            _guildMembersInfoList.Add(new GuildMemberInfo
            {
                PlayerId         = elementInfo["userId"].Value,
                Type             = elementInfo["type"],
                Points           = elementInfo["points"].AsInt,
                FacebookId       = elementInfo["facebookId"].Value == "null" ? String.Empty : elementInfo["facebookId"].Value,
                StudioName       = elementInfo["studioName"].Value == "null" ? String.Empty : elementInfo["studioName"].Value
            });
        }
        _membersCount = _guildMembersInfoList.Count;
        //invites
        int invitesIndex = 0;
        // Invites are walked the same way, and each one is forced to type "approval" whatever the
        // server sent.
        for (JSONNode elementInfo = rootNode["invites"][invitesIndex]; elementInfo != null; elementInfo = rootNode["invites"][++invitesIndex])
        {
            _guildMembersInfoList.Add(new GuildMemberInfo
            {
                PlayerId         = elementInfo["userId"].Value,
                Type             = "approval",
                Points           = elementInfo["points"].AsInt,
                FacebookId       = elementInfo["facebookId"].Value == "null" ? String.Empty : elementInfo["facebookId"].Value,
                StudioName       = elementInfo["studioName"].Value == "null" ? String.Empty : elementInfo["studioName"].Value
            });
        }

        // The viewer is matched by comparing id strings against the social connector's player id.
        var currentPlayer = _guildMembersInfoList.FirstOrDefault(t => t.PlayerId.ToString() == GlobalVars.Instance.SocialNetworkConnector.PlayerId);
        if (currentPlayer != null)
        {
            // A creator or member keeps every approval row. A viewer who is only an invite keeps
            // just their own approval row. A viewer absent from the list sees no approval rows, so
            // ChooseView then treats them as an outsider.
            if (currentPlayer.Type == "creator" || currentPlayer.Type == "member")
            {
            }
            else
            {
                _guildMembersInfoList.RemoveAll(t => t.Type == "approval" && t.PlayerId.ToString()!= GlobalVars.Instance.SocialNetworkConnector.PlayerId);
            }
        }
        else
        {
            _guildMembersInfoList.RemoveAll(t => t.Type == "approval");    
        }
        Debug.Log("PLAYERSCOUNT=" + _guildMembersInfoList.Count);
    }

    /// <summary>
    /// Lays the list out from top to bottom with a 91-unit row step and a 30-unit offset per
    /// divider. A leader divider goes before row 0, a members divider before row 1 when any
    /// "member" exists, and an approval divider before the first approval row. Example: row 0 sits
    /// at 106 - 30 = 76 below the leader divider at 136; with a members divider at 15, row 1 sits
    /// at 106 - 91 - 60 = -45.
    /// </summary>
    private void CreateGuildMembersPlanes(List<GuildMemberInfo> guildMembersInfoList)
    {
        // Rows from a previous load are destroyed before rebuilding, so repeated loads do not
        // stack rows.
        _guildMembersItemsScrollElements.ForEach(t => Destroy(t.gameObject));
        _guildMembersItemsScrollElements.Clear();

        int currentNumber = 0;
        int countDivider = 0;
        // The default of -1 never equals a row index, so no approval divider is added when there
        // are no invites.
        int countApproval = -1;
        int deltaDialogSize = 30; // (288 - 258) delta window
        GuildMemberInfo firstApproval = guildMembersInfoList.FirstOrDefault(t => t.Type == "approval");
        if (firstApproval != null)
        {
            countApproval = guildMembersInfoList.IndexOf(firstApproval);
        }
        foreach (GuildMemberInfo playerInfo in guildMembersInfoList)
        {
            if (currentNumber == 0)
            {
                var instantiatedDividerPlane = Instantiate(GuildDividerPrefab.gameObject) as GameObject;
                instantiatedDividerPlane.SetActive(true);
                instantiatedDividerPlane.GetComponent<GuildDividerPlane>().SetLeaderText();
                instantiatedDividerPlane.transform.parent = GuildMembersItemsScrollParent.transform;
                instantiatedDividerPlane.transform.localPosition = new Vector3(0f, 106 - 91 * (currentNumber) + deltaDialogSize - (deltaDialogSize * countDivider), -1f);
                instantiatedDividerPlane.transform.localScale = new Vector3(1f, 1f, 1f);
                _guildMembersItemsScrollElements.Add(instantiatedDividerPlane);
                countDivider++;
            }
            if (currentNumber == 1)
            {
                if (guildMembersInfoList.Any(t => t.Type == "member"))
                {
                    var instantiatedDividerPlane1 = Instantiate(GuildDividerPrefab);
                    instantiatedDividerPlane1.SetActive(true);
                    // The displayed count includes the creator and excludes approval rows.
                    instantiatedDividerPlane1.GetComponent<GuildDividerPlane>().SetMembersText(guildMembersInfoList.Count(t => t.Type != "approval"));
                    instantiatedDividerPlane1.transform.parent = GuildMembersItemsScrollParent.transform;
                    instantiatedDividerPlane1.transform.localPosition = new Vector3(0f, 106 - 91 * (currentNumber) + deltaDialogSize - (deltaDialogSize * countDivider), -1f);
                    instantiatedDividerPlane1.transform.localScale = new Vector3(1f, 1f, 1f);
                    countDivider++;
                    _guildMembersItemsScrollElements.Add(instantiatedDividerPlane1);
                }
            }
            if (currentNumber == countApproval)
            {
                var instantiatedDividerPlane = Instantiate(GuildDividerPrefab);
                instantiatedDividerPlane.SetActive(true);
                instantiatedDividerPlane.GetComponent<GuildDividerPlane>().SetApprovalText();
                instantiatedDividerPlane.transform.parent = GuildMembersItemsScrollParent.transform;
                instantiatedDividerPlane.transform.localPosition = new Vector3(0f, 106 - 91 * (currentNumber) + deltaDialogSize - (deltaDialogSize * countDivider), -1f);
                instantiatedDividerPlane.transform.localScale = new Vector3(1f, 1f, 1f);
                countDivider++;
                _guildMembersItemsScrollElements.Add(instantiatedDividerPlane);
            }

            var instantiatedGuildPlane = Instantiate(GuildMembersPlanePrefab) as GameObject;
            instantiatedGuildPlane.SetActive(true);
            instantiatedGuildPlane.transform.parent = GuildMembersItemsScrollParent.transform;
            // Each row is named by its position in the list.
            instantiatedGuildPlane.name = currentNumber.ToString();
            instantiatedGuildPlane.transform.localPosition = new Vector3(0f, 106 - 91 * (currentNumber) - (countDivider) * deltaDialogSize, -1f);
            instantiatedGuildPlane.transform.localScale = new Vector3(1f, 1f, 1f);
            bool hasRights = false;
            // Edit rights are true for every row only when the viewer is the creator.
            var currentPlayer = guildMembersInfoList.FirstOrDefault(t => t.PlayerId.ToString() == GlobalVars.Instance.SocialNetworkConnector.PlayerId);
            if (currentPlayer != null && currentPlayer.Type == "creator")
            {
                hasRights = true;
            }
            GuildMemberPlane guildMemberPlane = instantiatedGuildPlane.GetComponent<GuildMemberPlane>();
            guildMemberPlane.SetParams(playerInfo.PlayerId, _guildId, playerInfo.Type, playerInfo.Points, hasRights);

            currentNumber++;
            _guildMembersItemsScrollElements.Add(instantiatedGuildPlane);
        }
        //ScrollArea
        if (currentNumber == 0)
        {
            GuildMembersScrollArea.ContentLength = 0;
        }
        else if (currentNumber > 2)
        {
            GuildMembersScrollArea.ContentLength = 2 + (currentNumber-3)*91 + countDivider*deltaDialogSize;
        }
        else
        {
            GuildMembersScrollArea.ContentLength = 1;
        }
    }

    /// <summary>
    /// Resets all four buttons and then enables them by role: creator gets edit and kick, member
    /// gets leave, and an invited viewer gets none. An outsider gets join only when they have no
    /// guild, the guild type is not 3 and there are fewer than 50 confirmed members.
    /// </summary>
    private void ChooseView(List<GuildMemberInfo> guildMembersInfoList)
    {
        EditGuildButton.SetActive(false);
        JoinGuildButton.SetActive(false);
        LeaveGuildButton.SetActive(false);
        KickFromGuildButton.SetActive(false);
        //if creator - editGuild, kick
        //if member - leave
        //else - join
        GuildMemberInfo currentPlayer =
            guildMembersInfoList.FirstOrDefault(
                t => t.PlayerId.ToString() == GlobalVars.Instance.SocialNetworkConnector.PlayerId);
        if (currentPlayer != null)
        {
         
            if (currentPlayer.Type == "creator")
            {                
                EditGuildButton.SetActive(true);
                KickFromGuildButton.SetActive(true);
            }
            if (currentPlayer.Type == "member")
            {
                LeaveGuildButton.SetActive(true);
            }
        }
        else
        {
            //IF HASNT GUILD && TYPE!=CLOSED && MEMBERS<50
            if (!GlobalVars.Instance.popUpGuilds.HasGuild() && _guildType!=3&& _membersCount<50)
            {
                JoinGuildButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The server answer is ignored. The join button is hidden, the data is reloaded without
    /// waiting and the guilds popup refreshes its guild state; only type-1 guilds switch straight
    /// to the my-guild button.
    /// </summary>
    private IEnumerator SendJoinGuildRequestToServer(int guildId)
    {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("guildId", guildId.ToString());
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SendJoinGuildRequest, true, answer => { }, paramsDictionary));
        JoinGuildButton.SetActive(false);
        Coroutiner.StartCoroutine(LoadData(guildId));
        GlobalVars.Instance.popUpGuilds.CheckGuild();
        //if type 1 show  my guild
        if (_guildType == 1)
        {
            GlobalVars.Instance.popUpGuilds.ShowMyGuildButton();
        }
    }

    /// <summary>
    /// After the post, control returns to the guild list, which shows the create-guild button
    /// again.
    /// </summary>
    private IEnumerator SendLeaveGuildRequestToServer(int guildId)
    {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("guildId", guildId.ToString());
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SendLeaveGuildRequest, true, answer => { }, paramsDictionary));
        GlobalVars.Instance.popUpGuilds.CheckGuild();
        GlobalVars.Instance.popUpGuilds.ShowGuildsMenu();
        GlobalVars.Instance.popUpGuilds.ShowCreateGuildButton();//если я создал и вышел 
    }

    /// <summary>
    /// Also used as the avatar download callback. It updates only the first row whose player id
    /// matches, and rows without a GuildMemberPlane are skipped.
    /// </summary>
    public void SetAvatarToSocNetUser(string userId, Texture avatar)
    {
        foreach (GameObject guildMembersPlane in _guildMembersItemsScrollElements)
        {
            GuildMemberPlane temp = guildMembersPlane.GetComponent<GuildMemberPlane>();
            if (temp != null && temp.PlayerId == userId)
            {
                temp.SetPlayerAvatar(avatar);
                break;
            }
        }
    }

    /// <summary>
    /// Like SetAvatarToSocNetUser, it stops at the first row with a matching id, so a player listed
    /// twice only gets a name on the earlier row.
    /// </summary>
    public void SetPlayerNameToSocNetUser(string userId, string playerName)
    {
        foreach (GameObject guildMembersPlane in _guildMembersItemsScrollElements)
        {
            GuildMemberPlane temp = guildMembersPlane.GetComponent<GuildMemberPlane>();
            if (temp != null && temp.PlayerId == userId)
            {
                temp.SetPlayerName(playerName);
                break;
            }
        }
    }
}
