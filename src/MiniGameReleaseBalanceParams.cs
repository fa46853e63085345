/*
 * Release mini game balance per film tier: second stage length in seconds, three reward amounts, a
 * reward cap count and audience for four rows, all but the tier as ObscuredInt.
 */
using CodeStage.AntiCheat.ObscuredTypes;

public class MiniGameReleaseBalanceParams
{
    public FilmOrCharacterTier FilmTier;

    public ObscuredInt SecondStageDurationInSeconds;

    public ObscuredInt RewardOneAmount;

    public ObscuredInt RewardTwoAmount;

    public ObscuredInt RewardThreeAmount;

    public ObscuredInt RewardMaxCount;

    public ObscuredInt Row1Audience;

    public ObscuredInt Row2Audience;

    public ObscuredInt Row3Audience;

    public ObscuredInt Row4Audience;
}
