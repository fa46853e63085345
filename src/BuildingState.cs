/// <summary>
/// Construct states under the names older code uses: build means the next level is being built.
/// </summary>
public static class BuildingState
{
    public const Construct.States build = Construct.States.underConstruction;
}
