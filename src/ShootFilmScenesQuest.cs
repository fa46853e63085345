/*
 * Serializable quest data: genre, setting and how many films to shoot.
 */
using System;

[Serializable]
public class ShootFilmScenesQuest
{
	public int id;
	public FilmGenres genres;
	public Setting setting;
	public int filmToShootCount;
}
