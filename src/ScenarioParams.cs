using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Script ranges for one film tier: story value, actor and scene counts, shooting time.
/// </summary>
public class ScenarioParams
{
    public ObscuredInt StoryFrom;
    public ObscuredInt StoryTo;
    public ObscuredInt ActorsMin;
    public ObscuredInt ActorsMax;
    public ObscuredInt ScenesMin;
    public ObscuredInt ScenesMax;
    public ObscuredInt ShootTimeMinutes;
    public FilmOrCharacterTier FilmTier;
}
