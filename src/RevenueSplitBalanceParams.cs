/*
 * Revenue split limits per film tier: maximum time in seconds and maximum profit percent.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class RevenueSplitBalanceParams
{
    public FilmOrCharacterTier FilmTier;

    public int MaxTimeInSec;

    public int MaxProfitInPercents;
}
