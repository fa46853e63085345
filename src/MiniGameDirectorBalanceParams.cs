/*
 * Director mini game settings: scene count, game time and decor change count.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class MiniGameDirectorBalanceParams
{
    public ObscuredInt SceneCount;

    public ObscuredInt GameTime;

    public ObscuredInt DecorChangeCount;
}
