using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>A daily quest job: what to do and how many times.</summary>
[Serializable]
public class DailyQuestJob
{
    public DailyQuestJobType JobType;
    public ObscuredInt Count;
}
