/*
 * Shows the player's daily chart position and league badge, and checks whether a daily rating
 * reward is due. Update runs two timers once save data has loaded. One refreshes position, points
 * and league every 60 seconds through ForceUpdate. The other polls reward status every 600 seconds
 * through UpdateDaylyReward. When a reward is pending, SentRequestForDailyRatingReward posts the
 * bonus list built by GetRewards and opens the reward popup. The position and league for that
 * reward are passed through GlobalVars.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using SimpleJSON;
using UnityEngine;

public class PlayerChartPositionComponent : MonoBehaviour
{
    public tk2dTextMesh PositionText;
    public GameObject CommonImage;
    public List<GameObject> LeagueImagesList;
    /// <summary>
    /// Starts at the 60-second threshold, so the first frame after game data loads pushes it past
    /// 60 and the chart is fetched at once.
    /// </summary>
    private float _timeFromLastUpdate = 60f;
    /// <summary>
    /// Starts at the 600-second threshold for the same reason, so the first reward check happens on
    /// the first frame after loading.
    /// </summary>
    private float _timeFromLastUpdateDaylyReward = 600f;
    private bool _needUpdate;

    public int League { get; private set; }
    public int Position { get; private set; }
    public int Points { get; private set; }
    void Start()
    {
        PositionText.text = string.Empty;
        HideAllImages();
        CommonImage.SetActive(true);
    }

    void Update ()
    {
        // Neither timer advances until save data is loaded, so no request is sent before then.
        if (!NewSaveManager.GameDataWasLoaded)
        {
            return;
        }
        _timeFromLastUpdate += Time.deltaTime;
        _timeFromLastUpdateDaylyReward += Time.deltaTime;
        if (_timeFromLastUpdate > 60f)
        {
            ForceUpdate();
        }
        if (_timeFromLastUpdateDaylyReward > 600f)
        {
            UpdateDaylyReward();
        }
    }

    /// <summary>
    /// Sends two requests one after the other and reuses one result string. The daily chart answer
    /// fills Position and Points, then the league answer fills League and picks the badge.
    /// </summary>
    private IEnumerator GetMyDailyChartInfo()
    {
        string result = string.Empty;
        const bool isShowLoading = true;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadMyDailyChartInfoRequest, isShowLoading, (answer) => result = answer));
        JSONNode node = JSON.Parse(result);
        Position = node["position"].AsInt;
        Points = node["points"].AsInt;
        // A position of zero or less leaves the text blank instead of showing "0".
        PositionText.text = Position > 0 ? Position.ToString() : string.Empty;

        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadMyLeagueChartInfoRequest, isShowLoading, (answer) => result = answer));
        node = JSON.Parse(result);
        League = node["leagueLevel"].AsInt;
        // Everything is hidden first, so only one badge is visible afterwards.
        HideAllImages();
        if (League>0)
        {
            // League levels are 1-based, so League 2 shows element 1 of LeagueImagesList.
            LeagueImagesList[League - 1].SetActive(true);
        }
        else
        {
            CommonImage.SetActive(true);
        }

        AnalyticsManager.Instance.SetLeagueLevel(League);
    }

    public void ForceUpdate()
    {
        Coroutiner.StartCoroutine(GetMyDailyChartInfo());
        // The timer resets as soon as the coroutine starts, not when its requests finish.
        _timeFromLastUpdate = 0;
    }

    private void HideAllImages()
    {
        CommonImage.SetActive(false);
        foreach (var item in LeagueImagesList)
        {
            item.SetActive(false);
        }
    }


    private void UpdateDaylyReward()
    {
        Coroutiner.StartCoroutine(GetMyDailyRewardChartInfo());
        _timeFromLastUpdateDaylyReward = 0;
    }

    /// <summary>
    /// Stores the reported position and previous league in GlobalVars so the grant request and
    /// popup can read them later. It then updates NeedToTakeDailyRatingReward from the hasAward
    /// flag.
    /// </summary>
    private IEnumerator GetMyDailyRewardChartInfo()
    {
        string result = string.Empty;
        const bool isShowLoading = true;
        yield return Coroutiner.StartCoroutine(Utils.SendGetRequest(Constants.RequestsParts.LoadMyDailyRewardInfoRequest, isShowLoading, (answer) => result = answer));
        JSONNode node = JSON.Parse(result);
        int hasReward = node["hasAward"].AsInt;
        int position = node["position"].AsInt;
        int league = node["previousLeagueLevel"].AsInt;
        GlobalVars.Instance.PlayerPositionToGetReward = position;
        GlobalVars.Instance.PlayerLeagueToGetReward = league;
        
        // A reward is pending when hasAward is 0 and a position exists. The grant request starts
        // only if the flag was not already set, so later 600-second polls don't send it again. If
        // hasAward is 0 and position is 0, the flag is left as it was.
        if (hasReward == 0 && position != 0)
        {
            if (!GlobalVars.Instance.NeedToTakeDailyRatingReward)
            {
                Coroutiner.StartCoroutine(SentRequestForDailyRatingReward());
            }
            GlobalVars.Instance.NeedToTakeDailyRatingReward = true;
        }
        else if (hasReward == 1)
        {
            GlobalVars.Instance.NeedToTakeDailyRatingReward = false;
        }
    }
    
    /// <summary>
    /// Posts a bonus with placeholder title and body keys and the reward list from GetRewards. The
    /// popup opens with the stored position and league whatever the answer is, because the answer
    /// is only logged.
    /// </summary>
    private IEnumerator SentRequestForDailyRatingReward()
    {
        var result = string.Empty;
        var parameters = new Dictionary<string, string>
        {
            {"title", "%league_reward_title%"},
            {"body", "%league_reward_body%"},
            {"inner", GetRewards(GlobalVars.Instance.PlayerPositionToGetReward, GlobalVars.Instance.PlayerLeagueToGetReward)}, 
        };
        const bool isShowLoading = true;
        yield return Coroutiner.StartCoroutine(Utils.SendPostRequest(Constants.RequestsParts.AddBonusesRequest, isShowLoading, (answer) => result = answer, parameters));
        Debug.Log("Reward result: " + result);
        GlobalVars.Instance.popUpInfoAboutDailyRewards.ShowMenu(GlobalVars.Instance.PlayerPositionToGetReward, GlobalVars.Instance.PlayerLeagueToGetReward);
    }

    /// <summary>
    /// Takes the first balance entry whose place range contains currentRating and whose league
    /// matches. If none matches, balanceIndex stays 0 and the first entry is used. The result is a
    /// JSON array with one object per reward kind that has a positive count.
    /// </summary>
    private string GetRewards(int currentRating, int currentLeagueLevel)
    {
        int balanceIndex = 0;
        foreach (var balanceParams in GlobalVars.Instance.ratingLeagueRewardBalanceParams)
        {
            if (currentRating <= balanceParams.RatingPlaceMax && currentRating >= balanceParams.RatingPlaceMin &&
                balanceParams.LeagueNumber == currentLeagueLevel)
            {
                balanceIndex = GlobalVars.Instance.ratingLeagueRewardBalanceParams.IndexOf(balanceParams);
                break;
            }
        }
        var curRatingAward = GlobalVars.Instance.ratingLeagueRewardBalanceParams[balanceIndex];
        // The braces are passed in as format arguments because literal braces in the template
        // would need escaping. Single quotes are later turned into double quotes.
        const string rewardTemplateString = "{0}'type':'{1}','value':'{2}','count':'{3}'{4}";
        List<string> result = new List<string>();
        if (curRatingAward.RewardOneCount > 0)
        {
            // For example, RewardOneAmount 500 gives {"type":"dollar","value":"1","count":"500"}.
            // Here "value" is always 1 and "count" carries the amount.
            result.Add(string.Format(rewardTemplateString, "{", "dollar", 1, curRatingAward.RewardOneAmount, "}").Replace('\'', '"'));
        }
        if (curRatingAward.RewardTwoCount > 0)
        {
            result.Add(string.Format(rewardTemplateString, "{", "movieMagic", 1, curRatingAward.RewardTwoAmount, "}").Replace('\'', '"'));
        }
        if (curRatingAward.RewardThreeCount > 0)
        {
            result.Add(string.Format(rewardTemplateString, "{", "popcorn", 1, curRatingAward.RewardThreeAmount, "}").Replace('\'', '"'));
        }
        string tmp = string.Join(",", result.ToArray());
        // With no rewards the result is "[]".
        return string.Format("[{0}]", tmp);
    }
}
