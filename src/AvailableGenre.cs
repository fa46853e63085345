using System;

/// <summary>A genre a profession can have, with the highest skill generated for it.</summary>
[Serializable]
public class AvailableGenre
{
    public FilmGenres genre;
    public int max;
}
