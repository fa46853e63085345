/// <summary>
/// One row of Russian film-title words: an adjective and a noun in each of the three genders, so
/// that a title can be built from words that agree.
/// </summary>
public class RussianFilmNames
{
    public string adj_male;
    public string noun_male;
    public string adj_fem;
    public string noun_fem;
    public string adj_mid;
    public string noun_mid;
}
