using UnityEngine;

/// <summary>
/// The studio level-up window for one queued level of GlobalVars.StudioLevelsUpList: the new level
/// and its rewards (dollars, movie magic, popcorn, each given when its count is above 0). The
/// rewards are paid when the window closes.
/// </summary>
public class PopUpNewStudioLevel : PopUpBase
{
    public tk2dTextMesh LevelText;
    public GameObject DollarsReward;
    public tk2dTextMesh DollarsRewardText;
    public GameObject MovieMagicReward;
    public tk2dTextMesh MovieMagicRewardText;
    public GameObject PopcornReward;
    public tk2dTextMesh PopcornRewardText;
    public GameObject OkButton;

    private int _level;
    private int _dollars;
    private int _movieMagic;
    private int _popcorn;

    /// <summary>index is the place of the level in GlobalVars.StudioLevelsUpList; it leaves the queue.</summary>
    public void ShowMenu(int index)
    {
        _level = GlobalVars.Instance.StudioLevelsUpList[index];
        GlobalVars.Instance.StudioLevelsUpList.RemoveAt(index);

        StudioExpParams levelParams = GlobalVars.Instance.studioExpBalanceParams.Find(t => (int)t.StudioLevel == _level);
        _dollars = levelParams != null && levelParams.RewardOneCount > 0 ? (int)levelParams.RewardOneAmount : 0;
        _movieMagic = levelParams != null && levelParams.RewardTwoCount > 0 ? (int)levelParams.RewardTwoAmount : 0;
        _popcorn = levelParams != null && levelParams.RewardThreeCount > 0 ? (int)levelParams.RewardThreeAmount : 0;

        LevelText.text = _level.ToString();
        DollarsReward.SetActive(_dollars > 0);
        DollarsRewardText.text = Helper.GetCostView(_dollars);
        MovieMagicReward.SetActive(_movieMagic > 0);
        MovieMagicRewardText.text = Helper.GetCostView(_movieMagic);
        PopcornReward.SetActive(_popcorn > 0);
        PopcornRewardText.text = Helper.GetCostView(_popcorn);
        ShowMenu();
    }

    protected override void CheckTap(GameObject go)
    {
        if (go == OkButton)
        {
            Messenger<string>.Broadcast("Make a noise", "Collect reward");
            CloseMenu();
        }
    }

    public override void CloseMenu()
    {
        base.CloseMenu();
        // Paid once per shown level.
        if (_level == 0)
        {
            return;
        }
        if (_dollars > 0)
        {
            Utils.ChangeMoney(_dollars);
        }
        if (_movieMagic > 0)
        {
            Utils.ChangeMovieMagic(_movieMagic);
        }
        if (_popcorn > 0)
        {
            Utils.ChangeStars(_popcorn);
        }
        AnalyticsManager.Instance.StudioLevelUp(_dollars, _popcorn, _movieMagic, _level);
        _level = 0;
        NewSaveManager.SaveGameInfosByEvents(false);
    }
}
