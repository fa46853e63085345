using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// A written script kept in the inventory until it is shot; the object's name is the script title.
/// </summary>
public class Scenario : MonoBehaviour
{
    public ObscuredInt id;
    public FilmGenres genre;
    /// <summary>The two genres of a mix; empty for a single-genre script.</summary>
    public List<FilmGenres> multigenres = new List<FilmGenres>();
    public FilmOrCharacterTier FilmTier;
    public ObscuredInt price;
    public ObscuredInt budgetToTake;
    public ObscuredInt story;
    public ObscuredInt numberOfScenes;
    public ObscuredInt actorsCount;
    public ObscuredInt numberOfScriptWritters;
    public ObscuredInt shootTimeInSeconds;
    /// <summary>The hangar shooting this script, or null while it waits.</summary>
    public FilmMaking hangar;
}
