using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>A decoration (set) that has been used in a film of this genre.</summary>
[Serializable]
public class CompletedFit
{
    public ObscuredInt decorId;
    public FilmGenres genre;
}
