using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>
/// Experience a character needs to reach a level.
/// </summary>
public class CharacterLevelsParams
{
    public ObscuredInt Level;
    public ObscuredInt Exp;
}
