using CodeStage.AntiCheat.ObscuredTypes;
using System;

/// <summary>
/// Count range of a daily quest job type; as a saved goal, MaxCount is its target and CurrentCount its progress.
/// </summary>
[Serializable]
public class DailyQuestInfos
{
    public DailyQuestJobType DailyQuestJobType;
    public ObscuredInt MinCount;
    public ObscuredInt MaxCount;
    public ObscuredInt CurrentCount;
}
