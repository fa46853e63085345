/// <summary>
/// Construct states under the names older code uses: working means builders are at work on it.
/// </summary>
public static class BuildStates
{
    public const Construct.States working = Construct.States.underConstruction;
}
