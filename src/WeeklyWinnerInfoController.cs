/*
 * Shows last week's chart winner on a dirigible and three stands, with the winner's name and
 * avatar. Update waits for a player id and loaded save data, then starts the fetch once.
 * GetWeeklyWinnerChartInfo stores the winner in _weeklyWinnerChartInfoElement, and
 * GetWeeklyWinnerInfo passes it to LoadAvatars. Avatars come from the shared texture cache or are
 * downloaded, and SetUserImage applies them to all four spots at once. The
 * OnGetWeeklyWinnerProfile overloads fill the name and picture from a social network response, and
 * tapping any of the four objects visits the winner if one is known.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using static Constants;
using Prime31;
using SimpleJSON;
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class WeeklyWinnerInfoController : MonoBehaviour
{
    public GameObject Dirigible;
    public GameObject Stand;
    public GameObject StandLeft;
    public GameObject StandRight;

    public tk2dSpriteFromTexture DirigibleAvatar;
    public tk2dSprite DirigibleDefaultAvatar;
    public tk2dTextMesh DirigiblePlayerNameText;

    public tk2dSpriteFromTexture StandAvatar;
    public tk2dSprite StandDefaultAvatar;

    public tk2dSpriteFromTexture StandLeftAvatar;
    public tk2dSprite StandLeftDefaultAvatar;

    public tk2dSpriteFromTexture StandRightAvatar;
    public tk2dSprite StandRightDefaultAvatar;


    /// <summary>
    /// Cleared once the fetch starts, so the fetch runs at most once per instance.
    /// </summary>
    private bool _needToLoadPlayerInfo = true;

    /// <summary>
    /// Filled by GetWeeklyWinnerChartInfo and read by GetWeeklyWinnerInfo and DirigibleClick.
    /// </summary>
    private readonly GlobalChartPlayerInfo _weeklyWinnerChartInfoElement = new GlobalChartPlayerInfo();

    public void Start()
    {
        // On Android the winner objects are shown here; on other networks only a found winner or a
        // profile response shows them.
        if(SettingsManager.Instance.SocialNetworkType == SocNetType.Android)
        {
            Dirigible.SetActive(true);
            Stand.SetActive(true);
            StandLeft.SetActive(true);
            StandRight.SetActive(true);
        }

        // Every spot starts with the default avatar until SetUserImage swaps in a real texture.
        StandAvatar.gameObject.SetActive(false);
        StandLeftAvatar.gameObject.SetActive(false);
        StandRightAvatar.gameObject.SetActive(false);
        DirigibleAvatar.gameObject.SetActive(false);

        StandDefaultAvatar.gameObject.SetActive(true);
        StandLeftDefaultAvatar.gameObject.SetActive(true);
        StandRightDefaultAvatar.gameObject.SetActive(true);
        DirigibleDefaultAvatar.gameObject.SetActive(true);
    }

    public void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    public void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // All four objects lead to the same winner, but each passes its own source to the visit.
        if (go == Dirigible)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            DirigibleClick(GameSessionController.VisitStudioInitiativeSource.Dirigible);
        }
        else if (go == Stand)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            DirigibleClick(GameSessionController.VisitStudioInitiativeSource.Stand);
        }
        else if (go == StandLeft)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            DirigibleClick(GameSessionController.VisitStudioInitiativeSource.StandLeft);
        }
        else if (go == StandRight)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            DirigibleClick(GameSessionController.VisitStudioInitiativeSource.StandRight);
        }
    }

    public void DirigibleClick(GameSessionController.VisitStudioInitiativeSource source)
    {
        // An empty id or the literal text "null" means no winner was loaded, so the tap does
        // nothing.
        if (string.IsNullOrEmpty(this._weeklyWinnerChartInfoElement.UserId) ||
            this._weeklyWinnerChartInfoElement.UserId == "null")
        {
            return;
        }
        GameSessionController.VisitUser(this._weeklyWinnerChartInfoElement.UserId, source);
    }

    void Update()
    {
        // Android builds outside the editor clear the flag before the check below, so they never
        // fetch from here.
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android && !Application.isEditor)
        {
            this._needToLoadPlayerInfo = false;
        }

        // Waits for both the social network player id and the loaded save before fetching.
        if (this._needToLoadPlayerInfo && !string.IsNullOrEmpty(GlobalVars.Instance.SocialNetworkConnector.PlayerId) &&
            SaveManagerJSON.Instance.Loaded)
        {
            StartCoroutine(this.GetWeeklyWinnerInfo());
            // Cleared right after starting, so the next frame does not start the coroutine again.
            this._needToLoadPlayerInfo = false;
        }
    }

    private IEnumerator GetWeeklyWinnerInfo()
    {
        // The chart request must finish first so that _weeklyWinnerChartInfoElement holds the id
        // used below.
        yield return StartCoroutine(this.GetWeeklyWinnerChartInfo());

        // With no winner id no avatar load starts, and the default avatars stay.
        if (!string.IsNullOrEmpty(this._weeklyWinnerChartInfoElement.UserId))
        {
            List<PlayerChartCommonInfo> playerChartInfo = new List<PlayerChartCommonInfo>()
            {
                new PlayerChartCommonInfo()
                {
                    PlayerId = this._weeklyWinnerChartInfoElement.UserId,
                    FacebookId = this._weeklyWinnerChartInfoElement.FacebookId,
                    StudioName = this._weeklyWinnerChartInfoElement.StudioName
                }
            };
            LoadAvatars(playerChartInfo);
        }
    }

    private IEnumerator GetWeeklyWinnerChartInfo()
    {
        string result = string.Empty;

        // result stays empty unless the callback delivers a response.
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(RequestsParts.LoadWeeklyWinnerChartInfoRequest,
                                                                    true,
                                                                    answer => { result = answer; }, string.Empty, null));

        var node = JSON.Parse(result);

        // Walks the array by index until an element compares equal to null. Each element
        // overwrites the stored winner, so with several entries the last one stays, and Place is
        // its position; e.g. the third element gives Place 3.
        int i = 0;
        JSONNode chartElementInfo;
        do
        {
            chartElementInfo = node[i];

            if (chartElementInfo != null)
            { 
                this._weeklyWinnerChartInfoElement.Score = chartElementInfo["points"].AsInt;
                this._weeklyWinnerChartInfoElement.UserId = chartElementInfo["userId"].Value;
                // The literal "null" text becomes an empty string for the Facebook id and studio
                // name.
                this._weeklyWinnerChartInfoElement.FacebookId = chartElementInfo["facebookId"].Value == "null" ? string.Empty : chartElementInfo["facebookId"].Value;
                this._weeklyWinnerChartInfoElement.StudioName = chartElementInfo["studioName"].Value == "null" ? string.Empty : chartElementInfo["studioName"].Value;
                // Name is left empty; LoadAvatars shows StudioName instead.
                this._weeklyWinnerChartInfoElement.Name = string.Empty;
                this._weeklyWinnerChartInfoElement.Place = i + 1;

                // Finding a winner reveals the dirigible and stands.
                Dirigible.SetActive(true);
                Stand.SetActive(true);
                StandLeft.SetActive(true);
                StandRight.SetActive(true);
            }
            i++;
        } while (chartElementInfo != null);
    }

    public void OnGetWeeklyWinnerProfile(string response)
    {
        // For VK only a non-empty first name updates the display, and the shown name is first_name
        // and last_name joined by a space.
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Vk)
        {
            string firstName = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "first_name");

            if (!string.IsNullOrEmpty(firstName))
            {
                firstName = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "first_name") + " " + GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "last_name");

                string photoPah50 = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "photo_50");

                // GIF pictures are skipped, so the current avatar stays for them.
                if (!photoPah50.Contains(".gif"))
                {
                    StartCoroutine(LoadUserImage(photoPah50));
                }
                DirigiblePlayerNameText.text = firstName;
            }
        }

        // Odnoklassniki and MailRu responses are arrays; each element overwrites the name and
        // starts its own picture load, so the last element's name is shown.
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Odnoklassniki)
        {
            JSONNode userChartInfo = JSON.Parse(response);
            int i = 0;
            JSONNode playerChartInfo;
            do
            {
                playerChartInfo = userChartInfo[i];

                if (playerChartInfo != null)
                {
                    string firstName = playerChartInfo["first_name"] + " " + playerChartInfo["last_name"];
                    string photoPah50 = playerChartInfo["pic_1"].Value;

                    if (!photoPah50.Contains(".gif"))
                    {
                        StartCoroutine(LoadUserImage(photoPah50));
                    }
                    DirigiblePlayerNameText.text = firstName;
                }
                i++;
            } while (playerChartInfo != null);
        }

        if (SettingsManager.Instance.SocialNetworkType == SocNetType.MailRu)
        {
            JSONNode userChartInfo = JSON.Parse(response);
            int i = 0;
            JSONNode playerChartInfo;
            do
            {
                playerChartInfo = userChartInfo[i];

                if (playerChartInfo != null)
                {
                    string firstName = playerChartInfo["first_name"] + " " + playerChartInfo["last_name"];
                    // MailRu reads the pic_50 field where Odnoklassniki reads pic_1.
                    string photoPah50 = playerChartInfo["pic_50"].Value;

                    if (!photoPah50.Contains(".gif"))
                    {
                        StartCoroutine(LoadUserImage(photoPah50));
                    }
                    DirigiblePlayerNameText.text = firstName;
                }
                i++;
            } while (playerChartInfo != null);
        }

        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Facebook)
        {
            JSONNode userChartInfo = JSON.Parse(response);

            // Facebook ids are gathered first, then each picture is fetched at 50 by 50; a null
            // texture leaves the current avatar.
            List<string>  ids = new List<string>();

            int i = 0;
            JSONNode playerChartInfo;
            do
            {
                playerChartInfo = userChartInfo[i];

                if (playerChartInfo != null)
                {
                    string firstName = playerChartInfo["first_name"] + " " + playerChartInfo["last_name"];

                    ids.Add(playerChartInfo["id"].Value);

                    DirigiblePlayerNameText.text = firstName;
                }
                i++;
            } while (playerChartInfo != null);

            foreach (var id in ids)
            {
                Utils.LoadPictureApi(Utils.GetFacebookPictureUrl(id, 50, 50), 
                    pictureTexture =>
                    {
                        if (pictureTexture != null)
                        {
                            SetUserImage(pictureTexture);
                        }
                    });
            }
        }

        // The objects are shown after any profile response, even for a network with no branch
        // above.
        Dirigible.SetActive(true);
        Stand.SetActive(true);
        StandLeft.SetActive(true);
        StandRight.SetActive(true);
    }

    public void OnGetWeeklyWinnerProfile(GPGPlayerInfo player, PlayerChartCommonInfo playerChartCommonInfo)
    {
        // Used only on Android; other networks use the string overload.
        if (SettingsManager.Instance.SocialNetworkType != SocNetType.Android)
            return;

        DirigiblePlayerNameText.text = playerChartCommonInfo.StudioName;

        // LoadUserImageCallback receives a photo path and loads it into all four spots.
        Utils.LoadUserAvatar(player, playerChartCommonInfo.FacebookId, LoadUserImageCallback);
    }

    private void LoadAvatars(List<PlayerChartCommonInfo> players)
    {
        // With several players each overwrites the name, so the last one stays. A cached texture
        // is applied directly without a download.
        foreach (PlayerChartCommonInfo player in players)
        {
            DirigiblePlayerNameText.text = player.StudioName;
            if (GlobalVars.Instance.UsersTextures.ContainsKey(player.PlayerId))
            {
                SetUserImage(GlobalVars.Instance.UsersTextures[player.PlayerId]);
            }
            else
            {
                Utils.LoadUserAvatar(player.PlayerId, player.FacebookId, LoadUserImageCallback);
            }
        }
    }

    private void LoadUserImageCallback(string photoPath, string userId = "")
    {
        // Runs on Coroutiner rather than on this object; userId is not used.
        Coroutiner.StartCoroutine(LoadUserImage(photoPath));
    }

    IEnumerator LoadUserImage(string url)
    {
        Texture2D avatar = null;
        // The marker string "defaultUserTexture" selects the shared default texture instead of a
        // download.
        if (url != "defaultUserTexture")
        {
            WWW result = null;
            yield return StartCoroutine(Utils.SendGetRequestToOutsideUrl(url, answer =>
            {
                result = answer;
            }));
            // Uses the texture of the response that the callback stored.
            avatar = result.texture;
        }
        else
        {
            avatar = GlobalVars.Instance.DefaultUserTexture2D;
        }
        SetUserImage(avatar);
    }
    private void SetUserImage(Texture texture)
    {
        // Shows all four downloaded-avatar sprites, hides the defaults, then rebuilds each sprite
        // with the same texture.
        StandAvatar.gameObject.SetActive(true);
        StandLeftAvatar.gameObject.SetActive(true);
        StandRightAvatar.gameObject.SetActive(true);
        DirigibleAvatar.gameObject.SetActive(true);

        StandDefaultAvatar.gameObject.SetActive(false);
        StandLeftDefaultAvatar.gameObject.SetActive(false);
        StandRightDefaultAvatar.gameObject.SetActive(false);
        DirigibleDefaultAvatar.gameObject.SetActive(false);

       
        this.StandAvatar.texture = texture;
        this.StandAvatar.ForceBuild();

        this.StandLeftAvatar.texture = texture;
        this.StandLeftAvatar.ForceBuild();

        this.StandRightAvatar.texture = texture;
        this.StandRightAvatar.ForceBuild();

        this.DirigibleAvatar.texture = texture;
        this.DirigibleAvatar.ForceBuild();
    }

    void OnApplicationQuit()
    {
        // Stops only coroutines started on this object; those started on Coroutiner are not
        // affected.
        StopAllCoroutines();
    }
}
