/// <summary>
/// Per film tier, one integer value for each of four brackets.
/// </summary>
public class StinkyCheeseRatingParams
{
    public FilmOrCharacterTier FilmTier;

    public int BracketOne;

    public int BracketTwo;

    public int BracketThree;

    public int BracketFour;
}
