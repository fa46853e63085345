/*
 * Runs the main HUD buttons. Taps broadcast through the messenger reach CheckTap, which plays a
 * click sound and opens the matching popup, honoring tutorial blocks. CheckTap also handles a
 * two-tap account reset that deletes stored login keys, sends a delete request and quits. Each
 * frame, Update works out which buttons are visible from the office level, completed contracts and
 * built constructs. It also enables this object's collider and shadow only in menu state. The
 * tutorial methods hide or show fixed button sets, but buttons that Update manages are set again
 * on the next frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MenuController : MonoBehaviour
{
    private BuildingType buildingType;
    private int buildingIndex;
    public GameObject buttonEmployStaffWeb;       // наняті працівники
    public GameObject buttonBuildWeb;			  // побудуваті нові будівлі
    public GameObject menuBuild;				  // вікно вибудови нових будівель
    public PopUpShop ShopMenu;
    public GameObject buttonUSAMapWeb;			  // кнопка відкриття карти США
    public GameObject buttonSettingMenuWeb;		  // кнопка відкриття вікна з налаштуваннямим гри
    public GameObject buttonAchievementsMenuWeb;  // кнопка відкриття вікна з досягненнями
    public GameObject buttonGuildsMenuWeb;        // кнопка відкриття вікна з гільдіями
    public GameObject buttonChatMenuWeb;          // кнопка відкриття вікна чату
    public GameObject buttonVkFriendsMenuWeb;
    public GameObject buttonGlobalChartMenuWeb;
    public GameObject buttonCraftDecorationsWeb;
    public GameObject buttonMovieHubWeb;
    public GameObject buttonBuyMoney;
    public GameObject buttonFullscreen;
    public GameObject buttonMailBox;
    public GameObject buttonContracts;
    public GameObject buuttonPopUpButtons;
    public DailyQuestAction dailyQuestActionButton;
    public GameObject navigation;               // навігація, щоб знайти будівлі, у яких потрібно намалювати історію, яка відкриється
    public Camera navigationCamera;
    public GameObject dollarsPlus;
    public GameObject coinsPlus;
    public GameObject dollarsPlus2;
    public GameObject coinsPlus2;
    public GameObject shadow;
    public GameObject restoreButton;
    public GameObject acceptRestoreButton;
    private int tempCoins;
    private int tempDollars;
    private int tempMovieMagic;

    /// <summary>
    /// Seconds left before the restore button reappears after its first tap.
    /// </summary>
    private float restoreButtTimer;
    /// <summary>
    /// Makes sure the daily quest button is shown once, on the first frame the office level allows
    /// it.
    /// </summary>
    private bool _needToShowDailyQuest = true;

    void Start()
    {
        // Every tapped object is passed to CheckTap, which compares it against each button field.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);

        // The reset pair starts with only the first step visible, or neither when the setting is
        // off; the confirm button appears only after the first tap.
        if (SettingsManager.Instance.ShowRecreatePlayerDataButton)
        {
            restoreButton.SetActive(true);
            acceptRestoreButton.SetActive(false);
        }
        else
        {
            restoreButton.SetActive(false);
            acceptRestoreButton.SetActive(false);
        }

        // Guilds start hidden; Update then shows them based on the office level.
        buttonGuildsMenuWeb.SetActive(false);
        Messenger<Construct>.AddListener("buildingUpgrade", OnUpgradeBuilding);
    }

    /// <summary>
    /// Reacts to upgrade messages: a level-3 office shows the guilds button and any research lab
    /// upgrade shows the map button. Update later sets both again from its own conditions.
    /// </summary>
    private void OnUpgradeBuilding(Construct construct)
    {
        if (construct.type == BuildingType.office && construct.buildingLvl == BuildingOfficeLevel.Level_3)
        {
            buttonGuildsMenuWeb.SetActive(true);
        }
        else if (construct.type == BuildingType.researchLab)
        {
            buttonUSAMapWeb.SetActive(true);
        }
    }
    private void CheckTap(GameObject go)
    {

        // The panel buttons respond only in normal or learning camera states, while the GUI shows
        // (GUISwitcher). The money button below has its own, different rule.
        if (GlobalVars.Instance.cameraStates == CameraStates.normal || GlobalVars.Instance.cameraStates == CameraStates.learning)
        {

            // The chain is exclusive, so a tap triggers at most one button below. Most branches
            // play the accept sound first and fall back to the tutorial error popup when the
            // tutorial blocks that feature.
            if (go == buttonEmployStaffWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                if (!GlobalVars.Instance.BlockCrewMenuMenuByTutorial)
                {
                    GlobalVars.Instance.popUpHireStaff.ShowMenu();
                }
                else
                {
                    GlobalVars.Instance.popUpTutorError.ShowMenu();
                }
            }
            else

                if (go == buttonBuildWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");

                if (!GlobalVars.Instance.BlockShopByTutorial)
                {
                    menuBuild.SetActive(true);
                    menuBuild.GetComponent<PopUpShop>().ShowMenu();
                    // Opening the build shop puts the camera in menu state, which stops further
                    // panel taps here and turns on the collider and shadow in Update.
                    GlobalVars.Instance.cameraStates = CameraStates.menu;
                }
                else
                {
                    GlobalVars.Instance.popUpTutorError.ShowMenu();
                }


            }
            else if (go == buttonCraftDecorationsWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");

                if (!GlobalVars.Instance.BlockCraftByTutorial)
                {
                    GlobalVars.Instance.popUpCraftDecorationsInfo.ShowMenu();
                }
                else
                {
                    GlobalVars.Instance.popUpTutorError.ShowMenu();
                }
            }
            else if (go == buttonUSAMapWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                if (!GlobalVars.Instance.BlockMapByTutorial)
                {
                    GlobalVars.Instance.MapMenu.ShowMenu();
                    // Menu state also lets MapCameraMove pan and zoom the map once the map menu is
                    // active.
                    GlobalVars.Instance.cameraStates = CameraStates.menu;
                }
                else
                {
                    GlobalVars.Instance.popUpTutorError.ShowMenu();
                }
            }

            else if (go == buttonSettingMenuWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpSettingsMenu.ShowMenu();
            }
            else if (go == buttonAchievementsMenuWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpAchievements.ShowMenu();
            }
            else if (go == buttonMailBox)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpMailBox.ShowMenu();
            }
            else if (go == buttonContracts)
            {
                // Only plays the sound; no popup is opened here.
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
            }
            else if (go == buttonGuildsMenuWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpGuilds.ShowMenu();
            }
            else if (go == buttonChatMenuWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpChat.ShowMenu();
            }
            else if (go == buttonVkFriendsMenuWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                // The friends button depends on the social network type: SocNetType.Kongregate
                // opens the connector's invite box, Android opens the in-game login popup, and any
                // other type opens the friends list.
                if (SettingsManager.Instance.SocialNetworkType == SocNetType.Kongregate)
                {
                    GlobalVars.Instance.SocialNetworkConnector.ShowInviteBox();
                }
                else if (SettingsManager.Instance.SocialNetworkType == SocNetType.Android)
                {
                    GlobalVars.Instance.popUpLoginInGame.ShowMenu();
                }
                else
                {
                    GlobalVars.Instance.popUpFriendsList.ShowMenu();
                }
            }
            else if (go == buttonGlobalChartMenuWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                GlobalVars.Instance.popUpGlobalFilmsChart.ShowMenu(string.Empty);
            }
            else if (go == buttonFullscreen)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                // Entering fullscreen uses the current screen resolution with fullscreen on;
                // leaving it just clears the fullscreen flag.
                if (!Screen.fullScreen)
                {
                    Screen.SetResolution(Screen.currentResolution.width, Screen.currentResolution.height, !Screen.fullScreen);
                }
                else
                {
                    Screen.fullScreen = !Screen.fullScreen;
                }
            }
            else if (go == coinsPlus)
            {
                // The plus buttons open the money page of the build shop without a sound; the
                // second pair first hides the movie hub popup.
                menuBuild.GetComponent<PopUpShop>().ShowMenuMoney(false);
            }
            else if (go == dollarsPlus)
            {
                menuBuild.GetComponent<PopUpShop>().ShowMenuMoney(false);
            }
            else if (go == coinsPlus2)
            {
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
                menuBuild.GetComponent<PopUpShop>().ShowMenuMoney(false);
            }
            else if (go == dollarsPlus2)
            {
                GlobalVars.Instance.popUpMovieHub.gameObject.SetActive(false);
                menuBuild.GetComponent<PopUpShop>().ShowMenuMoney(false);
            }
            else if (go == buttonMovieHubWeb)
            {
                Messenger<string>.Broadcast("Make a noise", "acceptButton");
                if (!GlobalVars.Instance.BlockMovieHubByTutorial)
                {
                    GlobalVars.Instance.popUpMovieHub.ShowMenu();
                }
                else
                {
                    GlobalVars.Instance.popUpTutorError.ShowMenu();
                }
            }
            else if (go == restoreButton)
            {
                // First step of the reset: clears Unity's download cache, then swaps in the
                // confirm button for about a second, after which Update brings the restore button
                // back.
                Caching.CleanCache();
                restoreButtTimer = 1f;
                restoreButton.SetActive(false);
                acceptRestoreButton.SetActive(true);
            }
            else if (go == acceptRestoreButton)
            {
                // Confirming removes the stored login, id and language keys, then runs the delete
                // request, which quits the application when it returns.
                PlayerPrefs.DeleteKey("player_account");
                PlayerPrefs.DeleteKey("player_password");
                PlayerPrefs.DeleteKey("player_id");
                PlayerPrefs.DeleteKey("player_vkId");
                PlayerPrefs.DeleteKey("localizationLanguage");
                Coroutiner.StartCoroutine(DeleteAccountRequest());
            }

        }
        // The buy-money button has its own gate: it works in every camera state except learning,
        // including menu state, and opens ShopMenu rather than the build shop.
        if (GlobalVars.Instance.cameraStates != CameraStates.learning)
        {
            if (go == buttonBuyMoney)
            {
                if (!GlobalVars.Instance.BlockShopByTutorial)
                {
                    ShopMenu.ShowMenuMoney(false);
                }
                else
                {
                    GlobalVars.Instance.popUpTutorError.ShowMenu();
                }
            }
        }

    }

    /// <summary>
    /// Waits for the delete-account POST to finish, logs the answer the callback stored (empty if
    /// the callback never ran), then quits.
    /// </summary>
    IEnumerator DeleteAccountRequest()
    {
        string result = string.Empty;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.DeleteGameAccountRequest, true, delegate(string answer)
        {
            result = answer;
        }, null));
        Debug.Log(result);
        Application.Quit();
    }

    // Update is called once per frame
    void Update()
    {
        // Counts down the reset confirmation window; once it runs out, the restore button is shown
        // again, but only while the setting still allows it.
        if (restoreButtTimer > 0)
        {
            restoreButtTimer -= Time.deltaTime;
        }

        if (restoreButtTimer <= 0 && restoreButton.activeSelf == false && SettingsManager.Instance.ShowRecreatePlayerDataButton)
        {
            restoreButton.SetActive(true);
        }

        // The collider and shadow on this panel are active exactly when the camera is in menu
        // state.
        if (GlobalVars.Instance.cameraStates == CameraStates.menu)
        {
            GetComponent<Collider>().enabled = true;
        }
        else
        {
            GetComponent<Collider>().enabled = false;
        }
        if (GlobalVars.Instance.cameraStates == CameraStates.menu)
        {
            shadow.SetActive(true);
        }
        else
        {
            shadow.SetActive(false);
        }

        // Guests on that network type lose the friends button; this check only hides it and never
        // shows it again.
        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Kongregate && GlobalVars.Instance.SocialNetworkConnector.IsGuest)
        {
            buttonVkFriendsMenuWeb.SetActive(false);
        }

        // Guilds, achievements and mailbox all unlock at main office level 2 and hide again below
        // it, overriding any earlier SetActive from the tutorial or upgrade handlers.
        if (GlobalVars.Instance.MainOfficeLevel >= 2)
        {
            buttonGuildsMenuWeb.SetActive(true);
        }
        else
        {
            buttonGuildsMenuWeb.SetActive(false);
        }

        if (GlobalVars.Instance.MainOfficeLevel >= 2)
        {
            buttonAchievementsMenuWeb.SetActive(true);
        }
        else
        {
            buttonAchievementsMenuWeb.SetActive(false);

        }

        if (GlobalVars.Instance.MainOfficeLevel >= 2)
        {
            buttonMailBox.SetActive(true);
        }
        else
        {
            buttonMailBox.SetActive(false);

        }
        // Contracts shows while any scenario or VFX contractor has completed its contract, or any
        // hangar contractor's done marker is active in the hierarchy.
        if (GlobalVars.Instance.ContractersInScenarioList.Any(t => t.IsContractCompleted) || GlobalVars.Instance.ContractersInVfxList.Any(t => t.IsContractCompleted)
             || GlobalVars.Instance.ContractersInHangarList.Any(t => t.ContractDone.activeInHierarchy))
        {
            buttonContracts.SetActive(true);
        }
        else
        {
            buttonContracts.SetActive(false);
        }
        // While the contracts button is hidden, its arrow is moved back under it if it was
        // parented elsewhere, so the arrow hides along with the button.
        if (!buttonContracts.activeInHierarchy && buttonContracts.GetComponent<ContractersButtonComponent>().Arrow.transform.parent != buttonContracts.transform)
        {
            buttonContracts.GetComponent<ContractersButtonComponent>().Arrow.transform.parent = buttonContracts.transform;
        }
        // The movie hub appears once there is any script writers' office that is not in the
        // working state or is at level First or higher.
        if (GlobalVars.Instance.allConstructs.Any(t => (t.type == BuildingType.scriptWrittersOffice && (t.state != BuildStates.working || t.buildingLvl >= BuildingLevel.First))))
        {
            buttonMovieHubWeb.SetActive(true);
        }
        else
        {
            buttonMovieHubWeb.SetActive(false);
        }

        // The craft button needs any craft office at all, in any state.
        if (GlobalVars.Instance.allConstructs.Any(t => (t.type == BuildingType.craftOffice)))
        {
            buttonCraftDecorationsWeb.SetActive(true);
        }
        else
        {
            buttonCraftDecorationsWeb.SetActive(false);
        }

        // Shows the daily quest once, when the main office first reaches level 3; the flag stops
        // repeats for the life of this component.
        if (_needToShowDailyQuest && GlobalVars.Instance.MainOfficeLevel >= BuildingOfficeLevel.Level_3)
        {
            dailyQuestActionButton.Show();
            _needToShowDailyQuest = false;
        }

        // The map button follows the same rule as the movie hub, applied to research labs.
        if (GlobalVars.Instance.allConstructs.Any(t => (t.type == BuildingType.researchLab && (t.state != BuildStates.working || t.buildingLvl >= BuildingLevel.First))))
        {
            buttonUSAMapWeb.SetActive(true);
        }
        else
        {
            buttonUSAMapWeb.SetActive(false);
        }
    }


    /// <summary>
    /// Turns on every panel button except the friends button, and also the building navigator and
    /// its camera.
    /// </summary>
    public void ShowAllButtons()
    {
        buttonUSAMapWeb.SetActive(true);
        buttonEmployStaffWeb.SetActive(true);			// найняти працівників
        buttonBuildWeb.SetActive(true);					// побудуватти нові будівлі
        buttonSettingMenuWeb.SetActive(true);			// відкрити вікно налаштувань
        buttonAchievementsMenuWeb.SetActive(true);		// відкрити вікно з досягненнями
        buttonMailBox.SetActive(true);
        buttonContracts.SetActive(true);
        buttonGuildsMenuWeb.SetActive(true);				// сфера впливу
        buttonChatMenuWeb.SetActive(true);				// чать
        buttonGlobalChartMenuWeb.SetActive(true);
        buttonCraftDecorationsWeb.SetActive(true);
        buttonMovieHubWeb.SetActive(true);
        buuttonPopUpButtons.SetActive(true);
        navigation.SetActive(true);						// навігатор для пошуку будівлі
        navigationCamera.enabled = true;
    }

    /// <summary>
    /// Hides all panel buttons for the first tutorial except the map, buy-money and fullscreen
    /// buttons, and turns off the navigator camera.
    /// </summary>
    public void HideAllButtonsForFirstTutorial()
    {
        #region TutorialFirst
        buttonEmployStaffWeb.SetActive(false);			// найняти працівників
        buttonBuildWeb.SetActive(false);					// побудуватти нові будівлі
        buttonSettingMenuWeb.SetActive(false);			// відкрити вікно налаштувань
        buttonAchievementsMenuWeb.SetActive(false);		// відкрити вікно з досягненнями
        buttonMailBox.SetActive(false);
        buttonContracts.SetActive(false);
        buttonGuildsMenuWeb.SetActive(false);				// Гільдії
        buttonChatMenuWeb.SetActive(false);				// чать
        buttonVkFriendsMenuWeb.SetActive(false);
        buttonGlobalChartMenuWeb.SetActive(false);
        buttonCraftDecorationsWeb.SetActive(false);
        buttonMovieHubWeb.SetActive(false);
        buuttonPopUpButtons.SetActive(false);
        navigation.SetActive(false);						// вимикаєм навігатор для пошуку будівлі
        navigationCamera.enabled = false;
        #endregion
    }
    /// <summary>
    /// Second tutorial: enables the settings, staff, build, movie hub and popup buttons, and hides
    /// chat and the navigator; the third and fourth tutorials use the same set.
    /// </summary>
    public void ShowButtonsForSecondTutorial()
    {
        #region TutorialSecond
        buttonSettingMenuWeb.SetActive(true);			// відкрити вікно налаштувань
        buttonEmployStaffWeb.SetActive(true);			// найняти працівників
        buttonBuildWeb.SetActive(true);					// побудуватти нові будівлі
        buttonMovieHubWeb.SetActive(true);              // відкрити Hub
        buttonChatMenuWeb.SetActive(false);
        navigation.SetActive(false);						// вимикаєм навігатор для пошуку будівлі
        navigationCamera.enabled = false;
        buuttonPopUpButtons.SetActive(true);
        #endregion
    }
    public void ShowButtonsForThirdTutorial()
    {
        #region TutorialThird
        buttonSettingMenuWeb.SetActive(true);			// відкрити вікно налаштувань
        buttonEmployStaffWeb.SetActive(true);			// найняти працівників
        buttonBuildWeb.SetActive(true);					// побудуватти нові будівлі
        buttonMovieHubWeb.SetActive(true);              // відкрити Hub
        buttonChatMenuWeb.SetActive(false);
        navigation.SetActive(false);						// вимикаєм навігатор для пошуку будівлі
        navigationCamera.enabled = false;
        buuttonPopUpButtons.SetActive(true);
        #endregion
    }
    public void ShowButtonsForFourthTutorial()
    {
        #region TutorialFourth
        buttonSettingMenuWeb.SetActive(true);			// відкрити вікно налаштувань
        buttonEmployStaffWeb.SetActive(true);			// найняти працівників
        buttonBuildWeb.SetActive(true);					// побудуватти нові будівлі
        buttonMovieHubWeb.SetActive(true);              // відкрити Hub
        buttonChatMenuWeb.SetActive(false);
        navigation.SetActive(false);						// вимикаєм навігатор для пошуку будівлі
        navigationCamera.enabled = false;
        buuttonPopUpButtons.SetActive(true);
        #endregion
    }
}
