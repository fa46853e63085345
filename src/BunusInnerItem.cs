/// <summary>
/// One inner bonus entry with a count, a type string and a value.
/// </summary>
public class BunusInnerItem
{
    public int Count;
    public string Type;
    public int Value;
}
