/*
 * Fills and drives the main office popup: office level and upgrade button, the released film with
 * the highest dollar take, the player's league tier and reward, and the four studio decoration
 * buttons. ShowMenu stores the tapped MarketingOfficeStage, lets the base popup open, then runs
 * the four fill methods, which read shared game state from GlobalVars. CheckTap routes taps on the
 * popup's buttons; every branch closes this popup before opening the next screen. A multigenre
 * film starts a coroutine that keeps alternating genre icons while the popup stays active.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class PopUpMainOffice : PopUpBase
{
    /// <summary>
    /// Cached TapOnElement of UpgradeBuildingButton, refetched each time building info is
    /// refreshed.
    /// </summary>
    private TapOnElement _upgradeBuildingButton;
    /// <summary>
    /// Stage passed to ShowMenu; its parent holds the Construct used for the upgrade popup and its
    /// officeLvl drives the level text.
    /// </summary>
    private MarketingOfficeStage _marketingOfficeStage;

    public GameObject UpgradeBuildingButton;
    public tk2dTextMesh UpgradeBuildingButtonText;

    public tk2dTextMesh BuildingLevelText;
    public GameObject ExitButton;

    public List<GameObject> TiersList;
    public List<GameObject> GenresList;
    public tk2dTextMesh FilmNameText;
    public tk2dTextMesh FilmDollarsRevenueText;
    public tk2dTextMesh FilmMovieMagicRevenueText;
    public tk2dTextMesh FilmStinkyCheeseText;

    public List<GameObject> LeagueTiersList;
    public tk2dTextMesh LeaguePointsText;
    public tk2dTextMesh LeagueFirstRewardText;
    public tk2dTextMesh LeagueSecondRewardText;
    public tk2dSprite LeagueFirstRewardImage;
    public tk2dSprite LeagueSecondRewardImage;

    public GameObject GoToStrudioDecorerationButton;
    public DecorationButton BackgroundDecorationButton;
    public DecorationButton SkyDecorationButton;
    public DecorationButton GroundDecorationButton;
    public DecorationButton FenceDecorationButton;

    /// <summary>
    /// Each branch plays the accept sound and closes this popup first, so the screen it opens next
    /// is the only one shown.
    /// </summary>
    protected override void CheckTap(GameObject go)
    {
        if (go == ExitButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
        }
        else if (go == UpgradeBuildingButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            // The upgrade popup needs the building itself, which is the Construct on the stage's
            // parent transform.
            var construct = _marketingOfficeStage.transform.parent.GetComponent<Construct>();
            GameUIManager.popUpUpgradeBuilding.SetParams(construct, construct.type);
        }
        else if (go == GoToStrudioDecorerationButton)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            GlobalVars.Instance.popUpAchievements.ShowDecorationsMenu();
        }
        else if (go == BackgroundDecorationButton.gameObject || go == FenceDecorationButton.gameObject ||
                 go == SkyDecorationButton.gameObject || go == GroundDecorationButton.gameObject)
        {
            Messenger<string>.Broadcast("Make a noise", "acceptButton");
            CloseMenu();
            GlobalVars.Instance.popUpAchievements.ShowDecorationsMenu();
            // Background is the fallback; exactly one of the following checks matches, since this
            // branch is entered only for one of the four decoration buttons.
            var type = StudioDecorationType.Background;
            if (go == BackgroundDecorationButton.gameObject)
                type = StudioDecorationType.Background;
            if (go == FenceDecorationButton.gameObject)
                type = StudioDecorationType.Fence;
            if (go == SkyDecorationButton.gameObject)
                type = StudioDecorationType.Sky;
            if (go == GroundDecorationButton.gameObject)
                type = StudioDecorationType.Ground;
            GlobalVars.Instance.popUpAchievements.SelectDecorationPanel.Show(type);
        }
    }
    
    /// <summary>
    /// Restores the normal camera state; deactivating the GameObject also halts any running
    /// SwitchGenres coroutine, as Unity stops coroutines on inactive objects.
    /// </summary>
    public override void CloseMenu()
    {
        GlobalVars.Instance.cameraStates = CameraStates.normal;
        gameObject.SetActive(false);
    }

    public void ShowMenu(MarketingOfficeStage marketingOfficeStage)
    {
        // The tutorial quest is triggered only on the first opening; the flag is saved at once so
        // it is not repeated after a restart.
        if (!GameUIManager.tutorialController.MainOfficeTriggerShowed)
        {
            GameUIManager.tutorialController.StartNextQuest("Trigger Main Office");
            GameUIManager.tutorialController.MainOfficeTriggerShowed = true;
            NewSaveManager.SaveGameInfosByEvents(false);
        }
        
        // Must be stored before the fill methods run, because UpdateBuildingInfo and the upgrade
        // tap read it.
        this._marketingOfficeStage = marketingOfficeStage;
        base.ShowMenu();

        UpdateBuildingInfo();
        SetInfoAboutFilm();
        SetInfoAboutLeague();
        SetButtonsParams();
    }

    /// <summary>
    /// Only decoration types present in ActiveStudioDecorations are touched; a button whose type is
    /// absent keeps its previous state.
    /// </summary>
    private void SetButtonsParams()
    {
        foreach (var decorationId in GlobalVars.Instance.ActiveStudioDecorations)
        {
            // Each entry maps a decoration type to an active decoration id; an id with no balance
            // row falls back to that button's default look.
            var activeDecoration = GlobalVars.Instance.StudioDecorationBalances.FirstOrDefault(d => d.Id == decorationId.Value);
            switch (decorationId.Key)
            {
                case StudioDecorationType.Background:
                    if (activeDecoration != null)
                    {
                        BackgroundDecorationButton.SetActiveDecoration(activeDecoration);
                    }
                    else
                    {
                        BackgroundDecorationButton.InitDefault(StudioDecorationType.Background);
                    }
                    break;
                case StudioDecorationType.Sky:
                    if (activeDecoration != null)
                    {
                        SkyDecorationButton.SetActiveDecoration(activeDecoration);
                    }
                    else
                    {
                        SkyDecorationButton.InitDefault(StudioDecorationType.Sky);
                    }
                    break;
                case StudioDecorationType.Ground:
                    if (activeDecoration != null)
                    {
                        GroundDecorationButton.SetActiveDecoration(activeDecoration);
                    }
                    else
                    {
                        GroundDecorationButton.InitDefault(StudioDecorationType.Ground);
                    }
                    break;
                case StudioDecorationType.Fence:
                    if (activeDecoration != null)
                    {
                        FenceDecorationButton.SetActiveDecoration(activeDecoration);
                    }
                    else
                    {
                        FenceDecorationButton.InitDefault(StudioDecorationType.Fence);
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// Checks whether the next level can be built: for officeLvl 3 it asks about level 4.
    /// </summary>
    private void UpdateBuildingInfo()
    {
        BuildingLevelText.text = _marketingOfficeStage.officeLvl.ToString();

        _upgradeBuildingButton = UpgradeBuildingButton.GetComponent<TapOnElement>();
        if (CheckAvailability.ToBuild(BuildingType.office, _marketingOfficeStage.officeLvl + 1))
        {
            _upgradeBuildingButton.SetActiveTo(true);
            UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_btn_bldings");
        }
        else
        {
            _upgradeBuildingButton.SetActiveTo(false);
            // If level 4 is locked, the row whose UnlockMainOfficeLvl is 4 supplies the studio
            // level to show; no such row means the office is treated as fully upgraded.
            var studioExpParam = GlobalVars.Instance.studioExpBalanceParams.FirstOrDefault(t => t.UnlockMainOfficeLvl == _marketingOfficeStage.officeLvl + 1);
            if (studioExpParam != null)
            {
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_unavailable_btn_mainOffice");
                UpgradeBuildingButtonText.text = UpgradeBuildingButtonText.text.Replace("%StudioOfficeLvlUpgrade%", studioExpParam.StudioLevel.ToString());
            }
            else
            {
                UpgradeBuildingButtonText.text = Utils.FindTextInLocKit("menu_upgrade_maxupgrade_btn");
            }
        }
    }

    /// <summary>
    /// Picks the released film with the largest budgetTaken; because of the &lt;= test, a tie goes
    /// to the later film in the list. With no released films it returns early, leaving the previous
    /// film display unchanged.
    /// </summary>
    private void SetInfoAboutFilm()
    {
        float maxTaken = 0;
        FilmItem film = null;
        foreach (var currentFilm in Utils.GetReleasedFilms())
        {
            if (maxTaken <= currentFilm.budgetTaken)
            {
                maxTaken = currentFilm.budgetTaken;
                film = currentFilm;
            }
        }

        if (film == null)
        {
            return;
        }

        // GenresList and TiersList are indexed by enum value, so the child at index (int)genre or
        // (int)FilmTier is the only one left active.
        if (film.multigenres.Count == 0)
        {
            foreach (GameObject genre in GenresList)
            {
                genre.gameObject.SetActive(GenresList.IndexOf(genre) == (int) film.genre);
            }
        }
        else
        {
            StartCoroutine(SwitchGenres(film));
        }

        foreach (GameObject tier in TiersList)
        {
            tier.gameObject.SetActive(TiersList.IndexOf(tier) == (int) film.FilmTier);
        }

        FilmNameText.text = film.name;

        FilmDollarsRevenueText.text = film.budgetTaken.ToString();
        FilmMovieMagicRevenueText.text = film.movieMagicToTake.ToString();
        FilmStinkyCheeseText.text = film.stinkyRating + "%";
    }

    /// <summary>
    /// Runs until the popup is deactivated or the application quits, swapping between the first and
    /// second genre every three seconds.
    /// </summary>
    IEnumerator SwitchGenres(FilmItem film)
    {
        var timeToSwitch = 0f;
        var firstGenre = true;
        SwitchGenre(film, firstGenre);
        while (true)
        {
            if (timeToSwitch > 3)
            {
                timeToSwitch = 0;
                firstGenre = !firstGenre;
                SwitchGenre(film, firstGenre);
            }
            timeToSwitch += Time.deltaTime;
            yield return 0;
        }
    }

    private void SwitchGenre(FilmItem film, bool firstGenre)
    {
        // Reads the first two multigenre entries, so a multigenre film is expected to list at
        // least two genres.
        var genre = firstGenre ? film.multigenres[0] : film.multigenres[1];
        foreach (GameObject multigenre in GenresList)
        {
            multigenre.gameObject.SetActive(GenresList.IndexOf(multigenre) == (int)genre);
        }
    }

    /// <summary>
    /// A league or position of 0 is shown as league 1, place 1, so a player not yet ranked still
    /// sees a tier and a reward.
    /// </summary>
    private void SetInfoAboutLeague()
    {
        int leagueNumber = GlobalVars.Instance.playerChartPositionComponent.League;
        int leaguePosition = GlobalVars.Instance.playerChartPositionComponent.Position;
        int playerPoints = GlobalVars.Instance.playerChartPositionComponent.Points;
        if (leagueNumber == 0)
        {
            leagueNumber = 1;
        }
        if (leaguePosition == 0)
        {
            leaguePosition = 1;
        }

        foreach (GameObject type in LeagueTiersList)
        {
            // LeagueTiersList is ordered from league 1, so index 0 matches league 1.
            type.gameObject.SetActive(LeagueTiersList.IndexOf(type) + 1 == leagueNumber);
        }
        LeaguePointsText.text = playerPoints.ToString();

        // First throws when no balance row covers this league and place, so the balance table must
        // cover every reachable combination.
        RatingLeagueRewardParams leagueRewardParams =
            GlobalVars.Instance.ratingLeagueRewardBalanceParams.First(
                t => t.LeagueNumber == leagueNumber && t.RatingPlaceMin <= leaguePosition && t.RatingPlaceMax >= leaguePosition);
        ObscuredInt firstReward = leagueRewardParams.RewardOneAmount;
        int secondReward = (ObscuredInt) leagueRewardParams.RewardTwoCount > 0
            ? (int) leagueRewardParams.RewardTwoAmount.GetDecryptedValue()
            : 0;
        int thirdReward = (ObscuredInt)leagueRewardParams.RewardThreeCount > 0 ? (int)leagueRewardParams.RewardThreeAmount.GetDecryptedValue() : 0;
        LeagueFirstRewardText.text = firstReward.ToString();
        // Re-enabled each time because a previous opening may have hidden the second slot.
        LeagueSecondRewardText.gameObject.SetActive(true);
        LeagueSecondRewardImage.gameObject.SetActive(true);
        // The second slot shows one reward: movie magic takes precedence over popcorn, and it is
        // hidden when both amounts are zero.
        if (secondReward > 0)
        {
            LeagueSecondRewardImage.SetSprite("mm_icn");
            LeagueSecondRewardText.text = secondReward.ToString();
        }
        else if (thirdReward > 0)
        {
            LeagueSecondRewardImage.SetSprite("popcorn");
            LeagueSecondRewardText.text = thirdReward.ToString();
        }
        else
        {
            LeagueSecondRewardText.gameObject.SetActive(false);
            LeagueSecondRewardImage.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stops the endless genre coroutine when the application shuts down.
    /// </summary>
    void OnApplicationQuit()
    {
        StopAllCoroutines();
    }
}
