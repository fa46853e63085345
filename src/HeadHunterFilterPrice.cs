using System.Collections.Generic;

/// <summary>
/// Prices of the hire-screen skill filter for one genre (or vfx): prices[0] for the first use,
/// prices[1..3] for the next ones, the last price for every use after that.
/// </summary>
public class HeadHunterFilterPrice
{
    public FilmGenres genre;
    public bool isVfx;
    public List<int> prices = new List<int>();
}
