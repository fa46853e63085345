/*
 * Offers to cover a shortfall of money or movie magic with stars, or sends the player to the shop
 * when stars themselves are short. Each ShowMenu variant stores the mode, the amount and the star
 * price, and switches the matching description, title and cost row. CheckTap later uses those
 * stored values. The star price is interpolated linearly between neighbouring rows of a balance
 * table in GlobalVars. Each ShowMenu variant saves the camera state, and CloseMenu restores it.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using UnityEngine;

public class PopUpNeedMoreMoney : PopUpBase
{
  /// <summary>
  /// Star price charged for the purchase; set by ShowMenuMoney or ShowMenuMovieMagic.
  /// </summary>
  private ObscuredInt _premPrice;
  /// <summary>
  /// Amount of money or movie magic credited when the purchase goes through.
  /// </summary>
  private ObscuredInt _neededValue;
  private PopUpNeedMoreMoney.Mode _mode;
  /// <summary>
  /// Camera state captured on show and written back in CloseMenu.
  /// </summary>
  private CameraStates _cameraState;
  public tk2dTextMesh TitleText;
  public GameObject DescriptionInfoMoney;
  public GameObject DescriptionInfoMovieMagic;
  public GameObject DescriptionInfoPopcorn;
  public tk2dTextMesh DescriptionTextMoney;
  public tk2dTextMesh DescriptionTextMovieMagic;
  public tk2dTextMesh DescriptionTextPopcorn;
  public GameObject PopcornCostParent;
  public tk2dTextMesh EnterStoreText;
  public tk2dTextMesh PopcornCostText;
  public GameObject OkButton;
  public GameObject ExitButton;
  /// <summary>
  /// Button that gets a "Tap on target" broadcast after OK, so the original action can retry with
  /// the new balance.
  /// </summary>
  private GameObject targetToTap;

  protected override void CheckTap(GameObject go)
  {
    if ((UnityEngine.Object) go == (UnityEngine.Object) this.OkButton)
    {
      Messenger<string>.Broadcast("Make a noise", "acceptButton");
      switch (this._mode)
      {
        case PopUpNeedMoreMoney.Mode.Money:
          // The purchase goes ahead only when this check returns true; otherwise nothing is
          // charged and the popup stays open.
          if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int) this._premPrice, this.OkButton))
          {
            Utils.ChangeStars(-(int) this._premPrice);
            AnalyticsManager.Instance.SpendPopcorn((int) this._premPrice, AnalyticsManager.PopcornSpendType.BuyDollar, RarityLevel.none);
            Utils.ChangeMoney((int) this._neededValue);
            // Hides through SetActive rather than CloseMenu, so the saved camera state is not
            // written back on this path.
            this.gameObject.SetActive(false);
            break;
          }
          break;
        case PopUpNeedMoreMoney.Mode.MovieMagic:
          if (Utils.StarsCheckHaveEnoughAndShowBuyMenuIfNot((int) this._premPrice, this.OkButton))
          {
            Utils.ChangeStars(-(int) this._premPrice);
            AnalyticsManager.Instance.SpendPopcorn((int) this._premPrice, AnalyticsManager.PopcornSpendType.BuyMovieMagic, RarityLevel.none);
            Utils.ChangeMovieMagic((int) this._neededValue);
            this.gameObject.SetActive(false);
            break;
          }
          break;
        case PopUpNeedMoreMoney.Mode.Popcorn:
          GlobalVars.Instance.popUpShop.ShowMenuMoney(false);
          this.gameObject.SetActive(false);
          break;
      }
      // Runs after every OK tap in any mode, even when the star check failed; in Popcorn mode the
      // target is null, so nothing is sent.
      if (!((UnityEngine.Object) this.targetToTap != (UnityEngine.Object) null))
        return;
      Messenger<GameObject>.Broadcast("Tap on target", this.targetToTap);
    }
    else
    {
      if (!((UnityEngine.Object) go == (UnityEngine.Object) this.ExitButton) && !((UnityEngine.Object) go == (UnityEngine.Object) this.gameObject))
        return;
      Messenger<string>.Broadcast("Make a noise", "acceptButton");
      this.CloseMenu();
    }
  }

  public void ShowMenuMoney(int neededMoney, GameObject targetButton)
  {
    this.gameObject.SetActive(true);
    // Saved before the popup changes anything, so CloseMenu can return to it.
    this._cameraState = GlobalVars.Instance.cameraStates;
    this.targetToTap = targetButton;
    this._mode = PopUpNeedMoreMoney.Mode.Money;
    this._neededValue = (ObscuredInt) neededMoney;
    this._premPrice = (ObscuredInt) this.GetDollarCost((int) this._neededValue);
    // Only negative results are raised to 1; a computed 0 is kept.
    if ((int) this._premPrice < 0)
      this._premPrice = (ObscuredInt) 1;
    this.DescriptionInfoMoney.SetActive(true);
    this.DescriptionInfoMovieMagic.SetActive(false);
    this.DescriptionInfoPopcorn.SetActive(false);
    this.TitleText.text = Utils.FindTextInLocKit("error_nodoll_header", 0);
    this.PopcornCostParent.SetActive(true);
    this.PopcornCostText.text = Helper.GetCostView((int) this._premPrice);
    ((Component) this.EnterStoreText).gameObject.SetActive(false);
  }

  public void ShowMenuMovieMagic(int neededMovieMagic, GameObject targetButton)
  {
    this.gameObject.SetActive(true);
    this._cameraState = GlobalVars.Instance.cameraStates;
    this.targetToTap = targetButton;
    this._mode = PopUpNeedMoreMoney.Mode.MovieMagic;
    this._neededValue = (ObscuredInt) neededMovieMagic;
    this._premPrice = (ObscuredInt) this.GetMovieMagicCost(neededMovieMagic);
    if ((int) this._premPrice < 0)
      this._premPrice = (ObscuredInt) 1;
    this.DescriptionInfoMoney.SetActive(false);
    this.DescriptionInfoMovieMagic.SetActive(true);
    this.DescriptionInfoPopcorn.SetActive(false);
    this.TitleText.text = Utils.FindTextInLocKit("error_nomm_header", 0);
    this.PopcornCostParent.SetActive(true);
    this.PopcornCostText.text = Helper.GetCostView((int) this._premPrice);
    ((Component) this.EnterStoreText).gameObject.SetActive(false);
  }

  /// <summary>
  /// No price is computed in this mode: the cost row is hidden, the store hint is shown, and the
  /// target is cleared, so OK only opens the shop.
  /// </summary>
  public void ShowMenuStars(int neededStars, GameObject targetButton)
  {
    this.gameObject.SetActive(true);
    this._cameraState = GlobalVars.Instance.cameraStates;
    this.targetToTap = (GameObject) null;
    this._mode = PopUpNeedMoreMoney.Mode.Popcorn;
    this.DescriptionInfoMoney.SetActive(false);
    this.DescriptionInfoMovieMagic.SetActive(false);
    this.DescriptionInfoPopcorn.SetActive(true);
    this.TitleText.text = Utils.FindTextInLocKit("error_nopop_header", 0);
    this.PopcornCostParent.SetActive(false);
    ((Component) this.EnterStoreText).gameObject.SetActive(true);
  }

  public override void CloseMenu()
  {
    base.CloseMenu();
    GlobalVars.Instance.cameraStates = this._cameraState;
  }

  /// <summary>
  /// Linear interpolation of the star cost between two rows of dollarCostBalance. The lower point
  /// is the last row whose amount is at or below the need, and the upper point is the first row
  /// whose amount exceeds it. Example with rows (100,1), (500,4), (1000,7) and a need of 700: the
  /// lower point is (500,4) and the upper point is (1000,7). The result is 200 / (500/3) + 4 = 5.2,
  /// which rounds to 5.
  /// </summary>
  public int GetDollarCost(int neededMoney)
  {
    float num1 = 0.0f;
    float num2 = 0.0f;
    float num3 = 0.0f;
    float num4 = 0.0f;
    // Amounts under 100 cost a flat 1 star and skip the table.
    if (neededMoney < 100)
      return 1;
    for (int index = 0; index < GlobalVars.Instance.dollarCostBalance.Count; ++index)
    {
      DollarCost dollarCost = GlobalVars.Instance.dollarCostBalance[index];
      // The num2 == 0 test keeps only the first row above the need, which is its upper neighbour
      // when rows are in ascending order.
      if ((double) num2 == 0.0 && (int) dollarCost.DollarAmount > neededMoney)
      {
        num2 = (float) (int) dollarCost.DollarAmount;
        num3 = (float) (int) dollarCost.CostPopcorn;
      }
      // Overwritten on every qualifying row, so the last row at or below the need wins.
      if ((int) dollarCost.DollarAmount <= neededMoney)
      {
        num1 = (float) (int) dollarCost.DollarAmount;
        num4 = (float) (int) dollarCost.CostPopcorn;
      }
    }
    // If no row is at or below the need, the lower point stays (0,0), and the same holds for the
    // upper point when no row exceeds it. Math.Round rounds halves to even, so 2.5 becomes 2.
    return (int) Math.Round((double) (((float) neededMoney - num1) / ((num2 - num1) / (num3 - num4)) + num4));
  }

  /// <summary>
  /// Same interpolation as GetDollarCost, over movieMagicCostBalance, but without the flat price
  /// for small amounts.
  /// </summary>
  public int GetMovieMagicCost(int neededMovieMagic)
  {
    float num1 = 0.0f;
    float num2 = 0.0f;
    float num3 = 0.0f;
    float num4 = 0.0f;
    for (int index = 0; index < GlobalVars.Instance.movieMagicCostBalance.Count; ++index)
    {
      MovieMagicCost movieMagicCost = GlobalVars.Instance.movieMagicCostBalance[index];
      if ((double) num2 == 0.0 && (int) movieMagicCost.MovieMagicAmount > neededMovieMagic)
      {
        num2 = (float) (int) movieMagicCost.MovieMagicAmount;
        num3 = (float) (int) movieMagicCost.CostPopcorn;
      }
      if ((int) movieMagicCost.MovieMagicAmount <= neededMovieMagic)
      {
        num1 = (float) (int) movieMagicCost.MovieMagicAmount;
        num4 = (float) (int) movieMagicCost.CostPopcorn;
      }
    }
    return (int) Math.Round((double) (((float) neededMovieMagic - num1) / ((num2 - num1) / (num3 - num4)) + num4));
  }

  /// <summary>
  /// Chooses what the OK button does: buy money, buy movie magic, or open the shop.
  /// </summary>
  private enum Mode
  {
    Money,
    MovieMagic,
    Popcorn,
  }
}
