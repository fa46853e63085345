using System;

/// <summary>
/// How well a decoration fits one genre.
/// </summary>
[Serializable]
public class SubFit
{
    public FilmGenres genre;
    public int fit;
}
