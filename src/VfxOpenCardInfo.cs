/*
 * Drives one visual-effects card on the research lab screen. As with the special card, taps select
 * it and pass it to the lab popup. UpdateCardState shows or hides it by lab level, prior research
 * and prerequisite. Start also fills the cost, the time and the effect texts, the effect text
 * coming from the balance row of the effect the card unlocks.
 */
using System.Linq;
using UnityEngine;

public class VfxOpenCardInfo : MonoBehaviour {
  public ResearchCardState ResearchCardState;

  public int CardId;

  public GameObject Selected;

  public GameObject SelectButton;

  public tk2dTextMesh TimeText;

  public tk2dTextMesh MovieMagicText;

  public tk2dTextMesh EffectText;

  public tk2dTextMesh ExtraEffectText;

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
      GlobalVars.Instance.popUpResearchLab.SelectVfxOpenCard(this);
    }
  }

  public void Start() {
    ScienceBalanceParams balance = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == CardId);
    // Minutes are converted to seconds for the formatter, as in the special card.
    TimeText.text = Utils.FormatIntToUsualTimeString(balance.TimeMin * 60, 2);
    MovieMagicText.text = balance.CostMm.ToString();

    // The localized text is loaded once and the loader is then disabled, leaving the loaded text
    // for the '#' substitution below.
    EffectText.GetComponent<GetTextFromFile>().UpdateText();
    EffectText.GetComponent<GetTextFromFile>().enabled = false;
    if (ExtraEffectText != null) {
      ExtraEffectText.GetComponent<GetTextFromFile>().UpdateText();
      ExtraEffectText.GetComponent<GetTextFromFile>().enabled = false;
    }

    // First throws if no vfx balance row has this card's OpenVfxId.
    VfxBalanceParams vfxParams = GlobalVars.Instance.vfxBalanceParams.First(t => t.Id == balance.OpenVfxId);

    // RevDoll goes into the main text. RevMovieMagic goes into the extra text when RevDoll is also
    // set, and otherwise into the main text. Example: RevDoll 5 and RevMovieMagic 3 put 5 in the
    // main text and 3 in the extra text. Replace fills every '#' in the text.
    if (vfxParams.RevDoll != 0) {
      EffectText.text = EffectText.text.Replace("#", vfxParams.RevDoll.ToString());
    }

    if (vfxParams.RevMovieMagic != 0) {
      if (vfxParams.RevDoll != 0) {
        ExtraEffectText.text = ExtraEffectText.text.Replace("#", vfxParams.RevMovieMagic.ToString());
      }
      else {
        EffectText.text = EffectText.text.Replace("#", vfxParams.RevMovieMagic.ToString());
      }
    }
  }

  public void Unselect() {
    Selected.SetActive(false);
    SelectButton.SetActive(true);
  }

  public IResearchCardEffect GetEffect() {
    return Utils.CreateResearchedCardEffect(ResearchCardsType.Vfx, CardId);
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
  /// The checks run in the same order as for the special card: lab level first, then prior research
  /// (Used), then no prerequisite or a researched prerequisite opens the card. A hidden card stops
  /// listening for taps through OnDisable.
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
