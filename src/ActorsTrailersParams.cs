using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// The trailer level an actor of a given level needs.
/// </summary>
public class ActorsTrailersParams
{
    public ObscuredInt ActorLevel;
    public ObscuredInt TrailerLevel;
}
