/*
 * Applies a researched special card: it looks up the card's balance row by id, turns on the
 * transmute and multi-genre features the row enables, and records the card as researched. First
 * throws if no row has this id.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

internal class SpecialCardEffect : IResearchCardEffect {
  private readonly ObscuredInt _cardId;

  public SpecialCardEffect(int cardId) {
    _cardId = cardId;
  }

  public int CardId {
    get {
      return _cardId;
    }
  }

  public ResearchCardsType ResearchType {
    get {
      return ResearchCardsType.Special;
    }
  }

  public void SetEffect() {
    ScienceBalanceParams scienceParams = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == _cardId);

    // These flags are only ever set to true here. The card id is recorded only once, even if the
    // effect is applied again.
    if (scienceParams.IsTransmuteAvailable != 0) {
      GlobalVars.Instance.IsTransmuteAvailable = true;
    }

    if (scienceParams.IsMultiGenreAvailable != 0) {
      GlobalVars.Instance.IsMultiGenreAvailable = true;
    }

    if (!GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(_cardId)) {
      GlobalVars.Instance.researchedCardIdsDictionary.Add(_cardId, ResearchType);
    }
  }
}
