using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Fit thresholds (bad, neutral, good) of decorations and the rating each one gives a film.
/// </summary>
public class DecorationBonusForFilm
{
    public ObscuredInt Bad;
    public ObscuredInt Neutral;
    public ObscuredInt Good;
    public ObscuredInt RatingBad;
    public ObscuredInt RatingNeutral;
    public ObscuredInt RatingGood;
}
