using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>One of a staff member's two main skills: a genre and its value.</summary>
[Serializable]
public class StaffSkills
{
    public FilmGenres genre;
    public ObscuredInt skill;
}
