/// <summary>
/// One text of a localization kit: its key and the text in the current language.
/// </summary>
public class ImportedString
{
    public string key;
    public string text;

    public ImportedString(string key, string text)
    {
        this.key = key;
        this.text = text;
    }
}
