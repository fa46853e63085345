/*
 * Applies a researched visual-effects card: it looks up the card's balance row, adds the effect id
 * the row unlocks to the open list when that id is nonzero, and records the card as researched
 * once.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class VfxOpenCardEffect : IResearchCardEffect {
  private readonly ObscuredInt _cardId;

  public VfxOpenCardEffect(int cardId) {
    _cardId = cardId;
  }

  public int CardId {
    get {
      return _cardId;
    }
  }

  public ResearchCardsType ResearchType {
    get {
      return ResearchCardsType.Vfx;
    }
  }

  public void SetEffect() {
    ScienceBalanceParams scienceParams = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == _cardId);

    if (scienceParams.OpenVfxId != 0) {
      GlobalVars.Instance.OpenVfxIdsList.Add(scienceParams.OpenVfxId);
    }

    if (!GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(_cardId)) {
      GlobalVars.Instance.researchedCardIdsDictionary.Add(_cardId, ResearchType);
    }
  }
}
