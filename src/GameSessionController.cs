/*
 * Keeps the player's local identity in Unity prefs and runs the server handshake as coroutines.
 * That identity is a login, a password held in ObscuredPrefs, per-network ids and a pending studio
 * to visit. CheckAppVersion, CreateGameAccount and CreateSession each send one request through
 * Coroutiner and wait for the answer, which a closure captures. Each then parses the answer with
 * SimpleJSON and shows the system popup when it cannot use it. CreateSession reads the login from
 * prefs, so an account with no login (IsAccountNew) needs CreateGameAccount first. CreateSession
 * then fills the static session id, hash and studio name, and HashTableToHash signs a parameter
 * set with the stored password.
 */
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using CodeStage.AntiCheat.Storage;
using SimpleJSON;
using UnityEngine;

public static class GameSessionController
{	
	public static bool NeedToUpdateApp
	{
		get;
		set;
	}

	private const string AppVersion = "1.0.7.0.9";
	private static string _sessionId = string.Empty;
	public static string SessionId
	{
		get
		{
			return _sessionId;
		}
	}

	private static string _hash = string.Empty;
	public static string Hash
	{
		get
		{
			return _hash;
		}
	}
	
	private static string playerIdField = "player_id";
	
	private static string playerNameField = "player_account";
	public static string Login
	{
		get
		{
			return PlayerPrefs.GetString(playerNameField);
		}
	}

	private static string playerPasswordField = "player_password";
	public static string Password
	{
		get
		{
			return GetStoredPassword();
		}
	}

	/// <summary>
	/// On first read, a password still held in plain PlayerPrefs is moved into ObscuredPrefs, and
	/// the plain key is deleted and saved. Later reads come from ObscuredPrefs alone. Both Password
	/// and HashTableToHash get their value here.
	/// </summary>
	private static string GetStoredPassword()
	{
		if (PlayerPrefs.HasKey(playerPasswordField))
		{
			ObscuredPrefs.SetString(playerPasswordField, PlayerPrefs.GetString(playerPasswordField));
			PlayerPrefs.DeleteKey(playerPasswordField);
			PlayerPrefs.Save();
		}
		return ObscuredPrefs.GetString(playerPasswordField);
	}

	private static string playerVkIdField = "player_vkId"; 
	public static string VkId
	{
		get
		{
			return PlayerPrefs.GetString(playerVkIdField);
		}
	}

	private static string playerOkIdField = "player_okId";
	public static string OdnoklassnikiId
	{
		get
		{
			return PlayerPrefs.GetString(playerOkIdField);
		}
	}

	private static string playerFbIdField = "player_fbId";
	public static string FacebookId
	{
		get
		{
			return PlayerPrefs.GetString(playerFbIdField);
		}
	}

	private static string playerMailRuIdField = "player_mailRuId";
	public static string MailRuId
	{
		get
		{
			return PlayerPrefs.GetString(playerMailRuIdField);
		}
	}

	private static string playerKongregateIdField = "player_kongregateId";
	public static string KongregateId
	{
		get
		{
			return PlayerPrefs.GetString(playerKongregateIdField);
		}
	}

	private static string playerAndroidIdField = "player_androidId";
	public static string AndroidId
	{
		get
		{
			return PlayerPrefs.GetString(playerAndroidIdField);
		}
	}

	private static string userIdToVisitField = "userIdToVisit";

	public static string StudioName
	{
		get;
		private set;
	}
	
	public static void SetNewStudioName(string newStudioname)
	{
		StudioName = newStudioname;
	}

	/// <summary>
	/// An account counts as new when the stored login is missing or empty; the password is not
	/// checked at all.
	/// </summary>
	public static bool IsAccountNew()
	{
		if (string.IsNullOrEmpty(PlayerPrefs.GetString(playerNameField)))
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// A visit is pending while the key exists, even if its value is empty; CreateSession then
	/// sends withoutSave.
	/// </summary>
	public static bool IsVisitingAnotherStudio()
	{
		return PlayerPrefs.HasKey(userIdToVisitField);
	}

	public static void DeleteUserIdToVisit()
	{
		PlayerPrefs.DeleteKey(userIdToVisitField);
	}

	public static string UserIdToVisit
	{
		get
		{
			return PlayerPrefs.GetString(userIdToVisitField);
		}
		private set
		{
			PlayerPrefs.SetString(userIdToVisitField, value);
		}
	}

	public enum VisitStudioInitiativeSource
	{
		DailyChartMenu,
		GlobalChartMenu,
		GuildMenu,
		Dirigible,
		Stand,
		StandLeft,
		StandRight,
		FriendPlane
	}

	/// <summary>
	/// A request to visit your own id is ignored. Otherwise a confirmation popup is shown, and only
	/// on confirm is the target stored and the game reloaded. The next session then runs in visit
	/// mode until DeleteUserIdToVisit removes the key.
	/// </summary>
	public static void VisitUser(string userIdToVisit, VisitStudioInitiativeSource source)
	{
		if (userIdToVisit == GlobalVars.Instance.SocialNetworkConnector.PlayerId)
		{
			return;
		}

		GlobalVars.Instance.popUpMessage.ShowMenu("visit_go_body", "visit_go_btn", delegate()
        {
			AnalyticsManager.Instance.VisitStudio(userIdToVisit, source);
			UserIdToVisit = userIdToVisit;
			Utils.ReloadGame();
        }, true, true);
	}
	
	public static void SaveVkId(string vkId)
	{
		PlayerPrefs.SetString(playerVkIdField, vkId);
		PlayerPrefs.Save();
	}

	public static void SaveOkId(string okId)
	{
		PlayerPrefs.SetString(playerOkIdField, okId);
		PlayerPrefs.Save();
	}

	public static void SaveFbId(string fbId)
	{
		PlayerPrefs.SetString(playerFbIdField, fbId);
		PlayerPrefs.Save();
	}

	public static void SaveMailRuId(string mailRuId)
	{
		PlayerPrefs.SetString(playerMailRuIdField, mailRuId);
		PlayerPrefs.Save();
	}

	public static void SaveKongregateId(string kongregateId)
	{
		PlayerPrefs.SetString(playerKongregateIdField, kongregateId);
		PlayerPrefs.Save();
	}

	public static void SaveAndroidId(string androidId)
	{
		PlayerPrefs.SetString(playerAndroidIdField, androidId);
		PlayerPrefs.Save();
	}
	
	public static void SaveLoginAndPassword(string login, string password)
	{
		PlayerPrefs.SetString(playerNameField, login);
		// The plain-prefs key is removed first so that GetStoredPassword cannot later migrate a
		// stale value over the new password.
		PlayerPrefs.DeleteKey(playerPasswordField);
		ObscuredPrefs.SetString(playerPasswordField, password);
		PlayerPrefs.Save();
	}
	
	/// <summary>
	/// Removes the plain and obscured password along with every other key this class writes, so
	/// IsAccountNew returns true afterwards.
	/// </summary>
	public static void ClearData()
	{
		PlayerPrefs.DeleteKey(playerNameField);
		PlayerPrefs.DeleteKey(playerPasswordField);
		ObscuredPrefs.DeleteKey(playerPasswordField);
		PlayerPrefs.DeleteKey(playerIdField);
		PlayerPrefs.DeleteKey(playerVkIdField);
		PlayerPrefs.DeleteKey(playerOkIdField);
		PlayerPrefs.DeleteKey(playerFbIdField);
		PlayerPrefs.DeleteKey(playerMailRuIdField);
		PlayerPrefs.DeleteKey(playerKongregateIdField);
		PlayerPrefs.DeleteKey(playerAndroidIdField);
		PlayerPrefs.DeleteKey(userIdToVisitField);
		PlayerPrefs.Save();
	}

	public static IEnumerator CheckAppVersion()
	{
		// result stays empty unless the request callback fires before the yield completes.
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.AppVersionRequest, false, delegate (string answer) 
		{
			result = answer;
		}, string.Empty, null));

		JSONNode node = JSON.Parse(result);
		try 
		{
			// A reply without result.versions is treated as a server error and shows the system
			// popup instead of changing NeedToUpdateApp.
			if (node != null && node["result"] != null && node["result"]["versions"] != null)
			{
				// Assumes an update is needed until a listed version equals AppVersion exactly.
				// For example, a list holding only a different version string leaves
				// NeedToUpdateApp true.
				NeedToUpdateApp = true;
				JSONArray versions = node["result"]["versions"].AsArray;
				foreach(JSONNode version in versions)
				{
					if (AppVersion != version.Value)
					{
						continue;
					}
					NeedToUpdateApp = false;
					break;
				}
			}
			else 
			{
				GlobalVars.Instance.popUpSystemMessages.Show(true);
				Debug.LogErrorFormat("Unexpected response('{0}') from server while trying to CheckAppVersion.", result);
			}
		}
		catch(Exception exception)
		{
			Debug.LogErrorFormat("Unexpected Exception. response('{0}') from server while trying to CheckAppVersion. Exception: {1} ", result, exception);
			GlobalVars.Instance.popUpSystemMessages.Show(true);
		}
	}

	public static IEnumerator CreateGameAccount()
	{
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.CreateGameAccountRequest, false, delegate(string answer)
		{
			result = answer;
		}, null, null));
		JSONNode node = JSON.Parse(result);
		// Only a null parse counts as failure; a reply that lacks username or password still
		// writes whatever the node returns for them.
		if (node == null)
		{
			Debug.LogErrorFormat("Unexpected response('{0}') from server while trying to CreateGameAccount.", result);
			GlobalVars.Instance.popUpSystemMessages.Show(true);
			yield break;
		}
		PlayerPrefs.SetString(playerNameField, node["username"]);
		// Clears any plain-prefs password so the obscured value written next is the one
		// GetStoredPassword returns.
		PlayerPrefs.DeleteKey(playerPasswordField);
		ObscuredPrefs.SetString(playerPasswordField, node["password"]);
	}
	
	public static IEnumerator CreateSession()
	{
		Dictionary<string, string> paramsDictionary = new Dictionary<string, string>();
		paramsDictionary.Add("username", PlayerPrefs.GetString(playerNameField));
		// On the web player the current local time is appended, so the device id differs on every
		// session there; elsewhere it is the bare device identifier.
		string deviceId = SystemInfo.deviceUniqueIdentifier + (Application.isWebPlayer ? DateTime.Now.ToString() : string.Empty);
		paramsDictionary.Add("deviceId", deviceId);
		if(IsVisitingAnotherStudio ()){
			paramsDictionary.Add("withoutSave", "1");
		}
		
		Debug.Log ("username=" + PlayerPrefs.GetString(playerNameField));
		Debug.Log ("deviceId=" + deviceId);
		
		string result = string.Empty;
		yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.CreateGameSessionRequest, false, delegate(string answer)
		{
			result = answer;
		}, paramsDictionary, null));
		JSONNode node = JSON.Parse(result);
		if (node == null)
		{
			Debug.LogErrorFormat("Unexpected response('{0}') from server while trying to CreateSession.", result);
			GlobalVars.Instance.popUpSystemMessages.Show(true);
			yield break;
		}
		// SessionId and Hash expose these values to the rest of the game. StudioName is
		// overwritten here, replacing any value set earlier through SetNewStudioName.
		_sessionId = node["id"];
		StudioName = node["studioName"].Value;
		GlobalVars.Instance.TimeToEndOfDay = node["endOfDay"].AsInt;
		GlobalVars.Instance.TimeToEndOfSubscription = node["endOfSubscription"].AsInt;
        // Started without being awaited, after the end-of-day and subscription times have been
        // stored.
        Coroutiner.StartCoroutine(Utils.ChangeDailyQuestTimeCoroutine());
		_hash = node["hash"];
		GlobalVars.Instance.DailyLoginDayNumber = node["daysInARow"].AsInt;
		
		Debug.Log ("session created");
	}
	
	/// <summary>
	/// Builds a request signature. Entries are copied into a SortedDictionary, so the values are
	/// joined in key order of the default string comparer, with no separators and with the keys
	/// left out. The stored password is appended, and the result is hashed with SHA-1. Example:
	/// {b:"2", a:"1"} with password p hashes "12p". Two keys with the same ToString text make Add
	/// throw.
	/// </summary>
	public static string HashTableToHash(Hashtable hTable)
	{
		string paramString = string.Empty;
		SortedDictionary<string, string> sortedDictionary = new SortedDictionary<string, string>();
		foreach (DictionaryEntry d in hTable)
		{
			sortedDictionary.Add(d.Key.ToString(), d.Value.ToString());
		}
		
		foreach(KeyValuePair<string, string> pair in sortedDictionary)
		{
			paramString += pair.Value;
		}
		
		paramString += GetStoredPassword();		
		string hash = string.Empty;
		hash = sha1(paramString);
		return hash;		
	}
	
	/// <summary>
	/// Hashes the UTF-8 bytes of the input and renders each byte as two lowercase hex digits,
	/// giving a 40-character string.
	/// </summary>
	private static string sha1(string input)
	{
		byte[] hash;
		using (SHA1CryptoServiceProvider sha1 = new SHA1CryptoServiceProvider())
		{
			hash = sha1.ComputeHash(Encoding.UTF8.GetBytes(input));
		}
		
		StringBuilder sb = new StringBuilder();
		foreach (byte b in hash)
		{
			sb.AppendFormat("{0:x2}", b);
		}
		return sb.ToString();
	}
}
