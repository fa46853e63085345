/*
 * Popup that explains the daily rewards for the player's chart place and league. ShowMenu opens
 * it, puts the camera into menu state, and either shows the no-place view or fills the reward
 * planes and next-tier text from GlobalVars' ratingLeagueRewardBalanceParams. Each lookup takes
 * the first row whose place range holds the rating and whose league matches, and falls back to row
 * 0 when none does. Tapping the exit button or the popup closes it, and the tap handler is
 * registered only while the object is enabled. GivePlayerRewards grants the matching row's
 * currency amounts using the stored place and league fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpInfoAboutDailyRewards : MonoBehaviour
{
    private int _ratingPlace;
    private int _currentLeagueLevel;
    public GameObject DollarReward;
    public GameObject MovieMagicReward;
    public GameObject PopcornReward;
    public GameObject ExitButton;
    public GameObject RewardsInfoMenu;
    public GameObject InfoMenu;
    public GameObject NoPlaceMenu;
    public tk2dTextMesh NextLevelTierText;
    /// <summary>
    /// Planes are filled from index 0, so there must be at least as many as the rewards a row can
    /// show, which is up to three.
    /// </summary>
    public List<DailyRewardInfoPlane> RewardInfoPlanes; 

    private void OnEnable()
    {
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    private void OnDisable()
    {
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    private void CheckTap(GameObject go)
    {
        // A tap on the exit button or on the popup's own object closes it.
        if (go == ExitButton ||
            go == gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // With the info or no-place view up, only the popup closes, and when it was shown
            // outside the chart (at the start) the camera is free again. Otherwise the global films
            // chart is closed as well.
            if (InfoMenu.activeInHierarchy || NoPlaceMenu.activeInHierarchy)
            {
                gameObject.SetActive(false);
                if (!GlobalVars.Instance.popUpGlobalFilmsChart.gameObject.activeSelf)
                {
                    GlobalVars.Instance.cameraStates = CameraStates.normal;
                }
            }
            else
            {
                gameObject.SetActive(false);
                GlobalVars.Instance.popUpGlobalFilmsChart.CloseMenu();
            }
        }
    }
    public void ShowMenu(int currentRating, int currentLeagueLevel)
    {
        gameObject.SetActive(true);
        GlobalVars.Instance.cameraStates = CameraStates.menu;
        // League 0 is shown as league 1.
        if (currentLeagueLevel == 0)
        {
            currentLeagueLevel = 1;
        }
        // Rating 0 means the player has no chart place, so only the no-place view is shown and the
        // reward lookups are skipped.
        if (currentRating == 0)
        {
            NoPlaceMenu.SetActive(true);
            InfoMenu.SetActive(false);
            RewardsInfoMenu.SetActive(false);
        }
        else
        {
            NoPlaceMenu.SetActive(false);
            InfoMenu.SetActive(true);
            RewardsInfoMenu.SetActive(true);
            UpdateRewardsInfo(currentRating, currentLeagueLevel);
            UpdateNextTierInfo(currentRating, currentLeagueLevel);
        }
    }

    private void UpdateRewardsInfo(int currentRating, int currentLeagueLevel)
    {
        // This stays 0 when no row matches, so the first row is shown in that case.
        int i = 0;
        foreach (RatingLeagueRewardParams row in GlobalVars.Instance.ratingLeagueRewardBalanceParams.Where(row => (currentRating <= row.RatingPlaceMax) &&
                                                                                                                  (currentRating >= row.RatingPlaceMin) &&
                                                                                                                  (row.LeagueNumber == currentLeagueLevel)))
        {
            i = GlobalVars.Instance.ratingLeagueRewardBalanceParams.IndexOf(row);
            break;
        }

        var leagueI = GlobalVars.Instance.ratingLeagueRewardBalanceParams[i];

        var counter = 0;
        // Only rewards with a positive count take a plane, packed in order. For example, counts 1,
        // 0, 2 put dollars in plane 0 and popcorn in plane 1, and planes 2 onward are cleared.
        if (leagueI.RewardOneCount > 0)
        {
            RewardInfoPlanes[counter].SetParams(DollarReward, leagueI.RewardOneAmount, string.Empty, RarityLevel.none);
            counter++;
        }

        if (leagueI.RewardTwoCount > 0)
        {
            RewardInfoPlanes[counter].SetParams(MovieMagicReward, leagueI.RewardTwoAmount, string.Empty, RarityLevel.none);
            counter++;
        }

        if (leagueI.RewardThreeCount > 0)
        {
            RewardInfoPlanes[counter].SetParams(PopcornReward, leagueI.RewardThreeAmount, string.Empty, RarityLevel.none);
            counter++;
        }

        for (int num = counter; num < RewardInfoPlanes.Count; num++)
        {
            RewardInfoPlanes[num].Clear();
        }
    }

    private void UpdateNextTierInfo(int currentRating, int currentLeagueLevel)
    {
        // Places 1 to 3 get a fixed text with no range in it.
        if (currentRating <= 3)
        {
            NextLevelTierText.text = Utils.FindTextInLocKit("festival_reward_places_first");
        }
        else
        {
            NextLevelTierText.text = Utils.FindTextInLocKit("festival_reward_places");

            // This is the same lookup as in UpdateRewardsInfo. The template text must hold the
            // %ratingPlaceMin% and %ratingPlaceMax% placeholders for the range to appear.
            int i = 0;
            foreach (RatingLeagueRewardParams row in GlobalVars.Instance.ratingLeagueRewardBalanceParams.Where(row => (currentRating <= row.RatingPlaceMax) &&
                                                                                                                      (currentRating >= row.RatingPlaceMin) &&
                                                                                                                      (row.LeagueNumber == currentLeagueLevel)))
            {
                i = GlobalVars.Instance.ratingLeagueRewardBalanceParams.IndexOf(row);
                break;
            }

            // The row just before the matched one is taken as the next tier, so list order decides
            // which tier counts as next; the first row, with none before it, names its own range.
            var leagueII = GlobalVars.Instance.ratingLeagueRewardBalanceParams[Math.Max(i - 1, 0)];
            NextLevelTierText.text = NextLevelTierText.text.Replace("%ratingPlaceMin%", leagueII.RatingPlaceMin.ToString());
            NextLevelTierText.text = NextLevelTierText.text.Replace("%ratingPlaceMax%", leagueII.RatingPlaceMax.ToString());
        }
    }


    /// <summary>
    /// Builds a localization key from the rarity's enum name; for example, RarityLevel.none gives
    /// "festival_reward_none_item". The next two methods differ only in the suffix.
    /// </summary>
    string GetItemTextCode(RarityLevel rarity)
    {
        return "festival_reward_" + rarity + "_item";
    }

    string GetDecorationTextCode(RarityLevel rarity)
    {
        return "festival_reward_" + rarity + "_decor";
    }

    string GetMarketingCardTextCode(RarityLevel rarity)
    {
        return "festival_reward_" + rarity + "_pr";
    }

    void GivePlayerRewards()
    {
        // Reads _ratingPlace and _currentLeagueLevel instead of parameters, so both must hold the
        // place and league before this runs; when nothing matches, row 0 is used.
        int i = 0;
        foreach (RatingLeagueRewardParams row in GlobalVars.Instance.ratingLeagueRewardBalanceParams.Where(row => (_ratingPlace <= row.RatingPlaceMax) &&
                                                                                                                  (_ratingPlace >= row.RatingPlaceMin) &&
                                                                                                                  (row.LeagueNumber == _currentLeagueLevel)))
        {
            i = GlobalVars.Instance.ratingLeagueRewardBalanceParams.IndexOf(row);
            break;
        }

        var leagueI = GlobalVars.Instance.ratingLeagueRewardBalanceParams[i];

        int dollarsRewarded = 0, moviemagicRewarded = 0, starsRewarded = 0;
        // Any nonzero count grants that reward's amount, and a reward that is not granted is
        // reported as 0.
        if (leagueI.RewardOneCount != 0)
        {
            dollarsRewarded = leagueI.RewardOneAmount;
            Utils.ChangeMoney(dollarsRewarded);
        }

        if (leagueI.RewardTwoCount != 0)
        {
            moviemagicRewarded = leagueI.RewardTwoAmount;
            Utils.ChangeMovieMagic(moviemagicRewarded);
        }

        if (leagueI.RewardThreeCount != 0)
        {
            starsRewarded = leagueI.RewardThreeAmount;
            Utils.ChangeStars(starsRewarded);
        }
        // The arguments go in the order dollars, stars, movie magic, which is not the order the
        // rewards were granted.
        AnalyticsManager.Instance.LeaderboardRankAwardReceive(dollarsRewarded, starsRewarded, moviemagicRewarded);
    }
}
