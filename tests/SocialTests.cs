using System;
using System.Collections.Generic;
using System.Linq;
using GameServer;
using UnityEngine;
using Xunit;

// The social side: signing in through a network's connector, friends and visits, guilds, chat, the
// mailbox's news and gifts, gift codes, sharing a film result and the VK left-menu offer.
[Collection("Game")]
public class SocialTests
{
    /// <summary>
    /// Sends the same "Tap on target" message that GameRun.Start uses, with the object as target.
    /// It checks neither visibility nor the enabled state, so callers wait for a button to show
    /// first (TapMenuButton) or test its state with CanTap.
    /// </summary>
    private static void Tap(GameObject button)
    {
        Messenger<GameObject>.Broadcast("Tap on target", button);
    }

    // The game on the web, with the network's stand-in signed in as the player named (cleared after).
    private sealed class SignedIn : IDisposable
    {
        /// <summary>
        /// The identity is set before the web flag. Tests create SignedIn before GameRun, and
        /// change the identity only between starts, so each start sees one consistent player.
        /// </summary>
        public SignedIn(string id, string name)
        {
            As(id, name);
            Application.isWebPlayer = true;
        }

        /// <summary>
        /// Both values are read as a pair: an id and a display name. Passing null removes the
        /// environment variable, which is how Dispose signs the player out.
        /// </summary>
        public void As(string id, string name)
        {
            Environment.SetEnvironmentVariable("GAME_SOCIAL_USER_ID", id);
            Environment.SetEnvironmentVariable("GAME_SOCIAL_USER_NAME", name);
        }

        /// <summary>
        /// In the tests' using blocks this runs after GameRun's Dispose, because disposal goes in
        /// reverse order. It leaves no identity and no web flag behind for the next test in the
        /// collection.
        /// </summary>
        public void Dispose()
        {
            As(null, null);
            Application.isWebPlayer = false;
        }
    }

    /// <summary>
    /// Parses the save the game last uploaded, using the game's own reader, so asserts can compare
    /// server-side fields such as Studio.Money with in-game values. It looks the account up by
    /// username, not by network id.
    /// </summary>
    private static GameSaveData ServerSave(GameRun run, string username)
    {
        return SaveDataJson.Read(SimpleJSON.JSON.Parse(run.Server.Accounts[username].Save));
    }

    // Another player of the network, whose studio is a copy of the signed-in player's saved one.
    private static Account OtherPlayer(GameRun run, string username, string networkId, string studioName, int level)
    {
        // The signed-in player's save appears on the server only after the game uploads it.
        // Without this wait, the copy below would parse an empty string.
        Assert.True(run.RunUntil(() => !string.IsNullOrEmpty(run.Server.Accounts[GameSessionController.Login].Save)));
        // The other player starts from a copy of this save. Only the name and the level are
        // changed, and the friends tab later shows that level (for example "4").
        GameSaveData save = ServerSave(run, GameSessionController.Login);
        save.Studio.Name = studioName;
        save.Studio.Level = level;
        // networkId may be null. The full-guild test uses null for its filler members, who belong
        // to no network friend list.
        var other = new Account { Username = username, Password = "secret", StudioName = studioName, NetworkId = networkId, Save = SaveDataJson.Write(save) };
        // Stored under the username key, so a second call with the same username replaces the
        // first account.
        run.Server.Accounts[username] = other;
        return other;
    }

    // The guilds window from the menu's guilds button, past the first tutorials.
    private static PopUpGuilds OpenGuilds(GameRun run)
    {
        // The window is fetched before the tap so that the wait below can watch its active state
        // and its spinner.
        PopUpGuilds guilds = GlobalVars.Instance.popUpGuilds;
        TapMenuButton(run, GlobalVars.Instance.menuController.buttonGuildsMenuWeb);
        // The window counts as ready only when it is shown and its WaitingSpiper spinner is
        // hidden. The two extra frames come before any caller reads its rows.
        Assert.True(run.RunUntil(() => guilds.gameObject.activeSelf && !guilds.WaitingSpiper.activeSelf));
        run.RunFrames(2);
        return guilds;
    }

    /// <summary>
    /// A visit is asked for through the message pop-up, and its action button confirms it.
    /// </summary>
    private static void ConfirmVisit(GameRun run, string userId)
    {
        Assert.True(GlobalVars.Instance.popUpMessage.gameObject.activeSelf);
        Tap(GlobalVars.Instance.popUpMessage.ActionButton);
        // Waiting for the loaded flag to drop and then to rise again makes sure the checks below
        // see the reloaded studio, not the data loaded before the tap.
        Assert.True(run.RunUntil(() => !NewSaveManager.GameDataWasLoaded));
        Assert.True(run.RunUntil(() => NewSaveManager.GameDataWasLoaded));
        Assert.True(GameSessionController.IsVisitingAnotherStudio());
        Assert.Equal(userId, GameSessionController.UserIdToVisit);
    }

    // A guild on the server, made by the first of its members.
    private static Guild ServerGuild(GameRun run, string title, int type, params Account[] members)
    {
        // Ids count up from 1 in creation order while no guild is removed, so the first guild a
        // test makes has id 1. The chat test relies on this. Points follow the type, for example
        // type 3 gives 30.
        var guild = new Guild { Id = run.Server.Guilds.Count + 1, Title = title, Description = "About " + title, LogoId = 3, Type = type, Points = 10 * type };
        // Members keep the order given, and the first one is listed first. The join test expects
        // the joining player after that first member.
        guild.Members.AddRange(members.Select(m => m.Username));
        run.Server.Guilds.Add(guild);
        return guild;
    }

    private static List<GuildPlane> GuildRows(PopUpGuilds guilds)
    {
        // Rows are ordered by their object names read as integers, so every row's name must parse
        // as an int. Sorting the names as text would put "10" before "2".
        return guilds.FindGuildComponent.GuildsItemsScrollParent.GetComponentsInChildren<GuildPlane>().OrderBy(r => int.Parse(r.name)).ToList();
    }

    private static List<GuildMemberPlane> MemberRows(PopUpGuilds guilds)
    {
        // Same numeric ordering as GuildRows. Here it applies to the member rows of the guild-info
        // panel.
        return guilds.InfoAboutGuildComponent.GuildMembersItemsScrollParent.GetComponentsInChildren<GuildMemberPlane>().OrderBy(r => int.Parse(r.name)).ToList();
    }

    private static void OpenGuildInfo(GameRun run, PopUpGuilds guilds, GuildPlane row)
    {
        // The tap opens the info panel. The wait also needs the spinner hidden, because the panel
        // shows before its data arrives.
        Tap(row.gameObject);
        Assert.True(run.RunUntil(() => guilds.InfoAboutGuildComponent.gameObject.activeSelf && !guilds.WaitingSpiper.activeSelf));
    }

    // A returning player past the first tutorials, with the day's login reward taken and a main office
    // of level 2 (the menu shows the guilds, chat and mailbox buttons), and the save changed as given:
    // the first start makes the account, the second loads its save.
    private static void StartReturning(GameRun run, Action<SimpleJSON.JSONNode> change = null, Action beforeSecondStart = null, SocNetType network = SocNetType.Facebook)
    {
        // The first start creates the account on the server, under the network type given, and
        // loads an empty studio.
        Assert.True(StartAndLoad(run, network));
        // The save must reach the server before it can be edited, as in OtherPlayer.
        Assert.True(run.RunUntil(() => !string.IsNullOrEmpty(run.Server.Accounts[GameSessionController.Login].Save)));
        Account account = run.Server.Accounts[GameSessionController.Login];
        SimpleJSON.JSONNode save = SimpleJSON.JSON.Parse(account.Save);
        save["tutorial"]["current"] = new SimpleJSON.JSONData("TutorialCompleted");
        // Storing today's day number as the day of the last login reward keeps the reward pop-up
        // from showing. For example, a DailyLoginDayNumber of 12 adds a counter with the value
        // "12".
        save["counters"].AsArray.Add(SimpleJSON.JSON.Parse("{\"key\":\"DailyLoginSavedDayNumber\",\"value\":\"" + (int)GlobalVars.Instance.DailyLoginDayNumber + "\"}"));
        // Takes the first building of type "office". The main office at level 2 is what makes the
        // menu show the guilds, chat and mailbox buttons. The values are JSON strings, as in the
        // rest of the save.
        save["buildings"].AsArray.First(b => b["type"].Value == "office")["level"] = new SimpleJSON.JSONData("2");
        // Runs after the fixed edits, so a test's change can override any of them.
        change?.Invoke(save);
        account.Save = save.ToString();
        // Runs when the account exists but before it is loaded again. Tests use this to add guilds
        // or bonuses that need the account from the first start to exist.
        beforeSecondStart?.Invoke();
        Assert.True(StartAndLoad(run, network));
        // Waits until the edited office level has been applied, which shows that the second load
        // used the changed save.
        Assert.True(run.RunUntil(() => GlobalVars.Instance.MainOfficeLevel == 2));
        run.RunFrames(5);
    }

    private static bool StartAndLoad(GameRun run, SocNetType network)
    {
        // The network type is set in the hook between scene setup and the first frame, so the game
        // uses it from its first frame.
        run.Start(() => SettingsManager.Instance.SocialNetworkType = network);
        return run.RunUntil(() => SaveManagerJSON.Instance.Loaded);
    }

    private static void AddBuilding(SimpleJSON.JSONNode save, BuildingType type, int level, float x, float timeToBuild = 0f)
    {
        // Builds one building entry with all values as strings. underConstruction is "true" only
        // when timeToBuild is above zero. For example, type researchLab, level 0, x -700 and time
        // 1 give level "0", x "-700", underConstruction "true", and timeToBuild and
        // fullTimeToBuild both "1". Every entry gets the id "900".
        save["buildings"].AsArray.Add(SimpleJSON.JSON.Parse("{\"id\":\"900\",\"type\":\"" + type + "\",\"level\":\"" + level + "\",\"x\":\"" + x + "\",\"y\":\"0\",\"z\":\"0\"," +
            "\"underConstruction\":\"" + (timeToBuild > 0f ? "true" : "false") + "\",\"timeToBuild\":\"" + timeToBuild + "\",\"fullTimeToBuild\":\"" + timeToBuild + "\",\"trailerSlots\":\"1\"}"));
    }

    private static void StartWithGuildOffice(GameRun run)
    {
        // Adds a finished guild office of level 1 at x 2800. The create-guild tests need it,
        // because it makes the create button available.
        StartReturning(run, save => AddBuilding(save, BuildingType.guildOffice, 1, 2800f));
        // The save lists the building, but it exists in the scene only once the load has built it.
        // This waits for that.
        Assert.True(run.RunUntil(() => GlobalVars.Instance.allConstructs.Any(c => c.type == BuildingType.guildOffice)));
    }

    // A menu button, shown, and the window it opens.
    private static void TapMenuButton(GameRun run, GameObject button)
    {
        // activeInHierarchy also needs every parent to be active, so this waits until the button
        // can actually be seen.
        Assert.True(run.RunUntil(() => button.activeInHierarchy));
        Tap(button);
        run.RunFrames(2);
    }

    // Types a text into a field: focus, the text, focus gone.
    private static void Type(GameRun run, tk2dUITextInput field, string text)
    {
        // Focus, then the text, then loss of focus, with a frame after each. The guild-name checks
        // (approved, taken, bad) show up after this sequence. Tests set the description field's
        // Text directly instead.
        field.SetFocus(true);
        run.RunFrames(1);
        field.Text = text;
        run.RunFrames(1);
        field.SetFocus(false);
        run.RunFrames(1);
    }

    private static bool CanTap(GameObject button)
    {
        // Reads the enabled state from the button's TapOnElement component. Tap itself would send
        // the message even to a disabled button.
        return button.GetComponent<TapOnElement>().GetActiveState();
    }

    private static InfoAboutGuildComponent ReopenMyGuild(GameRun run, PopUpGuilds guilds, int members)
    {
        Tap(guilds.GuildsShowMyGuildButton.gameObject);
        Assert.True(run.RunUntil(() => !guilds.WaitingSpiper.activeSelf && guilds.InfoAboutGuildComponent.gameObject.activeSelf && MemberRows(guilds).Count == members));
        return guilds.InfoAboutGuildComponent;
    }

    [Fact]
    public void SigningInOnTheWebBindsTheNetworkIdAndAnotherPlayerOnTheDeviceStartsAfresh()
    {
        // Disposal runs in reverse, so the run is torn down before the identity is cleared.
        using (var web = new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            // GameRun.StartAndLoad sets no network type, and the ids checked below land in the
            // Facebook slot of GameSessionController.
            Assert.True(run.StartAndLoad());
            // A single account after the first start shows that the network sign-in did not create
            // a second one.
            Account ann = run.Server.Accounts.Values.Single();
            Assert.Equal("1001", ann.NetworkId);
            Assert.Equal("1001", GameSessionController.FacebookId);
            Assert.Equal("Ann Lee", GlobalVars.Instance.SocialNetworkConnector.PlayerName);

            // Another player signs in on the same device: the local data is cleared and a new studio starts.
            web.As("2002", "Bob Stone");
            // Same device, new identity. The second account must be a new one, and the session's
            // login moves to it.
            Assert.True(run.StartAndLoad());
            Account bob = run.Server.Accounts.Values.Single(a => a != ann);
            Assert.Equal("2002", bob.NetworkId);
            Assert.Equal(bob.Username, GameSessionController.Login);
            Assert.Equal("2002", GameSessionController.FacebookId);
        }
    }

    [Fact]
    public void MailRuSignInOnANewDeviceReloadsIntoTheAccountItsIdIsBoundTo()
    {
        using (var web = new SignedIn("5005", "Cid Moss"))
        using (var run = new GameRun())
        {
            // The network type is set before the first frame, as in StartAndLoad, here for
            // Mail.Ru.
            run.Start(() => SettingsManager.Instance.SocialNetworkType = SocNetType.MailRu);
            Assert.True(run.RunUntil(() => SaveManagerJSON.Instance.Loaded));
            Account cid = run.Server.Accounts.Values.Single();
            Assert.Equal("5005", cid.NetworkId);
            Assert.Equal("5005", GameSessionController.MailRuId);
            GameSessionController.SetNewStudioName("Moss Movies");

            // A new device makes an account of its own first; the bound one's credentials replace it.
            PlayerPrefs.DeleteAll();
            run.Start(() => SettingsManager.Instance.SocialNetworkType = SocNetType.MailRu);
            Assert.True(run.RunUntil(() => SaveManagerJSON.Instance.Loaded));
            // The session ends up with the bound account's login. The count of 2 shows that the
            // device's own account stays on the server beside it.
            Assert.Equal(cid.Username, GameSessionController.Login);
            Assert.Equal(2, run.Server.Accounts.Count);
        }
    }

    [Fact]
    public void OnVkTheWebStartSignsInAsThePagesViewerAndSendsTheirAppFriends()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            // Each friend is written as an id followed by a name, and entries are separated by ";"
            // (see the friends-tab test). This value gives one friend with id 2002.
            Environment.SetEnvironmentVariable("GAME_SOCIAL_FRIENDS", "2002 Bob Stone");
            // Clears the variable even when an assert fails, so later tests in the collection
            // start with no friends.
            try
            {
                Assert.True(StartAndLoad(run, SocNetType.Vk));
                Assert.Equal("Ann Lee", VKCommunicatorManager.Instance.PlayerName);
                Assert.Equal("1001", GameSessionController.VkId);
                Account ann = run.Server.Accounts.Values.Single();
                Assert.Equal("1001", ann.NetworkId);
                // The friends list arrives after the load has finished, so the count is waited for
                // rather than read at once.
                Assert.True(run.RunUntil(() => VKCommunicatorManager.Instance.PlayerFriendsCount == 1));
                Assert.Equal("Bob Stone", VKCommunicatorManager.Instance.PlayerFriendsInfoList[0].Name);
                // The server keeps the ids the game sent, not the names.
                Assert.Equal(new List<string> { "2002" }, ann.Friends);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SOCIAL_FRIENDS", null);
            }
        }
    }

    [Fact]
    public void OnMobileGooglePlaySignInBindsItsIdAndAnotherPlayerOnTheDeviceStartsAfresh()
    {
        using (var player = new SignedIn("g-77", "Eve Park"))
        using (var run = new GameRun())
        {
            // SignedIn has just turned the web flag on, so it is turned off again here. The
            // finally block resets only the mobile flag, because SignedIn's Dispose resets the web
            // flag.
            Application.isWebPlayer = false;
            Application.isMobilePlatform = true;
            try
            {
                Assert.True(StartAndLoad(run, SocNetType.Android));
                Account eve = run.Server.Accounts.Values.Single();
                Assert.Equal("g-77", eve.NetworkId);
                Assert.Equal("g-77", GameSessionController.AndroidId);
                // With an identity set, the Google Play connector is not a guest. The guest test
                // runs with no SignedIn.
                Assert.False(GlobalVars.Instance.SocialNetworkConnector.IsGuest);

                // Switching the identity and starting again binds the new id to a second account,
                // as on the web.
                player.As("g-88", "Max Roe");
                Assert.True(StartAndLoad(run, SocNetType.Android));
                Assert.Equal("g-88", run.Server.Accounts.Values.Single(a => a != eve).NetworkId);
                Assert.Equal("g-88", GameSessionController.AndroidId);
            }
            finally
            {
                Application.isMobilePlatform = false;
            }
        }
    }

    [Fact]
    public void AGuestOfGooglePlaySeesTheLogInHolderInTheGuildsWindow()
    {
        using (var run = new GameRun())
        {
            // No SignedIn here, so the connector is a guest. The Android network type is passed to
            // both starts.
            StartReturning(run, null, null, SocNetType.Android);
            Assert.True(GlobalVars.Instance.SocialNetworkConnector.IsGuest);
            PopUpGuilds guilds = GlobalVars.Instance.popUpGuilds;
            TapMenuButton(run, GlobalVars.Instance.menuController.buttonGuildsMenuWeb);
            Assert.True(guilds.HolderGuestLogin.activeSelf);
            Assert.False(guilds.FindGuildComponent.gameObject.activeSelf);
            Assert.False(guilds.InfoAboutGuildComponent.gameObject.activeSelf);
            // Tapping the window's top button does not get past the guest holder.
            Tap(guilds.GuildsTopButton.gameObject);
            run.RunFrames(5);
            Assert.True(guilds.HolderGuestLogin.activeSelf);
            // No account on the server got a network id during the guest's starts.
            Assert.Empty(run.Server.Accounts.Values.Where(a => a.NetworkId != null));
        }
    }

    [Fact]
    public void ANetworkRegisterAnswerWithoutCredentialsStopsTheLoading()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            run.Server.Failing.Add("/network/register");
            run.Start();
            // The sign-in itself completes: the network id reaches the session before the register
            // call is made.
            Assert.True(run.RunUntil(() => GameSessionController.FacebookId == "1001"));
            // Fifty frames give the load time to go on if it were going to. It must not, and the
            // created account stays without a network id.
            run.RunFrames(50);
            Assert.False(SaveManagerJSON.Instance.Loaded);
            Assert.Null(run.Server.Accounts.Values.Single().NetworkId);
        }
    }

    [Fact]
    public void TheFriendsTabListsNetworkFriendsWithTheirLevelsAndATapVisitsTheirStudio()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            // Two friends, and only the first gets an account below. The second has no account, so
            // its level shows as "0".
            Environment.SetEnvironmentVariable("GAME_SOCIAL_FRIENDS", "2002 Bob Stone;3003 Dee Fox");
            try
            {
                StartReturning(run);
                OtherPlayer(run, "bob", "2002", "Stone Age Films", 4);
                // A third start is needed: the other player's account was made after the second
                // start, and the friends' levels are fetched at start.
                Assert.True(run.StartAndLoad());
                FriendInfo bob = GlobalVars.Instance.SocialNetworkConnector.PlayerFriendsInfoList.First(f => f.Name == "Bob Stone");
                // The level comes from the other account's save (4, set through OtherPlayer) and
                // arrives after the load, so it is waited for.
                Assert.True(run.RunUntil(() => bob.Level == 4));
                Assert.Equal(new List<string> { "2002", "3003" }, run.Server.Accounts[GameSessionController.Login].Friends);

                PopUpGuilds guilds = OpenGuilds(run);
                Tap(guilds.FriendsButton.gameObject);
                run.RunFrames(2);
                FriendsComponent friends = guilds.FriendsComponent;
                Assert.True(friends.gameObject.activeSelf);
                Assert.False(friends.NoFriendsText.activeSelf);
                // Friend rows are ordered by object name as text, unlike the guild rows.
                List<FriendInfoComponent> rows = friends.FriendsListParent.GetComponentsInChildren<FriendInfoComponent>().OrderBy(r => r.name).ToList();
                Assert.Equal(new[] { "Bob Stone", "Dee Fox" }, rows.Select(r => r.PlayerName.text));
                Assert.Equal(new[] { "4", "0" }, rows.Select(r => r.PlayerStudioLevel.text));

                // Tapping a friend's row asks to visit their studio, and ConfirmVisit accepts the
                // prompt.
                Tap(rows[0].gameObject);
                ConfirmVisit(run, "2002");
                // The loaded save is now the friend's copy, carrying the studio name OtherPlayer
                // gave it.
                Assert.Equal("Stone Age Films", NewSaveManager.SaveData.Studio.Name);

                // The next start of the game is at one's own studio again.
                Assert.True(run.StartAndLoad());
                Assert.False(GameSessionController.IsVisitingAnotherStudio());
                Assert.NotEqual("Stone Age Films", NewSaveManager.SaveData.Studio.Name);
            }
            finally
            {
                Environment.SetEnvironmentVariable("GAME_SOCIAL_FRIENDS", null);
            }
        }
    }

    [Fact]
    public void TappingYourOwnChartRowAsksForNoVisit()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartReturning(run);
            // A chart entry for today's UTC date under the player's own login.
            run.Server.Chart.Add(new ChartEntry { Username = GameSessionController.Login, Points = 40, Day = DateTime.UtcNow.Date });
            PopUpGlobalFilmsChart chart = GlobalVars.Instance.popUpGlobalFilmsChart;
            TapMenuButton(run, GlobalVars.Instance.menuController.buttonGlobalChartMenuWeb);
            Assert.True(run.RunUntil(() => !chart.WaitingSpenner.activeSelf));

            // The chart has exactly one row, the player's own. Unlike a friend's row, tapping it
            // brings up no visit prompt.
            Tap(chart.DailyChartItemsScrollParent.GetComponentsInChildren<DailyChartPlane>().Single().gameObject);
            run.RunFrames(2);
            Assert.False(GlobalVars.Instance.popUpMessage.gameObject.activeSelf);
        }
    }

    [Fact]
    public void WithoutFriendsTheFriendsTabShowsTheNoFriendsText()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartReturning(run);
            PopUpGuilds guilds = OpenGuilds(run);
            Tap(guilds.FriendsButton.gameObject);
            run.RunFrames(2);
            // With no network friends, the text is shown instead of the list parent.
            Assert.True(guilds.FriendsComponent.NoFriendsText.activeSelf);
            Assert.False(guilds.FriendsComponent.FriendsParent.activeSelf);
        }
    }

    [Fact]
    public void TheGuildsWindowListsAndFiltersGuildsShowsOneAndJoinAndLeavePostAndRefresh()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartReturning(run);
            // Two guilds of type 1, each made by another player, with ids 1 and 2.
            Guild lions = ServerGuild(run, "Red Lions", 1, OtherPlayer(run, "bob", "2002", "Stone Age Films", 4));
            ServerGuild(run, "Blue Owls", 1, OtherPlayer(run, "dee", "3003", "Fox Pictures", 2));

            PopUpGuilds guilds = OpenGuilds(run);
            FindGuildComponent find = guilds.FindGuildComponent;
            Assert.True(find.gameObject.activeSelf);
            // The rows come from the server after the window opens, so the count is waited for.
            // They are listed in creation order.
            Assert.True(run.RunUntil(() => GuildRows(guilds).Count == 2));
            Assert.Equal(new[] { "Red Lions", "Blue Owls" }, GuildRows(guilds).Select(r => r.GuildName.text));
            // The guild's LogoId of 3 is shown as the sprite named "guild_icn3".
            Assert.Equal("guild_icn3", GuildRows(guilds)[0].GuildAvatar.CurrentSprite.name);

            // The search text is upper case and still finds the guild, so the search here ignores
            // case. It is set directly, without focus.
            find.FindTextInput.Text = "LION";
            Tap(find.FindButton);
            run.RunFrames(2);
            GuildPlane row = Assert.Single(GuildRows(guilds));
            Assert.Equal("Red Lions", row.GuildName.text);

            OpenGuildInfo(run, guilds, row);
            InfoAboutGuildComponent info = guilds.InfoAboutGuildComponent;
            Assert.Equal("Red Lions", info.GuildNameText.text);
            Assert.Equal("About Red Lions", info.GuildDescriptionText.text);
            Assert.True(info.GuildImagesList[2].activeSelf);
            // A member row shows the member's studio name, not the username.
            Assert.Equal("Stone Age Films", Assert.Single(MemberRows(guilds)).PlayerName.text);
            Assert.True(info.JoinGuildButton.activeSelf);
            Assert.False(info.LeaveGuildButton.activeSelf);

            Tap(info.JoinGuildButton);
            // The pop-up shows the roster with the player in it, and the leave button.
            Assert.True(run.RunUntil(() => info.LeaveGuildButton.activeSelf && MemberRows(guilds).Count == 2));
            Assert.True(run.RunUntil(() => guilds.GuildsShowMyGuildButton.gameObject.activeSelf && guilds.HasGuild()));
            Assert.Equal(new[] { "bob", GameSessionController.Login }, lions.Members);
            Tap(guilds.GuildsShowMyGuildButton.gameObject);
            Assert.True(run.RunUntil(() => info.LeaveGuildButton.activeSelf && MemberRows(guilds).Count == 2));
            Assert.False(info.JoinGuildButton.activeSelf);
            // The chat manager follows the guild the player joined, which is what the guild chat
            // tab depends on.
            Assert.True(run.RunUntil(() => ChatManager.Instance.GuildId == lions.Id));

            Tap(info.LeaveGuildButton);
            // Leaving goes back to the search panel and takes the player off the server's roster.
            Assert.True(run.RunUntil(() => find.gameObject.activeSelf && !info.gameObject.activeSelf));
            Assert.Equal(new[] { "bob" }, lions.Members);
            // With no guild, the my-guild button hides and the chat manager's guild id goes back
            // to 0.
            Assert.True(run.RunUntil(() => !guilds.GuildsShowMyGuildButton.gameObject.activeSelf && ChatManager.Instance.GuildId == 0));
        }
    }

    [Fact]
    public void AClosedOrFullGuildOffersNoJoin()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartReturning(run);
            Account bob = OtherPlayer(run, "bob", "2002", "Stone Age Films", 4);
            // A type 3 guild. The test expects it to offer no join, whatever its size.
            ServerGuild(run, "Blue Owls", 3, bob);
            Guild full = ServerGuild(run, "Big Bears", 1, bob);
            // The second guild's creator plus 49 filler members, 1 + 49 = 50, is a full guild.
            for (int i = 1; i < 50; i++)
            {
                full.Members.Add(OtherPlayer(run, "member" + i, null, "Studio " + i, 1).Username);
            }

            PopUpGuilds guilds = OpenGuilds(run);
            Assert.True(run.RunUntil(() => GuildRows(guilds).Count == 2));
            // Opens each guild in turn, checks that no join is offered, and goes back through the
            // top button.
            foreach (int i in new[] { 0, 1 })
            {
                OpenGuildInfo(run, guilds, GuildRows(guilds)[i]);
                Assert.False(guilds.InfoAboutGuildComponent.JoinGuildButton.activeSelf);
                Tap(guilds.GuildsTopButton.gameObject);
                Assert.True(run.RunUntil(() => GuildRows(guilds).Count == 2));
            }
            // The member rows read after the loop belong to the last guild opened, whose 50
            // members match the full guild.
            Assert.Equal(50, MemberRows(guilds).Count);
        }
    }

    [Fact]
    public void CreatingAGuildPaysItsPriceAndTheCreatorEditsAndDeletesIt()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartWithGuildOffice(run);
            // The guild office building opens the guilds window too.
            Tap(GlobalVars.Instance.allConstructs.Single(c => c.type == BuildingType.guildOffice).GetComponentInChildren<GuildOffice>().gameObject);
            PopUpGuilds guilds = GlobalVars.Instance.popUpGuilds;
            Assert.True(run.RunUntil(() => guilds.gameObject.activeSelf && guilds.FindGuildComponent.gameObject.activeSelf && !guilds.WaitingSpiper.activeSelf));
            Assert.True(guilds.GuildsCreateNewGuildButton.gameObject.activeSelf);
            Tap(guilds.GuildsCreateNewGuildButton.gameObject);
            run.RunFrames(2);
            CreateNewGuildComponent create = guilds.CreateNewGuildComponent;
            Assert.True(create.gameObject.activeSelf);
            // The creation price of 10000 is shown through the game's money formatter, so this
            // compares with its output rather than a fixed string.
            Assert.Equal(Helper.GetCostView(10000), create.CreateNewGuildPriceText.text);

            Type(run, create.GuildNameTextInput, "Golden Geese");
            create.GuildDescriptionTextInput.Text = "We shoot comedies";
            // Create becomes tappable only after the name check has approved the name, which
            // happens after the field loses focus.
            Assert.True(run.RunUntil(() => CanTap(create.CreateNewGuildButton) && create.NameApproved.activeSelf));
            // Too little money opens the buy menu and creates nothing.
            int money = GlobalVars.Instance.money;
            Tap(create.CreateNewGuildButton);
            run.RunFrames(5);
            Assert.True(GlobalVars.Instance.popUpNeedMoreMoney.gameObject.activeSelf);
            Assert.Empty(run.Server.Guilds);
            Assert.Equal(money, (int)GlobalVars.Instance.money);
            GlobalVars.Instance.popUpNeedMoreMoney.CloseMenu();
            // Adding 15000 covers the 10000 price. The money is read again so that the deduction
            // below can be checked exactly.
            Assets.Game.scripts.Utils.ChangeMoney(15000);
            money = GlobalVars.Instance.money;
            Tap(create.CreateNewGuildButton);
            InfoAboutGuildComponent info = guilds.InfoAboutGuildComponent;
            Assert.True(run.RunUntil(() => info.gameObject.activeSelf && info.GuildNameText.text == "Golden Geese" && info.EditGuildButton.activeSelf));
            Assert.Equal(money - 10000, (int)GlobalVars.Instance.money);
            // The charge reaches the server in the uploaded save, not only in the local counter.
            Assert.True(run.RunUntil(() => ServerSave(run, GameSessionController.Login).Studio.Money == money - 10000));
            Guild guild = Assert.Single(run.Server.Guilds);
            Assert.Equal(new[] { GameSessionController.Login }, guild.Members);
            // A new guild gets the description typed and type 1. The edit below moves it to 2.
            Assert.Equal(("We shoot comedies", 1), (guild.Description, guild.Type));
            // Only the creator gets the kick button, as the next test shows on the member rows.
            Assert.True(info.KickFromGuildButton.activeSelf);
            Assert.True(run.RunUntil(() => guilds.GuildsShowMyGuildButton.gameObject.activeSelf && guilds.HasGuild()));

            Tap(info.EditGuildButton);
            UpdateGuildComponent update = guilds.UpdateGuildComponent;
            Assert.True(run.RunUntil(() => update.gameObject.activeSelf && update.GuildNameText.text == "Golden Geese"));
            Assert.Equal("We shoot comedies", update.GuildDescriptionTextInput.Text);
            update.GuildDescriptionTextInput.Text = "Comedies and dramas";
            // One tap on the right arrow moves the type from 1 to 2.
            Tap(update.RightTypeButton);
            Tap(update.UpdateGuildButton);
            Assert.True(run.RunUntil(() => info.gameObject.activeSelf && info.GuildDescriptionText.text == "Comedies and dramas"));
            Assert.Equal(("Comedies and dramas", 2), (guild.Description, guild.Type));

            Tap(info.EditGuildButton);
            Assert.True(run.RunUntil(() => update.gameObject.activeSelf && update.GuildNameText.text == "Golden Geese"));
            run.RunFrames(2);
            Tap(update.DeleteGuildButton);
            // The delete button only opens a confirmation. The guild stays on the server until it
            // is accepted.
            Assert.True(update.AcceptDeleteGuildMenu.activeSelf);
            Assert.Single(run.Server.Guilds);
            Tap(update.AcceptDeleteGuildButton);
            Assert.True(run.RunUntil(() => guilds.FindGuildComponent.gameObject.activeSelf && !guilds.HasGuild()));
            Assert.Empty(run.Server.Guilds);
            Assert.True(guilds.GuildsCreateNewGuildButton.gameObject.activeSelf);
            // Deleting refunds nothing: the saved money is still the amount after the charge.
            Assert.True(run.RunUntil(() => ServerSave(run, GameSessionController.Login).Studio.Money == money - 10000));
        }
    }

    [Fact]
    public void TheCreatorApprovesOrCancelsRequestsAndKicksMembers()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartReturning(run);
            Account bob = OtherPlayer(run, "bob", "2002", "Stone Age Films", 4);
            Account dee = OtherPlayer(run, "dee", "3003", "Fox Pictures", 2);
            // A type 2 guild whose only member is the player, so the player is its creator.
            Guild guild = ServerGuild(run, "Golden Geese", 2, run.Server.Accounts[GameSessionController.Login]);
            // Two pending requests. The roster shows the creator's row first, then one row for
            // each request.
            guild.Invites.AddRange(new[] { "bob", "dee" });

            PopUpGuilds guilds = OpenGuilds(run);
            InfoAboutGuildComponent info = guilds.InfoAboutGuildComponent;
            Assert.True(run.RunUntil(() => !guilds.WaitingSpiper.activeSelf && MemberRows(guilds).Count == 3));
            List<GuildMemberPlane> rows = MemberRows(guilds);
            Assert.Equal(new[] { "Stone Age Films", "Fox Pictures" }, rows.Skip(1).Select(r => r.PlayerName.text));
            // Each request row has approve and cancel buttons. Only the two used below are
            // checked.
            Assert.True(rows[1].ApproveInviteButton.activeSelf && rows[2].CancelInviteButton.activeSelf);

            Tap(rows[1].ApproveInviteButton);
            Assert.True(run.RunUntil(() => guild.Members.Contains("bob")));
            Tap(rows[2].CancelInviteButton);
            // Invites empty out only when both entries are gone, so approving a request also
            // removes it from the invites.
            Assert.True(run.RunUntil(() => guild.Invites.Count == 0));
            // The approve's and the cancel's reloads overlap, so the names may follow the rows by a frame.
            Assert.True(run.RunUntil(() => !guilds.WaitingSpiper.activeSelf && MemberRows(guilds).Count == 2
                && MemberRows(guilds)[1].PlayerName.text == "Stone Age Films"));

            // Kick mode shows a kick button on other members' rows but not on the creator's row 0.
            Tap(info.KickFromGuildButton);
            GuildMemberPlane member = MemberRows(guilds)[1];
            Assert.True(member.KickButton.activeSelf);
            Assert.False(MemberRows(guilds)[0].KickButton.activeSelf);
            Tap(member.KickButton);
            // Kicking leaves the creator alone on both the server's roster and the shown rows.
            Assert.True(run.RunUntil(() => guild.Members.Count == 1 && MemberRows(guilds).Count == 1));
        }
    }

    [Fact]
    public void AnEmptyOrTakenGuildTitleKeepsCreateDisabled()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            StartWithGuildOffice(run);
            ServerGuild(run, "Red Lions", 1, OtherPlayer(run, "bob", "2002", "Stone Age Films", 4));
            PopUpGuilds guilds = OpenGuilds(run);
            Tap(guilds.GuildsCreateNewGuildButton.gameObject);
            CreateNewGuildComponent create = guilds.CreateNewGuildComponent;

            // A lower-case copy of an existing title counts as taken, so the title check ignores
            // case.
            Type(run, create.GuildNameTextInput, "red lions");
            Assert.True(run.RunUntil(() => create.GuildExists.activeSelf));
            Assert.Equal("menu_guild_name_error", create.GuildExistsText.caption);
            // Tapping the error hides it so that the next check can show again.
            Tap(create.GuildExists);
            // A name made only of spaces gets its own error, different from the "taken" one.
            Type(run, create.GuildNameTextInput, "   ");
            Assert.True(run.RunUntil(() => create.GuildExists.activeSelf));
            Assert.Equal("menu_guild_name_bad_error", create.GuildExistsText.caption);
            Type(run, create.GuildNameTextInput, "");
            run.RunFrames(20);
            Assert.False(CanTap(create.CreateNewGuildButton));
            // A tap sent to the disabled button must create nothing. Tap sends the message
            // regardless of the button's state.
            Tap(create.CreateNewGuildButton);
            run.RunFrames(20);
            Assert.Empty(run.Server.Guilds.Where(g => g.Title != "Red Lions"));
        }
    }

    private static List<string> ChatTexts(Transform rows)
    {
        // Leaves out the message-of-the-day plane and orders the rest by their names as integers.
        // The names are message ids; for example, message Id 2 is the plane named "2".
        return rows.GetComponentsInChildren<ChatPlane>().Where(p => !p.name.Contains("MessageOfTheDay")).OrderBy(p => int.Parse(p.name)).Select(p => p.Text.text).ToList();
    }

    private static PopUpChat OpenChat(GameRun run)
    {
        TapMenuButton(run, GlobalVars.Instance.menuController.buttonChatMenuWeb);
        Assert.True(GlobalVars.Instance.popUpChat.gameObject.activeSelf);
        return GlobalVars.Instance.popUpChat;
    }

    [Fact]
    public void TheChatSendsToEveryPlayerShowsTheirMessagesAndMutesAPlayer()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            run.Server.MessageOfTheDay = "Welcome to the lot!";
            StartReturning(run, null, () => ServerGuild(run, "Golden Geese", 1, run.Server.Accounts[GameSessionController.Login]));
            GameSessionController.SetNewStudioName("Lee Films");
            PopUpChat chat = OpenChat(run);
            Assert.True(run.RunUntil(() => ChatManager.Instance.GuildId == 1 && chat.GuildChatToggleButton.gameObject.activeSelf));
            // The message of the day is shown in its own plane, with "^4" placed before the
            // server's text.
            Assert.True(run.RunUntil(() => chat.GlobalMessagesScrollParent.GetComponentsInChildren<ChatPlane>().Any(p => p.name == "MessageOfTheDayGlobalChatPlane" && p.Text.text == "^4Welcome to the lot!")));

            chat.SendMessageTextInput.Text = "Hi all";
            Tap(chat.SendMessageButton);
            // The message shows only after its round trip through the server, so the wait is
            // needed.
            Assert.True(run.RunUntil(() => ChatTexts(chat.GlobalMessagesScrollParent).SequenceEqual(new[] { "Hi all" })));
            ChatMessage sent = Assert.Single(run.Server.ChatMessages);
            // The message carries the network id as sender id, the studio name set above as
            // sender, and guild 0 for the global chat.
            Assert.Equal(("1001", "Lee Films", 0), (sent.UserId, sent.Sender, sent.GuildId));
            Assert.Equal("", chat.SendMessageTextInput.Text);
            Assert.Equal("Hi all", GlobalVars.Instance.miniChatController.Text.text);

            // A message from another player, added straight into the server's list, reaches the
            // chat by the game's own fetching.
            run.Server.ChatMessages.Add(new ChatMessage { Id = 2, UserId = "2002", Sender = "Stone Age Films", Text = "Hello Ann" });
            Assert.True(run.RunUntil(() => ChatTexts(chat.GlobalMessagesScrollParent).Count == 2));
            ChatPlane bob = chat.GlobalMessagesScrollParent.FindChild("2").GetComponent<ChatPlane>();
            Assert.Equal("Hello Ann", bob.Text.text);

            // Tapping another player's message opens the mute menu. Muting stores their id and
            // replaces the text with the sender name followed by the localized block message.
            Tap(bob.gameObject);
            Assert.True(chat.MutePlayerMenu.activeSelf);
            Tap(chat.MutePlayerButton);
            Assert.Contains("2002", GlobalVars.Instance.MutedChatPlayers);
            Assert.Equal("Stone Age Films" + Assets.Game.scripts.Utils.FindTextInLocKit("chat_block_msg"), bob.Text.text);
            // Tapping the same message again offers unmuting, which restores the text and empties
            // the muted list.
            Tap(bob.gameObject);
            Assert.True(chat.UnmutePlayerMenu.activeSelf);
            Tap(chat.UnmutePlayerButton);
            Assert.Equal("Hello Ann", bob.Text.text);
            Assert.Empty(GlobalVars.Instance.MutedChatPlayers);

            // The guild tab sends to the guild's chat only.
            Tap(chat.GuildChatButton);
            chat.SendMessageTextInput.Text = "Guild meeting";
            Tap(chat.SendMessageButton);
            Assert.True(run.RunUntil(() => ChatTexts(chat.GuildMessagesScrollParent).SequenceEqual(new[] { "Guild meeting" })));
            Assert.Equal(1, run.Server.ChatMessages.Last().GuildId);
            // The global chat still has its two messages, so the guild message went only to the
            // guild chat.
            Assert.Equal(2, ChatTexts(chat.GlobalMessagesScrollParent).Count);
        }
    }

    [Fact]
    public void AnEmptyChatMessageIsNotSent()
    {
        using (var run = new GameRun())
        {
            StartReturning(run);
            PopUpChat chat = OpenChat(run);
            Tap(chat.SendMessageButton);
            // Two hundred frames give any send time to reach the server before the server and the
            // list are checked.
            run.RunFrames(200);
            Assert.Empty(run.Server.ChatMessages);
            Assert.Empty(ChatTexts(chat.GlobalMessagesScrollParent));
        }
    }

    private static PopUpMailBox OpenMailBox(GameRun run)
    {
        TapMenuButton(run, GlobalVars.Instance.menuController.buttonMailBox);
        Assert.True(GlobalVars.Instance.popUpMailBox.gameObject.activeSelf);
        return GlobalVars.Instance.popUpMailBox;
    }

    private static List<NewsItem> NewsRows(PopUpMailBox mailBox)
    {
        // Rows ordered from top to bottom by their local height, since the row names are not used
        // here.
        return mailBox.NewsPanel.ScrollableArea.contentContainer.GetComponentsInChildren<NewsItem>().OrderByDescending(r => r.transform.localPosition.y).ToList();
    }

    [Fact]
    public void TheMailboxShowsTheNewsMarksThemReadAndANewsActionOpensTheShopOrAPromo()
    {
        using (var run = new GameRun())
        {
            run.Server.News.Add(new News { Id = 7, Title = "New sets", Body = "Castles are in the shop", ActionType = "open_shop" });
            run.Server.News.Add(new News { Id = 8, Title = "Weekend sale", Body = "More popcorn", ActionType = "open_promo", ActionValue = "1" });
            // A promo action whose value refers to an offer that is not available. It is left out
            // of the list but still counted as read.
            run.Server.News.Add(new News { Id = 9, Title = "Old promo", Body = "Gone", ActionType = "open_promo", ActionValue = "99" });
            StartReturning(run);
            // The red circle on the mailbox button stands for unread news, and it shows once the
            // news has loaded.
            GameObject unread = GlobalVars.Instance.menuController.buttonMailBox.GetComponent<MailBoxButtonInfoController>().RedCircleInformer;
            Assert.True(run.RunUntil(() => unread.activeSelf));

            PopUpMailBox mailBox = OpenMailBox(run);
            Assert.True(mailBox.NewsPanel.gameObject.activeSelf);
            Assert.False(mailBox.NewsPanel.EmptyText.gameObject.activeSelf);
            // A promo that is no longer on offer isn't shown.
            Assert.Equal(new[] { "New sets", "Weekend sale" }, NewsRows(mailBox).Select(r => r.TitleText.text));
            Assert.Equal("Castles are in the shop", NewsRows(mailBox)[0].ContentText.text);
            // Opening the mailbox marks all three ids read, including the hidden one, and the
            // count of 3 is saved to the server.
            Assert.Equal(new List<int> { 7, 8, 9 }, GlobalVars.Instance.ReadedNews);
            run.RunFrames(2);
            Assert.False(unread.activeSelf);
            Assert.True(run.RunUntil(() => ServerSave(run, GameSessionController.Login).ReadedNews.Count == 3));

            // The shop action closes the mailbox and opens the shop.
            Tap(NewsRows(mailBox)[0].ActionButton);
            run.RunFrames(2);
            Assert.False(mailBox.gameObject.activeSelf);
            Assert.True(GlobalVars.Instance.popUpShop.gameObject.activeSelf);
            GlobalVars.Instance.popUpShop.CloseMenu();

            OpenMailBox(run);
            // The promo action with value "1" opens the sale pop-up instead.
            Tap(NewsRows(mailBox)[1].ActionButton);
            run.RunFrames(2);
            Assert.False(mailBox.gameObject.activeSelf);
            Assert.True(GlobalVars.Instance.popUpSaleAction.gameObject.activeSelf);

            // Read news stay read at the next start.
            Assert.True(run.StartAndLoad());
            run.RunFrames(20);
            // The read ids come back with the save, so the circle stays off after the restart.
            Assert.False(GlobalVars.Instance.menuController.buttonMailBox.GetComponent<MailBoxButtonInfoController>().RedCircleInformer.activeSelf);
        }
    }

    private static List<InboxItem> GiftRows(PopUpMailBox mailBox)
    {
        return mailBox.InboxPanel.ScrollableArea.contentContainer.GetComponentsInChildren<InboxItem>().OrderByDescending(r => r.transform.localPosition.y).ToList();
    }

    [Fact]
    public void TheInboxListsGiftsAndClaimGrantsTheirItemsAcceptsAndSaves()
    {
        using (var run = new GameRun())
        {
            // Gifts are added between the starts, because they belong to the account that the
            // first start creates.
            StartReturning(run, null, () =>
            {
                List<Bonus> bonuses = run.Server.Accounts[GameSessionController.Login].Bonuses;
                bonuses.Add(new Bonus { Id = 1, Title = "A gift", Body = "For you", Inner = "[{\"type\":\"dollar\",\"value\":1,\"count\":500},{\"type\":\"popcorn\",\"count\":5},{\"type\":\"decoration\",\"value\":3,\"count\":1}]" });
                // The second gift has 7 movie magic and three marketing-card entries, built with
                // Enumerable.Repeat.
                bonuses.Add(new Bonus { Id = 2, Title = "More magic", Body = "Enjoy", Inner = "[{\"type\":\"movieMagic\",\"count\":7}" + string.Concat(Enumerable.Repeat(",{\"type\":\"marketingCard\",\"count\":1}", 3)) + "]" });
            });
            PopUpMailBox mailBox = OpenMailBox(run);
            Tap(mailBox.InboxButton.gameObject);
            Assert.True(run.RunUntil(() => GiftRows(mailBox).Count == 2));
            Assert.True(mailBox.InboxPanel.gameObject.activeSelf && !mailBox.NewsPanel.gameObject.activeSelf);
            Assert.False(mailBox.InboxPanel.EmptyText.gameObject.activeSelf);
            InboxItem gift = GiftRows(mailBox)[0];
            Assert.Equal(("A gift", "For you"), (gift.TitleText.text, gift.ContentText.text));
            // The resource rewards show their counts (500 and 5). The decoration shows its name
            // through a separate reward type.
            Assert.Equal(new[] { "500", "5" }, gift.RewardsContainer.GetComponentsInChildren<ResourceReward>().Select(r => r.CountText.text));
            Assert.Equal(Assets.Game.scripts.Utils.GetDecorationName(3), gift.RewardsContainer.GetComponentInChildren<DecorationReward>().NameText.text);

            // Values taken before the claim, so the claim's increases can be checked exactly.
            int money = GlobalVars.Instance.money, popcorn = GlobalVars.Instance.popcorn, sets = GlobalVars.Instance.inventory.GetDecorationItems().Count(d => d.decor_id == 3);
            Tap(gift.ClaimButton);
            run.RunFrames(2);
            Assert.Equal(money + 500, (int)GlobalVars.Instance.money);
            Assert.Equal(popcorn + 5, (int)GlobalVars.Instance.popcorn);
            Assert.Equal(sets + 1, GlobalVars.Instance.inventory.GetDecorationItems().Count(d => d.decor_id == 3));
            // The claimed gift leaves the list at once, while the server learns of it afterwards.
            Assert.Equal(new[] { "More magic" }, GiftRows(mailBox).Select(r => r.TitleText.text));
            Assert.True(run.RunUntil(() => run.Server.Accounts[GameSessionController.Login].Bonuses[0].Accepted));
            Assert.True(run.RunUntil(() => ServerSave(run, GameSessionController.Login).Studio.Money == money + 500));

            // Each card row shows a card of its own drawing, and the claim gives the deck those cards.
            int magic = GlobalVars.Instance.movieMagic;
            // The card ids are read from the reward row before the claim, because the row shows
            // the cards the claim will give.
            int[] shownCards = GiftRows(mailBox)[0].RewardsContainer.GetComponentsInChildren<MarketingReward>().Select(r => (int)r.MarketingCard.CardId).ToArray();
            // includeInactive is true, so cards in hidden parts of the deck are counted too.
            IEnumerable<int> DeckCards() => GlobalVars.Instance.popUpCardDeck.MarketingCardsParent.GetComponentsInChildren<MarketingCardInfo>(true).Select(c => (int)c.CardId);
            List<int> deck = DeckCards().ToList();
            Tap(GiftRows(mailBox)[0].ClaimButton);
            run.RunFrames(2);
            Assert.Equal(magic + 7, (int)GlobalVars.Instance.movieMagic);
            Assert.Equal(3, shownCards.Length);
            // Both sides are sorted, so this compares the two lists as multisets: the deck gains
            // exactly the three shown cards and loses none.
            Assert.Equal(deck.Concat(shownCards).OrderBy(t => t), DeckCards().OrderBy(t => t));
            Assert.True(mailBox.InboxPanel.EmptyText.gameObject.activeSelf);
            Assert.True(run.RunUntil(() => run.Server.Accounts[GameSessionController.Login].Bonuses.All(b => b.Accepted)));
        }
    }

    [Fact]
    public void AGiftOfAPremiumStaffMemberIsListedAndClaimHiresThem()
    {
        using (var run = new GameRun())
        {
            // Added between the starts, as in the inbox test. The staff member's name comes from
            // the game's data for that value.
            StartReturning(run, null, () => run.Server.Accounts[GameSessionController.Login].Bonuses.Add(
                new Bonus { Id = 1, Title = "A star", Body = "Joins you", Inner = "[{\"type\":\"characterPremium\",\"value\":3,\"count\":1}]" }));
            PopUpMailBox mailBox = OpenMailBox(run);
            Tap(mailBox.InboxButton.gameObject);
            Assert.True(run.RunUntil(() => GiftRows(mailBox).Count == 1));
            Assert.Equal("Vera Lunina", GiftRows(mailBox)[0].RewardsContainer.GetComponentInChildren<StaffReward>().NameText.text);

            Tap(GiftRows(mailBox)[0].ClaimButton);
            run.RunFrames(2);
            // The claim adds a premium staff member of that name to all the studio's staff.
            Assert.Contains(GlobalVars.Instance.allStaff, p => p.isPremium && p.name == "Vera Lunina");
            Assert.True(run.RunUntil(() => run.Server.Accounts[GameSessionController.Login].Bonuses[0].Accepted));
        }
    }

    [Fact]
    public void AnEmptyInboxShowsTheEmptyText()
    {
        using (var run = new GameRun())
        {
            StartReturning(run);
            PopUpMailBox mailBox = OpenMailBox(run);
            Tap(mailBox.InboxButton.gameObject);
            run.RunFrames(20);
            Assert.True(mailBox.InboxPanel.EmptyText.gameObject.activeSelf);
            Assert.Empty(GiftRows(mailBox));
        }
    }

    private static PopUpSettingsMenuGiftCodes OpenGiftCodes(GameRun run)
    {
        // The gift-code menu is reached through the settings menu's button.
        TapMenuButton(run, GlobalVars.Instance.menuController.buttonSettingMenuWeb);
        Assert.True(GlobalVars.Instance.popUpSettingsMenu.gameObject.activeSelf);
        Tap(GlobalVars.Instance.popUpSettingsMenu.GiftCodesButton);
        run.RunFrames(2);
        PopUpSettingsMenuGiftCodes codes = GlobalVars.Instance.popUpSettingsMenu.GiftCodesMenu;
        Assert.True(codes.gameObject.activeSelf);
        return codes;
    }

    [Fact]
    public void AGiftCodeGrantsItsItemsAndIsRememberedSoTheNextLoadChecksOnlyNewOnes()
    {
        using (var run = new GameRun())
        {
            // Each code maps to a JSON list of item groups. This one gives 25 popcorn and one
            // decoration with value 5.
            run.Server.GiftCodes["FESTIVAL"] = "[{\"inner\":[{\"type\":\"popcorn\",\"count\":25},{\"type\":\"decoration\",\"value\":5,\"count\":1}]}]";
            run.Server.GiftCodes["PREMIERE"] = "[{\"inner\":[{\"type\":\"movieMagic\",\"count\":40}]}]";
            StartReturning(run);
            PopUpSettingsMenuGiftCodes codes = OpenGiftCodes(run);
            int popcorn = GlobalVars.Instance.popcorn, sets = GlobalVars.Instance.inventory.GetDecorationItems().Count(d => d.decor_id == 5);
            codes.GiftCodeTextInput.Text = "FESTIVAL";
            Tap(codes.OkButton);
            Assert.True(run.RunUntil(() => GlobalVars.Instance.popcorn == popcorn + 25));
            Assert.Equal(sets + 1, GlobalVars.Instance.inventory.GetDecorationItems().Count(d => d.decor_id == 5));
            Assert.False(codes.GiftCodeErrorText.activeSelf);
            // Redeeming records the server's activation id, here "1", in the saved list of used
            // codes.
            Assert.True(run.RunUntil(() => ServerSave(run, GameSessionController.Login).UsedPromocodes.Contains("1")));

            // The code was redeemed again elsewhere meanwhile: the save lists both activations to check.
            Account account = run.Server.Accounts[GameSessionController.Login];
            // A second activation of another code, held on the server under id "2" for this
            // player.
            run.Server.Activations["2"] = account.Username + " PREMIERE";
            GameSaveData save = ServerSave(run, account.Username);
            // The save lists both activation ids to check. Id "1" is already in the used list, so
            // on load only "2" grants its items: 40 movie magic and no extra popcorn.
            save.Promocodes.AddRange(new[] { "1", "2" });
            account.Save = SaveDataJson.Write(save);
            Assert.True(run.StartAndLoad());
            Assert.True(run.RunUntil(() => GlobalVars.Instance.movieMagic == save.Studio.MovieMagic + 40));
            Assert.Equal(save.Studio.Popcorn, (int)GlobalVars.Instance.popcorn);
            // The loaded list is emptied once it has been checked.
            Assert.Empty(NewSaveManager.LoadedPromocodesList);
        }
    }

    [Fact]
    public void AWrongGiftCodeShowsTheErrorAndAnEmptyFieldSendsNothing()
    {
        using (var run = new GameRun())
        {
            run.Server.GiftCodes["FESTIVAL"] = "[{\"inner\":[{\"type\":\"popcorn\",\"count\":25}]}]";
            StartReturning(run);
            PopUpSettingsMenuGiftCodes codes = OpenGiftCodes(run);
            int popcorn = GlobalVars.Instance.popcorn;
            // An empty field sends nothing and shows no error.
            Tap(codes.OkButton);
            run.RunFrames(20);
            Assert.False(codes.GiftCodeErrorText.activeSelf);

            // A code that differs by one letter gets the error and grants nothing. No activation
            // is recorded.
            codes.GiftCodeTextInput.Text = "FESTIVAI";
            Tap(codes.OkButton);
            Assert.True(run.RunUntil(() => codes.GiftCodeErrorText.activeSelf));
            Assert.Equal(popcorn, (int)GlobalVars.Instance.popcorn);
            Assert.Empty(run.Server.Activations);
        }
    }

    [Fact]
    public void OnVkTheResearchLabReachingLevelOneOffersTheLeftMenuAndAcceptOpensTheSettingsBox()
    {
        using (var run = new GameRun())
        {
            // A research lab at level 0, under construction for one second, in a VK game.
            StartReturning(run, save => AddBuilding(save, BuildingType.researchLab, 0, -700f, 1f), null, SocNetType.Vk);
            Assert.Same(VKCommunicatorManager.Instance, GlobalVars.Instance.SocialNetworkConnector);
            var log = new List<string>();
            // Collects every log text from here on, so the settings-box call can be found below.
            Application.logMessageReceived += (text, trace, type) => log.Add(text);
            Construct lab = GlobalVars.Instance.allConstructs.Single(t => t.type == BuildingType.researchLab);
            PopUpVkInstallToLeftMenu offer = GlobalVars.Instance.popUpVkInstallToLeftMenu;
            Assert.False(offer.gameObject.activeSelf);

            // Construction runs in real time. The limit is raised to 60 seconds for the check mark
            // to show.
            Assert.True(run.RunUntil(() => lab.checkMark.activeInHierarchy, 60));
            // Tapping the check mark finishes the building at level 1, which is what shows the
            // offer.
            Tap(lab.checkMark);
            run.RunFrames(5);
            Assert.Equal(1, (int)lab.buildingLvl);
            Assert.True(offer.gameObject.activeSelf);
            Tap(offer.AcceptButton);
            run.RunFrames(2);
            Assert.False(offer.gameObject.activeSelf);
            Assert.Contains("VK showSettingsBox LeftMenu (256)", log);
        }
    }

    // A film shot in the hangar from the first tutorial's script by the starting crew, taken into the
    // inventory, released from the movie hub with the cinema mini-game skipped: its result shows.
    private static PopUpFilmResult ReleaseAFilm(GameRun run)
    {
        // Uses the first hangar, the first script in the inventory and at most one decoration. The
        // crew is one director, one cameraman and one actor, each taken from all the staff.
        FilmMaking hangar = GlobalVars.Instance.allConstructs.First(c => c.type == BuildingType.hangar).GetComponentInChildren<FilmMaking>();
        Scenario script = GlobalVars.Instance.inventory.GetScenarios().First();
        List<FilmStaff> crew = GlobalVars.Instance.allStaff.Select(p => p.GetComponent<FilmStaff>()).ToList();
        List<int> sets = GlobalVars.Instance.inventory.GetDecorationItems().Select(d => (int)d.decor_id).Take(1).ToList();
        hangar.SetParamsForStartCast(crew.First(c => c.Type == CharacterType.director), crew.First(c => c.Type == CharacterType.cameraman),
            crew.Where(c => c.Type == CharacterType.actor).Take(1).ToList(), sets, script, new List<DecorationsInfoAfterFilmMaking>(), script.price, 5, 5, 0, false, 0);
        // Shooting runs in real time, so this waits until the hangar reports its job is finished.
        Assert.True(run.RunUntil(() => hangar.IsBusyAndJobIsFinished()));
        hangar.DoFinishWorkAfterClickMark();
        run.RunFrames(2);
        Tap(GlobalVars.Instance.popUpFinishFilm.ExitButton);
        run.RunFrames(2);
        // Exactly one unreleased film must be in the inventory after the shoot. Single throws
        // otherwise.
        FilmItem film = GlobalVars.Instance.inventory.GetFilms().Single(f => !f.released);
        // The hangar contracts tutorial is completed directly before the movie hub is opened.
        GameUIManager.tutorialController.CompleteHangarContractsTutorial();
        run.RunFrames(2);
        Tap(GlobalVars.Instance.menuController.buttonMovieHubWeb);
        run.RunFrames(2);
        // Picks the movie hub row of the film just shot and taps its release button.
        Tap(GlobalVars.Instance.popUpMovieHub.PlanesParent.GetComponentsInChildren<MovieHubPlane>().Single(p => p.filmItem == film).release);
        run.RunFrames(2);
        // Skipping the cinema mini-game leads straight to the result pop-up.
        Tap(GlobalVars.Instance.popUpMiniGameCinema.SkipGameButton);
        run.RunFrames(2);
        Assert.True(GlobalVars.Instance.popUpFilmResult.gameObject.activeSelf);
        return GlobalVars.Instance.popUpFilmResult;
    }

    [Fact]
    public void CollectingAFilmResultWithSharingOnUploadsItsScreenshotAndSharesThroughTheNetwork()
    {
        using (new SignedIn("1001", "Ann Lee"))
        using (var run = new GameRun())
        {
            // A single start with no returning-player setup, so the first tutorial's script and
            // starting crew are available to ReleaseAFilm.
            Assert.True(run.StartAndLoad());
            var log = new List<string>();
            Application.logMessageReceived += (text, trace, type) => log.Add(text);
            PopUpFilmResult result = ReleaseAFilm(run);
            // The share toggle is shown and already on when the result appears.
            Assert.True(result.ShareVkInfoToggle.gameObject.activeSelf && result.ShareVkInfoToggle.GetState());

            // Collecting uploads one screenshot to the server and then shares. Both steps are
            // checked through the server's account and the captured log.
            Tap(result.CollectButton);
            Assert.True(run.RunUntil(() => !result.gameObject.activeSelf));
            Assert.Single(run.Server.Accounts[GameSessionController.Login].Screenshots);
            Assert.Contains(log, l => l.StartsWith("SendScreenshotToServer screenShotUrl: " + run.Server.BaseUrl + "screenshots/"));
            Assert.Contains(log, l => l.StartsWith("FB.ShareLink "));
        }
    }
}
