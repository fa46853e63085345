using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Experience factor a character of a tier gets from a film of each tier.
/// </summary>
public class CharacterToMovieExpQualityParams
{
    public FilmOrCharacterTier CharacterTier;
    public ObscuredFloat FirstFilmTierQuality;
    public ObscuredFloat SecondFilmTierQuality;
    public ObscuredFloat ThirdFilmTierQuality;
    public ObscuredFloat FourthFilmTierQuality;
    public ObscuredFloat FifthFilmTierQuality;
}
