/*
 * Drives a leaderboard popup with local, global, daily and weekly views, a guild ranking and a
 * league prize window. ShowMenu resets the view and, for players who are not guests, starts
 * LoadChartsInfo. That method awaits a fixed chain of server GET requests, and each request parses
 * JSON into GlobalChartPlayerInfo lists or single records and rebuilds the rows under its scroll
 * parent. Winner data is fetched first because every row computes its winner flags while it is
 * built. At the end, every player id seen is merged and passed to LoadAvatars, whose name and
 * avatar callbacks find rows by SocNetId. CheckTap sets the view flags, CheckState applies them,
 * and Update ticks the period countdown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Facebook.Unity;
using Prime31;
using SimpleJSON;
using UnityEngine;
using System.Linq;

/// <summary>
/// Overrides CheckTap and Update from PopUpBase. Awake and the loaders dereference the public scene
/// fields without null checks, so every one of them must be assigned.
/// </summary>
public class PopUpGlobalFilmsChart : PopUpBase
{
	/// <summary>
	/// List positions in the daily chart before which a divider row is inserted. With these values
	/// the groups are rows 1-3, 4-10, 11-25, 26-45 and 46 onward. Each value plus one must match a
	/// RatingPlaceMin in the reward table for the divider's league.
	/// </summary>
	private List<int> _leagueCategoriesIndexesList = new List<int> { 0, 3, 10, 25, 45 };
	/// <summary>
	/// League level from the server. A value of 0 means no league, and both the header icon and the
	/// divider reward lookup treat it as league 1.
	/// </summary>
	private int _myLeagueLevel;
	/// <summary>
	/// 1-based league shown in the prize window. CheckTap compares against it to decide whether a
	/// second tap on the same icon closes the window.
	/// </summary>
	private int _selectedLeagueLevel;
	/// <summary>
	/// Absolute deadlines in Time.time seconds: the server's seconds remaining plus Time.time at
	/// load. Update subtracts the current Time.time and clamps to 0 once the deadline has passed.
	/// </summary>
	private float _timeToEndOfDailyPeriod;
	private float _timeToEndOfWeeklyPeriod;	
	/// <summary>
	/// Top-player entries parsed from the "top" node. This is the only list turned into global
	/// chart rows.
	/// </summary>
	private readonly List<GlobalChartPlayerInfo> _globalChartElements = new List<GlobalChartPlayerInfo>();
	/// <summary>
	/// Entries from the "friends" node. Here they are used only when collecting ids for name and
	/// avatar loading.
	/// </summary>
	private readonly List<GlobalChartPlayerInfo> _globalChartLocalInfoElements = new List<GlobalChartPlayerInfo>();
	private readonly List<GlobalChartPlayerInfo> _dailyChartInfoElements = new List<GlobalChartPlayerInfo>();
	private readonly List<GlobalChartPlayerInfo> _weeklyChartInfoElements = new List<GlobalChartPlayerInfo>();
	/// <summary>
	/// Daily winners. Any user id in this list gets the daily-winner flag on every row built after
	/// the list is loaded.
	/// </summary>
	private readonly List<GlobalChartPlayerInfo> _dailyWinnersChartInfoElements = new List<GlobalChartPlayerInfo>();
	/// <summary>
	/// Single weekly winner record, overwritten field by field on each load. Its UserId decides
	/// every row's weekly-winner flag.
	/// </summary>
	private readonly GlobalChartPlayerInfo _weeklyWinnerChartInfoElement = new GlobalChartPlayerInfo();
	/// <summary>
	/// The player's own daily entry. Its Place is what the rewards info button passes on.
	/// </summary>
	private readonly GlobalChartPlayerInfo _dailyChartMyInfoElement = new GlobalChartPlayerInfo();
	private readonly List<GuildInfo> _guildsInfoList = new List<GuildInfo>();
	private ObscuredInt _lastStudioLevel;
	private ObscuredInt _playerFriendsInfoCount;
	
	private GameObject _dailyChartPlaneMyInfoObject;
	private GameObject _weeklyChartPlaneMyInfoObject;
	private GameObject _weeklyChartPlaneWeeklyWinnerInfoObject;
	
	/// <summary>
	/// Components of the fixed rows built in Awake. The name and avatar setters match them by
	/// SocNetId, just like the scroll rows.
	/// </summary>
	private DailyChartPlane _dailyChartPlaneMyInfo;
	private DailyChartPlane _weeklyChartPlaneMyInfo;
	private DailyChartPlane _weeklyChartPlaneWeeklyWinnerInfo;
	
	private GameObject _globalChartPlaneMyInfoObject;
	private GameObject _globalChartPlaneInFriendsMyInfoObject;
	
	private GlobalChartPlane _globalChartPlaneMyInfo;
	private GlobalChartPlane _globalChartPlaneInFriendsMyInfo;
	
	private GameObject _globalChartMyGuildInfoObject;
	public GameObject GlobalChartMyGuildInfoText;
	
	private GuildPlane _globalChartMyGuildInfo;	
	
	public GameObject ExitButton;
	public GameObject PlaceHolder;
	public GameObject HolderGuestLogin;
	
	public GameObject MenuParent;
	public GameObject GlobalChartMenuParent;
	public GameObject DailyChartMenuParent;
	public GameObject CommonMenuParent;
	
	public GameObject GlobalChart;
	public GameObject GlobalChartLocalInfo;
	public tk2dUIScrollableArea GlobalChartScrollArea;
	public Transform GlobalChartItemsScrollParent;
	public tk2dUIScrollableArea GlobalChartLocalInfoScrollArea;
	public Transform GlobalChartLocalInfoItemsScrollParent;
	public GameObject GlobalChartPlanePrefab;
	/// <summary>
	/// Exactly one of these four flags is meant to be true. CheckTap and ShowWeeklyChartMenu set
	/// all four together before CheckState applies them. Update reads the daily and weekly flags to
	/// pick which countdown to show.
	/// </summary>
	private bool _localChartToggle = false;
	private bool _globalChartToggle = false;
	private bool _dailyChartToggle = true;
	private bool _weeklyChartToggle = false;
	
	public TapOnElement LocalChartOffButton;
	public GameObject GlobalChartOffButton;
	public TapOnElement DailyChartOffButton;
	public TapOnElement WeeklyChartOffButton;
	public GameObject GooglePlayLoginButton;
	
	public GameObject DailyChartPlanePrefab;
	public GameObject DailyChartPlaneDividerPrefab;
	public tk2dUIScrollableArea DailyChartScrollArea;
	public Transform DailyChartItemsScrollParent;
	public GameObject DailyChartParent;
	
	public tk2dUIScrollableArea WeeklyChartScrollArea;
	public Transform WeeklyChartItemsScrollParent;
	public GameObject WeeklyChartParent;
	public GameObject OpenDailyRewardsInfoButton;
	public GameObject NoFriends;
	public GameObject NoFriendsButton;
	
	public tk2dUIScrollableArea GuildsScrollArea;
	public Transform GuildsItemsScrollParent;
	public GameObject GuildPlanePrefab;
	
	public tk2dTextMesh NoFilmsInDailyChart;
	public tk2dTextMesh NoFilmsInWeeklyChart;
	public tk2dTextMesh MyLeagueChartNameText;	
	public tk2dTextMesh TimeToEndOfDailyPeriodText;
	
	/// <summary>
	/// Icons in league order, so index 0 is league 1. SwitchState receives the league level to
	/// highlight.
	/// </summary>
	public List<LeagueImageComponent> LeagueImagesList;
	
	public GameObject LeaguePrizesWindow;
	public tk2dSprite HeaderLeagueImage;
	public GameObject DailyChartBlockParent;
	
	public GameObject Timer;
	public GameObject WaitingSpenner;

	/// <summary>
	/// Starts on the daily view and builds the fixed rows that sit outside the scroll lists: the
	/// player's own daily and weekly rows, the weekly winner row, the player's own row in the
	/// global and local views, and the player's guild row. Each row is created hidden and shown
	/// later by the loader that fills it. Building them here means they exist before any loader or
	/// name and avatar callback touches them.
	/// </summary>
	private void Awake()
	{
		_localChartToggle = false;
		_globalChartToggle = false;
		_dailyChartToggle = true;
		_weeklyChartToggle = false;
		// The view currently shown gets ChangeActive(false) and the other tab buttons get true,
		// the same pattern CheckTap uses.
		WeeklyChartOffButton.ChangeActive(true);
		LocalChartOffButton.ChangeActive(true);
		DailyChartOffButton.ChangeActive(false);
		GlobalChartMenuParent.SetActive(false);
		LeaguePrizesWindow.SetActive(false);
		DailyChartMenuParent.SetActive(true);
		
		_dailyChartPlaneMyInfoObject = Instantiate(DailyChartPlanePrefab.gameObject) as GameObject;
		_dailyChartPlaneMyInfoObject.SetActive(false);
		_dailyChartPlaneMyInfoObject.transform.parent = DailyChartParent.transform;
		_dailyChartPlaneMyInfoObject.name = "MyInfoPlane";
		_dailyChartPlaneMyInfoObject.transform.localPosition = new Vector3(0f, -210f, -20f);
		_dailyChartPlaneMyInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);
		_dailyChartPlaneMyInfo = _dailyChartPlaneMyInfoObject.GetComponent<DailyChartPlane>();
		_dailyChartPlaneMyInfo.SetAsMyInfoPlane();
		
		NoFilmsInDailyChart.gameObject.SetActive(false);
		NoFilmsInWeeklyChart.gameObject.SetActive(false);
		
		_weeklyChartPlaneMyInfoObject = Instantiate(DailyChartPlanePrefab.gameObject) as GameObject;
		_weeklyChartPlaneMyInfoObject.SetActive(false);
		_weeklyChartPlaneMyInfoObject.transform.parent = WeeklyChartParent.transform;
		_weeklyChartPlaneMyInfoObject.name = "MyInfoPlane";
		_weeklyChartPlaneMyInfoObject.transform.localPosition = new Vector3(0f, -194f, -20f);
		_weeklyChartPlaneMyInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);
		_weeklyChartPlaneMyInfo = _weeklyChartPlaneMyInfoObject.GetComponent<DailyChartPlane>();
		_weeklyChartPlaneMyInfo.SetAsMyInfoPlane();
		
		_weeklyChartPlaneWeeklyWinnerInfoObject = Instantiate(DailyChartPlanePrefab.gameObject) as GameObject;
		_weeklyChartPlaneWeeklyWinnerInfoObject.SetActive(false);
		_weeklyChartPlaneWeeklyWinnerInfoObject.transform.parent = WeeklyChartParent.transform;
		_weeklyChartPlaneWeeklyWinnerInfoObject.name = "WeeklyWinnerInfoPlane";
		_weeklyChartPlaneWeeklyWinnerInfoObject.transform.localPosition = new Vector3(0f, 195f, -10f);
		_weeklyChartPlaneWeeklyWinnerInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);
		_weeklyChartPlaneWeeklyWinnerInfo = _weeklyChartPlaneWeeklyWinnerInfoObject.GetComponent<DailyChartPlane>();
		_weeklyChartPlaneWeeklyWinnerInfo.SetAsWeeklyWinnerInfoPlane();
		
		_globalChartPlaneMyInfoObject = Instantiate(GlobalChartPlanePrefab.gameObject) as GameObject;
		_globalChartPlaneMyInfoObject.SetActive(false);
		_globalChartPlaneMyInfoObject.transform.parent = GlobalChart.transform;
		_globalChartPlaneMyInfoObject.name = "GlobalChartMyInfoPlane";
		_globalChartPlaneMyInfoObject.transform.localPosition = new Vector3(0f, -279f, -10f);
		_globalChartPlaneMyInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);
		_globalChartPlaneMyInfo = _globalChartPlaneMyInfoObject.GetComponent<GlobalChartPlane>();
		_globalChartPlaneMyInfo.SetAsMyInfoPlane();
		
		_globalChartPlaneInFriendsMyInfoObject = Instantiate(GlobalChartPlanePrefab.gameObject) as GameObject;
		_globalChartPlaneInFriendsMyInfoObject.SetActive(false);
		_globalChartPlaneInFriendsMyInfoObject.transform.parent = GlobalChartLocalInfo.transform;
		_globalChartPlaneInFriendsMyInfoObject.name = "GlobalChartMyInfoPlane";
		_globalChartPlaneInFriendsMyInfoObject.transform.localPosition = new Vector3(0f, -279f, -10f);
		_globalChartPlaneInFriendsMyInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);
		_globalChartPlaneInFriendsMyInfo = _globalChartPlaneInFriendsMyInfoObject.GetComponent<GlobalChartPlane>();
		_globalChartPlaneInFriendsMyInfo.SetAsMyInfoPlane();
		
		// The guild row stays hidden until SendGetInfoAboutGuildRequestToServer finds the player's
		// guild. ShowMenu hides it again on each opening.
		_globalChartMyGuildInfoObject = Instantiate(GuildPlanePrefab) as GameObject;
		_globalChartMyGuildInfoObject.SetActive(false);
		_globalChartMyGuildInfoObject.transform.parent = GlobalChartLocalInfo.transform;
		_globalChartMyGuildInfoObject.name = "GlobalChartMyGuildInfoPlane";		
		_globalChartMyGuildInfoObject.transform.localPosition = new Vector3(79f, -255f, -10f);
		_globalChartMyGuildInfoObject.transform.localScale = new Vector3(1f, 1f, 1f);		
		_globalChartMyGuildInfo = _globalChartMyGuildInfoObject.GetComponent<GuildPlane>();
		_globalChartMyGuildInfo.SetAsMyInfoPlane();
	}

	/// <summary>
	/// Dispatches a tap on one of the popup's objects, and each branch plays the accept sound
	/// through Messenger. Tab branches set the four view flags and call CheckState; the global
	/// branch leaves the tab buttons' states unchanged. The final branch handles taps on league
	/// icons.
	/// </summary>
	protected override void CheckTap(GameObject go)
	{
		// A tap on the popup's own object closes it, just like the exit button.
		if (go == ExitButton || go == gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");			
			CloseMenu();
		}
		else if (go == PlaceHolder)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			PlaceHolder.SetActive(false);
			CloseMenu();
		}
		else if (go == LocalChartOffButton.gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			WeeklyChartOffButton.ChangeActive(true);
			LocalChartOffButton.ChangeActive(false);
			DailyChartOffButton.ChangeActive(true);
			_localChartToggle = true;
			_globalChartToggle = false;
			_dailyChartToggle = false;
			_weeklyChartToggle = false;
			CheckState();
		}
		else if (go == GlobalChartOffButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			_localChartToggle = false;
			_globalChartToggle = true;
			_dailyChartToggle = false;
			_weeklyChartToggle = false;
			CheckState();
		}
		else if (go == DailyChartOffButton.gameObject)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			WeeklyChartOffButton.ChangeActive(true);
			LocalChartOffButton.ChangeActive(true);
			DailyChartOffButton.ChangeActive(false);
			_localChartToggle = false;
			_globalChartToggle = false;
			_dailyChartToggle = true;
			_weeklyChartToggle = false;
			CheckState();
		}
		else if (go == WeeklyChartOffButton.gameObject)
		{
			WeeklyChartOffButton.ChangeActive(false);
			LocalChartOffButton.ChangeActive(true);
			DailyChartOffButton.ChangeActive(true);
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			ShowWeeklyChartMenu();
		}
		else if (go == OpenDailyRewardsInfoButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			GlobalVars.Instance.popUpInfoAboutDailyRewards.ShowMenu(GetCurrentPlayerDailyRaitingPlace(), GetCurrentPlayerDailyRaitingLeague());
		}
		else if (go == HolderGuestLogin)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			HolderGuestLogin.SetActive(false);
			gameObject.SetActive(false);
			GlobalVars.Instance.cameraStates = CameraStates.normal;
		}
		else if (go == GooglePlayLoginButton)
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			GlobalVars.Instance.WasSwitchedToExternalGameWindow = true;
			GlobalVars.Instance.SocialNetworkConnector.SaveSocNetIdAndReloadGame(false);
			HolderGuestLogin.SetActive(false);
			CloseMenu();
		}
		else if (LeagueImagesList.Any(item => item.gameObject == go))
		{
			Messenger<string>.Broadcast("Make a noise", "acceptButton");
			var selectedLeagueLevel = LeagueImagesList.FindIndex(item => item.gameObject == go);
			// Tapping the league already shown closes the window and returns every icon to the
			// player's own league. Tapping any other icon refills the window for that league.
			if (LeaguePrizesWindow.activeSelf && _selectedLeagueLevel == selectedLeagueLevel + 1)
			{
				LeaguePrizesWindow.SetActive(false);
				foreach (var league in LeagueImagesList)
				{
					league.SwitchState(_myLeagueLevel);
				}
			}
			else
			{
				FillLeaguePrizesWindow(selectedLeagueLevel + 1);
			}
		}
	}

	/// <summary>
	/// Fills the prize window for a 1-based league. Every icon switches to that league, and the
	/// title comes from the localisation key festival_league plus the level. Each child of Rewards
	/// lines is paired in order with the league's rows from ratingLeagueRewardBalanceParams. The
	/// league must have at least as many reward rows as there are line objects, or the list indexer
	/// throws.
	/// </summary>
	private void FillLeaguePrizesWindow(int selectedLeagueLevel)
	{
		_selectedLeagueLevel = selectedLeagueLevel;
		foreach (var league in LeagueImagesList)
		{
			league.SwitchState(_selectedLeagueLevel);
		}
		
		var leagueName = LeaguePrizesWindow.transform.FindChild("League Name Text").GetComponent<tk2dTextMesh>();
		leagueName.text = Utils.FindTextInLocKit("festival_league" + _selectedLeagueLevel, 0);

		var reawardsPanels = LeaguePrizesWindow.transform.FindChild("Rewards lines");
		var rewards = GlobalVars.Instance.ratingLeagueRewardBalanceParams.Where(item => item.LeagueNumber == _selectedLeagueLevel).ToList();
		int elementIndex = 0;
		foreach (Transform rewardLine in reawardsPanels)
		{
			RatingLeagueRewardParams reward = rewards[elementIndex];
			
			// Slots fill from left to right, and only rewards with a positive count take a slot.
			// The money, mm_icn and popcorn sprites mark the first, second and third reward kinds.
			int rewardIndex = 1;
			
			if (reward.RewardOneCount > 0)
			{
				var rewardSlot = rewardLine.FindChild ("Reward" + rewardIndex);
				var icon = rewardSlot.FindChild ("coinsIcon").GetComponent<tk2dSprite> ();
				icon.SetSprite ("money");
				var text = rewardSlot.FindChild ("coinsText").GetComponent<tk2dTextMesh> ();
				text.text = reward.RewardOneAmount.ToString ();
				rewardSlot.gameObject.SetActive (true);
				rewardIndex++;
			}
			if (reward.RewardTwoCount > 0)
			{
				var rewardSlot = rewardLine.FindChild ("Reward" + rewardIndex);
				var icon = rewardSlot.FindChild ("coinsIcon").GetComponent<tk2dSprite> ();
				icon.SetSprite ("mm_icn");
				var text = rewardSlot.FindChild ("coinsText").GetComponent<tk2dTextMesh> ();
				text.text = reward.RewardTwoAmount.ToString ();
				rewardSlot.gameObject.SetActive (true);
				rewardIndex++;
			}
			if (reward.RewardThreeCount > 0)
			{
				var rewardSlot = rewardLine.FindChild ("Reward" + rewardIndex);
				var icon = rewardSlot.FindChild ("coinsIcon").GetComponent<tk2dSprite> ();
				icon.SetSprite ("popcorn");
				var text = rewardSlot.FindChild ("coinsText").GetComponent<tk2dTextMesh> ();
				text.text = reward.RewardThreeAmount.ToString ();
				rewardSlot.gameObject.SetActive (true);
				rewardIndex++;
			}

			// rewardIndex is 2 when exactly one reward was placed. Reward2 is then hidden so a
			// slot left active by an earlier league does not stay visible. Example: if only
			// RewardTwoCount is positive, mm_icn goes into Reward1 and Reward2 is hidden.
			if (rewardIndex == 2)
			{
				rewardLine.FindChild("Reward" + rewardIndex).gameObject.SetActive(false);
			}

			elementIndex++;
		}

		LeaguePrizesWindow.SetActive(true);
	}

	/// <summary>
	/// Selects only the weekly flag. Both the weekly tab button and ShowMenu's WeeklyChart option
	/// use it.
	/// </summary>
	private void ShowWeeklyChartMenu()
	{
		_localChartToggle = false;
		_globalChartToggle = false;
		_dailyChartToggle = false;
		_weeklyChartToggle = true;
		CheckState();
	}

	/// <summary>
	/// Applies the view flags to the panels. Local and global switch between GlobalChart and
	/// GlobalChartLocalInfo under the global menu; daily and weekly switch between their parents
	/// under the daily menu. Every branch hides the league prize window. The blocks are independent
	/// ifs, so if more than one flag were set, the later block would win for shared objects.
	/// </summary>
	private void CheckState()
	{
		if (_localChartToggle)
		{
			GlobalChart.SetActive(false);
			GlobalChartLocalInfo.SetActive(true);
			GlobalChartMenuParent.SetActive(true);
			LeaguePrizesWindow.SetActive(false);
			DailyChartMenuParent.SetActive(false);
		}
		if (_globalChartToggle)
		{
			GlobalChart.SetActive(true);
			GlobalChartLocalInfo.SetActive(false);
			GlobalChartMenuParent.SetActive(true);
			LeaguePrizesWindow.SetActive(false);
			DailyChartMenuParent.SetActive(false);
		}				
		if (_dailyChartToggle)
		{
			DailyChartParent.gameObject.SetActive(true);
			WeeklyChartParent.gameObject.SetActive(false);
			GlobalChartMenuParent.SetActive(false);
			LeaguePrizesWindow.SetActive(false);
			DailyChartMenuParent.SetActive(true);
		}
		if (_weeklyChartToggle)
		{
			DailyChartParent.gameObject.SetActive(false);
			WeeklyChartParent.gameObject.SetActive(true);
			GlobalChartMenuParent.SetActive(false);
			LeaguePrizesWindow.SetActive(false);
			DailyChartMenuParent.SetActive(true);
		}
	}

	/// <summary>
	/// Opens the popup. The first opening ever starts the Trigger Leagues tutorial quest and saves
	/// that it was shown. Guests see only the login holder and nothing is loaded. Other players get
	/// the menu reset, an optional jump to the weekly view when menuName is WeeklyChart, and a
	/// fresh LoadChartsInfo run on every opening.
	/// </summary>
	public void ShowMenu(string menuName = "")
	{
		if (!GameUIManager.tutorialController.LeaguesTriggerShowed)
		{
			GameUIManager.tutorialController.StartNextQuest("Trigger Leagues");
			GameUIManager.tutorialController.LeaguesTriggerShowed = true;
			NewSaveManager.SaveGameInfosByEvents(false);
		}
		base.ShowMenu();

		LeaguePrizesWindow.SetActive(false);
		// Icons reset to state 0 here, and GetMyLeagueChartInfo later switches them to the
		// player's league.
		foreach (var league in LeagueImagesList)
		{
			league.SwitchState(0);
		}
		MyLeagueChartNameText.gameObject.SetActive(false);
		if (GlobalVars.Instance.SocialNetworkConnector.IsGuest)
		{
			HolderGuestLogin.SetActive(true);
			MenuParent.SetActive(false);
		}
		else
		{
			MenuParent.SetActive(true);
			PlaceHolder.SetActive(false);
			GlobalChartMenuParent.SetActive(false);
			// The guild row stays hidden, with the placeholder text shown, until the guild request
			// finds a guild.
			_globalChartMyGuildInfoObject.SetActive(false);
			GlobalChartMyGuildInfoText.SetActive(true);
			ExitButton.SetActive(true);
		    if (!string.IsNullOrEmpty(menuName) && menuName == "WeeklyChart")
		    {
		        ShowWeeklyChartMenu();    
		    }
		    // The view flags are not reset between openings. Without the weekly jump, this
		    // reapplies whichever view was selected last time; after the jump, it simply reapplies
		    // the weekly view.
		    CheckState();
		    CommonMenuParent.gameObject.SetActive(true);
		    Coroutiner.StartCoroutine(LoadChartsInfo());
		}
	}

	/// <summary>
	/// Runs the server requests one after another, each awaited before the next, with the spinner
	/// shown. The spinner is hidden at the end of the last request. Order matters: the daily and
	/// weekly winners load first because every row's winner flags are computed as rows are built.
	/// The league request comes before the daily chart because divider rewards are looked up by
	/// _myLeagueLevel.
	/// </summary>
	private IEnumerator LoadChartsInfo()
	{
		WaitingSpenner.SetActive(true);
		yield return Coroutiner.StartCoroutine(GetDailyWinnersChartInfo());
		yield return Coroutiner.StartCoroutine(GetWeeklyWinnerChartInfo());
		yield return Coroutiner.StartCoroutine(GetGlobalChartInfo());
		yield return Coroutiner.StartCoroutine(GetMyLeagueChartInfo());
		yield return Coroutiner.StartCoroutine(GetTodayDailyChartInfo());
		yield return Coroutiner.StartCoroutine(GetWeeklyChartInfo());
		yield return Coroutiner.StartCoroutine(GetMyDailyChartInfo());
		yield return Coroutiner.StartCoroutine(GetMyWeeklyChartInfo());
		yield return Coroutiner.StartCoroutine(SendLoadGuildsRequestToServer());
		yield return Coroutiner.StartCoroutine(SendGetInfoAboutMyGuildRequestToServer());

		// Collects each distinct user id once. It starts from the top list, then adds friends,
		// daily and weekly entries whose UserId is not yet present.
		var loadedPlayersInfo = _globalChartElements.ToList();
		foreach (var element in _globalChartLocalInfoElements.Where(element => loadedPlayersInfo.All(item => item.UserId != element.UserId)))
		{
			loadedPlayersInfo.Add(element);
		}
		foreach (var element in _dailyChartInfoElements.Where(element => loadedPlayersInfo.All(item => item.UserId != element.UserId)))
		{
			loadedPlayersInfo.Add(element);
		}
		foreach (var element in _weeklyChartInfoElements.Where(element => loadedPlayersInfo.All(item => item.UserId != element.UserId)))
		{
			loadedPlayersInfo.Add(element);
		}

		// If the player appears in no list, a record is built from local data so the player's own
		// fixed rows still get a name and avatar. The Facebook id is included only while logged in
		// to Facebook.
		if (loadedPlayersInfo.All(item => item.UserId != GlobalVars.Instance.SocialNetworkConnector.PlayerId))
		{
			loadedPlayersInfo.Add(new GlobalChartPlayerInfo
			{
				UserId = GlobalVars.Instance.SocialNetworkConnector.PlayerId,
				FacebookId = FB.IsLoggedIn ? AccessToken.CurrentAccessToken.UserId : string.Empty,
				StudioName = GameSessionController.StudioName
			});
		}

		// The weekly winner is added only after a load has set a non-empty UserId.
		if (!string.IsNullOrEmpty(_weeklyWinnerChartInfoElement.UserId) && loadedPlayersInfo.All(item => item.UserId != _weeklyWinnerChartInfoElement.UserId))
		{
			loadedPlayersInfo.Add(_weeklyWinnerChartInfoElement);
		}

		var playersCommonInfo = loadedPlayersInfo.Select(element => new PlayerChartCommonInfo {PlayerId = element.UserId, FacebookId = element.FacebookId, StudioName = element.StudioName}).ToList();
		LoadAvatars(playersCommonInfo);
	}

	private void CreateAllGlobalChartPlanes()
	{
		CreateGlobalChartPlanes();
	}

	/// <summary>
	/// Replaces every row under the global scroll parent with one row per top-list entry. Destroy
	/// takes effect at the end of the frame, so the old rows still count as children until then.
	/// Rows step down 95 units from y 170; for example, index 2 sits at y -20.
	/// </summary>
	private void CreateGlobalChartPlanes()
	{
		var playerInfoList = _globalChartElements;
		var planesList = new List<Transform>();
		for (int i = 0; i < GlobalChartItemsScrollParent.transform.childCount; i++)
		{
			var planeTransform = GlobalChartItemsScrollParent.transform.GetChild(i);
			planesList.Add(planeTransform);
		}
		planesList.ForEach(t => {Destroy(t.gameObject);});

		int index = 0;
		foreach (var playerInfo in playerInfoList)
		{
			var downloadedPlane = Instantiate(GlobalChartPlanePrefab.gameObject) as GameObject;
			downloadedPlane.SetActive(true);
			downloadedPlane.transform.parent = GlobalChartItemsScrollParent.transform;
			downloadedPlane.name = index.ToString();
			downloadedPlane.transform.localPosition = new Vector3(0f, (170 - 95 * index), -1f);
			downloadedPlane.transform.localScale = new Vector3(1f, 1f, 1f);
			var plane = downloadedPlane.GetComponent<GlobalChartPlane>();
			plane.SetParams(playerInfo.UserId, playerInfo.Name, playerInfo.Place, playerInfo.Score, GetCurrentPlayerWeeklyWinner(playerInfo.UserId), GetCurrentPlayerDailyWinner(playerInfo.UserId), playerInfo.GuildTitle, playerInfo.GuildLogoId);
			index++;
		}

		// Scroll length grows by 95 per row beyond four. Four rows or fewer, including none, set
		// it to 1. Example: 6 rows give -55 + 2 * 95 = 135.
		if (index > 4)
		{
			GlobalChartScrollArea.ContentLength = -55 + (index - 4) * 95;
		}
		else
		{
			GlobalChartScrollArea.ContentLength = 1;
		}
	}

	/// <summary>
	/// Returns up to five released films with the highest decrypted ids. When filmItem is given, it
	/// returns up to four such films with filmItem added last. If there are too few films, the list
	/// is simply shorter.
	/// </summary>
	public List<FilmItem> GetLastFiveFilms(FilmItem filmItem = null)
	{
		var films = new List<FilmItem>();
		var sortedFilmList = GlobalVars.Instance.inventory.GetFilms().Where(i => i.released).OrderByDescending(t => t.id.GetDecryptedValue()).ToList();
		int numberOfFilmsToTake = filmItem == null ? 5 : 4;
		for (int i = 0; i < numberOfFilmsToTake; i++)
		{
			if (sortedFilmList.Count > i)
			{
				films.Add(sortedFilmList[i]);
			}
		}
		if (filmItem != null)
		{
			films.Add(filmItem);
		}
		return films;
	}

	/// <summary>
	/// Global score is the mean budgetTaken over exactly five films, divided by 1000 and truncated
	/// to an int. It is 0 when fewer than five films are available. Example: budgets 1000, 2000,
	/// 3000, 4000 and 5000 sum to 15000; /1000 gives 15, and /5 gives 3.
	/// </summary>
	public int GetGlobalRaitingScore(FilmItem filmItem = null)
	{
		var last5Films = GetLastFiveFilms(filmItem);
		if (last5Films.Count < 5)
		{
			return 0;
		}
		float score = 0f;
		foreach (var item in last5Films)
		{
			score += item.budgetTaken;
		}
		score /= 1000f;
		score /= 5f;
		var roundedScore = (int)score;
		return roundedScore;
	}

	/// <summary>
	/// Daily score sums acting, direction, story and cinematography. When doneVFX is set, it adds
	/// the MinLvl of each used VFX card from vfxBalanceParams, then adds the decorations modifier.
	/// Example: stats 10 + 20 + 30 + 40 = 100, no VFX and a modifier of 5 give 105.
	/// </summary>
	public int GetDailyRaitingScore(FilmItem filmItem)
	{
		int score = filmItem.acting + filmItem.direction + filmItem.story + filmItem.cinematography;
		if (filmItem.doneVFX)
		{
			for (int i = 0; i < filmItem.usedVfxCardsList.Count; i++)
			{
				score += GlobalVars.Instance.vfxBalanceParams.Find(t => (int) t.Id == filmItem.usedVfxCardsList[i]).MinLvl;
			}
		}
		score += Utils.CalculateDecorationsFameModificator(filmItem);
		return score;
		
	}

	public bool CanUserSeeGlobalChart(FilmItem filmItem = null)
	{
		return filmItem != null ? GetLastFiveFilms().Count >= 0 : GetLastFiveFilms().Count >= 1;
	}

	/// <summary>
	/// Fetches one JSON object with player, friends and top arrays. The player entry only updates
	/// the player's fixed global rows and reports points under "global". Friends fill the local
	/// list, and top fills the global list, after which the global rows are rebuilt. Each loop
	/// reads increasing indexes until the node at the next index compares equal to null.
	/// </summary>
	private IEnumerator GetGlobalChartInfo()
	{
		_globalChartElements.Clear();
		_globalChartLocalInfoElements.Clear();

		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadChartInfoRequest, true, answer =>
		{
			result = answer;
		}));

		JSONNode node = JSON.Parse(result);

		JSONNode playerText = node["player"];
		JSONNode friendsText = node["friends"];
		JSONNode topPlayersText = node["top"];

		int index = 0;
		JSONNode chartElementInfo;
		do {
			chartElementInfo = playerText[index];
			if (chartElementInfo != (JSONNode)null) {
				int position = chartElementInfo["position"].AsInt;
				int points = chartElementInfo["points"].AsInt;
				string socNetId = chartElementInfo["userId"].Value;
				
				// The server sends the literal text null for missing guild fields, which is mapped
				// to an empty title and logo id 0.
				string guildTitle = chartElementInfo["title"].Value == "null" ? string.Empty : chartElementInfo["title"].Value;
				int guildLogoId = chartElementInfo["logoId"].Value == "null" ? 0 : chartElementInfo["logoId"].AsInt;
				
				if (socNetId == GlobalVars.Instance.SocialNetworkConnector.PlayerId)
				{
					GlobalVars.Instance.SocialNetworkConnector.SendInfoAboutPoints("global", points);
				}
				
				// Only the player's own entry is displayed; any other entries in the player array
				// are read and passed over.
				if (socNetId == GlobalVars.Instance.SocialNetworkConnector.PlayerId)
				{
					_globalChartPlaneMyInfoObject.SetActive(true);
					_globalChartPlaneMyInfo.SetParams(socNetId, string.Empty, position, points, GetCurrentPlayerWeeklyWinner(socNetId), GetCurrentPlayerDailyWinner(socNetId), guildTitle, guildLogoId);
					_globalChartPlaneInFriendsMyInfo.SetParams(socNetId, string.Empty, position, points, GetCurrentPlayerWeeklyWinner(socNetId), GetCurrentPlayerDailyWinner(socNetId), guildTitle, guildLogoId);
				}				
				index++;
			}
		} while (chartElementInfo != (JSONNode)null);

		index = 0;
		do {
			chartElementInfo = friendsText[index];
			if (chartElementInfo != (JSONNode)null) {
				int position = chartElementInfo["position"].AsInt;
				int points = chartElementInfo["points"].AsInt;
				JSONNode socNet = chartElementInfo["userId"];
				string facebookId = chartElementInfo["facebookId"].Value == "null" ? string.Empty : chartElementInfo["facebookId"].Value;
				string guildTitle = chartElementInfo["title"].Value == "null" ? string.Empty : chartElementInfo["title"].Value;
				int guildLogoId = chartElementInfo["logoId"].Value == "null" ? 0 : chartElementInfo["logoId"].AsInt;
				string studioName = chartElementInfo["studioName"].Value == "null" ? string.Empty : chartElementInfo["studioName"].Value;
				// Place here is the server's position field, unlike the daily and weekly lists,
				// where place comes from array order.
				_globalChartLocalInfoElements.Add(new GlobalChartPlayerInfo { Score = points, UserId = socNet, Name = string.Empty, Place = position, GuildTitle = guildTitle, GuildLogoId = guildLogoId, FacebookId = facebookId, StudioName = studioName });
				index++;
			}
		} while (chartElementInfo != (JSONNode)null);

		index = 0;
		do
		{
			chartElementInfo = topPlayersText[index];
			if (chartElementInfo != (JSONNode)null)
			{
				int position = chartElementInfo["position"].AsInt;
				int points = chartElementInfo["points"].AsInt;
				JSONNode socNet = chartElementInfo["userId"];
				string guildTitle = chartElementInfo["title"].Value == "null" ? string.Empty : chartElementInfo["title"].Value;
				int guildLogoId = chartElementInfo["logoId"].Value == "null" ? 0 : chartElementInfo["logoId"].AsInt;
				string facebookId = chartElementInfo["facebookId"].Value == "null" ? string.Empty : chartElementInfo["facebookId"].Value;
				string studioName = chartElementInfo["studioName"].Value == "null" ? string.Empty : chartElementInfo["studioName"].Value;
				_globalChartElements.Add(new GlobalChartPlayerInfo { Score = points, UserId = socNet, Name = string.Empty, Place = position, GuildTitle = guildTitle, GuildLogoId = guildLogoId, FacebookId = facebookId, StudioName = studioName });
				index++;
			}
		} while (chartElementInfo != (JSONNode)null);

		CreateAllGlobalChartPlanes();
	}	

	/// <summary>
	/// Parses a profile list from the active social network and pushes names, and avatars where
	/// possible, into matching rows. VK reads fields by index through the connector's GetValue and
	/// stops at the first empty first_name. The other networks walk a JSON array until a node is
	/// null. Avatar URLs containing .gif are not loaded.
	/// </summary>
	public void OnGetChartProfiles(string response)
	{
		switch (SettingsManager.Instance.SocialNetworkType)
		{
			case SocNetType.Vk:
				int index = 0;
				string userName;
				do
				{
					userName = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "first_name", index, true);
					if (!string.IsNullOrEmpty(userName))
					{
						userName = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "first_name", index, true) + " " + GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "last_name", index, true);
						string socNetId = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "id", index, true);
						string avatarUrl = GlobalVars.Instance.SocialNetworkConnector.GetValue(response, "photo_50", index, true);
						if (!avatarUrl.Contains(".gif"))
						{
							Coroutiner.StartCoroutine(Utils.LoadUserImage(avatarUrl, socNetId,SetAvatarToSocNetUser));
						}
						SetPlayerNameToSocNetUser(socNetId, userName);
					}
					index++;
				} while (!string.IsNullOrEmpty(userName));
				break;

			case SocNetType.Odnoklassniki:
				var playersInfo = JSON.Parse(response);
				Debug.Log("OnGetChartProfiles=" + response);
				JSONNode node;
				int index1 = 0;
				do
				{
					node = playersInfo[index1];
					if (node != null)
					{
						// Indexing a node by key and concatenating uses each node's text, giving
						// the first and last name joined by a space.
						string playerName = node["first_name"] + " " + node["last_name"];
						string socNetId = node["uid"].Value;

						string avatarUrl = node["pic_1"].Value;
						if (!avatarUrl.Contains(".gif"))
						{
							Coroutiner.StartCoroutine(Utils.LoadUserImage(avatarUrl, socNetId, SetAvatarToSocNetUser));
						}
						SetPlayerNameToSocNetUser(socNetId, playerName);
					}
					index1++;
				} while (node != null);
				break;

			case SocNetType.MailRu:
				var playersInfoMailRu = JSON.Parse(response);
				Debug.Log("OnGetChartProfiles=" + response);
				JSONNode nodeMailRu;
				int indexMailRu = 0;
				do
				{
					nodeMailRu = playersInfoMailRu[indexMailRu];
					if (nodeMailRu != null)
					{
						string playerName = nodeMailRu["first_name"] + " " + nodeMailRu["last_name"];
						string userId = nodeMailRu["uid"].Value;
						string avatarUrl = nodeMailRu["pic_50"].Value;
						if (!avatarUrl.Contains(".gif"))
						{
							Coroutiner.StartCoroutine(Utils.LoadUserImage(avatarUrl, userId, SetAvatarToSocNetUser));
						}
						SetPlayerNameToSocNetUser(userId, playerName);
					}
					indexMailRu++;
				} while (nodeMailRu != null);
				break;

			case SocNetType.Facebook:
				var playersInfoFacebook = JSON.Parse(response);
				Debug.Log("OnGetChartProfiles=" + response);

				var usersIds = new List<string>();

				JSONNode nodeFacebook;
				int indexFacebook = 0;
				do
				{
					nodeFacebook = playersInfoFacebook[indexFacebook];
					if (nodeFacebook != null)
					{
						string playerName = nodeFacebook["first_name"] + " " + nodeFacebook["last_name"];
						string userId = nodeFacebook["id"].Value;
						usersIds.Add(userId);
						SetPlayerNameToSocNetUser(userId, playerName);
					}
					indexFacebook++;
				} while (nodeFacebook != null);

				// Facebook avatars are requested as 50x50 pictures, after all names have been set.
				foreach (string value in usersIds)
				{
					// Copying the loop value into a local gives each callback its own id. Older C#
					// compilers share a single foreach variable across iterations.
					string id = value;
					Utils.LoadPictureApi(Utils.GetFacebookPictureUrl(value, 50, 50), delegate(Texture pictureTexture)
	                    {
							// A failed download leaves the row's current avatar unchanged.
							if (pictureTexture != null) {
								SetAvatarToSocNetUser(id, pictureTexture);
							}
	                    }
					);
				}
				break;
		}
	}

	/// <summary>
	/// Google Play path. It does nothing unless the network type is Android and the map is
	/// non-null; otherwise each pair goes through OnGetChartProfile.
	/// </summary>
	public void OnGetChartProfiles(Dictionary<GPGPlayerInfo, PlayerChartCommonInfo> players)
	{
		if (SettingsManager.Instance.SocialNetworkType != SocNetType.Android ||  players == null)
		{
			return;
		}

		foreach (var a in players)
		{
			OnGetChartProfile(a.Key, a.Value); 
		}
	}

	/// <summary>
	/// For each player, the studio name becomes the displayed name. A cached texture in
	/// GlobalVars.UsersTextures is applied at once. Otherwise Utils.LoadUserAvatar resolves a photo
	/// path, and LoadUserImage later calls SetAvatarToSocNetUser with the result.
	/// </summary>
	private void LoadAvatars(List<PlayerChartCommonInfo> players)
	{
		foreach (var player in players)
		{
			SetPlayerNameToSocNetUser(player.PlayerId, player.StudioName);
		    if (GlobalVars.Instance.UsersTextures.ContainsKey(player.PlayerId))
		    {
		        SetAvatarToSocNetUser(player.PlayerId, GlobalVars.Instance.UsersTextures[player.PlayerId]);
		    }
		    else
		    {
		        Utils.LoadUserAvatar(
                    player.PlayerId,
                    player.FacebookId,
                    (photoPath, userId) =>
                    {
		                Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, userId, SetAvatarToSocNetUser));
		            });
		    }
		}
	}

	/// <summary>
	/// Android only: names the rows by studio name and loads the avatar through the Google Play
	/// player info. It returns early if either argument is null.
	/// </summary>
	public void OnGetChartProfile(GPGPlayerInfo playerInfo, PlayerChartCommonInfo playerCommonInfo)
	{
		if (playerInfo == null || playerCommonInfo == null)
		{
			return;
		}

		switch (SettingsManager.Instance.SocialNetworkType)
		{
			case SocNetType.Android:
				SetPlayerNameToSocNetUser(playerInfo.playerId, playerCommonInfo.StudioName);
				Utils.LoadUserAvatar(
					playerInfo, 
					playerCommonInfo.FacebookId, 
					(photoPath, userId) =>
				                       {
													Coroutiner.StartCoroutine(Utils.LoadUserImage(photoPath, userId, SetAvatarToSocNetUser));
												});
				break;
		}
	}

	/// <summary>
	/// Applies an avatar to every row whose SocNetId equals userId, across the four scroll lists
	/// and the five fixed rows. Avatars arrive asynchronously, possibly after rows were rebuilt, so
	/// rows are found by id at call time. Children without the expected plane component are
	/// skipped.
	/// </summary>
	private void SetAvatarToSocNetUser(string userId, Texture avatar)
	{
		print("SetAvatarToSocNetUser=" + userId);
		for (int i = 0; i < GlobalChartItemsScrollParent.transform.childCount; i++)
		{
			Transform planeTransform = GlobalChartItemsScrollParent.transform.GetChild(i);
			if (planeTransform.GetComponent<GlobalChartPlane>() != null && planeTransform.GetComponent<GlobalChartPlane>().SocNetId == userId)
			{
				planeTransform.GetComponent<GlobalChartPlane>().SetPlayerAvatar(avatar);
			}
		}

		for (int i = 0; i < GlobalChartLocalInfoItemsScrollParent.transform.childCount; i++)
		{
			Transform planeTransform = GlobalChartLocalInfoItemsScrollParent.transform.GetChild(i);
			if (planeTransform.GetComponent<GlobalChartPlane>() != null && planeTransform.GetComponent<GlobalChartPlane>().SocNetId == userId)
			{
				planeTransform.GetComponent<GlobalChartPlane>().SetPlayerAvatar(avatar);
			}
		}

		for (int i = 0; i < DailyChartItemsScrollParent.transform.childCount; i++)
		{
			Transform planeTransform = DailyChartItemsScrollParent.transform.GetChild(i);
			if (planeTransform.GetComponent<DailyChartPlane>() != null && planeTransform.GetComponent<DailyChartPlane>().SocNetId == userId)
			{
				planeTransform.GetComponent<DailyChartPlane>().SetPlayerAvatar(avatar);
			}
		}

		for (int i = 0; i < WeeklyChartItemsScrollParent.transform.childCount; i++)
		{
			Transform planeTransform = WeeklyChartItemsScrollParent.transform.GetChild(i);
			if (planeTransform.GetComponent<DailyChartPlane>() != null && planeTransform.GetComponent<DailyChartPlane>().SocNetId == userId)
			{
				planeTransform.GetComponent<DailyChartPlane>().SetPlayerAvatar(avatar);
			}
		}
		if (_dailyChartPlaneMyInfo.SocNetId == userId)
		{
			_dailyChartPlaneMyInfo.SetPlayerAvatar(avatar);
		}
		if (_weeklyChartPlaneMyInfo.SocNetId == userId)
		{
			_weeklyChartPlaneMyInfo.SetPlayerAvatar(avatar);
		}
		if (_weeklyChartPlaneWeeklyWinnerInfo.SocNetId == userId)
		{
			_weeklyChartPlaneWeeklyWinnerInfo.SetPlayerAvatar(avatar);
		}
		if (_globalChartPlaneMyInfo.SocNetId == userId)
		{
			_globalChartPlaneMyInfo.SetPlayerAvatar(avatar);
		}
		if (_globalChartPlaneInFriendsMyInfo.SocNetId == userId)
		{
			_globalChartPlaneInFriendsMyInfo.SetPlayerAvatar(avatar);
		}
	}

	/// <summary>
	/// Uses the same search as SetAvatarToSocNetUser to set the displayed name. A player shown in
	/// several views is renamed in each of them.
	/// </summary>
	private void SetPlayerNameToSocNetUser(string userId, string playerName)
	{
		print("SETINFO=" + userId + " " + playerName);
		Transform planeTransform;
		GlobalChartPlane plane;
		for (int i = 0; i < GlobalChartItemsScrollParent.transform.childCount; i++)
		{
			planeTransform = GlobalChartItemsScrollParent.transform.GetChild(i);
			plane = planeTransform.GetComponent<GlobalChartPlane>();
			if (plane != null && plane.SocNetId == userId)
			{
				plane.SetPlayerName(playerName);
			}
		}
		
		for (int i = 0; i < GlobalChartLocalInfoItemsScrollParent.transform.childCount; i++)
		{
			planeTransform = GlobalChartLocalInfoItemsScrollParent.transform.GetChild(i);
			plane = planeTransform.GetComponent<GlobalChartPlane>();
			if (plane != null && plane.SocNetId == userId)
			{
				plane.SetPlayerName(playerName);
			}
		}
		
		DailyChartPlane dailyChartPlane;
		for (int i = 0; i < DailyChartItemsScrollParent.transform.childCount; i++)
		{
			planeTransform = DailyChartItemsScrollParent.transform.GetChild(i);
			dailyChartPlane = planeTransform.GetComponent<DailyChartPlane>();
			if (dailyChartPlane != null && dailyChartPlane.SocNetId == userId)
			{
				dailyChartPlane.SetPlayerName(playerName);
			}
		}

		for (int i = 0; i < WeeklyChartItemsScrollParent.transform.childCount; i++)
		{
			planeTransform = WeeklyChartItemsScrollParent.transform.GetChild(i);
			dailyChartPlane = planeTransform.GetComponent<DailyChartPlane>();
			if (dailyChartPlane != null && dailyChartPlane.SocNetId == userId)
			{
				dailyChartPlane.SetPlayerName(playerName);
			}
		}

		if (_dailyChartPlaneMyInfo != null && _dailyChartPlaneMyInfo.SocNetId == userId)
		{
			_dailyChartPlaneMyInfo.SetPlayerName(playerName);
		}
		if (_weeklyChartPlaneMyInfo != null && _weeklyChartPlaneMyInfo.SocNetId == userId)
		{
			_weeklyChartPlaneMyInfo.SetPlayerName(playerName);
		}
		if (_weeklyChartPlaneWeeklyWinnerInfo != null && _weeklyChartPlaneWeeklyWinnerInfo.SocNetId == userId)
		{
			_weeklyChartPlaneWeeklyWinnerInfo.SetPlayerName(playerName);
		}
		if (_globalChartPlaneMyInfo != null && _globalChartPlaneMyInfo.SocNetId == userId)
		{
			_globalChartPlaneMyInfo.SetPlayerName(playerName);
		}
		if (_globalChartPlaneInFriendsMyInfo != null && _globalChartPlaneInFriendsMyInfo.SocNetId == userId) 
		{
			_globalChartPlaneInFriendsMyInfo.SetPlayerName(playerName);
		}
	}

	/// <summary>
	/// Place of the player's own daily entry, which stays 0 until GetMyDailyChartInfo has run.
	/// </summary>
	private int GetCurrentPlayerDailyRaitingPlace()
	{
		return _dailyChartMyInfoElement.Place;
	}

	private int GetCurrentPlayerDailyRaitingLeague()
	{
		return _myLeagueLevel;
	}

	/// <summary>
	/// True when playerId is among the loaded daily winners. The list is empty until
	/// GetDailyWinnersChartInfo fills it.
	/// </summary>
	private bool GetCurrentPlayerDailyWinner(string playerId)
	{
		return _dailyWinnersChartInfoElements.Any(t => t.UserId == playerId);
	}

	/// <summary>
	/// Compares playerId with the single weekly winner's id.
	/// </summary>
	private bool GetCurrentPlayerWeeklyWinner(string playerId)
	{
		return _weeklyWinnerChartInfoElement.UserId == playerId;
	}

	/// <summary>
	/// Reads the player's league and the seconds left in the daily and weekly periods, turning both
	/// into Time.time deadlines. Example: endOfPeriod 3600 at Time.time 100 gives a deadline of
	/// 3700, so Update shows 3000 seconds left at time 700.
	/// </summary>
	private IEnumerator GetMyLeagueChartInfo()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadMyLeagueChartInfoRequest, true, answer =>
		{
			result = answer;
		}));

		JSONNode node = JSON.Parse(result);
		
		_myLeagueLevel = node["leagueLevel"].AsInt;
		_timeToEndOfDailyPeriod = node["endOfPeriod"].AsInt;
		_timeToEndOfDailyPeriod += Time.time;
		_timeToEndOfWeeklyPeriod = node["endOfPeriodWeekly"].AsInt;
		_timeToEndOfWeeklyPeriod += Time.time;

		// League 0 hides the league name and shows the league 1 icon in the header.
		if (_myLeagueLevel > 0)
		{
			MyLeagueChartNameText.gameObject.SetActive(true);
			MyLeagueChartNameText.text = Utils.FindTextInLocKit("festival_league" + _myLeagueLevel, 0);
			HeaderLeagueImage.SetSprite("league_" + _myLeagueLevel + "_icn");
		}
		else
		{
			MyLeagueChartNameText.gameObject.SetActive(false);
			HeaderLeagueImage.SetSprite("league_" + 1 + "_icn");
		}
		
		// Icons now reflect the player's league, replacing the reset to 0 done in ShowMenu.
		foreach (var league in LeagueImagesList)
		{
			league.SwitchState(_myLeagueLevel);
		}
	}

	/// <summary>
	/// Loads the daily ranking as a JSON array. An empty or null response returns early, leaving
	/// the list cleared and the previous rows in place. Place is the array index plus one, so the
	/// server's order is the ranking.
	/// </summary>
	private IEnumerator GetTodayDailyChartInfo()
	{
		_dailyChartInfoElements.Clear();
		
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadDailyChartInfoRequest, true, answer =>
		{
			result = answer;
		}));
		
		if (string.IsNullOrEmpty(result) || result == "null")
		{
			yield break;
		}
		
		JSONNode node = JSON.Parse(result).AsArray;
		
		for (int i = 0; i < node.Count; i++ )
		{
			JSONNode chartElementInfo = node[i];
			if (chartElementInfo != (JSONNode)null)
			{
				var globalChartPlayerInfo = GetGlobalChartPlayerInfo(chartElementInfo, i + 1);
				_dailyChartInfoElements.Add(globalChartPlayerInfo);
			}
		}
		CreateDailyChartInfoPlanes();
	}

	/// <summary>
	/// Rebuilds the daily rows, inserting a divider before each list position in
	/// _leagueCategoriesIndexesList. Each divider shows its group number and the reward for that
	/// starting place in the player's league. Each divider also pushes later rows down by 42.5.
	/// </summary>
	private void CreateDailyChartInfoPlanes()
	{
		var playerInfoList = _dailyChartInfoElements;
		var planesList = new List<Transform>();
		for (int i = 0; i < DailyChartItemsScrollParent.transform.childCount; i++)
		{
			var planeTransform = DailyChartItemsScrollParent.transform.GetChild(i);
			planesList.Add(planeTransform);
		}
		planesList.ForEach(t => {Destroy(t.gameObject);});
		
		int index = 0;
		int dividersQuantity = 0;
		foreach (var playerInfo in playerInfoList)
		{
			// The element's position in the list decides whether a divider goes before it.
			if (_leagueCategoriesIndexesList.Any(t => t == playerInfoList.IndexOf(playerInfo)))
			{
				var downladedDivider = Instantiate(DailyChartPlaneDividerPrefab.gameObject) as GameObject;
				downladedDivider.SetActive(true);
				var divider = downladedDivider.GetComponent<DailyChartDividerPlane>();
				divider.SetPlacesText(dividersQuantity + 1);
                var playerLeaugeLevel = _myLeagueLevel == 0 ? 1 : _myLeagueLevel;
                // First throws when no reward row has this league and a RatingPlaceMin equal to
                // the divider's place. For example, the divider before the fourth entry needs
                // place 4.
                var balanceParams = GlobalVars.Instance.ratingLeagueRewardBalanceParams.First(t => t.LeagueNumber == playerLeaugeLevel && t.RatingPlaceMin == playerInfoList.IndexOf(playerInfo) + 1);
				divider.SetReward(balanceParams);
                // Divider y is 145 - 95 * index + 42.5 - 42.5 * dividersBefore. The first divider
                // sits at 187.5, and the one before index 3 at 145 - 285 + 42.5 - 42.5 = -140.
                downladedDivider.transform.parent = DailyChartItemsScrollParent.transform;
				//rewrite 42.5 if scroll plane size changes
				downladedDivider.transform.localPosition = new Vector3(0f, 145 - 95 * index +
				                                                     42.5f - 42.5f * dividersQuantity, -1f);
				downladedDivider.transform.localScale = new Vector3(1f, 1f, 1f);
				dividersQuantity++;
			}
								
			var downloadedPlane = Instantiate(DailyChartPlanePrefab.gameObject) as GameObject;
			
			downloadedPlane.SetActive(true);
			downloadedPlane.transform.parent = DailyChartItemsScrollParent.transform;
			downloadedPlane.name = index.ToString();

            // Rows step down 95 each, plus 42.5 for each divider already placed. Index 0 sits at
            // 117.5 after one divider, and index 3 at 160 - 285 - 85 = -210.
            downloadedPlane.transform.localPosition = new Vector3(0f, 160 - 95 * index - dividersQuantity* 42.5f, -1f);
			downloadedPlane.transform.localScale = new Vector3(1f, 1f, 1f);
			var plane = downloadedPlane.GetComponent<DailyChartPlane>();
			plane.SetParams(playerInfo.UserId, playerInfo.Name, playerInfo.Place, playerInfo.Score, GetCurrentPlayerWeeklyWinner(playerInfo.UserId), GetCurrentPlayerDailyWinner(playerInfo.UserId), playerInfo.GuildTitle, playerInfo.GuildLogoId);
			// dividersQuantity is 1 only within the first group, so the first three entries get
			// the top-three look.
			if (dividersQuantity <= 1)
			{
				plane.SetAsTop3LeaguePlayer();
			}
			
			index++;
		}
		
		// Scroll length is 0 with no rows and 1 for up to four rows. Beyond that it is 10 + 95 per
		// row beyond four + 42.5 per divider. Example: 6 rows and 2 dividers give 10 + 190 + 85 =
		// 285.
		if (index == 0)
		{
			DailyChartScrollArea.ContentLength = 0;
		}
		else if (index > 4)
		{
            DailyChartScrollArea.ContentLength = 10 + (index - 4) * 95 +  dividersQuantity * 42.5f;
		}
		else
		{
			DailyChartScrollArea.ContentLength = 1;
		}
	}

	/// <summary>
	/// Weekly counterpart of the daily loader, with the same early return and array-order places
	/// but no dividers.
	/// </summary>
	private IEnumerator GetWeeklyChartInfo()
	{
		_weeklyChartInfoElements.Clear();
		
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadWeeklyChartInfoRequest, true, answer =>
		                                                 {
			result = answer;
		}));
		
		if (string.IsNullOrEmpty(result) || result == "null")
		{
			yield break;
		}
		
		JSONNode node = JSON.Parse(result).AsArray;
		
		for (int i = 0; i < node.Count; i++)
		{
			JSONNode chartElementInfo = node[i];
			if (chartElementInfo != (JSONNode)null)
			{
				var globalChartPlayerInfo = GetGlobalChartPlayerInfo(chartElementInfo, i + 1);
				_weeklyChartInfoElements.Add(globalChartPlayerInfo);
			}
		}
		CreateWeeklyChartInfoPlanes();
	}

	private void CreateWeeklyChartInfoPlanes()
	{
		var playerInfoList = _weeklyChartInfoElements;
		List<Transform> planesList = new List<Transform>();
		for (int i = 0; i < WeeklyChartItemsScrollParent.transform.childCount; i++)
		{
			var planeTransform = WeeklyChartItemsScrollParent.transform.GetChild(i);
			planesList.Add(planeTransform);
		}
		planesList.ForEach(t => {Destroy(t.gameObject);});
		
		int index = 0;
		foreach (var playerInfo in playerInfoList)
		{
			var downloadedPlane = Instantiate(DailyChartPlanePrefab.gameObject) as GameObject;
			downloadedPlane.SetActive(true);
			downloadedPlane.transform.parent = WeeklyChartItemsScrollParent.transform;
			downloadedPlane.name = index.ToString();
			// Rows start at y 85 and step down 95 each.
			downloadedPlane.transform.localPosition = new Vector3(0f, (85 - 95 * index), -1f);
			downloadedPlane.transform.localScale = new Vector3(1f, 1f, 1f);
			DailyChartPlane plane = downloadedPlane.GetComponent<DailyChartPlane>();
			plane.SetParams(playerInfo. UserId, playerInfo.Name, playerInfo.Place, playerInfo.Score, GetCurrentPlayerWeeklyWinner(playerInfo.UserId), GetCurrentPlayerDailyWinner(playerInfo.UserId), playerInfo.GuildTitle, playerInfo.GuildLogoId);
			
			index++;
		}
		
		// Scroll length is 0 with no rows and 1 for one or two rows. Beyond that it is -75 + 95
		// per row beyond two; for example, 5 rows give 210.
		if (index == 0)
		{
			WeeklyChartScrollArea.ContentLength = 0;
		}
		else if (index > 2)
		{
			WeeklyChartScrollArea.ContentLength = -75 + (index - 2) * 95;
		}
		else
		{
			WeeklyChartScrollArea.ContentLength = 1;
		}
	}

	/// <summary>
	/// Loads only the daily winners list used for the winner flags; no rows are built from it.
	/// Place again follows array order.
	/// </summary>
	private IEnumerator GetDailyWinnersChartInfo()
	{
		_dailyWinnersChartInfoElements.Clear();
		
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadDailyWinnersChartInfoRequest, true, answer =>
		                                                 {
			result = answer;
		}));
		
		if (string.IsNullOrEmpty(result) || result == "null")
		{
			yield break;
		}
		
		JSONNode node = JSON.Parse(result).AsArray;
		
		for (int i = 0; i < node.Count; i++)
		{
			JSONNode chartElementInfo = node[i];
			if (chartElementInfo != (JSONNode)null) {
				var globalChartPlayerInfo = GetGlobalChartPlayerInfo(chartElementInfo, i + 1);
				_dailyWinnersChartInfoElements.Add(globalChartPlayerInfo);
			}
		}
	}

	/// <summary>
	/// Hides the weekly winner row, then copies each array entry into the single winner record and
	/// shows the row. With several entries, the last one remains. The row's own weekly-winner flag
	/// comes out true, since the record is compared with itself.
	/// </summary>
	private IEnumerator GetWeeklyWinnerChartInfo()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadWeeklyWinnerChartInfoRequest, true, answer =>
		                                                                {
			result = answer;
		}));
		
		_weeklyChartPlaneWeeklyWinnerInfoObject.SetActive(false);
		if (string.IsNullOrEmpty(result) || result == "null")
		{
			yield break;
		}
		
		JSONNode node = JSON.Parse(result).AsArray;
		for (int i = 0; i < node.Count; i++)
		{
			JSONNode chartElementInfo = node[i];
			if (chartElementInfo != (JSONNode)null)
			{
				_weeklyWinnerChartInfoElement.Score = chartElementInfo["points"].AsInt;
				_weeklyWinnerChartInfoElement.UserId = chartElementInfo["userId"];
				_weeklyWinnerChartInfoElement.Name = string.Empty;
				_weeklyWinnerChartInfoElement.Place = i + 1;
				
				_weeklyWinnerChartInfoElement.GuildTitle = chartElementInfo["title"].Value == "null" ? string.Empty : chartElementInfo["title"].Value;
				_weeklyWinnerChartInfoElement.GuildLogoId = chartElementInfo["logoId"].Value == "null" ? 0 : chartElementInfo["logoId"].AsInt;
				_weeklyWinnerChartInfoElement.FacebookId = chartElementInfo["facebookId"].Value == "null" ? string.Empty : chartElementInfo["facebookId"].Value;
				_weeklyWinnerChartInfoElement.StudioName = chartElementInfo["studioName"].Value == "null" ? string.Empty : chartElementInfo["studioName"].Value;

				_weeklyChartPlaneWeeklyWinnerInfoObject.SetActive(true);
				Debug.Log("WeeklyWinnerExists");
				
				_weeklyChartPlaneWeeklyWinnerInfo.SetParams(_weeklyWinnerChartInfoElement.UserId,_weeklyWinnerChartInfoElement.Name, _weeklyWinnerChartInfoElement.Place, _weeklyWinnerChartInfoElement.Score, GetCurrentPlayerWeeklyWinner(_weeklyWinnerChartInfoElement.UserId), GetCurrentPlayerDailyWinner(_weeklyWinnerChartInfoElement.UserId), _weeklyWinnerChartInfoElement.GuildTitle, _weeklyWinnerChartInfoElement.GuildLogoId);
			}
		}
	}

	/// <summary>
	/// Loads the player's own daily entry into _dailyChartMyInfoElement and reports its points
	/// under "daily". A score of 0 shows the no-films text and hides the daily block, the timer and
	/// the own row. Any other score shows them and fills the row.
	/// </summary>
	private IEnumerator GetMyDailyChartInfo()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadMyDailyChartInfoRequest, true, answer =>
		                                                 {
			result = answer;
		}));
		
		JSONNode node = JSON.Parse(result);
		_dailyChartMyInfoElement.Score = node["points"].AsInt;
		_dailyChartMyInfoElement.UserId = GlobalVars.Instance.SocialNetworkConnector.PlayerId;
		_dailyChartMyInfoElement.Name = string.Empty;
		_dailyChartMyInfoElement.Place = node["position"].AsInt;

		_dailyChartMyInfoElement.GuildTitle = node["title"].Value == "null" ? string.Empty : node["title"].Value;
		_dailyChartMyInfoElement.GuildLogoId = node["logoId"].Value == "null" ? 0 : node["logoId"].AsInt;
		_dailyChartMyInfoElement.FacebookId = node["facebookId"].Value == "null" ? string.Empty : node["facebookId"].Value;
		_dailyChartMyInfoElement.StudioName = node["studioName"].Value == "null" ? string.Empty : node["studioName"].Value;

		GlobalVars.Instance.SocialNetworkConnector.SendInfoAboutPoints("daily", _dailyChartMyInfoElement.Score);

		_dailyChartPlaneMyInfoObject.SetActive(false);
		
		NoFilmsInDailyChart.gameObject.SetActive(false);
		DailyChartBlockParent.SetActive(false);
		Timer.SetActive(false);
		if (_dailyChartMyInfoElement.Score == 0)
		{
			NoFilmsInDailyChart.gameObject.SetActive(true);
			DailyChartBlockParent.SetActive(false);
			Timer.SetActive(false);
		}
		else
		{
			Timer.SetActive(true);
			DailyChartBlockParent.SetActive(true);
			_dailyChartPlaneMyInfoObject.SetActive(true);
			
			_dailyChartPlaneMyInfo.SetParams(_dailyChartMyInfoElement.UserId,_dailyChartMyInfoElement.Name, _dailyChartMyInfoElement.Place, _dailyChartMyInfoElement.Score, GetCurrentPlayerWeeklyWinner(_dailyChartMyInfoElement.UserId), GetCurrentPlayerDailyWinner(_dailyChartMyInfoElement.UserId), _dailyChartMyInfoElement.GuildTitle, _dailyChartMyInfoElement.GuildLogoId);
		}
	}

	/// <summary>
	/// Weekly counterpart that uses a local record. A score of 0 shows the no-films text instead of
	/// the own row; this view has no block or timer to toggle.
	/// </summary>
	private IEnumerator GetMyWeeklyChartInfo()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadMyWeeklyChartInfoRequest, true, answer =>
		                                                 {
			result = answer;
		}));

		JSONNode node = JSON.Parse(result);
		
		GlobalChartPlayerInfo myInfo = new GlobalChartPlayerInfo();
		myInfo.Score = node["points"].AsInt;
		myInfo.UserId = GlobalVars.Instance.SocialNetworkConnector.PlayerId;
		myInfo.Name = string.Empty;
		myInfo.Place = node["position"].AsInt;

		myInfo.GuildTitle = node["title"].Value == "null" ? string.Empty : node["title"].Value;
		myInfo.GuildLogoId = node["logoId"].Value == "null" ? 0 : node["logoId"].AsInt;
		myInfo.FacebookId = node["facebookId"].Value == "null" ? string.Empty : node["facebookId"].Value;
		myInfo.StudioName = node["studioName"].Value == "null" ? string.Empty : node["studioName"].Value;
		
		_weeklyChartPlaneMyInfoObject.SetActive(false);
		
		NoFilmsInWeeklyChart.gameObject.SetActive(false);
		if (myInfo.Score == 0)
		{
			NoFilmsInWeeklyChart.gameObject.SetActive(true);
		}
		else
		{
			_weeklyChartPlaneMyInfoObject.SetActive(true);
			_weeklyChartPlaneMyInfo.SetParams(myInfo.UserId, myInfo.Name, myInfo.Place, myInfo.Score, GetCurrentPlayerWeeklyWinner(myInfo.UserId), GetCurrentPlayerDailyWinner(myInfo.UserId), myInfo.GuildTitle, myInfo.GuildLogoId);
		}
	}

	/// <summary>
	/// Writes the countdown for the daily or weekly view each frame from the stored deadlines. A
	/// passed deadline is clamped to 0 and shown as zero. On the local and global views nothing is
	/// written, so the text keeps its last value.
	/// </summary>
	protected override void Update()
	{
		base.Update();

		string tempTimeToEndOfPeriodString = string.Empty;
		if (_dailyChartToggle)
		{
			if ((_timeToEndOfDailyPeriod - Time.time) < 0f)
			{
				_timeToEndOfDailyPeriod = 0f;
				tempTimeToEndOfPeriodString = Utils.FormatIntToUsualTimeString((int)_timeToEndOfDailyPeriod, 2);
			}
			else
			{
				tempTimeToEndOfPeriodString = Utils.FormatIntToUsualTimeString((int)(_timeToEndOfDailyPeriod - Time.time), 2);
			}
		}
		else if (_weeklyChartToggle)
		{
			if ((_timeToEndOfWeeklyPeriod - Time.time) < 0f)
			{
				_timeToEndOfWeeklyPeriod = 0f;
				tempTimeToEndOfPeriodString = Utils.FormatIntToUsualTimeString((int)_timeToEndOfWeeklyPeriod, 2);
			}
			else
			{
				tempTimeToEndOfPeriodString = Utils.FormatIntToUsualTimeString((int)(_timeToEndOfWeeklyPeriod - Time.time), 2);
			}
		}
		if (!string.IsNullOrEmpty(tempTimeToEndOfPeriodString))
		{
			TimeToEndOfDailyPeriodText.text = tempTimeToEndOfPeriodString;
		}
	}

	/// <summary>
	/// Loads the guild ranking. The list is cleared before the empty check, so an empty response
	/// leaves the old guild rows on screen while the list is empty.
	/// </summary>
	private IEnumerator  SendLoadGuildsRequestToServer()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadGuildsListRequest, true, answer =>
		{
			result = answer;
		}));

		_guildsInfoList.Clear();
		if (string.IsNullOrEmpty(result) || result == "null")
		{
			yield break;
		}

		JSONNode node = JSON.Parse(result).AsArray;
		for (int i = 0; i < node.Count; i++ )
		{
			JSONNode elementInfo = node[i];
			if (elementInfo != (JSONNode)null)
			{
				_guildsInfoList.Add(
					new GuildInfo
					{
						Id = elementInfo["guildId"].AsInt,
						Name = elementInfo["title"],
						Points = elementInfo["points"].AsInt,
						LogoId = elementInfo["logoId"].AsInt
						});
			}
		}
		CreateGuildsPlanes(_guildsInfoList);
	}

	/// <summary>
	/// Rebuilds the guild rows in response order, giving each its rank as index + 1 and
	/// ShowGuildInfo as its callback. Scroll length is 0 with none and 1 for up to four; beyond
	/// that it is 95 per guild beyond four, so 7 guilds give 285.
	/// </summary>
	private void CreateGuildsPlanes(List<GuildInfo> response)
	{
		var planesList = new List<Transform>();
		for (int i = 0; i < GuildsItemsScrollParent.transform.childCount; i++)
		{
			var planeTransform = GuildsItemsScrollParent.transform.GetChild(i);
			planesList.Add(planeTransform);
		}
		planesList.ForEach(t => {Destroy(t.gameObject);});
		
		int index = 0;
		foreach (var playerInfo in response)
		{
			var downloadedPlane = Instantiate(GuildPlanePrefab.gameObject) as GameObject;
			downloadedPlane.SetActive(true);
			downloadedPlane.transform.parent = GuildsItemsScrollParent.transform;
			downloadedPlane.name = index.ToString();
			downloadedPlane.transform.localPosition = new Vector3(0f, (170 - 95 * index), -1f);
			downloadedPlane.transform.localScale = new Vector3(1f, 1f, 1f);
			var plane = downloadedPlane.GetComponent<GuildPlane>();
			plane.SetParams(index + 1, playerInfo.Id, playerInfo.Name, playerInfo.LogoId, playerInfo.Points, ShowGuildInfo);
			index++;
		}
		
		if (index == 0)
		{
			GuildsScrollArea.ContentLength = 0;
		}
		else if (index > 4)
		{
			GuildsScrollArea.ContentLength = (index - 4) * 95;
		}
		else
		{
			GuildsScrollArea.ContentLength = 1;
		}
	}

	/// <summary>
	/// Leaves this popup for the guilds popup opened on the given guild, resetting the camera state
	/// instead of calling CloseMenu.
	/// </summary>
	private void ShowGuildInfo(int guildId)
	{
		gameObject.SetActive(false);
		GlobalVars.Instance.cameraStates = CameraStates.normal;

		GlobalVars.Instance.popUpGuilds.ShowMenu(true);
		GlobalVars.Instance.popUpGuilds.ShowInfoAboutGuildMenu(guildId);
	}

	/// <summary>
	/// Last request in the load chain, so it hides the spinner. A guild is detected by the text
	/// guildId appearing anywhere in the raw response. The detail request is started without being
	/// awaited, so the spinner can disappear before the guild row is filled; joinGuild is broadcast
	/// at the same time.
	/// </summary>
	private IEnumerator  SendGetInfoAboutMyGuildRequestToServer()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadInfoAboutMyGuildRequest, true, answer =>
		{
			result = answer;
		}));

		JSONNode node = JSON.Parse(result);
		bool hasGuild = result.Contains("guildId");
		if (hasGuild)
		{
			Coroutiner.StartCoroutine(SendGetInfoAboutGuildRequestToServer(node["guildId"].AsInt));
			Messenger.Broadcast("joinGuild");
		}
		WaitingSpenner.SetActive(false);
	}

	/// <summary>
	/// Fetches one guild by id, passed as an extra query part, then shows the player's guild row in
	/// place of the placeholder text.
	/// </summary>
	private IEnumerator SendGetInfoAboutGuildRequestToServer(int guildId)
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.GetInfoAboutGuildRequest, true, answer =>
		{
			result = answer;
		}, "&guildId=" + guildId));

		_globalChartMyGuildInfoObject.SetActive(true);
		GlobalChartMyGuildInfoText.SetActive(false);
		JSONNode node = JSON.Parse(result);

		if (_globalChartMyGuildInfo != null)
		{
			_globalChartMyGuildInfo.SetParams(node["position"].AsInt, guildId, node["title"], node["logoId"].AsInt, node["points"].AsInt, ShowGuildInfo);
		}
	}

	/// <summary>
	/// Builds a record from one array entry with the given place, mapping the literal text null to
	/// an empty string or 0.
	/// </summary>
	private GlobalChartPlayerInfo GetGlobalChartPlayerInfo(JSONNode chartElementInfo, int place)
	{
		var globalChartPlayerInfo = new GlobalChartPlayerInfo
		{
			Score = chartElementInfo["points"].AsInt,
			UserId = chartElementInfo["userId"],
			Name = string.Empty,
			Place = place,
			GuildTitle = chartElementInfo["title"].Value == "null" ? string.Empty : chartElementInfo["title"].Value,
			GuildLogoId = chartElementInfo["logoId"].Value == "null" ? 0 : chartElementInfo["logoId"].AsInt,
			FacebookId = chartElementInfo["facebookId"].Value == "null" ? string.Empty : chartElementInfo["facebookId"].Value,
			StudioName = chartElementInfo["studioName"].Value == "null" ? string.Empty : chartElementInfo["studioName"].Value
		};
		return globalChartPlayerInfo;
	}
	
	/// <summary>
	/// Stops the coroutines started on this component when the application quits.
	/// </summary>
	private void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
