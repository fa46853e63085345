using System;

/// <summary>A staff member's skill in one genre.</summary>
[Serializable]
public class FilmSkills
{
    public FilmGenres genre;
    public int skill;
}
