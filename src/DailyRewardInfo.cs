/*
 * Draws one cell of the daily rewards calendar. Its background and mark depend on how the cell's
 * day compares with the current login day. An icon appears for each reward kind the balance table
 * gives on that day. PopUpDailyRewards calls SetParams for each cell with day numbers starting at
 * 1.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class DailyRewardInfo : MonoBehaviour
{
    private ObscuredInt _currentDay;
    private ObscuredInt _currentLoginDay;

    public GameObject YesterdayBackground;
    public GameObject TodayBackground;
    public GameObject ClosedBackground;

    public GameObject MoneyReward;
    public GameObject MovieMagicReward;
    public GameObject PopcornReward;
    public GameObject DecorationReward;
    public GameObject ItemReward;
    public GameObject CardReward;

    public GameObject ActivatedSprite;
    public GameObject ClosedSprite;

    public tk2dTextMesh DayText;

    public void SetParams(int currentDay, int currentLoginDay)
    {
        YesterdayBackground.SetActive(false);
        TodayBackground.SetActive(false);
        ClosedBackground.SetActive(false);

        MoneyReward.SetActive(false);
        MovieMagicReward.SetActive(false);
        PopcornReward.SetActive(false);
        DecorationReward.SetActive(false);
        ItemReward.SetActive(false);
        CardReward.SetActive(false);

        ActivatedSprite.SetActive(false);
        ClosedSprite.SetActive(false);

        _currentDay = currentDay;
        _currentLoginDay = currentLoginDay;

        // Подсвечиваем текущий день.
        if (_currentDay == _currentLoginDay)
        {
            TodayBackground.SetActive(true);
        }

        // Подсвечиваем закрытые дни.
        if (_currentDay < _currentLoginDay)
        {
            YesterdayBackground.SetActive(true);
        }

        // Закрашиваем оставшиеся дни.
        if (_currentDay > _currentLoginDay)
        {
            ClosedBackground.SetActive(true);
        }

        // Отрисовываем галочку для выполненного дня.
        if (currentDay < GlobalVars.Instance.dailyRewardsBalanceParams.Count)
        {
            if (_currentDay < _currentLoginDay)
            {
                ActivatedSprite.SetActive(true);
            }

            if (_currentDay >= _currentLoginDay)
            {
                ClosedSprite.SetActive(true);
            }
        }
        
        // The day caption comes from a localization key built from the day number.
        DayText.text = Utils.FindTextInLocKit("d_login_d" + _currentDay);

        // First throws if no entry has this day number, so no cell may be given a day beyond the
        // table.
        var dailyBalance =
            GlobalVars.Instance.dailyRewardsBalanceParams.First(t => (int) t.DayNumber == (int) _currentDay);

        if (dailyBalance.MoneyReward != 0)
        {
            MoneyReward.SetActive(true);
        }

        if (dailyBalance.MovieMagicReward != 0)
        {
            MovieMagicReward.SetActive(true);
        }

        if (dailyBalance.PopcornReward != 0)
        {
            PopcornReward.SetActive(true);
        }

        if (dailyBalance.DecorationRewardRarity != RarityLevel.none)
        {
            DecorationReward.SetActive(true);
        }

        if (dailyBalance.ItemRarity != RarityLevel.none)
        {
            ItemReward.SetActive(true);
        }

        if (dailyBalance.CardRewardLevel != MarketingCardLevel.None)
        {
            CardReward.SetActive(true);
        }
    }
}
