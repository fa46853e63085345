/*
 * Serializable lottery entry: id, lottery id and star count, all as ObscuredInt.
 */
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public class VanityLotteryBalance
{
    public ObscuredInt Id;

    public ObscuredInt LotteryId;

    public ObscuredInt StarsCount;
}
