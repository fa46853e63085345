/*
 * A decor id with three further decor ids it fits, all as ObscuredInt.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class MiniGameCostumesBalanceParams
{
    public ObscuredInt DecorId;
    public ObscuredInt DecorIdFit1;
    public ObscuredInt DecorIdFit2;
    public ObscuredInt DecorIdFit3;
}
