/*
 * Serializable requirement for a number of characters of one type, with a genre and a genre level.
 */
using System;

[Serializable]
public class FilmStaffNeeds
{
	public CharacterType characterType;
	public int count;
	public FilmGenres genres;
	public int genreLvl;
}
