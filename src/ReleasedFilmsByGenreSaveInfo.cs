/// <summary>
/// Saved count of released films for one genre.
/// </summary>
public class ReleasedFilmsByGenreSaveInfo
{
    public FilmGenres Genre;
    public int FilmsCount;
}
