/*
 * Runs the game's startup and save-loading sequence as coroutines. Remote variables, quests and
 * localization load first. Then the app version is checked, an account and session are created or
 * resumed, and balance data loads. Finally the saved game is loaded and turned into scene state.
 * The path splits by account age and platform: on web or mobile, Start stops after the
 * social-network id step and loading resumes only through ContinueToPlay. After the save loads,
 * the code starts tutorials or daily rewards, fetches shop and sale balances, and applies pending
 * promocodes and migrations, while load-screen progress builds up through ChangeLoadProgress.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class SaveManagerJSON : MonoBehaviour
{
	/// <summary>
	/// Set once CheckReload reports a tutorial reload; it then makes the loaded save be treated
	/// like a new account.
	/// </summary>
	private bool _wasReloadedByTutorial;
	/// <summary>
	/// Load-screen progress built up by ChangeLoadProgress and capped at 1.
	/// </summary>
	private float _progressValue;

	/// <summary>
	/// Result of IsAccountNew from Start; ContinueAfterSaveLoading reads it to decide whether
	/// tutorials begin.
	/// </summary>
	private bool _isAccountNew;

    /// <summary>
    /// Static guard shared by every GetBonusesRequestOld run, so only one processes bonuses at a
    /// time while the others wait frame by frame until it clears.
    /// </summary>
    private static bool _bonusCheckingInProgress;

    private static Dictionary<string, int> _normalContractExpData;
    private static Dictionary<string, int> _bigContractExpData;

    /// <summary>
    /// Assigned in Awake to the latest instance, with no check for an existing one.
    /// </summary>
    public static SaveManagerJSON Instance { get; private set; }

    /// <summary>
    /// Becomes true after extra info loads and progress reaches 1, before any promocodes are
    /// applied.
    /// </summary>
    public bool Loaded { get; set; }

    private void Awake()
	{
		Instance = this;

	    // Only on the web player: for the active social network, stored session data is cleared
	    // when a login exists but that network's id is empty. Each block checks only its own
	    // network type, so at most one of them clears data.
	    if (Application.isWebPlayer)
	    {
	        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Vk)
	        {
	            Debug.Log("CLEAR DATA BY EMPTY VK ID");

	            if (!string.IsNullOrEmpty(GameSessionController.Login) && string.IsNullOrEmpty(GameSessionController.VkId))
	            {
	                GameSessionController.ClearData();
	            }
	        }

	        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Odnoklassniki)
	        {
	            Debug.Log("CLEAR DATA BY EMPTY OK ID");
                
	            if (!string.IsNullOrEmpty(GameSessionController.Login) && string.IsNullOrEmpty(GameSessionController.OdnoklassnikiId))
	            {
	                GameSessionController.ClearData();
	            }
	        }

	        if (SettingsManager.Instance.SocialNetworkType == SocNetType.Facebook)
	        {
	            Debug.Log("CLEAR DATA BY EMPTY FB ID");

	            if (!string.IsNullOrEmpty(GameSessionController.Login) && string.IsNullOrEmpty(GameSessionController.FacebookId))
	            {
	                GameSessionController.ClearData();
	            }
	        }

	        if (SettingsManager.Instance.SocialNetworkType == SocNetType.MailRu)
	        {
	            Debug.Log("CLEAR DATA BY EMPTY MAILRU ID");

	            if (!string.IsNullOrEmpty(GameSessionController.Login) && string.IsNullOrEmpty(GameSessionController.MailRuId))
	            {
	                GameSessionController.ClearData();
	            }
	        }
	    }
	}

	private IEnumerator Start()
	{
        GlobalVars.Instance.popUpLoadScreen.ShowLoadScreen(active: false);

        Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.LoadLeanplumVariables();

        // Each wait polls a loader flag once per frame with no timeout, so if a flag never turns
        // true the sequence stays here. Quests, localization and balance each take their version
        // category from LeanplumHelper, so its variables must load first.
        while (!Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.IsInitiated)
        {
            yield return 0;
        }

        Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.LogDebugInfoWithStringBefore("Leanplum variables load success");

        Assets.Game.scripts.GameInitialization.QuestsInfoLoader.Instance.LoadQuestsVersion(Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.QuestsCategory.Value);
        
        while (!Assets.Game.scripts.GameInitialization.QuestsInfoLoader.Instance.QuestsLoaded)
        {
            yield return 0;
        }

        Debug.Log("Quests load successfull");

        Assets.Game.scripts.GameInitialization.LocalizationInfoLoader.Instance.InitializeLocalizationsFromBundleVersion(Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.LockitCategory.Value);

        while (!Assets.Game.scripts.GameInitialization.LocalizationInfoLoader.Instance.LocalizationInfoLoaded)
        {
            yield return 0;
        }

        Debug.Log("Localizations loaded successfully");

        Debug.Log("GAME LOADING STARTED");

	    // If the version check reports that an update is needed, the update menu is shown and
	    // loading ends; nothing below runs.
	    yield return StartCoroutine(GameSessionController.CheckAppVersion());

	    if (GameSessionController.NeedToUpdateApp)
	    {
	        GlobalVars.Instance.popUpLoadScreen.ShowAppNeedUpdateMenu();

	        yield break;
	    }

        // New accounts create the account and session, load balance and initialize a fresh save,
        // adding 0.2 to progress four times (about 0.8). Old accounts only create a session and
        // load balance, adding 0.33 twice (0.66). ContinueAfterSaveLoading later jumps the bar to
        // 1.
        _isAccountNew = GameSessionController.IsAccountNew();

		if (_isAccountNew)
		{
			Debug.Log("NEW ACCOUNT WAS CREATED");

			GlobalVars.Instance.SocialNetworkConnector.SendUserDataToAnalytics();

			yield return StartCoroutine(GameSessionController.CreateGameAccount());

			ChangeLoadProgress(0.2f);

			yield return StartCoroutine(GameSessionController.CreateSession());

			ChangeLoadProgress(0.2f);

            Assets.Game.scripts.GameInitialization.GlobalBalanceInfoLoader.Instance.LoadGlobalBalanceVersion(Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.ConfigCategory.Value);

            while (!Assets.Game.scripts.GameInitialization.GlobalBalanceInfoLoader.Instance.BalanceLoaded)
            {
                yield return 0;
            }

            Debug.Log("Balance loaded successfully");

            ChangeLoadProgress(0.2f);

			// Only new accounts run NewSaveManager.Initialization before any save is loaded.
			yield return StartCoroutine(NewSaveManager.Initialization());

            ChangeLoadProgress(0.2f);
        }
		else
		{
			Debug.Log("CREATE SESSION FOR OLD ACCOUNT");

			yield return StartCoroutine(GameSessionController.CreateSession());

			ChangeLoadProgress(0.33f);

            Assets.Game.scripts.GameInitialization.GlobalBalanceInfoLoader.Instance.LoadGlobalBalanceVersion(Assets.Game.scripts.Analitycs.LeanplumHelper.Instance.ConfigCategory.Value);

            while (!Assets.Game.scripts.GameInitialization.GlobalBalanceInfoLoader.Instance.BalanceLoaded)
            {
                yield return 0;
            }

            Debug.Log("Balance loaded successfully");

            ChangeLoadProgress(0.33f);
		}
	    
		// On web and mobile this coroutine ends after saving or checking the social-network id,
		// and the save is loaded only when ContinueToPlay is called. Other platforms go straight
		// on to loading the save.
		if (Application.isWebPlayer || Application.isMobilePlatform)
		{
			if (_isAccountNew)
			{
				Debug.Log("SAVE SOCNET ID");

				GlobalVars.Instance.SocialNetworkConnector.SavePlayerId();
			}
			else
			{
				Debug.Log("CHECK SAVED SOCNET ID");

				GlobalVars.Instance.SocialNetworkConnector.CheckPlayerSavedId();
			}
		}
		else
		{
			yield return StartCoroutine(ContinueAfterSaveLoading());
		}
	}

	/// <summary>
	/// Restarts Start from the beginning, including the variable, quest and localization loads,
	/// through Coroutiner rather than this component's StartCoroutine.
	/// </summary>
	public void Reload()
	{
        Debug.Log("RELOAD GAME");
        
		Coroutiner.StartCoroutine(Start());
	}

	/// <summary>
	/// Resumes loading after the social-network id step on web and mobile, running the save load on
	/// this component.
	/// </summary>
	public void ContinueToPlay()
	{
		StartCoroutine(ContinueAfterSaveLoading());
	}

	/// <summary>
	/// Loads the save and builds the scene from it, then runs every step that needs the loaded
	/// data, in a fixed order.
	/// </summary>
	private IEnumerator ContinueAfterSaveLoading()
	{
		yield return Coroutiner.StartCoroutine(NewSaveManager.LoadGameInfosEnumerator());

		// A null save with no error means empty data. A visit to another studio is dropped and the
		// game reloaded; otherwise local session data is cleared and Start runs again. A null save
		// with an error only logs a warning and stops.
		if (NewSaveManager.SaveData == null)
		{
		    if (!NewSaveManager.Error)
		    {
		        if (GameSessionController.IsVisitingAnotherStudio())
		        {
		            Debug.Log("EMPTY DATA FOR ANOTHER STUDIO WAS LOADED, RELOAD");

                    Debug.Log("Back to default studio!");

		            GameSessionController.DeleteUserIdToVisit();
		            Utils.ReloadGame();
		        }
		        else
		        {
                    Debug.Log("EMPTY DATA WAS LOADED, RELOAD");

                    GameSessionController.ClearData();

                    Reload();
		        }
		    }
		    else
		    {
                Debug.LogWarning("RELOAD BECAUSE OF ERROR DURING LOADING SAVE");
		    }

			yield break;
		}
		else
		{
            Debug.Log("DATA WAS LOADED");

            Debug.Log("CURRENT TUTORIAL: " + NewSaveManager.SaveData.TutorialInfo.CurrentTutorial);

            // A tutorial reload sets the flag, which is passed to CreateLoadedData and, further
            // down, makes the player go through tutorials like a new account.
            if (NewSaveManager.CheckReload())
			{
                Debug.Log("RELOADTUTOR");
				
				_wasReloadedByTutorial = true;
			}

			yield return Coroutiner.StartCoroutine(NewSaveManager.CreateLoadedData(_wasReloadedByTutorial));

            // Decorations are recreated only after the loaded data has been created.
            GlobalVars.Instance.popUpCraftDecorationsInfo.RecreateDecorations();

		    // Tutorial start and daily rewards are skipped while visiting another studio.
		    if (!GameSessionController.IsVisitingAnotherStudio())
		    {
                if (_wasReloadedByTutorial)
                {
                    _isAccountNew = true;
                }

                Debug.Log("_isAccountNew=" + _isAccountNew);
			
                if (_isAccountNew)
                {
                    // Tutorials are started, their controller shown, the first quest started and a
                    // save requested, in that order.
                    GameUIManager.tutorialController.StartTutorials();

                    GameUIManager.tutorialController.gameObject.SetActive(true);

                    GameUIManager.tutorialController.StartNextQuest("Shooting Film Tutorial Quest");

                    NewSaveManager.SaveGameInfosByEvents();
                }

                if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
                {
                    // The daily reward appears only after the tutorial is complete and when the
                    // current day number, truncated to int, differs from the saved one. For
                    // example, day 3 against a saved 2 shows the menu for day 3 and flags quest
                    // jobs for refresh.
                    if ((int)GlobalVars.Instance.DailyLoginDayNumber != (int)GlobalVars.Instance.DailyLoginSavedDayNumber)
                    {
                        GlobalVars.Instance.popUpDailyRewards.ShowMenu((int)GlobalVars.Instance.DailyLoginDayNumber);

                        GlobalVars.Instance.NeedRefreshQuestJobs = true;
                    }
                }
		    }

		    GlobalVars.Instance.SocialNetworkConnector.SendInfoAboutFriends();

			// Premium and sale balances load before progress is set to 1 and Loaded turns true.
			yield return StartCoroutine(LoadExtraInfo());

			ChangeLoadProgress(1f);

            Loaded = true;

            // Promocodes collected during loading are checked one at a time after Loaded is set,
            // then the list is emptied so a later load does not apply them again.
            foreach (string promocode in NewSaveManager.LoadedPromocodesList)
            {
                yield return StartCoroutine(CheckPromocode(promocode));
            }

            NewSaveManager.LoadedPromocodesList.Clear();

		    Utils.UpdateArchivePlanesInMovieHub();

            // Started without waiting, so the steps below run before it finishes.
            Coroutiner.StartCoroutine(Utils.AddAllSplitRevenuesToPlayerCoroutine());

            // Only Android guests send device info to the server.
            if (GlobalVars.Instance.SocialNetworkConnector.IsGuest && SettingsManager.Instance.SocialNetworkType == SocNetType.Android)
            {
                Debug.Log("SAVE GUEST STATUS");

                Coroutiner.StartCoroutine(SaveGuestUserAndroidInfoToServer());
            }
            else
            {
                Debug.Log("NOT A GUEST");
            }

            // Billboards are shown only once the tutorial is complete.
            if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted)
            {
                foreach (Billboard billboard in GlobalVars.Instance.billboardsList)
                {
                    billboard.ShowBillboard();
                }
            }

            if (!GameSessionController.IsVisitingAnotherStudio())
		    {
                // Migration runs when either migration flag is still false, and never while
                // visiting another studio.
                if (!GlobalVars.Instance.DataWasMigrated || !GlobalVars.Instance.DataWasMigratedNew)
                {
                    Coroutiner.StartCoroutine(MigrateResources());
                }
            }
        }
	}

    /// <summary>
    /// Sends the current popcorn, money and movie magic one request after another, each cast to int
    /// so fractions drop (12.7 becomes 12). Both flags are set and the save written only after all
    /// three requests finish, whatever their answers.
    /// </summary>
    private IEnumerator MigrateResources()
    {
        yield return Coroutiner.StartCoroutine(Utils.MigrateResourceRequest("popcorn", (int)GlobalVars.Instance.popcorn));
        yield return Coroutiner.StartCoroutine(Utils.MigrateResourceRequest("dollar", (int)GlobalVars.Instance.money));
        yield return Coroutiner.StartCoroutine(Utils.MigrateResourceRequest("magic", (int)GlobalVars.Instance.movieMagic));

        GlobalVars.Instance.DataWasMigrated = true;
        GlobalVars.Instance.DataWasMigratedNew = true;

        NewSaveManager.SaveGameInfos();
    }

    /// <summary>
    /// Posts a fixed userId and networkId together with the values from GetUserAndroidDeviceId and
    /// GetUserGoogleAid; the server answer is ignored.
    /// </summary>
    private IEnumerator SaveGuestUserAndroidInfoToServer()
    {
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();

        paramsDictionary.Add("userId", "0");
        paramsDictionary.Add("networkId", "10");
        paramsDictionary.Add("deviceId", Utils.GetUserAndroidDeviceId());
        paramsDictionary.Add("googleAid", Utils.GetUserGoogleAid());

        yield return Coroutiner.StartCoroutine(
            Utils.SendPostRequest(Constants.RequestsParts.SaveUserSocNetIdRequest, true, answer =>
            {
                // do nothing
            }, paramsDictionary));
    }
    
    /// <summary>
    /// Fetches gift-code info for one id, passed in the query as activationId, and hands the parsed
    /// JSON to UsePromoCodeItems.
    /// </summary>
    private IEnumerator CheckPromocode(string promocodeId)
    {
        string result = string.Empty;

        yield return Coroutiner.StartCoroutine(
            Utils.SendGetRequest(Constants.RequestsParts.GiftCodeInfoRequest, true, answer => { result = answer; },
                "&activationId=" + promocodeId));

        var node = SimpleJSON.JSON.Parse(result);

        PopUpSettingsMenuGiftCodes.UsePromoCodeItems(node);
    }

    /// <summary>
    /// Adds value to the progress unless it already reached 1; a value of 1 or more jumps straight
    /// to 1. E.g. 0.33 then 0.33 gives 0.66, a later 1f gives 1, and every call after that returns
    /// early.
    /// </summary>
    private void ChangeLoadProgress(float value)
	{
		if (_progressValue >= 1f)
		{
			return;
		}

		if (value >= 1f)
		{
			_progressValue = 1f;
		}
		else
		{
			_progressValue += value;
		}

		GlobalVars.Instance.popUpLoadScreen.ChangeLoadProgress(_progressValue);
	}

	/// <summary>
	/// Waits until no other bonus check is running, then fetches the bonus list and grants each
	/// entry. It reports the granted bonus ids back to the server and saves. The guard is cleared
	/// only at the very end, after the save request.
	/// </summary>
	private static IEnumerator GetBonusesRequestOld()
	{
        while (_bonusCheckingInProgress)
        {
            yield return null;
        }

        _bonusCheckingInProgress = true;

        string result = string.Empty;

        yield return Coroutiner.StartCoroutine(
            Utils.SendGetRequest(Constants.RequestsParts.GetBonusesRequest, true, answer =>
            {
                result = answer;
            }));

        var node = SimpleJSON.JSON.Parse(result);
        var itemIndexIndex = 0;

        var itemsPackList = new List<ItemPackInfo>();
        var bonusesIdsList = new List<string>();

        SimpleJSON.JSONNode innerItemInfo;
		// Reads entries by index until node[index] compares equal to null, keeping each entry's id
		// for the report. Decoration and premium character entries take value and count, currency
		// entries only count, and other types keep defaults.
		do
		{
			innerItemInfo = node[itemIndexIndex];
            if (innerItemInfo != null)
            {
                var item = new ItemPackInfo
                {
                    ItemType = innerItemInfo["type"].Value,
                };

                if (item.ItemType == "decoration")
                {
                    item.ItemId = innerItemInfo["value"].AsInt;
                    item.Count = innerItemInfo["count"].AsInt;
                }
                if (item.ItemType == "movieMagic")
                {
                    item.Count = innerItemInfo["count"].AsInt;
                }
                if (item.ItemType == "dollar")
                {
                    item.Count = innerItemInfo["count"].AsInt;
                }
                if (item.ItemType == "popcorn")
                {
                    item.Count = innerItemInfo["count"].AsInt;
                }
                if (item.ItemType == "characterPremium")
                {
                    item.ItemId = innerItemInfo["value"].AsInt;
                    item.Count = innerItemInfo["count"].AsInt;
                }

                bonusesIdsList.Add(innerItemInfo["id"].Value);
                itemsPackList.Add(item);

                itemIndexIndex++;
            }
        } while (innerItemInfo != null);

	    var addingItemIndex = 0;

        while (addingItemIndex < itemsPackList.Count)
        {
            var currentItem = itemsPackList[addingItemIndex];

            // Each decoration copy gets a fresh id from NewSaveManager.GetId, maintenance 100, a
            // new inventory instance and a reward popup. Its decoration id joins usedDecorations
            // only if not already listed, so a count of 3 creates three items but one
            // usedDecorations entry.
            if (currentItem.ItemType == "decoration")
            {
                for (int j = 0; j < currentItem.Count; j++)
                {
                    var decorationInfo = new DecorationsInfo
                    {
                        Id = NewSaveManager.GetId(),
                        DecorationId = currentItem.ItemId,
                        Maintenance = 100
                    };
                    
                    GameObject g = Instantiate(GlobalVars.Instance.decorationPrefab);
                    g.GetComponent<DecorationItem>().SetParams(decorationInfo.Id, decorationInfo.DecorationId, decorationInfo.Maintenance);
                    GlobalVars.Instance.inventory.AddItem(g.GetComponent<DecorationItem>(), false);

                    if (GlobalVars.Instance.usedDecorations.Find(t => t.decorId == decorationInfo.DecorationId) == null)
                    {
                        GlobalVars.Instance.usedDecorations.Add(new UsedDecoration { decorId = decorationInfo.DecorationId });
                    }

                    GlobalVars.Instance.popUpRewardItem.SetDecoration(decorationInfo.DecorationId);
                }
            }

            // A premium character is created once per entry, whatever its count.
            if (currentItem.ItemType == "characterPremium")
            {
                StaffManagment.CreateNewPremiumStaff(currentItem.ItemId);
            }

            // Currency entries with a count of zero are skipped.
            if (currentItem.ItemType == "popcorn" && currentItem.Count != 0)
            {
                Utils.ChangeStars(currentItem.Count);
            }

            if (currentItem.ItemType == "movieMagic" && currentItem.Count != 0)
            {
                Utils.ChangeMovieMagic(currentItem.Count);
            }

            if (currentItem.ItemType == "dollar" && currentItem.Count != 0)
            {
                Utils.ChangeMoney(currentItem.Count);
            }

            addingItemIndex++;
        }

        // The collected ids are sent as a JSON array string in the list parameter.
        var arr = new Boomlagoon.JSON.JSONArray();

        foreach (string orderNumber in bonusesIdsList)
	    {
            arr.Add(new Boomlagoon.JSON.JSONValue(orderNumber));
	    }

        string bonuses = arr.ToString();
        
        Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();

        paramsDictionary.Add("list", bonuses);

        result = string.Empty;

        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.SaveBonusesRequest, true, answer => { result = answer; }, paramsDictionary));

        NewSaveManager.SaveGameInfosByEvents();

        _bonusCheckingInProgress = false;
    }

    /// <summary>
    /// Loads premium item prices first and then sale actions, in sequence.
    /// </summary>
    public IEnumerator LoadExtraInfo()
    {
        yield return StartCoroutine(LoadBuyItemsBalance());
        yield return StartCoroutine(LoadSaleActionsBalance());
    }

    /// <summary>
    /// Reads the premium shop list and appends entries to popcornCostBalance until it holds five.
    /// The list is not cleared first, so entries already present count toward the five: with three
    /// present, only two more are added. Count comes from the first inner element, and a null parse
    /// result ends without changes.
    /// </summary>
    private IEnumerator LoadBuyItemsBalance()
    {
        var result = string.Empty;

        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadPremiumRequest, true, answer => { result = answer; }));

        var node = SimpleJSON.JSON.Parse(result);
        Debug.Log("LoadBuyItemsBalance: " + result);

        if (node == null)
        {
            yield break;
        }

        foreach (SimpleJSON.JSONNode item in node.AsArray)
        {
            if (GlobalVars.Instance.popcornCostBalance.Count >= 5)
            {
                // only five items in pop-up
                break;
            }

            var balance = new PremiumCost();
            balance.Alias = item["type"].Value;
            balance.Cost = (float)item["price"].AsFloat;
            balance.Count = item["inner"][0]["count"].AsInt;
            balance.ItemId = "" + item["itemId"].Value;
            balance.ItemName = "" + item["title"].Value;

            GlobalVars.Instance.popcornCostBalance.Add(balance);
        }
    }

    /// <summary>
    /// Builds a SaleActionParams for each sale action, appends it to popcornSaleActions, then hands
    /// the list to the sale actions popup. Null or nameless entries are skipped, and so are unknown
    /// types, which are checked only after the common fields are read.
    /// </summary>
    private static IEnumerator LoadSaleActionsBalance()
    {
        var result = string.Empty;

        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadSaleActionsRequest, true, answer => { result = answer; }));

        var node = SimpleJSON.JSON.Parse(result);

        if (node == null)
        {
            yield break;
        }

        foreach (SimpleJSON.JSONNode saleAction in node.AsArray)
        {
            if (saleAction == null || string.IsNullOrEmpty(saleAction["name"]))
            {
                continue;
            }

            var items = saleAction["items"].AsArray;

            var balance = new SaleActionParams();
	        balance.DiscountInPercents = saleAction["boost"].AsInt;
	        balance.TimeToEnd = (float) saleAction["expireIn"].AsFloat;
	        balance.SaleActionType = GetSaleActionType(saleAction);
            balance.PromoId = saleAction["promoId"].AsInt;
            balance.Name = saleAction["name"].Value;

            if (balance.SaleActionType == SaleActionType.Undefined)
            {
                continue;
            }

            // Popcorn sales turn every listed item into a PremiumCost.
            if (balance.SaleActionType == SaleActionType.Popcorn)
            {
                foreach (SimpleJSON.JSONNode jsonItem in items)
                {
                    var item = new PremiumCost();
                    item.Alias = (string) jsonItem["type"];
                    item.Cost = (float) jsonItem["price"].AsFloat;
                    item.Count = jsonItem["inner"][0]["count"].AsInt;
                    item.ItemId = "" + jsonItem["itemId"].Value;
                    item.ItemName = "" + jsonItem["title"].Value;

                    balance.ItemsList.Add(item);
                }
            }
            else if (balance.SaleActionType == SaleActionType.Bundle)
            {
                // Bundles use only the first item. Its inner entries become ItemPackInfo objects,
                // and types not named in the switch keep only ItemType.
                var itemInfo = items[0];

                balance.Price = (float) itemInfo["price"].AsFloat;
                balance.ItemId = itemInfo["itemId"].AsInt;
                balance.ItemName = "" + itemInfo["title"].Value;

                foreach (SimpleJSON.JSONNode innerItem in itemInfo["inner"].AsArray)
                {
                    var item = new ItemPackInfo
                    {
                        ItemType = innerItem["type"].Value,
                    };

                    switch (item.ItemType)
                    {
                        case "decoration":
                            item.ItemId = innerItem["value"].AsInt;
                            item.Count = innerItem["count"].AsInt;
                            break;
                        case "movieMagic":
                            item.Count = innerItem["count"].AsInt;
                            break;
                        case "popcorn":
                            item.Count = innerItem["count"].AsInt;
                            break;
                        case "characterPremium":
                            item.ItemId = innerItem["value"].AsInt;
                            item.Count = innerItem["count"].AsInt;
                            break;
                    }

                    balance.SaleItemsPackList.Add(item);
                }
            }
            else if (balance.SaleActionType == SaleActionType.Subscription)
            {
                // Subscriptions use only the first inner entry of the first item, keeping its type
                // and count.
                balance.Price = (float) items[0]["price"].AsFloat;
                balance.ItemId = items[0]["itemId"].AsInt;
                balance.ItemName = "" + items[0]["title"].Value;

                var itemNode = items[0]["inner"].AsArray[0];
                var item = new ItemPackInfo
                {
                    ItemType = (string) itemNode["type"],
                    Count = itemNode["count"].AsInt
                };

                balance.SaleItemsPackList.Add(item);
            }

            GlobalVars.Instance.popcornSaleActions.Add(balance);
        }

        // The popup receives the whole popcornSaleActions list, not just the actions added in this
        // call.
        GlobalVars.Instance.popUpSaleActionsList.SetParams(GlobalVars.Instance.popcornSaleActions);
    }

	/// <summary>
	/// Maps the type string to SaleActionType. Any other or missing string gives Undefined, which
	/// makes the caller skip the action.
	/// </summary>
	private static SaleActionType GetSaleActionType(SimpleJSON.JSONNode saleAction)
	{
	    switch (saleAction["type"].Value)
		{
		    case "popcorn":
		        return SaleActionType.Popcorn;
		    case "bundle":
                return SaleActionType.Bundle;
		    case "subscription":
                return SaleActionType.Subscription;
		    default:
		        return SaleActionType.Undefined;
		}
	}

	/// <summary>
	/// Stops coroutines running on this component before the application exits.
	/// </summary>
	private void OnApplicationQuit()
	{
		StopAllCoroutines();
	}
}
