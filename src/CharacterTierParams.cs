using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The level range of a character tier.
/// </summary>
public class CharacterTierParams
{
    public FilmOrCharacterTier CharacterTier;
    public ObscuredInt MinLevel;
    public ObscuredInt MaxLevel;
}
