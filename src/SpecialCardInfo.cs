/*
 * Drives one special card on the research lab screen. While enabled, it listens for tap messages.
 * A tap on its select button plays a sound, shows the selected state and passes the card to the
 * lab popup, which can later call Unselect. Start fills the time and cost labels, and
 * UpdateCardState decides from the lab level and the researched cards whether the card is shown.
 */
using System.Linq;
using UnityEngine;

public class SpecialCardInfo : MonoBehaviour {
  public ResearchCardState ResearchCardState;

  public int CardId;

  public GameObject Selected;

  public GameObject SelectButton;

  public tk2dTextMesh TimeText;

  public tk2dTextMesh MovieMagicText;

  private void OnEnable() {
    Messenger<GameObject>.AddListener(Constants.TextCommandConstants.TapOnTarget, CheckTap);
  }

  private void OnDisable() {
    Messenger<GameObject>.RemoveListener(Constants.TextCommandConstants.TapOnTarget, CheckTap);
  }

  private void CheckTap(GameObject go) {
    if (go == SelectButton) {
      Messenger<string>.Broadcast(Constants.TextCommandConstants.MakeANoise, "acceptButton");
      Selected.SetActive(true);
      SelectButton.SetActive(false);
      GlobalVars.Instance.popUpResearchLab.SelectSpecialCard(this);
    }
  }

  public void Start() {
    ScienceBalanceParams balance = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
    // TimeMin is in minutes and is converted to seconds for the formatter, so 15 becomes 900.
    TimeText.text = Utils.FormatIntToUsualTimeString(balance.TimeMin * 60, 2);
    MovieMagicText.text = balance.CostMm.ToString();
  }

  public void Unselect() {
    Selected.SetActive(false);
    SelectButton.SetActive(true);
  }

  public IResearchCardEffect GetEffect() {
    return Utils.CreateResearchedCardEffect(ResearchCardsType.Special, CardId);
  }

  public int GetTimeToResearchCardEffectInMinutes() {
    ScienceBalanceParams balance = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
    return balance.TimeMin;
  }

  public int GetMovieMagicCost() {
    ScienceBalanceParams balance = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
    return balance.CostMm;
  }

  /// <summary>
  /// Checks run in order. A lab level below the card's requirement closes it even if it was
  /// researched. A researched card is then hidden as Used. Otherwise it opens when it has no
  /// prerequisite (ReqId 0) or its prerequisite is researched. Hiding the object also runs
  /// OnDisable, so a hidden card stops listening for taps.
  /// </summary>
  public void UpdateCardState(ResearchLabStage researchLabStage) {
    ScienceBalanceParams balance = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);

    if (researchLabStage.lvl < balance.LvlLab) {
      gameObject.SetActive(false);
      ResearchCardState = ResearchCardState.Closed;
    }
    else if (GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(CardId)) {
      gameObject.SetActive(false);
      ResearchCardState = ResearchCardState.Used;
    }
    else if (balance.ReqId == 0) {
      gameObject.SetActive(true);
      ResearchCardState = ResearchCardState.Opened;
    }
    else if (GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(balance.ReqId)) {
      gameObject.SetActive(true);
      ResearchCardState = ResearchCardState.Opened;
    }
    else {
      gameObject.SetActive(false);
      ResearchCardState = ResearchCardState.Closed;
    }
  }
}
