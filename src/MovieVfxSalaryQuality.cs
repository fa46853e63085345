using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Vfx salary factor of a film tier.
/// </summary>
public class MovieVfxSalaryQuality
{
    public FilmOrCharacterTier FilmTier;
    public ObscuredFloat SalaryCoef;
}
