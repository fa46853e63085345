/// <summary>
/// A costume name with three text strings for the cinema mini game.
/// </summary>
public class CinemaMiniGameCostumes
{
    public string CostumeName;
    public string Text1;
    public string Text2;
    public string Text3;
}
