/*
 * Serializable quest data: genre, setting and how many movies need VFX.
 */
using System;

[Serializable]
public class VfxFilmGenresQuest
{
	public int id;
	public FilmGenres genres;
	public Setting setting;
	public int moviesToVfxCount;
}
