/*
 * Runs the settings pop-up. Taps on its buttons toggle music, sound and notifications, flip the
 * language between English and Russian, and log in or out of Facebook and Google Play Games. Other
 * buttons open the gift-code panel, the studio rename pop-up or web pages. When a toggle raises
 * OnToggle, the handlers subscribed in Start write the choice to PlayerPrefs and call UpdateState.
 * UpdateState copies the toggle states into GlobalVars, refreshes the labels, flag and social
 * captions, and broadcasts ChangeMusicState. ShowMenu restores the toggles with LoadStates before
 * calling UpdateState, so the pop-up opens matching the stored settings.
 */
using System.Collections;
using System.Collections.Generic;
using Assets.Game.scripts.GameInitialization;
using Facebook.Unity;
using UnityEngine;
using Utils = Assets.Game.scripts.Utils;

public class PopUpSettingsMenu : PopUpBase {
    // Экран настроек игры

    private const string EnglishLanguage = "English";
    private const string RussianLanguage = "Russian";

    public ToggleButton MusicToggle;
    public ToggleButton SoundToggle;
    public ToggleButton NotificationToggle;

    public tk2dTextMesh MusicText;
    public tk2dTextMesh SoundText;

    public tk2dSprite LanguageIcon;

    public GameObject LanguageButton;

    public GameObject FacebookButton;
    public GetTextFromFile FacebookCaption;

    public GameObject GplayButton;
    public GetTextFromFile GplayCaption;

    public GameObject GiftCodesButton;
    public PopUpSettingsMenuGiftCodes GiftCodesMenu;

    public GameObject ExitButton;

    public GameObject MusicOnButton;
    public GameObject MusicOffButton;
    public GameObject SoundOnButton;
    public GameObject SoundOffButton;
    public GameObject RenameStudioButton;
    
    public GameObject CommunityButton;
    public GameObject SupportButton;
    

    /// <summary>
    /// Subscribing here routes toggle events to the PlayerPrefs handlers below.
    /// </summary>
    public void Start () {
        MusicToggle.OnToggle += OnMusicToggle;
        SoundToggle.OnToggle += OnSoundToggle;
        NotificationToggle.OnToggle += OnNotificationToggle;
    }

    /// <summary>
    /// Receives the tapped object, and every branch plays the accept sound before acting; a tap on
    /// the pop-up's own root object counts as Exit.
    /// </summary>
    protected override void CheckTap(GameObject go) {
        if (go == ExitButton || go == gameObject) { //Exit
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        } else if (go == MusicOnButton) { //MusicOn
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            MusicToggle.SetState(false);
        } else if (go == MusicOffButton) { //MusicOff
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            MusicToggle.SetState(true);
        } else if (go == SoundOnButton) { //SoundOn
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SoundToggle.SetState(false);
        } else if (go == SoundOffButton) { //SoundOff
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            SoundToggle.SetState(true);
        } else if (go == NotificationToggle.ElementOn) { //NotificationOn
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            NotificationToggle.SetState(false);
        } else if (go == NotificationToggle.ElementOff) { //NotificationOff
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            NotificationToggle.SetState(true);
        } else if (go == LanguageButton) { //Language
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Flips the stored language: Russian becomes English and English becomes Russian,
            // while anything else, including a missing key, gives English. LoadStates stores
            // English each time the menu opens, so the first tap after opening gives Russian.
            var lang = EnglishLanguage;
            switch (PlayerPrefs.GetString("localizationLanguage")) {
                case RussianLanguage:
                    lang = EnglishLanguage;
                    break;
                case EnglishLanguage:
                    lang = RussianLanguage;
                    break;
            }
            // The loader is told first, then OnLocalizationToggle stores the new value and
            // UpdateState refreshes the flag.
            LocalizationInfoLoader.Instance.LanguageWasChanged(lang);
            OnLocalizationToggle(lang);
        } else if (go == FacebookButton) { //Facebook
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The caption key doubles as the login flag. The login key means logged out, so a tap
            // starts login; any other key means logged in, so the tap logs out.
            if (FacebookCaption.caption == "settings_login_facebook") {
                if (Application.isMobilePlatform) {
                    GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
                    // Subscribing before FbLogIn lets the callback reach FbLogin, which removes
                    // this subscription again.
                    AndroidCommunicatorManager.Instance.OnFbLoggedIn += FbLogin;
                    AndroidCommunicatorManager.Instance.FbLogIn();
                }
            } else {
                FB.LogOut();
                FacebookCaption.caption = "settings_login_facebook";
                FacebookCaption.UpdateText();
            }
        } else if (go == GplayButton) { //Google+
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
            // With the login caption the social id is saved and the game reloads; otherwise the
            // player is signed out of Play Games first.
            if (GplayCaption.caption == "settings_login_gpgs")
            {                                
                GlobalVars.Instance.SocialNetworkConnector.SaveSocNetIdAndReloadGame(false);
            } else {
                Prime31.PlayGameServices.signOut();
                Utils.ReloadGame();
            }
            Utils.ReloadGame();
        }
        else if (go == GiftCodesButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            GiftCodesMenu.ShowMenu();
        }
        else if (go == RenameStudioButton) {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // The rename pop-up opens only while the studio name has not been changed a second
            // time; ShowMenu also disables the button in that case.
            if (!GlobalVars.Instance.StudioNameWasChangedSecondTime) {
                GlobalVars.Instance.popUpStudioRename.ShowMenu(false);
            }
        }
        else if (go == CommunityButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Application.OpenURL("https://www.facebook.com/examplegamepage");
        }
        else if (go == SupportButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            Application.OpenURL("https://support.example/hc/en-us/requests/new");
        }
    }

    /// <summary>
    /// Handles OnFbLoggedIn and unsubscribes itself, so a later login tap adds only one call. It
    /// switches the caption to the logout key, reports the registration to analytics and starts the
    /// server request on Coroutiner.
    /// </summary>
    public void FbLogin() {
        if (!Application.isMobilePlatform) return;
        AndroidCommunicatorManager.Instance.OnFbLoggedIn -= FbLogin;
        FacebookCaption.caption = "settings_logout_facebook";
        FacebookCaption.UpdateText();
        AnalyticsManager.Instance.FacebookRegistrationComplete();
        Coroutiner.StartCoroutine(SendRegisterFacebookRequestToServer());
    }

    /// <summary>
    /// Posts the current access token's user id as facebookId and ignores the answer; if the SDK
    /// reports no login, it only logs an error and sends nothing.
    /// </summary>
    private IEnumerator SendRegisterFacebookRequestToServer()
    {        
        if (FB.IsLoggedIn)
        {
            Dictionary<string, string> paramsDictionary = new Dictionary<string, string>
            {                
                { "facebookId", AccessToken.CurrentAccessToken.UserId },
            };
            yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.RegisterFacebookRequest, true, answer => { }, paramsDictionary));
        }
        else
        {
            Debug.LogError("FB.IsLoggedIn == false in SendRegisterFacebookRequestToServer");
        }
    }

    /// <summary>
    /// Order matters here: LoadStates puts the toggles in their stored states before UpdateState
    /// reads IsOn from them into GlobalVars and the labels.
    /// </summary>
    public override void ShowMenu() {
        base.ShowMenu();
        RenameStudioButton.GetComponent<TapOnElement>().SetActiveTo(!GlobalVars.Instance.StudioNameWasChangedSecondTime);
        LoadStates();
        UpdateState();
    }

    /// <summary>
    /// The toggle handlers store 1 for on and 0 for off, the same encoding LoadStates reads back.
    /// </summary>
    private void OnMusicToggle (bool state) {
        PlayerPrefs.SetInt("playerMusicState", state ? 1 : 0);
        UpdateState();
    }

    private void OnSoundToggle (bool state) {
        PlayerPrefs.SetInt("playerSoundState", state ? 1 : 0);
        UpdateState();
    }

    private void OnLocalizationToggle (string language) {
        PlayerPrefs.SetString("localizationLanguage", language);
        UpdateState();
    }

    private void OnNotificationToggle(bool state)
    {
        PlayerPrefs.SetInt("playerNotificationState", state ? 1 : 0);
        UpdateState();
    }

    /// <summary>
    /// For each setting, a stored 1 turns the toggle on and 0 turns it off. A missing key defaults
    /// to on, and any other stored number leaves the toggle as it was.
    /// </summary>
    public void LoadStates () {
        if (PlayerPrefs.HasKey("playerMusicState")) {
            if (PlayerPrefs.GetInt("playerMusicState") == 1) {
                MusicToggle.SetState(true);
            }

            if (PlayerPrefs.GetInt("playerMusicState") == 0) {
                MusicToggle.SetState(false);
            }
        } else {          
            MusicToggle.SetState(true);
        }

        if (PlayerPrefs.HasKey("playerSoundState")) {
            if (PlayerPrefs.GetInt("playerSoundState") == 1) {
                SoundToggle.SetState(true);
            }

            if (PlayerPrefs.GetInt("playerSoundState") == 0) {
                SoundToggle.SetState(false);
            }
        } else {
            SoundToggle.SetState(true);
        }

        if (PlayerPrefs.HasKey("playerNotificationState"))
        {
            if (PlayerPrefs.GetInt("playerNotificationState") == 1)
            {                
                NotificationToggle.SetState(true);
            }

            if (PlayerPrefs.GetInt("playerNotificationState") == 0)
            {                
                NotificationToggle.SetState(false);
            }
        }
        else
        {            
            NotificationToggle.SetState(true);
        }
        
        // The language is stored as English here, whatever was saved before.
        PlayerPrefs.SetString("localizationLanguage", EnglishLanguage);
    }

    /// <summary>
    /// Toggle states go to GlobalVars and the labels. The language flag comes from PlayerPrefs, and
    /// the social captions come from the live sign-in state of each SDK.
    /// </summary>
    public void UpdateState () {
        GlobalVars.Instance.IsMusicEnable = MusicToggle.IsOn;
        GlobalVars.Instance.IsSoundsEnable = SoundToggle.IsOn;
        GlobalVars.Instance.IsNotificationEnable = NotificationToggle.IsOn;
        MusicText.text = MusicToggle.IsOn ? Utils.FindTextInLocKit("settings_on") : Utils.FindTextInLocKit("settings_off");
        SoundText.text = SoundToggle.IsOn ? Utils.FindTextInLocKit("settings_on") : Utils.FindTextInLocKit("settings_off");

        LanguageButton.GetComponent<TapOnElement>().SetActiveTo(false);
        switch (PlayerPrefs.GetString("localizationLanguage")) {
            case RussianLanguage:
                LanguageIcon.SetSprite("settings_ru_flag");
                break;
            case EnglishLanguage:
                LanguageIcon.SetSprite("settings_en_flag");
                break;
        }

        // The Facebook button is enabled only while the player is signed in to Play Games.
        if (Prime31.PlayGameServices.isSignedIn ()) {
            GplayCaption.caption = "settings_logout_gpgs";
            FacebookButton.GetComponent<TapOnElement>().SetActiveTo(true); //enable facebook button
        } else {
            GplayCaption.caption = "settings_login_gpgs";
            FacebookButton.GetComponent<TapOnElement>().SetActiveTo(false); //disable facebook button
        }
        GplayCaption.UpdateText();
        FacebookCaption.caption = Facebook.Unity.FB.IsLoggedIn ? "settings_logout_facebook" : "settings_login_facebook";
        FacebookCaption.UpdateText ();

        // This is broadcast last, so listeners see the GlobalVars values set above.
        Messenger.Broadcast("ChangeMusicState");
    }
}
