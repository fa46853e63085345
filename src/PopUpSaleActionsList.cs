/*
 * Picks which sale offers a popup strip shows and lays out their widgets. SetParams appends
 * incoming offers to a private list and prunes it using newbie, weekly and monthly rules that read
 * and write flags on GlobalVars.Instance. It then starts timer coroutines and, once the tutorial
 * is completed, hands each offer to its widget through AddSaleActions. While the tutorial is still
 * running, a flag defers that hand-off to Update, which also repositions the widgets every frame
 * so the active ones sit side by side.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class PopUpSaleActionsList : MonoBehaviour {
  /// <summary>
  /// Set by every SetParams call and cleared once AddSaleActions has run, either straight away in
  /// SetParams or later from Update.
  /// </summary>
  private bool _needSetParamsAfterTutorial;

  public PopcornSaleAction PopcornSaleAction;

  public ItemsPackAction ItemsPackAction;

  public ItemsPackAction ItemsPackActionExtra;

  public FreePopcornAction FreePopcornAction;

  public SubscriptionPopcornAction SubscriptionPopcornAction;

  public GameObject DailyQuest;

  /// <summary>
  /// Offers persist across calls: SetParams appends, RemoveSaleActionById deletes, and nothing here
  /// clears the list.
  /// </summary>
  private readonly List<SaleActionParams> _saleActionParamsList = new List<SaleActionParams>();

  public void SetParams(List<SaleActionParams> saleActionParamsList) {
    _needSetParamsAfterTutorial = true;
    _saleActionParamsList.AddRange(saleActionParamsList);

    // Names are lowercased before the substring match against the constants, here and in every
    // filter below.
    if (_saleActionParamsList.Any(t => t.Name.ToLower().Contains(Constants.SaleActions.NewbieSaleActionName)) ||
        _saleActionParamsList.Any(var => var.Name.ToLower().Contains(Constants.SaleActions.AndroidNewbieSaleActionName))) {
      SaleActionParams newbiePack =
          _saleActionParamsList.First(
                                      t =>
                                      t.Name.ToLower().Contains(Constants.SaleActions.NewbieSaleActionName) ||
                                      t.Name.ToLower().Contains(Constants.SaleActions.AndroidNewbieSaleActionName));

      // Newbie pack handling: with stored time 0 and not yet started, it starts with the full
      // duration and saves that duration. Stored time 0 after it has started marks it taken and
      // drops it. A nonzero stored time resumes it with that time. While the pack is kept, the
      // weekly sale is removed.
      if (!GlobalVars.Instance.NewbieSaleActionTaken) {
        if (GlobalVars.Instance.NewbieSaleActionTime == 0) {
          if (!GlobalVars.Instance.NewbieSaleActionStarted) {
            newbiePack.TimeToEnd = (float)Constants.SaleActions.NewbieSaleActionTime;
            GlobalVars.Instance.NewbieSaleActionTime = Constants.SaleActions.NewbieSaleActionTime;
            GlobalVars.Instance.NewbieSaleActionStarted = true;
            SaleActionParams weeklySale = _saleActionParamsList.FirstOrDefault(t => t.Name.ToLower().Contains(Constants.SaleActions.WeeklySaleActionName));
            if (weeklySale != null) {
              _saleActionParamsList.Remove(weeklySale);
            }
          }
          else {
            GlobalVars.Instance.NewbieSaleActionTaken = true;
            _saleActionParamsList.Remove(newbiePack);
          }
        }
        else {
          newbiePack.TimeToEnd = (float)GlobalVars.Instance.NewbieSaleActionTime;
          SaleActionParams weeklySale =
              _saleActionParamsList.FirstOrDefault(t => t.Name.ToLower().Contains(Constants.SaleActions.WeeklySaleActionName));

          if (weeklySale != null) {
            _saleActionParamsList.Remove(weeklySale);
          }
        }
      }
      else {
        _saleActionParamsList.Remove(newbiePack);
      }
    }

    // The monthly sale stays only when the weekly sale was taken and the subscription time is 0.
    // This reads the weekly flag before it is reset below.
    if (!GlobalVars.Instance.WeeklySaleActionTaken || GlobalVars.Instance.TimeToEndOfSubscription != 0) {
      SaleActionParams monthlySale =
          _saleActionParamsList.FirstOrDefault(
              t => t.Name.ToLower().Contains(Constants.SaleActions.MonthlySaleSaleActionName));

      if (monthlySale != null) {
        _saleActionParamsList.Remove(monthlySale);
      }
    }

    if (GlobalVars.Instance.WeeklySaleActionTaken) {
      SaleActionParams weeklySale =
          _saleActionParamsList.FirstOrDefault(t => t.Name.ToLower().Contains(Constants.SaleActions.WeeklySaleActionName));

      if (weeklySale != null) {
        _saleActionParamsList.Remove(weeklySale);
      }
    }

    // Example: taken true and subscription time 0 keeps the monthly sale, drops the weekly one and
    // clears the flag. The next call then removes the monthly sale and keeps the weekly one.
    if (GlobalVars.Instance.TimeToEndOfSubscription == 0) {
      GlobalVars.Instance.WeeklySaleActionTaken = false;
    }

    // Non-newbie timers start now; newbie timers start only in AddSaleActions, after the tutorial.
    foreach (SaleActionParams saleAction in _saleActionParamsList.Where(t => !t.Name.ToLower().Contains(Constants.SaleActions.NewbieSaleActionName) && !t.Name.ToLower().Contains(Constants.SaleActions.AndroidNewbieSaleActionName))) {
      Coroutiner.StartCoroutine(Utils.ChangeSaleActionTimeCoroutine(saleAction));
    }

    if (GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted) {
      AddSaleActions();

      if (!GlobalVars.Instance.FreePopcornRewardTaken && !GlobalVars.Instance.SocialNetworkConnector.IsGuest) {
        FreePopcornAction.Show();
      }

      _needSetParamsAfterTutorial = false;
    }
  }

  /// <summary>
  /// Returns the first offer with that promo id, or null.
  /// </summary>
  public SaleActionParams GetSaleActionById(int promoId) {
    return _saleActionParamsList.FirstOrDefault(a => a.PromoId == promoId);
  }

  /// <summary>
  /// Removes only the first match; unknown ids are ignored.
  /// </summary>
  public void RemoveSaleActionById(int promoId) {
    SaleActionParams saleActionParam = _saleActionParamsList.FirstOrDefault(a => a.PromoId == promoId);

    if (saleActionParam != null) {
      _saleActionParamsList.Remove(saleActionParam);
    }
  }

  public bool IsPopcornSaleActionActive() {
    return PopcornSaleAction.IsActionActive();
  }

  public float GetPopcornSaleActionTime() {
    return PopcornSaleAction.GetActionTime();
  }

  public int GetPopcornSaleActionDiscountPercents() {
    return PopcornSaleAction.GetActionDiscountPercents();
  }

  public List<PremiumCost> GetPopcornSaleActionItems() {
    return PopcornSaleAction.GetActionItems();
  }

  private void Update() {
    // Deferred hand-off, matching the end of SetParams, run on the first frame after the tutorial
    // completes.
    if (_needSetParamsAfterTutorial && GameUIManager.tutorialController.currentTutorial == Tutorials.TutorialCompleted) {
      AddSaleActions();

      if (!GlobalVars.Instance.FreePopcornRewardTaken && !GlobalVars.Instance.SocialNetworkConnector.IsGuest) {
        FreePopcornAction.Show();
      }

      _needSetParamsAfterTutorial = false;
    }

    // Each later slot's x is 80 times the number of active widgets before it, in the fixed order
    // popcorn, items pack, extra pack, free popcorn, subscription, daily quest. Example: popcorn
    // inactive and items pack active put the items pack at 0 and the extra pack at 80. The popcorn
    // widget is not moved.
    int freePackCount = 0;

    if (PopcornSaleAction.gameObject.activeInHierarchy) {
      freePackCount++;
    }

    ItemsPackAction.transform.localPosition = new Vector3(80 * freePackCount, ItemsPackAction.transform.localPosition.y,
                                                          ItemsPackAction.transform.localPosition.z);

    if (ItemsPackAction.gameObject.activeInHierarchy) {
      freePackCount++;
    }

    ItemsPackActionExtra.transform.localPosition = new Vector3(80 * freePackCount,
                                                               ItemsPackActionExtra.transform.localPosition.y,
                                                               ItemsPackActionExtra.transform.localPosition.z);

    if (ItemsPackActionExtra.gameObject.activeInHierarchy) {
      freePackCount++;
    }

    FreePopcornAction.transform.localPosition = new Vector3(80 * freePackCount, FreePopcornAction.transform.localPosition.y,
                                                            FreePopcornAction.transform.localPosition.z);
    if (FreePopcornAction.gameObject.activeInHierarchy) {
      freePackCount++;
    }

    // The subscription widget takes its y and z from the free popcorn widget.
    SubscriptionPopcornAction.transform.localPosition = new Vector3(80 * freePackCount, FreePopcornAction.transform.localPosition.y,
                                                                    FreePopcornAction.transform.localPosition.z);
    if (SubscriptionPopcornAction.gameObject.activeInHierarchy) {
      freePackCount++;
    }

    DailyQuest.transform.localPosition = new Vector3(80 * freePackCount, DailyQuest.transform.localPosition.y, DailyQuest.transform.localPosition.z);
  }

  /// <summary>
  /// Starts the newbie timers held back by SetParams, then shows each offer on the widget for its
  /// type.
  /// </summary>
  private void AddSaleActions() {
    int bundleCount = 0;

    foreach (SaleActionParams newbieAction in _saleActionParamsList.Where(t => t.Name.ToLower().Contains(Constants.SaleActions.NewbieSaleActionName) || t.Name.ToLower().Contains(Constants.SaleActions.AndroidNewbieSaleActionName))) {
      Coroutiner.StartCoroutine(Utils.ChangeSaleActionTimeCoroutine(newbieAction));
    }

    // Every popcorn or subscription offer calls Show on that type's single widget. The first two
    // bundles fill the two pack widgets, and any further bundles are skipped.
    foreach (SaleActionParams saleAction in _saleActionParamsList) {
      if (saleAction.SaleActionType == SaleActionType.Popcorn) {
        PopcornSaleAction.Show(saleAction);
      }

      if (saleAction.SaleActionType == SaleActionType.Bundle) {
        if (bundleCount == 0) {
          ItemsPackAction.Show(saleAction);
          bundleCount++;
        }
        else if (bundleCount == 1) {
          ItemsPackActionExtra.Show(saleAction);
          bundleCount++;
        }
      }

      if (saleAction.SaleActionType == SaleActionType.Subscription) {
        SubscriptionPopcornAction.Show(saleAction);
      }
    }
  }
}
