/*
 * Serializable quest data: genre, story level and number of scripts to write.
 */
using System;

[Serializable]
public class WriteScriptGenreQuest
{
	public int id;
	public FilmGenres genres;
	public int storyLvl;
	public int scriptsCount;
}
