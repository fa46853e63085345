/// <summary>The quest characters' ids as quests store them (1 to 5).</summary>
public static class CharacterIDs
{
    public const int aaron = 1;
    public const int felix = 2;
    public const int olvvia = 3;
    public const int carlos = 4;
    public const int tristan = 5;
}
