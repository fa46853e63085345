/*
 * Draws one achievement row and handles claiming its reward. SetParams binds the row to an
 * achievement type and a change callback. CalculateState then reads the unlocked-tier records in
 * GlobalVars to pick the tier to show. It lights stars, fills the name and description from the
 * localization kit, shows either the claim button or a progress bar, and picks an icon. While
 * enabled, the row listens for the global tap message; a tap on its own claim button grants the
 * lowest unclaimed tier's movie magic and popcorn, marks that record claimed, saves, redraws and
 * calls the callback.
 */
using System.Linq;
using UnityEngine;

internal class AchievementPlane : MonoBehaviour
{
    /// <summary>
    /// Set only through SetParams. Every lookup below is keyed on it: balance entry, unlocked
    /// records, localization key, icon and progress getter.
    /// </summary>
    private AchievementType _achievementType;
    public GameObject ImagesList;
    public GameObject Star1, Star2, Star3;
    public GameObject MovieMagicParent, PopcornParent;
    public tk2dTextMesh NameText, DescriptionText;
    public GameObject TakeRewardButton;
    public tk2dUIProgressBar ProgressBar;
    public tk2dTextMesh ProgressBarText;
    public tk2dTextMesh MovieMagicReward, PopcornReward;
    /// <summary>
    /// Recomputed at the start of every CalculateState. It is true when at least one unlocked tier
    /// record of this type still has RewardReceived false.
    /// </summary>
    private bool _isCurrentRewardAvailable;
    /// <summary>
    /// Invoked at the end of each successful claim, without a null check.
    /// </summary>
    private System.Action _onChange;
    /// <summary>
    /// Searches the balance list anew on every access, so each use below repeats the search.
    /// List.Find returns null when no entry has this type, and the member access that follows would
    /// then throw.
    /// </summary>
    AchievementParams CurrentBalanceParams { get { return GlobalVars.Instance.achievementBalanceParams.Find(t => t.AchievementType == _achievementType); } }

    /// <summary>
    /// Icon objects for ChangeImageState. Several types share one icon; GlobalChart serves three
    /// types and Build serves two. FinishedBackground is turned on instead once the achievement is
    /// complete.
    /// </summary>
    public GameObject Comedy, Action, Drama, Romance, Horror, SciFi, Item, Decoration, Delivery, Build, Map, MovieMagic, Dollars, Vfxer,
        Scripter, Cameraman, Director, Actor, Film, GlobalChart, Scenario, Vfx, Research, Friends, FanClubLvl1, FanClubLvl3, StoreLvl1,
        StoreLvl3, Workshop, Hangar, FinishedBackground;
    public bool IsCurrentRewardAvailable { get { return _isCurrentRewardAvailable;} }
    public AchievementType AchievementType { get { return _achievementType; } }

    /// <summary>
    /// Must run before the row can be tapped, because CheckTap calls the stored callback directly.
    /// It also draws the row at once.
    /// </summary>
    public void SetParams(AchievementType achievementType, System.Action onChange)
    {
        _achievementType = achievementType;
        _onChange = onChange;
        CalculateState();
    }

    void OnEnable()
    {
        // Registered only while the object is enabled, so a hidden row ignores taps.
        Messenger<GameObject>.AddListener("Tap on target", CheckTap);
    }

    void OnDisable()
    {
        // Paired with OnEnable so a disabled or destroyed row is no longer called by the
        // messenger.
        Messenger<GameObject>.RemoveListener("Tap on target", CheckTap);
    }

    void CheckTap(GameObject go)
    {
        // Every enabled row receives every tap, so only a tap on this row's own claim button goes
        // on.
        if (go == TakeRewardButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            // Picks the unclaimed record with the lowest decrypted tier. First throws if none
            // exists, but CalculateState shows the button only when one does. Example: tiers 1 and
            // 2 unlocked and unclaimed, so this tap pays tier 1 and the next tap pays tier 2.
            var info = GlobalVars.Instance.AchievementsUnlockedInfos.Where(t => t.AchievementType == _achievementType && !t.RewardReceived)
                                                    .OrderBy(t => t.TierLevelAchieved.GetDecryptedValue()).First();
            var tierlevel = info.TierLevelAchieved;
            // A tier outside 1 to 3 matches no case and grants nothing, yet the record is still
            // marked received below.
            switch (tierlevel)
            {
                case 1:
                    Utils.ChangeMovieMagic(CurrentBalanceParams.RewardMovieMagicTier1);
                    Utils.ChangeStars(CurrentBalanceParams.RewardPopcornTier1);
                    AnalyticsManager.Instance.AchievementRewardCollected(CurrentBalanceParams.RewardMovieMagicTier1, CurrentBalanceParams.RewardPopcornTier1, _achievementType.ToString());
                    break;
                case 2:
                    Utils.ChangeMovieMagic(CurrentBalanceParams.RewardMovieMagicTier2);
                    Utils.ChangeStars(CurrentBalanceParams.RewardPopcornTier2);
                    AnalyticsManager.Instance.AchievementRewardCollected(CurrentBalanceParams.RewardMovieMagicTier2, CurrentBalanceParams.RewardPopcornTier2, _achievementType.ToString());
                    break;
                case 3:
                    Utils.ChangeMovieMagic(CurrentBalanceParams.RewardMovieMagicTier3);
                    Utils.ChangeStars(CurrentBalanceParams.RewardPopcornTier3);
                    AnalyticsManager.Instance.AchievementRewardCollected(CurrentBalanceParams.RewardMovieMagicTier3, CurrentBalanceParams.RewardPopcornTier3, _achievementType.ToString());
                    break;
            }
            // Marking the record before redrawing lets CalculateState move on to the next
            // unclaimed tier, or to the next goal.
            info.RewardReceived = true;
            // Redraws before the broadcast and again after saving, so the row ends up showing
            // whatever the records hold once listeners of getAchievementReward and the save have
            // run.
            CalculateState();
            Messenger.Broadcast("getAchievementReward");
            NewSaveManager.SaveGameInfosByEvents();
            CalculateState();
            // Lets the owner of the row react to the claim, for example by re-sorting or
            // recounting rows.
            _onChange();
        }
    }

    public void CalculateState()
    {
        // The tier whose goal, reward amounts and progress are shown.
        int currentLevel;
        var maxLevel = false;
        _isCurrentRewardAvailable = false;
        // First case: some unlocked tier is still unclaimed. The lowest such tier is shown and the
        // claim button is offered.
        if (GlobalVars.Instance.AchievementsUnlockedInfos.Any(t => t.AchievementType == _achievementType && !t.RewardReceived))
        {
            var currentLevels =
                GlobalVars.Instance.AchievementsUnlockedInfos.Where(
                    t => t.AchievementType == _achievementType && !t.RewardReceived).OrderBy(t => t.TierLevelAchieved.GetDecryptedValue());
            currentLevel = currentLevels.First().TierLevelAchieved;
            _isCurrentRewardAvailable = true;
        }
        else if (GlobalVars.Instance.AchievementsUnlockedInfos.Where(t => t.AchievementType == _achievementType).Count() == 3)
        {
            currentLevel = 3;
            maxLevel = true;
        }
        else
        {
            // Third case: every unlocked tier is claimed and fewer than three exist, so the next
            // tier is shown. Example: only tier 1 unlocked and claimed gives a count of 1,
            // currentLevel 2, and progress measured against Tier2Goal. With no records at all,
            // currentLevel is 1.
            currentLevel = GlobalVars.Instance.AchievementsUnlockedInfos.Where(t => t.AchievementType == _achievementType).Count() + 1;
        }

        // Turns all stars off first, because the branches below only switch stars on.
        ChangeStarState(Star1, false);
        ChangeStarState(Star2, false);
        ChangeStarState(Star3, false);
        ChangeImageState();

        // The localization key is the enum name with its first character lowered. The description
        // key adds "_descr".
        NameText.text = Utils.FindTextInLocKit(Helper.FirstCharToLower(_achievementType.ToString()));
        DescriptionText.text = Utils.FindTextInLocKit(Helper.FirstCharToLower(_achievementType.ToString()) + "_descr");
        // Fills the %param% placeholder with the goal of the shown tier. Any level other than 1 or
        // 2 takes Tier3Goal.
        DescriptionText.text = DescriptionText.text.Replace("%param%", currentLevel == 1 ? CurrentBalanceParams.Tier1Goal.ToString() : (currentLevel == 2 ? CurrentBalanceParams.Tier2Goal.ToString() : CurrentBalanceParams.Tier3Goal.ToString()));

        // Each tier below currentLevel gets a lit star. The star for currentLevel itself is lit
        // only when maxLevel is set, and that happens only with currentLevel 3. Example:
        // currentLevel 2 without maxLevel lights Star1 only.
        if (currentLevel == 1)
        {
            MovieMagicReward.text = CurrentBalanceParams.RewardMovieMagicTier1.ToString();
            PopcornReward.text = CurrentBalanceParams.RewardPopcornTier1.ToString();
            if (maxLevel)
            {
                ChangeStarState(Star1, true);
            }
        }
        if (currentLevel == 2)
        {
            MovieMagicReward.text = CurrentBalanceParams.RewardMovieMagicTier2.ToString();
            PopcornReward.text = CurrentBalanceParams.RewardPopcornTier2.ToString();
            ChangeStarState(Star1, true);
            if (maxLevel)
            {
                ChangeStarState(Star2, true);
            }
        }
        if (currentLevel == 3)
        {
            MovieMagicReward.text = CurrentBalanceParams.RewardMovieMagicTier3.ToString();
            PopcornReward.text = CurrentBalanceParams.RewardPopcornTier3.ToString();
            ChangeStarState(Star1, true);
            ChangeStarState(Star2, true);
            if (maxLevel)
            {
                ChangeStarState(Star3, true);
            }
        }
        // On completion the claim button, progress bar and both reward groups are hidden, and the
        // finished background is shown.
        if (maxLevel)
        {
            TakeRewardButton.SetActive(false);
            ProgressBar.gameObject.SetActive(false);
            MovieMagicParent.SetActive(false);
            PopcornParent.SetActive(false);
            FinishedBackground.SetActive(true);
        }
        else
        {
            // The claim button and the progress bar are mutually exclusive: the bar shows only
            // while nothing is waiting to be claimed.
            TakeRewardButton.SetActive(_isCurrentRewardAvailable);
            ProgressBar.gameObject.SetActive(!_isCurrentRewardAvailable);
        }

        // Runs in both branches. When finished, the hidden bar still gets tier 3 progress written
        // to it.
        ChangeProgressBarValue(currentLevel);
    }

    /// <summary>
    /// Expects the star to have children named "Disabled" and "Enabled". Transform.FindChild
    /// returns null for a missing name, and the gameObject access would then throw.
    /// </summary>
    private void ChangeStarState(GameObject star, bool enableState)
    {
        star.transform.FindChild("Disabled").gameObject.SetActive(!enableState);
        star.transform.FindChild("Enabled").gameObject.SetActive(enableState);
    }

    private void ChangeImageState()
    {
        // Hides every direct child of ImagesList before one icon is switched on, so only the
        // current type's icon stays visible.
        for (var i = 0; i < ImagesList.transform.childCount; i++)
        {
            var child = ImagesList.transform.GetChild(i);
            child.gameObject.SetActive(false);
        }

        // A type with no case here leaves every icon hidden.
        switch (_achievementType)
        {
            case AchievementType.AssembleDecorCommonCount:
                Decoration.SetActive(true);
                break;
            case AchievementType.AssembleDecorRareCount:
                Decoration.SetActive(true);
                break;
            case AchievementType.AssembleDecorUniqueCount:
                Decoration.SetActive(true);
                break;
            case AchievementType.BuildFanClubCount:
                FanClubLvl1.SetActive(true);
                break;
            case AchievementType.BuildHangarCount:
                Hangar.SetActive(true);
                break;
            case AchievementType.BuildStoreCount:
                StoreLvl1.SetActive(true);
                break;
            case AchievementType.BuildWorkshopCount:
                Workshop.SetActive(true);
                break;
            case AchievementType.ClimbGlobalChartPosition:
                GlobalChart.SetActive(true);
                break;
            case AchievementType.ClimbLocalChartPosition:
                GlobalChart.SetActive(true);
                break;
            case AchievementType.FilmShootCount:
                Film.SetActive(true);
                break;
            case AchievementType.GainCommonItemCount:
                Item.SetActive(true);
                break;
            case AchievementType.GainGlobalChartPoints:
                GlobalChart.SetActive(true);
                break;
            case AchievementType.GainRareItemCount:
                Item.SetActive(true);
                break;
            case AchievementType.GainTotalDollarCount:
                Dollars.SetActive(true);
                break;
            case AchievementType.GainTotalMovieMagicCount:
                MovieMagic.SetActive(true);
                break;
            case AchievementType.GainUniqueItemCount:
                Item.SetActive(true);
                break;
            case AchievementType.HaveFriendsNumber:
                Friends.SetActive(true);
                break;
            case AchievementType.LevelUpActor:
                Actor.SetActive(true);
                break;
            case AchievementType.LevelUpCameraman:
                Cameraman.SetActive(true);
                break;
            case AchievementType.LevelUpDirector:
                Director.SetActive(true);
                break;
            case AchievementType.LevelUpScript:
                Scripter.SetActive(true);
                break;
            case AchievementType.LevelUpVfx:
                Vfxer.SetActive(true);
                break;
            case AchievementType.MainOfficeUpgrade:
                Build.SetActive(true);
                break;
            case AchievementType.OpenCityCount:
                Map.SetActive(true);
                break;
            case AchievementType.OrderDeliveryCount:
                Delivery.SetActive(true);
                break;
            case AchievementType.ReleaseActionCount:
                Action.SetActive(true);
                break;
            case AchievementType.ReleaseComedyCount:
                Comedy.SetActive(true);
                break;
            case AchievementType.ReleaseDramaCount:
                Drama.SetActive(true);
                break;
            case AchievementType.ReleaseHorrorCount:
                Horror.SetActive(true);
                break;
            case AchievementType.ReleaseRomanceCount:
                Romance.SetActive(true);
                break;
            case AchievementType.ReleaseSciFiCount:
                SciFi.SetActive(true);
                break;
            case AchievementType.UpgradeFanClub:
                FanClubLvl3.SetActive(true);
                break;
            case AchievementType.UpgradeLabBuilding:
                Research.SetActive(true);
                break;
            case AchievementType.UpgradeScriptBuilding:
                Scenario.SetActive(true);
                break;
            case AchievementType.UpgradeStore:
                StoreLvl3.SetActive(true);
                break;
            case AchievementType.UpgradeTrailerBuilding:
                Build.SetActive(true);
                break;
            case AchievementType.UpgradeVfxBuilding:
                Vfx.SetActive(true);
                break;
        }
    }

    private void ChangeProgressBarValue(int currentLevel)
    {
        // Same tier-to-goal mapping as the description. Example: currentLevel 2 uses Tier2Goal,
        // and 3 or any other value uses Tier3Goal.
        var goalValue = currentLevel == 1 ? CurrentBalanceParams.Tier1Goal : (currentLevel == 2 ? CurrentBalanceParams.Tier2Goal : CurrentBalanceParams.Tier3Goal);
        // Each type reads its live counter from AchievementsManager. A type with no case leaves
        // the bar's text and value as they were.
        switch (_achievementType)
        {
            case AchievementType.AssembleDecorCommonCount:
                SetProgressBarValue(AchievementsManager.Instance.GetAssembleDecorCommonCount(), goalValue);
                break;
            case AchievementType.AssembleDecorRareCount:
                SetProgressBarValue(AchievementsManager.Instance.GetAssembleDecorRareCount(), goalValue);
                break;
            case AchievementType.AssembleDecorUniqueCount:
                SetProgressBarValue(AchievementsManager.Instance.GetAssembleDecorUniqueCount(), goalValue);
                break;
            case AchievementType.BuildFanClubCount:
                SetProgressBarValue(AchievementsManager.Instance.GetBuildFanClubCount(), goalValue);
                break;
            case AchievementType.BuildHangarCount:
                SetProgressBarValue(AchievementsManager.Instance.GetBuildHangarCount(), goalValue);
                break;
            case AchievementType.BuildStoreCount:
                SetProgressBarValue(AchievementsManager.Instance.GetBuildStoreCount(), goalValue);
                break;
            case AchievementType.BuildWorkshopCount:
                SetProgressBarValue(AchievementsManager.Instance.GetBuildWorkshopCount(), goalValue);
                break;
            case AchievementType.ClimbGlobalChartPosition:
                SetProgressBarValue(AchievementsManager.Instance.GetClimbGlobalChartPositionCount(), goalValue);
                break;
            case AchievementType.ClimbLocalChartPosition:
                SetProgressBarValue(AchievementsManager.Instance.GetClimbLocalChartPositionCount(), goalValue);
                break;
            case AchievementType.GainGlobalChartPoints:
                SetProgressBarValue(AchievementsManager.Instance.GetGainGlobalChartPointsCount(), goalValue);
                break;
            case AchievementType.FilmShootCount:
                SetProgressBarValue(AchievementsManager.Instance.GetFilmShootCount(), goalValue);
                break;
            case AchievementType.GainCommonItemCount:
                SetProgressBarValue(AchievementsManager.Instance.GetGainCommonItemCount(), goalValue);
                break;
            case AchievementType.GainUniqueItemCount:
                SetProgressBarValue(AchievementsManager.Instance.GetGainUniqueItemCount(), goalValue);
                break;
            case AchievementType.GainRareItemCount:
                SetProgressBarValue(AchievementsManager.Instance.GetGainRareItemCount(), goalValue);
                break;
            case AchievementType.GainTotalDollarCount:
                SetProgressBarValue(AchievementsManager.Instance.GetGainTotalDollarCount(), goalValue);
                break;
            case AchievementType.GainTotalMovieMagicCount:
                SetProgressBarValue(AchievementsManager.Instance.GetGainTotalMovieMagicCount(), goalValue);
                break;
            case AchievementType.HaveFriendsNumber:
                SetProgressBarValue(AchievementsManager.Instance.GetHaveFriendsNumberCount(), goalValue);
                break;
            case AchievementType.LevelUpActor:
                SetProgressBarValue(AchievementsManager.Instance.GetLevelUpActorCount(), goalValue);
                break;
            case AchievementType.LevelUpCameraman:
                SetProgressBarValue(AchievementsManager.Instance.GetLevelUpCameramanCount(), goalValue);
                break;
            case AchievementType.LevelUpDirector:
                SetProgressBarValue(AchievementsManager.Instance.GetLevelUpDirectorCount(), goalValue);
                break;
            case AchievementType.LevelUpScript:
                SetProgressBarValue(AchievementsManager.Instance.GetLevelUpScriptCount(), goalValue);
                break;
            case AchievementType.LevelUpVfx:
                SetProgressBarValue(AchievementsManager.Instance.GetLevelUpVfxCount(), goalValue);
                break;
            case AchievementType.MainOfficeUpgrade:
                SetProgressBarValue(AchievementsManager.Instance.GetMainOfficeUpgradeCount(), goalValue);
                break;
            case AchievementType.OpenCityCount:
                SetProgressBarValue(AchievementsManager.Instance.GetOpenCityCount(), goalValue);
                break;
            case AchievementType.OrderDeliveryCount:
                SetProgressBarValue(AchievementsManager.Instance.GetOrderDeliveryCount(), goalValue);
                break;
            case AchievementType.ReleaseActionCount:
                SetProgressBarValue(AchievementsManager.Instance.GetReleaseActionCount(), goalValue);
                break;
            case AchievementType.ReleaseComedyCount:
                SetProgressBarValue(AchievementsManager.Instance.GetReleaseComedyCount(), goalValue);
                break;
            case AchievementType.ReleaseDramaCount:
                SetProgressBarValue(AchievementsManager.Instance.GetReleaseDramaCount(), goalValue);
                break;
            case AchievementType.ReleaseHorrorCount:
                SetProgressBarValue(AchievementsManager.Instance.GetReleaseHorrorCount(), goalValue);
                break;
            case AchievementType.ReleaseRomanceCount:
                SetProgressBarValue(AchievementsManager.Instance.GetReleaseRomanceCount(), goalValue);
                break;
            case AchievementType.ReleaseSciFiCount:
                SetProgressBarValue(AchievementsManager.Instance.GetReleaseSciFiCount(), goalValue);
                break;
            case AchievementType.UpgradeFanClub:
                SetProgressBarValue(AchievementsManager.Instance.GetUpgradeFanClubCount(), goalValue);
                break;
            case AchievementType.UpgradeLabBuilding:
                SetProgressBarValue(AchievementsManager.Instance.GetUpgradeLabBuildingCount(), goalValue);
                break;
            case AchievementType.UpgradeScriptBuilding:
                SetProgressBarValue(AchievementsManager.Instance.GetUpgradeScriptBuildingCount(), goalValue);
                break;
            case AchievementType.UpgradeStore:
                SetProgressBarValue(AchievementsManager.Instance.GetUpgradeStoreCount(), goalValue);
                break;
            case AchievementType.UpgradeTrailerBuilding:
                SetProgressBarValue(AchievementsManager.Instance.GetUpgradeTrailerBuildingCount(), goalValue);
                break;
            case AchievementType.UpgradeVfxBuilding:
                SetProgressBarValue(AchievementsManager.Instance.GetUpgradeVfxBuildingCount(), goalValue);
                break;
        }
    }

    private void SetProgressBarValue(int leftValue, int rightValue)
    {
        // Shows raw counts, for example "7 / 10".
        ProgressBarText.text = leftValue + " / " + rightValue;
        // Multiplying by 1.0f forces float division, so 7 and 10 give 0.7 rather than the integer
        // result 0. The value is not clamped, so 12 and 10 give 1.2. A goal of 0 yields Infinity
        // or NaN under float rules rather than an exception.
        ProgressBar.Value = (1.0f*leftValue)/rightValue;
    }
}
