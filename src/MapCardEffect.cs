/*
 * Applies a map research card: it finds the card's balance row by id, copies each non-zero map
 * level into the matching global setting, and records the id as a researched Map card.
 */
using System.Linq;
using CodeStage.AntiCheat.ObscuredTypes;

public class MapCardEffect : IResearchCardEffect
{
    /// <summary>
    /// The id is held as the anti-cheat library's ObscuredInt and converted implicitly to and from
    /// int.
    /// </summary>
    private readonly ObscuredInt _cardId;

    public MapCardEffect(int cardId)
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
            return ResearchCardsType.Map;
        }
    }

    public void SetEffect()
    {
        ScienceBalanceParams scienceBalanceParam = GlobalVars.Instance.scienceBalanceParams.First(t => t.Id == _cardId);
        // A zero field leaves the global level unchanged; a non-zero one overwrites it.
        if (scienceBalanceParam.MapFanLvl != 0)
        {
            GlobalVars.Instance.MapFanLvl = scienceBalanceParam.MapFanLvl;
        }
        if (scienceBalanceParam.MapStoreLvl != 0)
        {
            GlobalVars.Instance.MapStoreLvl = scienceBalanceParam.MapStoreLvl;
        }
        if (scienceBalanceParam.MapWorkshop != 0)
        {
            GlobalVars.Instance.MapWorkshop = scienceBalanceParam.MapWorkshop;
        }
        // The check records each card id once, so running SetEffect again adds nothing.
        if (!GlobalVars.Instance.researchedCardIdsDictionary.ContainsKey(_cardId))
        {
            GlobalVars.Instance.researchedCardIdsDictionary.Add(_cardId, ResearchType);
        }
    }
}
