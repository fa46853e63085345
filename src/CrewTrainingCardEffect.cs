/*
 * Applies a crew training research card: it finds the card's balance row by id, copies each
 * non-zero crew boost into the matching global value, and records the card as researched so the
 * lab cards can treat it as used.
 */
using System.Linq;

public class CrewTrainingCardEffect : IResearchCardEffect
{
    private readonly int _cardId;

    public CrewTrainingCardEffect(int cardId)
    {
        _cardId = cardId;
    }

    public int CardId
    {
        get
        {
            return _cardId;
        }
    }

    public ResearchCardsType ResearchType
    {
        get
        {
            return ResearchCardsType.CrewTraining;
        }
    }

    public void SetEffect()
    {
        // First throws if no balance row has this id, so the id must exist in the loaded balance
        // table.
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == _cardId);
        // A zero boost leaves the global value as it was; a non-zero one replaces it rather than
        // adding to it, so BoostA 15 sets the actor boost to 15.
        if (scienceBalanceParam.BoostA != 0)
        {
            GlobalVars.Instance.BoostActors = scienceBalanceParam.BoostA;
        }
        if (scienceBalanceParam.BoostD != 0)
        {
            GlobalVars.Instance.BoostDirectors = scienceBalanceParam.BoostD;
        }
        if (scienceBalanceParam.BoostS != 0)
        {
            GlobalVars.Instance.BoostScenarists = scienceBalanceParam.BoostS;
        }
        if (scienceBalanceParam.BoostC != 0)
        {
            GlobalVars.Instance.BoostOperators = scienceBalanceParam.BoostC;
        }
        if (scienceBalanceParam.BoostV != 0)
        {
            GlobalVars.Instance.BoostVFXs = scienceBalanceParam.BoostV;
        }
        // The check records each card id once, so running SetEffect again adds nothing.
        if (!GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(_cardId))
        {
            GlobalVars.Instance.researchedCardIdsDictionary.Add(_cardId, ResearchType);
        }
    }
}
