/*
 * Edit panel for an existing guild. ShowMenu loads the title, description, logo and type from the
 * server. Arrow buttons cycle the logo and the three types with wraparound. Update posts the
 * values back and returns to the info panel; delete, after a confirm dialog, removes the guild and
 * returns to the guild list. The server uses 1-based logo and type ids, while this class keeps
 * 0-based indexes. _deleteOrUpdateInProcess blocks update and delete while a load or request is
 * pending.
 */
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;
using UnityEngine;

public class UpdateGuildComponent : MonoBehaviour
{
    /// <summary>
    /// Matches the three branches in SetType: 0 open, 1 restricted, 2 closed.
    /// </summary>
    private const int TypesCount = 3;

    /// <summary>
    /// True while guild info loads or an update or delete request is pending; the update and delete
    /// buttons are ignored meanwhile.
    /// </summary>
    private bool _deleteOrUpdateInProcess;

    private int _imageIndex;
    private int _typeIndex;

    private int _guildId;

    public tk2dTextMesh GuildNameText;

    public GameObject LeftImageButton;
    public GameObject RightImageButton;

    public List<GameObject> GuildImagesList;

    public GameObject LeftTypeButton;
    public GameObject RightTypeButton;

    public tk2dTextMesh TypeText;
    public tk2dTextMesh TypeDescriptionText;

    public GameObject UpdateGuildButton;
    public GameObject DeleteGuildButton;

    public GameObject AcceptDeleteGuildButton;
    public GameObject AcceptDeleteGuildMenu;
    public GameObject ExitDeleteGuildMenuButton;

    public tk2dTextMesh GuildDescriptionText;
    public tk2dUITextInput GuildDescriptionTextInput;

    public GameObject DescriptionApproved;

    void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject go)
    {
        if (go == LeftImageButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Example: with 4 images, left from index 0 gives -1, which CheckImageIndex wraps to
            // 3.
            _imageIndex--;
            CheckImageIndex();
            SetImage();
        }
        if (go == RightImageButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _imageIndex++;
            CheckImageIndex();
            SetImage();
        }
        if (go == LeftTypeButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _typeIndex--;
            CheckTypeIndex();
            SetType();
        }
        if (go == RightTypeButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _typeIndex++;
            CheckTypeIndex();
            SetType();
        }

        if (go == UpdateGuildButton && !_deleteOrUpdateInProcess)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            _deleteOrUpdateInProcess = true;
            Coroutiner.StartCoroutine(SendEditGuildRequestToServer(_guildId));
        }

        if (go == DeleteGuildButton && !_deleteOrUpdateInProcess)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            AcceptDeleteGuildMenu.SetActive(true);
        }
        if (go == AcceptDeleteGuildButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            AcceptDeleteGuildMenu.SetActive(false);
            _deleteOrUpdateInProcess = true;
            Coroutiner.StartCoroutine(SendDeleteGuildRequestToServer(_guildId));
        }
        if (go == ExitDeleteGuildMenuButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            AcceptDeleteGuildMenu.SetActive(false);
        }
    }

    /// <summary>
    /// Keeps _imageIndex inside the list by wrapping at both ends.
    /// </summary>
    void CheckImageIndex()
    {
        if (_imageIndex < 0)
            _imageIndex = GuildImagesList.Count - 1;
        if (_imageIndex >= GuildImagesList.Count)
            _imageIndex = 0;
    }

    void SetImage()
    {
        for (int i = 0; i < GuildImagesList.Count; i++)
        {
            GameObject go = GuildImagesList[i];
            go.SetActive(i == _imageIndex);
        }
    }

    void CheckTypeIndex()
    {
        if (_typeIndex < 0)
            _typeIndex = TypesCount - 1;
        if (_typeIndex >= TypesCount)
            _typeIndex = 0;
    }

    void SetType()
    {
        if (_typeIndex == 0)
        {
            TypeText.text = Utils.FindTextInLocKit("menu_guild_create_typeOpen");
            TypeDescriptionText.text = Utils.FindTextInLocKit("menu_guild_create_typeOpen_tt");
        }
        if (_typeIndex == 1)
        {
            TypeText.text = Utils.FindTextInLocKit("menu_guild_create_typeRestricted");
            TypeDescriptionText.text = Utils.FindTextInLocKit("menu_guild_create_typeRestricted_tt");
        }
        if (_typeIndex == 2)
        {
            TypeText.text = Utils.FindTextInLocKit("menu_guild_create_typeClosed");
            TypeDescriptionText.text = Utils.FindTextInLocKit("menu_guild_create_typeClosed_tt");
        }
    }

    public void ShowMenu(int guildId)
    {
        // Repeated calls while the panel is already open do not reload it or change _guildId.
        if (!gameObject.activeInHierarchy)
        {
            _guildId = guildId;
            gameObject.SetActive(true);
            ClearState();
            // Blocked until SendGetInfoAboutGuildRequestToServer fills the fields and clears the
            // flag.
            _deleteOrUpdateInProcess = true;

            Coroutiner.StartCoroutine(SendGetInfoAboutGuildRequestToServer(guildId));
        }
    }

    void ClearState()
    {
        GuildDescriptionTextInput.Text = string.Empty;

        GuildNameText.text = string.Empty;
    }

    IEnumerator SendGetInfoAboutGuildRequestToServer(int guildId)
    {
        string result = string.Empty;
        GlobalVars.Instance.popUpGuilds.WaitingSpiper.SetActive(true);
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.GetInfoAboutGuildRequest, true, (string answer) =>
        {
            result = answer;
        },"&guildId=" + guildId));
        GlobalVars.Instance.popUpGuilds.WaitingSpiper.SetActive(false);

        var node = SimpleJSON.JSON.Parse(result);

        GuildNameText.text = (string)node["title"];
        GuildDescriptionTextInput.Text = node["description"].Value;

        // Server ids are 1-based: logoId 3 becomes index 2. No range check runs here, so an
        // out-of-range id leaves no image active, and an out-of-range type leaves the type texts
        // unchanged.
        _imageIndex = node["logoId"].AsInt - 1;
        SetImage();

        _typeIndex = node["type"].AsInt - 1;
        SetType();

        _deleteOrUpdateInProcess = false;
    }

    IEnumerator SendEditGuildRequestToServer(int guildId)
    {
        var paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("guildId", guildId.ToString());
        paramsDictionary.Add("description", GuildDescriptionTextInput.Text);
        paramsDictionary.Add("title", GuildNameText.text);
        // Indexes are converted back to the server's 1-based ids.
        paramsDictionary.Add("logoId", (_imageIndex + 1).ToString());
        paramsDictionary.Add("type", (_typeIndex + 1).ToString());
        Debug.Log("guildId=" + paramsDictionary["guildId"]);
        Debug.Log("description=" + paramsDictionary["description"]);
        Debug.Log("title=" + paramsDictionary["title"]);
        Debug.Log("logoId=" + paramsDictionary["logoId"]);
        Debug.Log("type=" + paramsDictionary["type"]);
        // The answer is ignored; the flag is cleared and the info panel reopens whatever the
        // server returned.
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.UpdateInfoAboutGuildRequest, true,(string answer) => {}, paramsDictionary));

        _deleteOrUpdateInProcess = false;

        GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(guildId);
    }

    IEnumerator SendDeleteGuildRequestToServer(int guildId)
    {
        var paramsDictionary = new Dictionary<string, string>();
        paramsDictionary.Add("guildId", guildId.ToString());

        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.DeleteGuildRequest, true,(string answer) => {}, paramsDictionary));

        // Refreshes the popup's guild state in the background, opens the guild list, and shows the
        // create button, which also needs a guild office.
        GlobalVars.Instance.popUpGuilds.CheckGuild();
        GlobalVars.Instance.popUpGuilds.ShowGuildsMenu();
        GlobalVars.Instance.popUpGuilds.ShowCreateGuildButton();
        _deleteOrUpdateInProcess = false;
    }

    void Update()
    {
    }
}
