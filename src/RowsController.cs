/*
 * Runs a cinema audience mini game across four rows. ShowViewers fills the rows from balance
 * parameters, SetParams sets the step and the viewers' mode, and each frame Update keeps up to
 * three viewers showing phrases during steps 1 to 3. Clicking a good phrase grants one of three
 * random rewards, capped by the balance parameters, through the callbacks given to
 * SetFilmBonusCallback. ShowViewers and SetFilmBonusCallback must both run before a phrase can be
 * clicked, because the click handler reads the stored parameters and calls the stored callbacks;
 * HideViewers resets the step and the counters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RowsController : MonoBehaviour
{
    #region Constants

    private const int MaxPhrasesCount = 3;

    #endregion

    #region Parameters

    private MiniGameReleaseBalanceParams _currentBalanceParams;
    private int _stepNumber;
    private int _phrasesCount;
    private int _rewardsCount;

    private Action<int> _onChangeMoney;
    private Action<int> _onChangeMovieMagic;
    private Action<int> _onChangeFamePoints;

    #endregion

    #region Objects

    public List<RowController> RowsList;
    public GameObject MoneyReward;
    public GameObject MovieMagicReward;
    public GameObject FamePointsReward;
    public GameObject RewardsParent;

    #endregion

    #region Unity

    private void Update()
    {
        // Recounted from scratch every frame, so a phrase that closes frees its slot on the next
        // frame.
        _phrasesCount = 0;

        foreach (var row in RowsList)
        {
            _phrasesCount += row.ActiveViewers.Count(t => t.IsPhrasesShowing);
        }

        if ((_stepNumber == 1 || _stepNumber == 2 || _stepNumber == 3))
        {
            if (_phrasesCount < MaxPhrasesCount)
            {
                var allNotPhrasesShowingViewers = new List<ViewerComponent>();

                foreach (var row in RowsList)
                {
                    allNotPhrasesShowingViewers.AddRange(
                        row.ActiveViewers.Where(t => !t.IsPhrasesShowing).ToList());
                }

                // Fills only the missing slots: with one phrase showing, two more viewers are
                // picked, and each pick is removed from the pool so no viewer gets two phrases at
                // once; i is passed on to the viewer.
                for (var i = 0; i < MaxPhrasesCount - _phrasesCount; i++)
                {
                    var randomInt = Helper.Random.Next(0, allNotPhrasesShowingViewers.Count);
                    allNotPhrasesShowingViewers[randomInt].ShowRandomPhrase(_stepNumber, OnGoodPhraseClick, i);
                    allNotPhrasesShowingViewers.RemoveAt(randomInt);
                }
            }
        }
    }

    #endregion

    #region Main methods

    public void HideViewers()
    {
        foreach (var row in RowsList)
        {
            row.HideViewers();
        }
        _stepNumber = 0;
        _phrasesCount = 0;
        _rewardsCount = 0;
    }

    public void ShowViewers(MiniGameReleaseBalanceParams currentBalanceParams)
    {
        // Assumes RowsList holds at least four rows, one per audience count; each count is cast to
        // int before use.
        RowsList[0].ShowRandomViewers((int)currentBalanceParams.Row1Audience);
        RowsList[1].ShowRandomViewers((int)currentBalanceParams.Row2Audience);
        RowsList[2].ShowRandomViewers((int)currentBalanceParams.Row3Audience);
        RowsList[3].ShowRandomViewers((int)currentBalanceParams.Row4Audience);

        _currentBalanceParams = currentBalanceParams;
    }

    /// <summary>
    /// set callback to film bonus money
    /// </summary>
    public void SetFilmBonusCallback(Action<int> onChangeMoney, Action<int> onChangeMovieMagic, Action<int> onChangeFamePoints)
    {
        _onChangeMoney = onChangeMoney;
        _onChangeMovieMagic = onChangeMovieMagic;
        _onChangeFamePoints = onChangeFamePoints;

        Utils.ClearChilds(RewardsParent.transform);
    }

    public void SetParams(int stepNumber)
    {
        _stepNumber = stepNumber;


        // Steps 1 and 3 make the shown viewers shake, and any other step uses the common mode;
        // only viewers already shown receive it, so ShowViewers has to come first.
        if (stepNumber == 1 || stepNumber == 3)
        {
            foreach (var rowController in RowsList)
            {
                rowController.SetParams(CinemaViewerMode.Shake);
            }
        }
        else
        {
            foreach (var rowController in RowsList)
            {
                rowController.SetParams(CinemaViewerMode.Common);
            }
        }
    }
    #endregion

    #region Events

    private void OnGoodPhraseClick(ViewerComponent viewer)
    {
        // Rewards stop once RewardMaxCount clicks have paid out; HideViewers resets the count.
        if (_rewardsCount < (int)_currentBalanceParams.RewardMaxCount)
        {
            _rewardsCount++;
            var resultMoneyAmount = 0;
            // 0 gives money, 1 gives movie magic and 2 gives fame points; unlike the other two,
            // the fame branch only reports through its callback.
            var rewardType = Helper.Random.Next(0, 3);

            if (rewardType == 0)
            {
                resultMoneyAmount = (int)_currentBalanceParams.RewardOneAmount;

                Utils.ChangeMoney(resultMoneyAmount);
                _onChangeMoney(resultMoneyAmount);
                Debug.Log("CHANGEMONEY=" + resultMoneyAmount);
            }

            if (rewardType == 1)
            {
                resultMoneyAmount = (int)_currentBalanceParams.RewardTwoAmount;

                Utils.ChangeMovieMagic(resultMoneyAmount);
                _onChangeMovieMagic(resultMoneyAmount);
                Debug.Log("CHANGEMM=" + resultMoneyAmount);
            }

            if (rewardType == 2)
            {
                resultMoneyAmount = (int)_currentBalanceParams.RewardThreeAmount;
                _onChangeFamePoints(resultMoneyAmount);

                Debug.Log("CHANGEFAMEPOINTS=" + resultMoneyAmount);
            }

            viewer.ShowHandAnimation();
        }
    }

    #endregion
}
