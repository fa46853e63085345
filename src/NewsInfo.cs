/// <summary>
/// A news item with id, title, body and an action type and value.
/// </summary>
public class NewsInfo
{
    public int Id;
    public string Title;
    public string Body;
    public string ActionType;
    public string ActionValue;
}
