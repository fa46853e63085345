using System;
using System.Collections.Generic;

/// <summary>
/// Saved state of the daily quests: each goal (type, target and progress) and whether each chest was opened.
/// </summary>
[Serializable]
public class DailyQuestInfo
{
    public List<DailyQuestInfos> DailyQuestJobList = new List<DailyQuestInfos>();
    public List<bool> CratesOpenedList = new List<bool>();
}
