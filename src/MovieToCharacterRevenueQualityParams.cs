using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Revenue factor a film of a tier gets from characters of each tier.
/// </summary>
public class MovieToCharacterRevenueQualityParams
{
    public FilmOrCharacterTier FilmTier;
    public ObscuredFloat FirstCharacterTierQuality;
    public ObscuredFloat SecondCharacterTierQuality;
    public ObscuredFloat ThirdCharacterTierQuality;
    public ObscuredFloat FourthCharacterTierQuality;
    public ObscuredFloat FifthCharacterTierQuality;
}
