/*
 * Holds one VFX card's id and whether it works at full or half strength, and adds its percentage
 * bonuses to a film's budget and movie magic modifiers when SetEffectToFilm is called.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System.Linq;

public class CardEffect
{
    private readonly ObscuredInt _cardId;
    private readonly bool _fullEffect;

    public CardEffect(int cardId, bool fullEffect)
    {
        _cardId = cardId;
        _fullEffect = fullEffect;
    }

    public int CardId
    {
        get { return _cardId; }
    }

    public bool FullEffect
    {
        get { return _fullEffect; }
    }

    /// <summary>
    /// Full effect applies the balance percentage as is; otherwise half of it.
    /// </summary>
    private ObscuredFloat Multiplier
    {
        get { return _fullEffect ? 1f : 0.5f; }
    }

    public void SetEffectToFilm(FilmItem film)
    {
        // First throws if no balance entry has this card id.
        var balanceParams = GlobalVars.Instance.vfxBalanceParams.First(t => (int)t.Id == (int)_cardId);
        if (balanceParams.RevDoll != 0)
        {
            // Percent becomes a fraction, e.g. RevDoll 20 at half effect gives 20 * 0.5 / 100 =
            // 0.1, added to both budget modifiers.
            float modifier = ((float)balanceParams.RevDoll * (float)Multiplier) / 100;
            film.budgetToTakeModificator = (float)film.budgetToTakeModificator + modifier;
            film.budgetToTakeVfxCardsModificator = (float)film.budgetToTakeVfxCardsModificator + modifier;
        }
        if (balanceParams.RevMovieMagic != 0)
        {
            film.movieMagicToTakeModificator = (float)film.movieMagicToTakeModificator + 
                ((float)balanceParams.RevMovieMagic * (float)Multiplier )/ 100;
        }
    }
}
