/*
 * Drives a guild-creation form in which arrow buttons cycle through the guild logos and three
 * guild types, the name is checked with the server when its field loses focus, and a create button
 * charges the configured price and posts the form. Taps arrive through the Messenger tap event,
 * which is subscribed in OnEnable and removed in OnDisable; OnDisable also resets the form and
 * picks a new random logo. Update polls the name field's focus every frame, enables the create
 * button only while _nameApproved is set, and colours the price by affordability. _processCreating
 * blocks a second create request while one is running.
 */
using System;
using System.Collections;
using static Constants;
using SimpleJSON;
using UnityEngine;
using System.Collections.Generic;

public class CreateNewGuildComponent : MonoBehaviour
{
  /// <summary>
  /// Number of guild types SetType has labels for; CheckTypeIndex wraps _typeIndex into 0..2 with
  /// it.
  /// </summary>
  private const int TypesCount = 3;

  public GameObject LeftImageButton;
  public GameObject RightImageButton;
  public List<GameObject> GuildImagesList;

  public GameObject LeftTypeButton;
  public GameObject RightTypeButton;

  public tk2dTextMesh GuildNameText;
  public tk2dTextMesh GuildDescriptionText;
  public tk2dTextMesh TypeText;
  public tk2dTextMesh TypeDescriptionText;

  public GameObject CreateNewGuildButton;
  public tk2dTextMesh CreateNewGuildPriceText;

  public tk2dUITextInput GuildNameTextInput;
  public tk2dUITextInput GuildDescriptionTextInput;

  public GameObject NameApproved;
  public GameObject DescriptionApproved;
  public GameObject GuildExists;
  public GetTextFromFile GuildExistsText;

  /// <summary>
  /// Focus of the name input on the previous frame; a change from true to false means the player
  /// just left the field, which starts the title check in Update.
  /// </summary>
  private bool _prevFocusState;
  /// <summary>
  /// Set when a create request starts and cleared in the coroutine's finally block, so create taps
  /// during the request are ignored.
  /// </summary>
  private bool _processCreating;
  /// <summary>
  /// True only after the server answered error_code 0 for the current title; focusing the name
  /// field clears it, and Update enables the create button from it.
  /// </summary>
  private bool _nameApproved;
  /// <summary>
  /// Zero-based index into GuildImagesList; the server receives it plus one as logoId.
  /// </summary>
  private int _imageIndex;
  private int _typeIndex;

  private void Start()
  {
    CreateNewGuildPriceText.text = Helper.GetCostView((int)GlobalVars.Instance.globalVarsBalanceParams.GuildCreatePriceInDollars);

    GuildNameTextInput.emptyDisplayText = Utils.FindTextInLocKit("menu_guild_create_name_tt");
    GuildDescriptionTextInput.emptyDisplayText = Utils.FindTextInLocKit("menu_guild_create_description_tt");
  }

  private void OnEnable()
  {
    Messenger<GameObject>.AddListener(Constants.Keys.TapOnTargetKey, CheckTap);
  }

  private void OnDisable()
  {
    Messenger<GameObject>.RemoveListener(Constants.Keys.TapOnTargetKey, CheckTap);
    // Resetting here means the form is empty the next time the menu is shown.
    Clear();
    SelectRandomImage();
  }

  /// <summary>
  /// The checks are separate ifs, so the tapped object is compared with every control; at most one
  /// of them can match.
  /// </summary>
  private void CheckTap(GameObject go)
  {
    if (go == LeftImageButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      _imageIndex--;
      CheckImageIndex();
      SetImage();
    }
    if (go == RightImageButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      _imageIndex++;
      CheckImageIndex();
      SetImage();
    }

    if (go == LeftTypeButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      _typeIndex--;
      CheckTypeIndex();
      SetType();
    }
    if (go == RightTypeButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      _typeIndex++;
      CheckTypeIndex();
      SetType();
    }

    if (go == CreateNewGuildButton)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      // A repeated tap while a request is pending only plays the sound.
      if (_processCreating)
      {
        return;
      }
      // Money is deducted and saved only when this check passes; otherwise nothing is sent.
      if (Utils.MoneyCheckHaveEnoughAndShowBuyMenuIfNot((int)GlobalVars.Instance.globalVarsBalanceParams.GuildCreatePriceInDollars, CreateNewGuildButton))
      {
        Utils.ChangeMoney(-(int)GlobalVars.Instance.globalVarsBalanceParams.GuildCreatePriceInDollars);
        NewSaveManager.SaveGameInfosByEvents();
        _processCreating = true;
        Coroutiner.StartCoroutine(SendCreateRequestToServer());
        // Clear also revokes name approval, so the create button is disabled again until a new
        // title passes the check.
        Clear();
      }
    }
    if (go == GuildExists)
    {
      Messenger<string>.Broadcast(Constants.Keys.MakeNoiseMessageKey, Constants.NoiseType.acceptButton);
      GuildExists.SetActive(false);
    }
  }
  public void ShowMenu()
  {
    gameObject.SetActive(true);
    SelectRandomImage();
    SetType();
  }

  /// <summary>
  /// Sends description, title, logo and type, then opens the new guild's info and refreshes the
  /// guilds popup. Indices go one-based: image 0 and type 0 are sent as "1" and "1".
  /// </summary>
  private IEnumerator SendCreateRequestToServer()
  {
    var paramsDictionary = new Dictionary<string, string>();
    paramsDictionary.Add("description", GuildDescriptionTextInput.Text);
    paramsDictionary.Add("title", GuildNameTextInput.Text);
    paramsDictionary.Add("logoId", (_imageIndex + 1).ToString());
    paramsDictionary.Add("type", (_typeIndex + 1).ToString());

    // Filled by the request callback; stays empty if the callback never assigns it.
    string result = string.Empty;
    yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.CreateNewGuildRequest, true, (answer) =>
    {
      result = answer;
    }, paramsDictionary));

    // The finally block clears _processCreating on every exit, including the yield break for an
    // unparsable reply and any exception, so creating is possible again.
    try
    {
      var data = JSONNode.Parse(result);
      if (data == null)
      {
        LogError(result);
        yield break;
      }
      // The reply's guildId selects which guild's info menu opens.
      GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(data["guildId"].AsInt);
      GlobalVars.Instance.popUpGuilds.CheckGuild();
      GlobalVars.Instance.popUpGuilds.ShowMyGuildButton();
    }
    finally
    {
      _processCreating = false;
    }
  }
  /// <summary>
  /// Wraps around in both directions: with 5 images, -1 becomes 4 and 5 becomes 0.
  /// </summary>
  private void CheckImageIndex()
  {
    if (_imageIndex < 0)
    {
      _imageIndex = GuildImagesList.Count - 1;
    }
    if (_imageIndex >= GuildImagesList.Count)
    {
      _imageIndex = 0;
    }
  }
  /// <summary>
  /// Activates only the image at _imageIndex and deactivates the others.
  /// </summary>
  private void SetImage()
  {
    for (var i = 0; i < GuildImagesList.Count; i++)
    {
      var go = GuildImagesList[i];
      go.SetActive(i == _imageIndex);
    }
  }

  private void CheckTypeIndex()
  {
    if (_typeIndex < 0)
    {
      _typeIndex = TypesCount - 1;
    }
    if (_typeIndex >= TypesCount)
    {
      _typeIndex = 0;
    }
  }
  /// <summary>
  /// Index 0 shows the open labels, 1 restricted and 2 closed; any other index leaves both texts
  /// unchanged.
  /// </summary>
  private void SetType()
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

  private void Update()
  {
    // Fires only on the frame focus is lost and only if the displayed name text is non-empty.
    if (_prevFocusState && !GuildNameTextInput.IsFocus && !string.IsNullOrEmpty(GuildNameText.text))
    {
      Coroutiner.StartCoroutine(SendCheckGuildTitleRequestToServer());
    }
    // Typing invalidates an earlier approval, so the button stays disabled while editing.
    if (GuildNameTextInput.IsFocus)
    {
      _nameApproved = false;
    }
    _prevFocusState = GuildNameTextInput.IsFocus;

    // Affects only the price colour; the real money check happens when the create button is
    // tapped.
    if (Utils.CheckResources((int)GlobalVars.Instance.globalVarsBalanceParams.GuildCreatePriceInDollars))
    {
      CreateNewGuildPriceText.color = ColorConstants.ButtonEnoughValueColor;
    }
    else
    {
      CreateNewGuildPriceText.color = ColorConstants.ButtonNotEnoughValueColor;
    }

    if (_nameApproved)
    {
      CreateNewGuildButton.GetComponent<TapOnElement>().ChangeActive(true);
    }
    else
    {
      CreateNewGuildButton.GetComponent<TapOnElement>().ChangeActive(false);
    }

    NameApproved.SetActive(_nameApproved);
  }
  /// <summary>
  /// Sends the name as a title query parameter and maps error_code: 0 approves, 4 and 7 show
  /// specific messages in the GuildExists popup, and any other code or a missing code shows a
  /// generic error.
  /// </summary>
  private IEnumerator SendCheckGuildTitleRequestToServer()
  {
    string result = string.Empty;
    yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.CheckGuildTitleRequest, true, (answer) =>
    {
      result = answer;
    }, "&title=" + GuildNameText.text));

    // _nameApproved is left as it is here; it was already cleared while the field had focus.
    if (string.IsNullOrEmpty(result))
    {
      LogError(result);
      yield break;
    }

    var data = JSONNode.Parse(result);
    // An exception while reading the reply is handled like an unknown error code.
    try
    {
      if (data != null && data["error_code"] != null)
      {
        switch (data["error_code"].AsInt)
        {
          case 0:
            _nameApproved = true;
            break;
          case 4:
            _nameApproved = false;
            // caption holds a localisation key and UpdateText shows it; the popup closes when
            // tapped, via CheckTap.
            GuildExistsText.caption = "menu_guild_name_error";
            GuildExistsText.UpdateText();
            GuildExists.SetActive(true);
            break;
          case 7:
            _nameApproved = false;
            GuildExistsText.caption = "menu_guild_name_bad_error";
            GuildExistsText.UpdateText();
            GuildExists.SetActive(true);
            break;
          default:
            _nameApproved = false;
            GuildExistsText.caption = "error_header";
            GuildExistsText.UpdateText();
            GuildExists.SetActive(true);
            LogError(result);
            break;
        }
      }
      else
      {
        _nameApproved = false;
        GuildExistsText.caption = "error_header";
        GuildExistsText.UpdateText();
        GuildExists.SetActive(true);
        LogError(result);
      }
    }
    catch (Exception ex)
    {
      _nameApproved = false;
      GuildExistsText.caption = "error_header";
      GuildExistsText.UpdateText();
      GuildExists.SetActive(true);
      Debug.LogErrorFormat("Unexpected Exception. error_code('{0}') from server while trying to create guild(name:'{1}'). Exception: {2} ", result, GuildNameText.text, ex);
    }
  }
  private void LogError(string result)
  {
    Debug.LogErrorFormat("Unexpected result('{0}') from server while trying to create guild(name:'{1}'). ", result, GuildNameText.text);
  }
  /// <summary>
  /// Resets name, description, type (back to 0, open) and approval; the logo is not changed here.
  /// </summary>
  private void Clear()
  {
    GuildNameTextInput.Text = string.Empty;
    GuildDescriptionTextInput.Text = string.Empty;
    _typeIndex = 0;
    SetType();
    _nameApproved = false;
  }
  private void SelectRandomImage()
  {
    // Chooses a random logo index from the list and shows that image; ShowMenu and OnDisable both
    // call this.
    _imageIndex = Helper.Random.Next(0, GuildImagesList.Count);
    SetImage();
  }
}
