using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Popcorn given at the release of a film of a tier for each rating, the bonus for zero and the rating
/// that earns the check mark.
/// </summary>
public class ReleasePopcornParams
{
    public FilmOrCharacterTier FilmTier;
    public ObscuredInt FirstPopcornQuantity;
    public ObscuredInt SecondPopcornQuantity;
    public ObscuredInt ThirdPopcornQuantityy;
    public ObscuredInt FourthPopcornQuantity;
    public ObscuredInt FifthPopcornQuantity;
    public ObscuredFloat BonusForZero;
    public ObscuredInt MinimumRatingForCheck;
}
