/*
 * Holds a boost card's type, level and remaining time, and maps the type and level to a value for
 * its effect on a character.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

public class BoostCardEffect
{
    /// <summary>
    /// Type and level are readonly, so a card's kind cannot change after construction.
    /// </summary>
    private readonly BoostCardType _cardType;
    private readonly MarketingCardLevel _cardLevel;

    public BoostCardEffect(BoostCardType cardType, MarketingCardLevel cardLevel, int timeInSecondsToEnd)
    {
        _cardType = cardType;
        _cardLevel = cardLevel;
        TimeToEndInSeconds = timeInSecondsToEnd;
    }

    /// <summary>
    /// Stored as an anti-cheat ObscuredInt and, unlike type and level, it can be reassigned after
    /// construction.
    /// </summary>
    public ObscuredInt TimeToEndInSeconds { get; set; }

    public BoostCardType CardType
    {
        get { return _cardType; }
    }

    public MarketingCardLevel CardLevel
    {
        get { return _cardLevel; }
    }

    /// <summary>
    /// Only EnergyDrink cards give a value: 20 for Bronze, 25 for Silver and 30 for Gold. Every
    /// other type or level gives 0.
    /// </summary>
    public int GetEffectToCharacter()
    {
        switch (_cardType)
        {
            case BoostCardType.EnergyDrink:
                switch (_cardLevel)
                {
                    case MarketingCardLevel.Bronze:
                        return 20;
                    case MarketingCardLevel.Silver:
                        return 25;
                    case MarketingCardLevel.Gold:
                        return 30;
                }
                break;
        }
        return 0;
    }
}
