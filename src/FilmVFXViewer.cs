/// <summary>
/// Cinema viewer display modes and the kinds of phrase it can show.
/// </summary>
public enum CinemaViewerMode { Common, Shake };
public enum CinemaViewerPhraseType { Start, Good, Bad, Neutral };
