using System;
using CodeStage.AntiCheat.ObscuredTypes;

/// <summary>An achievement tier the player has reached (1 to 3), and whether its reward was taken.</summary>
[Serializable]
public class AchievementUnlockedInfo
{
    public AchievementType AchievementType;
    public ObscuredInt TierLevelAchieved;
    public bool RewardReceived;
}
