/// <summary>
/// The unit suffixes that time strings are written with, in the current language.
/// </summary>
public class TimeLocalization
{
    public string days;
    public string hours;
    public string minutes;
    public string seconds;

    public TimeLocalization(string days, string hours, string minutes, string seconds)
    {
        this.days = days;
        this.hours = hours;
        this.minutes = minutes;
        this.seconds = seconds;
    }
}
