/*
 * Serializable quest data: a genre, a setting and a count of films to release.
 */
using System;

[Serializable]
public class ReleaseFilmGenresQuest
{
	public int id;
	public FilmGenres genre;
	public Setting setting;
	public int releasedFilmsCount;
}
